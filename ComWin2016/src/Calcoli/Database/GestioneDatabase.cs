/*
 * Opens or reuses a SQLite database through AllocaDataBaseSQLiteNet4CSharp and reads reference
 * data from it: units of measure, currencies, subdivisions, and precalculated formulas with their
 * detail rows. The database is either created by this instance from a path (a job's DatiContab.db
 * or the general base archive) or borrowed from the current job, and a flag records which, so
 * DisposeDati releases only what was opened here. Every query uses connection 0 of that database,
 * so an allocation method or a current job must be set before any read. Each read builds a file
 * object, generates its table, reads into caller-supplied records, then disposes the object.
 */
using ComWin2016.Files.ABase;
using DevExpress.Xpf.Grid.LookUp;
using System;
using System.Collections.Generic;
using System.Data.Common;
using TalveRel.Connect;

namespace ComWin2016.Calcoli.Database
{

    public class GestioneDatabase
    {
        private AllocaDataBaseSQLiteNet4CSharp _allocaDB = null;

        /// <summary>
        /// True only when _Alloca created the database itself; it decides whether DisposeDati
        /// releases it.
        /// </summary>
        private bool _apertoDaQuesto = false;

        private int _idLavoro = -1;

        private ComWin2016.Calcoli.Gestione.Lavoro _ptrLav = null;

        #region PROPERTY
        internal int IDLavoro
        {
            get
            {
                return _idLavoro;
            }

            set
            {
                _idLavoro = value;
            }
        }

        /// <summary>
        /// When no database is held here the getter falls back to the current job's database, so a
        /// job or an allocated database must be set before this is read.
        /// </summary>
        internal AllocaDataBaseSQLiteNet4CSharp PtrAllocaDB
        {
            get
            {
                if (_allocaDB == null)
                {
                    return PtrLavoroAttuale.PtrAllocaDB;
                }

                return _allocaDB;
            }

            set
            {
                _allocaDB = value;
            }
        }

        internal ComWin2016.Calcoli.Gestione.Lavoro PtrLavoroAttuale
        {
            get
            {
                return _ptrLav;
            }

            set
            {
                _ptrLav = value;
            }
        }
        #endregion

        #region METODI PUBBLICI
        public GestioneDatabase()
        {
            _Init();
        }

        private void _Init()
        {
            IDLavoro = -1;
            PtrAllocaDB = null;
            PtrLavoroAttuale = null;
        }

        /// <summary>
        /// Creates and registers a new database only when none is held; otherwise it takes the
        /// current job's database in place of the held one and leaves the ownership flag as it was.
        /// </summary>
        private void _Alloca(string nLavoro)
        {
            if (_allocaDB == null)
            {
                PtrAllocaDB = new AllocaDataBaseSQLiteNet4CSharp();
                _apertoDaQuesto = true;

                PtrAllocaDB.AddDataBase(nLavoro);
            }
            else
            {
                PtrAllocaDB = PtrLavoroAttuale.PtrAllocaDB;
            }
        }

        /// <summary>
        /// Fills the caller's list rather than returning a new one; the true argument is passed
        /// through to ElencoUnitaMisura unchanged.
        /// </summary>
        internal void GetElencoUnitaMisura(List<DatiFileUnitaMisura> _vectUm)
        {
            FileUnitaMisura fUM = new FileUnitaMisura();
            fUM.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

            fUM.GeneraTabella();

            fUM.ElencoUnitaMisura(_vectUm, true);

            fUM.DisposeDati();
        }

        internal void AggiornaLookUpEditArchivioFormulePrecalcolate(LookUpEdit ptrCtrl)
        {
            int iind = 0;


            FileFormulePrecalcolate01 fFORP = new FileFormulePrecalcolate01();
            // Reads the field, not the property, so the fallback to the job's database does not
            // apply here and a database must have been allocated on this instance first.
            fFORP.PtrConnessioneSQLiteNet4CSharp = _allocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

            fFORP.GeneraTabella();

            List<DatiFileFormulePrecalcolate01> _eleForm = new List<DatiFileFormulePrecalcolate01>();


            fFORP.QueryDefault();

            fFORP.PtrConnessioneSQLiteNet4CSharp.Open();
            fFORP.AddTransazione(fFORP.PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            fFORP.AddSQLiteDataAdapter(iind, fFORP.StringaQueryDefault);
            fFORP.AddCommand(iind, fFORP.StringaQueryDefault);

            fFORP.AddSQLiteDataReader(iind);


            // Reads every row of the default query, appending an empty record and then filling
            // that last element from the current row.
            while (fFORP.VectSQLiteDataReader[iind].Read())
            {
                _eleForm.Add(new DatiFileFormulePrecalcolate01());
                fFORP.LeggiRecord(_eleForm[_eleForm.Count - 1], 0);
            }

            fFORP.PtrConnessioneSQLiteNet4CSharp.Close();

            fFORP.DisposeQuery(iind, true, true, true, true);

            ptrCtrl.ItemsSource = _eleForm;
            // Display and value members are both Codice, so the control both shows and returns the
            // formula code.
            ptrCtrl.DisplayMember = "Codice";
            ptrCtrl.ValueMember = "Codice";

            fFORP.DisposeDati();
            fFORP = null;
        }

        /// <summary>
        /// Returns whether a header record was found: with a non-empty code it searches that code,
        /// with an empty one it takes the first row of the default query. ptr1 receives the header
        /// and ptr2 the detail.
        /// </summary>
        internal bool VerificaEsistenzaDatiArchivioFormulePrecalcolate(string cod, DatiFileFormulePrecalcolate01 ptr1,
                                                                DatiFileFormulePrecalcolate02 ptr2)
        {
            int iind = 0;

            bool bret = true;

            FileFormulePrecalcolate01 fFORP = new FileFormulePrecalcolate01();
            FileFormulePrecalcolate02 fFORPV = new FileFormulePrecalcolate02();

            // Both file objects share connection 0, so opening it once for fFORP also serves the
            // detail query below.
            fFORP.PtrConnessioneSQLiteNet4CSharp = _allocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            fFORPV.PtrConnessioneSQLiteNet4CSharp = _allocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

            fFORP.GeneraTabella();
            fFORPV.GeneraTabella();

            fFORP.QueryDefault();
            fFORPV.QueryDefault();

            fFORP.PtrConnessioneSQLiteNet4CSharp.Open();
            fFORP.AddTransazione(fFORP.PtrConnessioneSQLiteNet4CSharp.StartTransazione());

            if (!String.IsNullOrEmpty(cod))
            {
                fFORP.AddCommand(iind, fFORP.QueryWhereCodiForm(cod));
            }
            else
            {
                fFORP.AddCommand(iind, fFORP.StringaQueryDefault);
            }

            fFORP.AddSQLiteDataReader(iind);

            if (fFORP.VectSQLiteDataReader[iind].Read())
            {
                fFORP.LeggiRecord(ptr1, 0);

                // Carries the found code forward to the detail query; with an empty input this
                // becomes the code of the first row read.
                cod = ptr1.Codice;
            }
            else
            {
                bret = false;

                // On a miss the searched code is written into ptr1, so a non-empty code still
                // drives the detail lookup below even though the method returns false.
                ptr1.Codice = cod;
            }

            fFORP.DisposeQuery(iind, true, true, true, true);

            // Cleared before either branch so no values from an earlier call remain in ptr2.
            ptr2.MakeZero();

            if (!String.IsNullOrEmpty(ptr1.Codice))
            {
                fFORPV.AddTransazione(fFORPV.PtrConnessioneSQLiteNet4CSharp.StartTransazione());
                fFORPV.AddCommand(iind, fFORPV.QueryWhereCodiForm(cod));
                fFORPV.AddSQLiteDataReader(iind);

                fFORPV.LeggiRecord(ptr2, 0);

                fFORPV.DisposeQuery(iind, true, true, true, true);
            }
            else
            {
                // Taken only when no code is available at all, for example an empty input against
                // an empty table.
                ptr2.AssegnaDatiNullivettore();
            }

            fFORP.PtrConnessioneSQLiteNet4CSharp.Close();
            fFORPV.PtrConnessioneSQLiteNet4CSharp.Close();

            fFORP.DisposeDati();
            fFORPV.DisposeDati();

            fFORP = null;
            fFORPV = null;

            return bret;
        }

        internal void GetElencoValute(List<DatiFileValute> _vect)
        {
            FileValute fValute = new FileValute();
            fValute.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

            fValute.GeneraTabella();

            fValute.ElencoValute(_vect, true);

            fValute.DisposeDati();
        }

        internal void GetElencoSuddivisioniTabAP(List<DatiFileSuddivisioneVociTabellaAP> _vect)
        {
            FileSuddivisioneVociTabellaAP fSUVTAP = new FileSuddivisioneVociTabellaAP();
            fSUVTAP.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

            fSUVTAP.GeneraTabella();

            fSUVTAP.ElencoSuddivisioniAP(_vect, true);

            fSUVTAP.DisposeDati();
        }

        internal void AllocaDataBaseLavoro(string nLavoro)
        {
            // Appends the file name after a backslash, so job folder X gives X\DatiContab.db.
            _Alloca(nLavoro + "\\DatiContab.db");
        }

        internal void AllocaDataBaseArchiviDiBaseGenerali()
        {
            // Without a current job the base archive is opened and owned here; the settings path
            // is joined directly to the file name, so it must end with a separator. With a job,
            // its database is reused and not owned.
            if (PtrLavoroAttuale == null)
            {
                _Alloca(MainWindow.GlobalSettaggi.PathArchiviBase + "ArchivioBase.Db");
            }
            else
            {
                PtrAllocaDB = PtrLavoroAttuale.PtrAllocaDB;
            }
        }

        /// <summary>
        /// Releases only a database this instance opened itself; the job's database, reused by the
        /// pages built on an open job, stays open until the job closes.
        /// </summary>
        internal virtual void DisposeDati()
        {
            if (_apertoDaQuesto)
            {
                PtrAllocaDB.DisposeDati();
                PtrAllocaDB = null;
            }
        }
        #endregion
    }
}
