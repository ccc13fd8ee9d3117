/*
 * Makes a copy of a job's working tables as a separate set of tables whose names are the source
 * name plus "_" and EstensioneNomeTabella.EXT_CMPAPPALTO. Salva first drops any earlier copies,
 * then recreates and fills five copies from the tables referenced by PtrLavoro. All work goes
 * through database connection 0 of PtrLavoro.PtrAllocaDB. Progress text is sent to PTRWorker when
 * one is assigned.
 */
using System.Windows;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Files.ABase;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Calcoli.Utility
{
    class SalvataggioComputoAppalto
    {
        /// <summary>
        /// Optional background worker that receives progress messages; it may stay null.
        /// </summary>
        public System.ComponentModel.BackgroundWorker PTRWorker;

        Gestione.Lavoro _ptrLavoro;
        /// <summary>
        /// Must be assigned before Salva is called, because Init leaves it null and every step
        /// dereferences it.
        /// </summary>
        public Gestione.Lavoro PtrLavoro
        {
            get { return _ptrLavoro; }
            set { _ptrLavoro = value; }
        }



        public SalvataggioComputoAppalto()
        {
            Init();
        }

        
        void Init()
        {
            _ptrLavoro = null;
        }

        /// <summary>
        /// Reports each step with a percentage of 0 and the text as the user state, so listeners
        /// get a status line rather than a progress value; with no worker this does nothing.
        /// </summary>
        void MessaggioElaborazione(string s)
        {
            if (PTRWorker != null)
            { PTRWorker.ReportProgress(0, s); }
        }

        /// <summary>
        /// One helper is reused for all five drops by changing NomeTabella before each
        /// EliminaTabella call; for example, a source table named A is dropped here as A_ followed
        /// by the extension.
        /// </summary>
        void EliminaTabelleEsistenti()
        {
            TalveRel.Connect.TsSQLSQLiteNet4CSharp tsSQLSQLiteNet4CSharp = new TalveRel.Connect.TsSQLSQLiteNet4CSharp();
            tsSQLSQLiteNet4CSharp.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            tsSQLSQLiteNet4CSharp.NomeTabella = PtrLavoro.PtrFileCreg.NomeTabella + "_" + EstensioneNomeTabella.EXT_CMPAPPALTO;
            tsSQLSQLiteNet4CSharp.EliminaTabella("");

            tsSQLSQLiteNet4CSharp.NomeTabella = PtrLavoro.PtrFileCdes.NomeTabella + "_" + EstensioneNomeTabella.EXT_CMPAPPALTO;
            tsSQLSQLiteNet4CSharp.EliminaTabella("");

            tsSQLSQLiteNet4CSharp.NomeTabella = PtrLavoro.PtrFileDatiGeneraliLavoro.NomeTabella + "_" + EstensioneNomeTabella.EXT_CMPAPPALTO;
            tsSQLSQLiteNet4CSharp.EliminaTabella("");

            tsSQLSQLiteNet4CSharp.NomeTabella = PtrLavoro.PtrFileSommeDisposizioneComputo.NomeTabella + "_" + EstensioneNomeTabella.EXT_CMPAPPALTO;
            tsSQLSQLiteNet4CSharp.EliminaTabella("");

            tsSQLSQLiteNet4CSharp.NomeTabella = PtrLavoro.PtrFileSommeDisposizioneRcl.NomeTabella + "_" + EstensioneNomeTabella.EXT_CMPAPPALTO;
            tsSQLSQLiteNet4CSharp.EliminaTabella("");
            // Releases the helper only after the last drop, since every drop shares the same
            // instance.
            tsSQLSQLiteNet4CSharp.DisposeDati();
        }

        /// <summary>
        /// Creates the copy table for the measurements and fills it from the live table named by
        /// PtrLavoro.PtrFileCdes.
        /// </summary>
        void CopiaFileCdes(string qry)
        {
            MessaggioElaborazione("Copia delle misure inserite nelle registrazioni ");
            // The suffix passed to the constructor matches the one EliminaTabelleEsistenti builds,
            // so the table dropped earlier is the one recreated here.
            FileCdes fileCdes = new FileCdes("_" + EstensioneNomeTabella.EXT_CMPAPPALTO);
            fileCdes.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).VerifyOpen();
            fileCdes.GeneraTabella();
            fileCdes.CopiaTabella(PtrLavoro.PtrFileCdes.NomeTabella, null);
            fileCdes.DisposeDati();
        }
        /// <summary>
        /// Same sequence as CopiaFileCdes, applied to the recordings table named by
        /// PtrLavoro.PtrFileCreg.
        /// </summary>
        void CopiaFileCreg(string qry)
        {
            MessaggioElaborazione("Copia delle registrazioni inserite ");
            FileCreg fileCreg = new FileCreg("_" + EstensioneNomeTabella.EXT_CMPAPPALTO);
            fileCreg.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).VerifyOpen();
            fileCreg.GeneraTabella();
            fileCreg.CopiaTabella(PtrLavoro.PtrFileCreg.NomeTabella, null);
            fileCreg.DisposeDati();
        }

        /// <summary>
        /// Copies the job's general data table into its suffixed copy.
        /// </summary>
        void CopiaDatiGenerali()
        {
            MessaggioElaborazione("Copia dei dati generali del lavoro ");
            FileDatiGeneraliLavoro fileDatiGeneraliLavoro = new FileDatiGeneraliLavoro("_" + EstensioneNomeTabella.EXT_CMPAPPALTO);
            fileDatiGeneraliLavoro.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            fileDatiGeneraliLavoro.GeneraTabella();
            fileDatiGeneraliLavoro.CopiaTabella(PtrLavoro.PtrFileDatiGeneraliLavoro.NomeTabella, null);
            fileDatiGeneraliLavoro.DisposeDati();
        }
        /// <summary>
        /// The first constructor argument is 1 here and 2 in CopiaSommeDisposizioneRcl; each value
        /// goes with its own source table, PtrFileSommeDisposizioneComputo here and
        /// PtrFileSommeDisposizioneRcl there.
        /// </summary>
        void CopiaSommeDisposizioneComputo()
        {
            MessaggioElaborazione("Copia delle somme a disposizione del computo");
            FileSommeDisposizione02 fileSommeDisposizione02 = new FileSommeDisposizione02(1, "_" + EstensioneNomeTabella.EXT_CMPAPPALTO);
            fileSommeDisposizione02.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).VerifyOpen();
            fileSommeDisposizione02.GeneraTabella();
            fileSommeDisposizione02.CopiaTabella(PtrLavoro.PtrFileSommeDisposizioneComputo.NomeTabella, null);
            fileSommeDisposizione02.DisposeDati();
        }

        /// <summary>
        /// Copies the accounting reserve sums using the value 2.
        /// </summary>
        void CopiaSommeDisposizioneRcl()
        {
            MessaggioElaborazione("Copia delle somme a disposizione della contabilità");
            FileSommeDisposizione02 fileSommeDisposizione02 = new FileSommeDisposizione02(2, "_" + EstensioneNomeTabella.EXT_CMPAPPALTO);
            fileSommeDisposizione02.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).VerifyOpen();
            fileSommeDisposizione02.GeneraTabella();
            fileSommeDisposizione02.CopiaTabella(PtrLavoro.PtrFileSommeDisposizioneRcl.NomeTabella, null);
            fileSommeDisposizione02.DisposeDati();
        }

        /// <summary>
        /// The old copies are dropped before any copy is regenerated, so each run rebuilds the full
        /// set of five tables. Measurements are copied before recordings, then general data and the
        /// two reserve-sum tables.
        /// </summary>
        public void Salva()
        {
            EliminaTabelleEsistenti();
            string qry = "Select * From " + PtrLavoro.PtrFileCdes.NomeTabella;
            CopiaFileCdes(qry);
            qry = "Select * From " + PtrLavoro.PtrFileCreg.NomeTabella;
            CopiaFileCreg(qry);
            CopiaDatiGenerali();
            CopiaSommeDisposizioneComputo();
            CopiaSommeDisposizioneRcl();
        }
    }
}
