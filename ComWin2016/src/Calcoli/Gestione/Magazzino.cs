/*
 * Gathers the table objects of one SQLite price-list database behind a single object and runs
 * whole-database operations on them: copying, renaming and deleting articles, varying prices by a
 * percentage, recomputing separated labour and importing base archives. Every table object is
 * created in the constructor and bound to connection 0 of PtrAllocaDBSQLite, so that pointer must
 * be assigned, and SettaPuntatoriConnessione called, before most operations run. OpenDataBase and
 * CloseDataBase form a pair that leaves the connection as the caller had it. A boolean argument
 * (flagAP, voceElem or vElem) switches most operations from the price-list tables to the
 * price-analysis tables.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using ComWin2016.Calcoli.Database;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.FilesAnalisiPrezzi;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Files.ABase;
using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using ElreDex.ProgressDialog;
using ComWin2016.Calcoli.Definizioni;
using System.Data.Common;
using System.Windows.Controls;
using System.Windows.Threading;
using TalveRel.Connect;

namespace ComWin2016.Calcoli.Gestione
{
    /// <summary>
    /// Holds one instance of each table object for a single database; two instances can coexist, as
    /// in CopiaArticolo, where another instance acts as the copy source.
    /// </summary>
    internal class Magazzino
    {
        #region variabili di classe.

        /// <summary>
        /// Labour calculation type given to the constructor; every DatiFileDt5Cla built in this
        /// class receives it.
        /// </summary>
        private int _tipoCalcoloMOpera;

        /// <summary>
        /// Database allocation shared by all table objects; it is null after construction, so it
        /// must be assigned before SettaPuntatoriConnessione or any method that touches connection
        /// 0.
        /// </summary>
        private AllocaDataBaseSQLiteNet4CSharp _ptrAllocaDBSQLite;
        /// <summary>
        /// True only when the latest OpenDataBase call found connection 0 closed and opened it
        /// itself; CloseDataBase closes the connection only in that case, so a connection opened by
        /// a caller stays open.
        /// </summary>
        private bool flagDataBaseAperto;
        private FileNrd _fNrd;
        private FileUnitaMisura _fUnitaMisura;
        private FileValute _fValute;
        private FileArrotonda01 _fArrotonda1;
        private FileArrotonda02 _fArrotonda2;
        private FileCambioValute _fCambio;
        private FileCategorieArticoli _fCategorieArticoli;
        private FileTestataPiedeStampe _fTestataPiedeStampe;

        // Files Elenco Prezzi
        private FileDt5Cla _fDt5Cla;
        private FileDt5Des _fDt5Des;

        // Files analisi prezzi
        private FileDt5ClaAP _fDt5ClaAP;
        private FileDt5DesAP _fDt5DesAP;
        private FileTabelleAP _fTabelleAP;

        /// <summary>
        /// Cached flag, false until ClassificazioneNumericaSuddivioni reads it from the general
        /// data.
        /// </summary>
        private bool _suddNum;

        /// <summary>
        /// Unit-of-measure cache filled by CaricaElencoUnitaMisura and searched by
        /// DecimaliUnitaMisura.
        /// </summary>
        private List<DatiFileUnitaMisura> _vElUmisura;
        #endregion

        #region proprieta'.

        internal int TipoCalcoloMOpera
        {
            get { return _tipoCalcoloMOpera; }
            set { _tipoCalcoloMOpera = value; }
        }

        public AllocaDataBaseSQLiteNet4CSharp PtrAllocaDBSQLite
        {
            get { return _ptrAllocaDBSQLite; }
            set { _ptrAllocaDBSQLite = value; }
        }

        public FileValute PtrFileValute
        {
            get { return _fValute; }
        }

        public FileArrotonda01 PtrFileArrotonda01
        {
            get { return _fArrotonda1; }
        }

        public FileArrotonda02 PtrFileArrotonda02
        {
            get { return _fArrotonda2; }
        }

        public FileUnitaMisura PtrFileUnitaMisura
        {
            get { return _fUnitaMisura; }
        }

        public FileTestataPiedeStampe PtrFileTestataPiedeStampe
        {
            get { return _fTestataPiedeStampe; }
        }

        public FileCambioValute PtrFileCambioValute
        {
            get { return _fCambio; }
        }

        internal FileNrd PtrFileNrd
        {
            get { return _fNrd; }
        }

        // File Elenco Prezzi
        public FileDt5Cla PtrFileDt5Cla
        {
            get { return _fDt5Cla; }
        }

        public FileDt5Des PtrFileDt5Des
        {
            get { return _fDt5Des; }
        }

        // Files analisi prezzi
        public FileDt5ClaAP PtrFileDt5ClaAP
        {
            get { return _fDt5ClaAP; }
        }

        public FileDt5DesAP PtrFileDt5DesAP
        {
            get { return _fDt5DesAP; }
        }

        public FileTabelleAP PtrFileTabelleAP
        {
            get { return _fTabelleAP; }
        }

        public FileCategorieArticoli PtrFileCategorieArticoli
        {
            get { return _fCategorieArticoli; }
        }

        /// <summary>
        /// Returns only the cached value; call ClassificazioneNumericaSuddivioni to refresh it from
        /// the database.
        /// </summary>
        public bool SuddivisioniNumeriche
        {
            get { return _suddNum; }
        }
        #endregion

        #region costruttori e metodi di classe.

        /// <summary>
        /// Init clears every reference and Alloca then creates the table objects, so after
        /// construction every file object exists but none has a connection and PtrAllocaDBSQLite is
        /// still null.
        /// </summary>
        public Magazzino(int tipo)
        {
            _tipoCalcoloMOpera = tipo;
            Init();
            Alloca();
        }

        private void Init()
        {
            _ptrAllocaDBSQLite = null;

            _fNrd = null;
            _fUnitaMisura = null;
            _fValute = null;
            _fArrotonda1 = null;
            _fArrotonda2 = null;
            _fCambio = null;
            _fCategorieArticoli = null;
            _fTestataPiedeStampe = null;

            // Files Elenco Prezzi
            _fDt5Cla = null;
            _fDt5Des = null;

            // Files analisi prezzi
            _fDt5ClaAP = null;
            _fDt5DesAP = null;
            _fTabelleAP = null;

            flagDataBaseAperto = false;

            _suddNum = false;
            
            _vElUmisura = null;
        }

        private void Alloca()
        {
            _fNrd = new FileNrd();
            _fUnitaMisura = new FileUnitaMisura();
            _fValute = new FileValute();
            _fArrotonda1 = new FileArrotonda01();
            _fArrotonda2 = new FileArrotonda02();
            _fCambio = new FileCambioValute();
            _fCategorieArticoli = new FileCategorieArticoli();
            _fTestataPiedeStampe = new FileTestataPiedeStampe();

            // Files Elenco Prezzi
            _fDt5Cla = new FileDt5Cla();
            _fDt5Des = new FileDt5Des();

            // Files analisi prezzi
            _fDt5ClaAP = new FileDt5ClaAP();
            _fDt5DesAP = new FileDt5DesAP();
            _fTabelleAP = new FileTabelleAP();

            // Created empty here, so DecimaliUnitaMisura returns 0 for every code until
            // CaricaElencoUnitaMisura fills it.
            _vElUmisura = new List<DatiFileUnitaMisura>();
        }

        #endregion

        #region metodi privati

        /// <summary>
        /// Copies a whole article, with all its subdivisions, from mgzSource into this instance.
        /// The source is read in full, its data is assigned to a fresh target object, and the
        /// target is saved through this instance's tables.
        /// </summary>
        private void CopiaArticoloElencoPrezzi(string clsCorta, string newClasseCorta, Magazzino mgzSource, bool flagAP)
        {
            var artoSource = new ArticoloElencoPrezzi(mgzSource, flagAP);
            var arto = new ArticoloElencoPrezzi(this, flagAP);

            artoSource.Leggi(clsCorta, true, true);
            // The target starts empty and receives everything read from the source, so any article
            // already stored under that class in this database is not merged in.
            arto.AssegnaDatiArticolo(artoSource);

            // When a new short class is given, every subdivision is re-keyed to it and to the long
            // class that ClasseArticolo.Assign derives from it, so the copy lands under a
            // different code.
            if (!string.IsNullOrEmpty(newClasseCorta))
            {
                var clsArticolo = new ClasseArticolo();

                clsArticolo.Assign(newClasseCorta);

                for (int i = 0; i < arto.DatiSuddivisione.Count; i++)
                {
                    arto.DatiSuddivisione[i].ClasseCorta = newClasseCorta;
                    arto.DatiSuddivisione[i].ClasseLunga = clsArticolo.ClasseLunga;
                }
            }

            arto.Salva();
        }

        /// <summary>
        /// Copies a single subdivision. Without a new class, the target article is read first so
        /// the subdivision is merged into what is already stored under that class.
        /// </summary>
        private void CopiaArticoloElencoPrezzi(string clsCorta, int nSudd, string newClasseCorta, Magazzino mgzSource, bool flagAP)
        {
            var artoSource = new ArticoloElencoPrezzi(mgzSource, flagAP);
            var arto = new ArticoloElencoPrezzi(this, flagAP);

            artoSource.Leggi(clsCorta, true, true);

            if (string.IsNullOrEmpty(newClasseCorta))
                arto.Leggi(clsCorta, false, true);

            // When the target is still empty (a new class, or an article absent here), the base
            // data at index 0 is copied before the subdivision so the article has a base row.
            if (arto.IsEmpty())
                arto.AssegnaDatiArticolo(artoSource, 0);

            // The subdivision is addressed as nSudd + 1, so subdivision 0 maps to index 1 and
            // subdivision 2 to index 3, while index 0 holds the base data.
            arto.AssegnaDatiArticolo(artoSource, nSudd + 1);
            if (!string.IsNullOrEmpty(newClasseCorta))
            {
                var clsArticolo = new ClasseArticolo();

                clsArticolo.Assign(newClasseCorta);

                // Renames every subdivision held in memory, including those read from the target,
                // not only the one copied.
                for (int i = 0; i < arto.DatiSuddivisione.Count; i++)
                {
                    arto.DatiSuddivisione[i].ClasseCorta = newClasseCorta;
                    arto.DatiSuddivisione[i].ClasseLunga = clsArticolo.ClasseLunga;
                }
            }
            arto.Salva();
        }

        #endregion

        #region metodi pubblici.
        /// <summary>
        /// Binds every table object to connection 0 of PtrAllocaDBSQLite; run it after assigning
        /// PtrAllocaDBSQLite and before methods that query through the table objects without
        /// re-binding them themselves.
        /// </summary>
        internal void SettaPuntatoriConnessione()
        {
            _fNrd.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            _fUnitaMisura.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            _fValute.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            _fArrotonda1.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            _fArrotonda2.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            _fCambio.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            _fCategorieArticoli.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            _fTestataPiedeStampe.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);

            _fDt5Cla.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            _fDt5Des.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);

            _fDt5ClaAP.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            _fDt5DesAP.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            _fTabelleAP.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
        }
        /// <summary>
        /// Runs QueryDefault, Open and Close on each table object in turn while connection 0 is
        /// held open, then restores the connection's earlier state through CloseDataBase.
        /// </summary>
        internal void VerificaEsistenzaTabelle()
        {
            OpenDataBase();

            _fNrd.QueryDefault();
            _fNrd.Open();
            _fNrd.Close();

            _fUnitaMisura.QueryDefault();
            _fUnitaMisura.Open();
            _fUnitaMisura.Close();

            _fValute.QueryDefault();
            _fValute.Open();
            _fValute.Close();

            _fTestataPiedeStampe.QueryDefault();
            _fTestataPiedeStampe.Open();
            _fTestataPiedeStampe.Close();

            _fArrotonda1.QueryDefault();
            _fArrotonda1.Open();
            _fArrotonda1.Close();

            _fArrotonda2.QueryDefault();
            _fArrotonda2.Open();
            _fArrotonda2.Close();

            _fCambio.QueryDefault();
            _fCambio.Open();
            _fCambio.Close();

            _fCategorieArticoli.QueryDefault();
            _fCategorieArticoli.Open();
            _fCategorieArticoli.Close();

            _fCategorieArticoli.QueryDefault();
            _fCategorieArticoli.Open();
            _fCategorieArticoli.Close();

            // Files Elenco Prezzi
            _fDt5Cla.QueryDefault();
            _fDt5Cla.Open();
            _fDt5Cla.Close();

            _fDt5Des.QueryDefault();
            _fDt5Des.Open();
            _fDt5Des.Close();

            // Files analisi prezzi
            _fDt5ClaAP.QueryDefault();
            _fDt5ClaAP.Open();
            _fDt5ClaAP.Close();

            _fDt5DesAP.QueryDefault();
            _fDt5DesAP.Open();
            _fDt5DesAP.Close();

            _fTabelleAP.QueryDefault();
            _fTabelleAP.Open();
            _fTabelleAP.Close();
            
            CloseDataBase();
        }
        /// <summary>
        /// Opens connection 0 only if it is not already open and records whether it did; pair every
        /// call with CloseDataBase.
        /// </summary>
        internal void OpenDataBase()
        {
            flagDataBaseAperto = false;

            // The flag is reset first, so it reflects only this call: calling OpenDataBase on a
            // connection that is already open leaves the flag false and the matching CloseDataBase
            // does nothing.
            if (PtrAllocaDBSQLite.GetPtrConnessione(0).State != ConnectionState.Open)
            {
                PtrAllocaDBSQLite.GetPtrConnessione(0).Open();
                flagDataBaseAperto = true;
            }
        }
        internal void CloseDataBase()
        {
            if (flagDataBaseAperto)
                PtrAllocaDBSQLite.GetPtrConnessione(0).Close();
        }
        /// <summary>
        /// nSudd -1 selects the whole-article copy; any other value copies just that subdivision.
        /// flagAP chooses the analysis-price tables for both source and target.
        /// </summary>
        internal void CopiaArticolo(string clsCorta, int nSudd, string newClasseCorta, Magazzino mgzSource, bool flagAP)
        {
            if (nSudd == -1)
                CopiaArticoloElencoPrezzi(clsCorta, newClasseCorta, mgzSource, flagAP);
            else
                CopiaArticoloElencoPrezzi(clsCorta, nSudd, newClasseCorta, mgzSource, flagAP);
        }
        /// <summary>
        /// Reads the article row for the long class and subdivision from the price-list table, or
        /// from the analysis table when vElem is true, and returns its trimmed ChiaveAccesso.
        /// </summary>
        internal string GetChiaveAccesso(string clsLunga, int nSudd, bool vElem)
        {
            DataTable tabellaArticolo = new DataTable();

            if (!vElem)
                PtrFileDt5Cla.DatiArticolo(clsLunga, nSudd, tabellaArticolo, true);
            else
                PtrFileDt5ClaAP.DatiArticolo(clsLunga, nSudd, tabellaArticolo, true);

            string classChiaveAccesso = "";

            // No matching row leaves the result as an empty string rather than raising an error.
            if (tabellaArticolo.Rows.Count != 0)
                classChiaveAccesso = tabellaArticolo.Rows[0]["ChiaveAccesso"].ToString().Trim();

            tabellaArticolo.Dispose();
            tabellaArticolo = null;

            return classChiaveAccesso;
        }
        /// <summary>
        /// Converts the short class to its long form and checks subdivision 0, the article's base
        /// row.
        /// </summary>
        internal bool IsEsisteClasse(string clsCorta, bool voceElem)
        {
            var cls = new ClasseArticolo();
            cls.Assign(clsCorta);

            if (!voceElem)
                return PtrFileDt5Cla.IsEsisteClasse(cls.ClasseLunga, 0, 0);

            return PtrFileDt5ClaAP.IsEsisteClasse(cls.ClasseLunga, 0, 0);
        }
        internal bool IsEsisteClasse(string clsCorta, int sudd1, bool voceElem)
        {
            var cls = new ClasseArticolo();
            cls.Assign(clsCorta);

            if (!voceElem)
                return PtrFileDt5Cla.IsEsisteClasse(cls.ClasseLunga, sudd1, 0);

            return PtrFileDt5ClaAP.IsEsisteClasse(cls.ClasseLunga, sudd1, 0);
        }
        /// <summary>
        /// True when the subdivision exists in the price list and its description does not start
        /// with "@". Subdivision 0 skips the description check. EliminaArticoli writes rows with an
        /// "@" description to keep subdivision numbers in sequence, and such rows count as missing
        /// here.
        /// </summary>
        internal bool IsEsisteClasseChiocciola(string clsCorta, int sudd1)
        {
            var cls = new ClasseArticolo();
            cls.Assign(clsCorta);

            if (PtrFileDt5Cla.IsEsisteClasse(cls.ClasseLunga, sudd1, 0))
            {
                if (sudd1 != 0)
                {
                    string classeLunga = "";
                    string descrizione = "";

                    PtrFileDt5Des.DescrizioneArticolo(cls.ClasseLunga, sudd1, out classeLunga, out descrizione);

                    if (descrizione.Length > 0)
                    { 
                        if (descrizione.Substring(0, 1) == "@")
                            return false;
                    }
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// Renames the class in the class and description tables and in the analysis tables that
        /// reference it. The price-list branch updates both composed-item and plain references; the
        /// elementary branch updates only the elementary references.
        /// </summary>
        internal void CambiaClasseArticolo(string clsCorta, string newClsCorta, bool voceElem)
        {
            if (!voceElem)
            {
                PtrFileDt5Cla.CambiaClasseArticolo(clsCorta, newClsCorta);
                PtrFileDt5Des.CambiaClasseArticolo(clsCorta, newClsCorta);
                PtrFileTabelleAP.CambiaClasseArticoloVoceComposta(clsCorta, newClsCorta);
                PtrFileTabelleAP.CambiaClasseArticolo(clsCorta, newClsCorta);
            }
            else
            {
                PtrFileDt5ClaAP.CambiaClasseArticolo(clsCorta, newClsCorta);
                PtrFileDt5DesAP.CambiaClasseArticolo(clsCorta, newClsCorta);
                PtrFileTabelleAP.CambiaClasseArticoloVoceElementare(clsCorta, newClsCorta);
            }
            
            // Closes connection 0 only if the latest OpenDataBase call opened it.
            CloseDataBase();
        }
        /// <summary>
        /// Deletes rows from both the class and description tables of the chosen set; nSudd 0 means
        /// no subdivision filter.
        /// </summary>
        internal void EliminaArticolo(string clCorta, bool voceElem, int nSudd = 0)
        {
            var clsArticolo = new ClasseArticolo();
            clsArticolo.Assign(clCorta);

            // Single quotes are doubled, so a long class A'B becomes ClasseLunga='A''B'. With
            // nSudd 0 every row of the class, base and subdivisions alike, is deleted; with nSudd
            // 3 the clause gains And Suddivisione1=3 and only that subdivision goes.
            string whereCond = "ClasseLunga='" + (clsArticolo.ClasseLunga ?? "").Replace("'", "''") + "'";
            if (nSudd != 0)
                whereCond += " And Suddivisione1=" + nSudd.ToString();
            if (!voceElem)
            {
                PtrFileDt5Cla.Delete(whereCond);
                PtrFileDt5Des.Delete(whereCond);
            }
            else
            {
                PtrFileDt5ClaAP.Delete(whereCond);
                PtrFileDt5DesAP.Delete(whereCond);
            }
        }
        /// <summary>
        /// Looks up the rounding code assigned to price column colonna in the general data and
        /// returns the row of the second rounding table read for that code.
        /// </summary>
        internal DatiFileArrotonda02 GetTabellaArrotondamentoPrezzi(int colonna)
        {
            var vFArrPrezzi = new DatiFileArrotonda02();

            var vNrd = new DatiFileNrd();
            PtrFileNrd.DatiGeneraliElencoPrezzi(vNrd);

            string sqlCommand = PtrFileArrotonda02.QueryWhereCodiArrot(vNrd.CodiceArrotondamento[colonna]);

            PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0).VerifyOpen();

            // Each query gets its own slot appended to VectTransaction, and Count - 1 is the index
            // of the slot just added; DisposeQuery releases that slot before the connection is
            // closed.
            PtrFileArrotonda02.AddTransazione(PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0).StartTransazione());
            PtrFileArrotonda02.AddCommand(PtrFileArrotonda02.VectTransaction.Count - 1, sqlCommand);
            PtrFileArrotonda02.AddSQLiteDataReader(PtrFileArrotonda02.VectTransaction.Count - 1);

            PtrFileArrotonda02.LeggiRecord(vFArrPrezzi, PtrFileArrotonda02.VectTransaction.Count - 1);

            PtrFileArrotonda02.DisposeQuery(PtrFileArrotonda02.VectTransaction.Count - 1, true, true, true, true);

            PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0).VerifyClose();

            return vFArrPrezzi;
        }
        /// <summary>
        /// Maps an article category code to its trimmed CodiceElementoAP; a null or empty code
        /// returns an empty string without any lookup.
        /// </summary>
        internal string GetCodiceGruppoSuddivisioneTabellaAP(string cod)
        {
            if (!string.IsNullOrEmpty(cod))
            {
                var vCatArto = new DatiFileCategorieArticoli();
                PtrFileCategorieArticoli.CategoriaArticolo(cod, vCatArto);
                return vCatArto.CodiceElementoAP.Trim();
            }

            return "";
        }
        /// <summary>
        /// Re-binds the general-data table to connection 0 first, so this works even before
        /// SettaPuntatoriConnessione has run.
        /// </summary>
        internal void SigleDisplayValute(List<DatiFileValute> vect)
        {
            _fNrd.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            _fNrd.ElencoCodiciValutePrezzi(vect);
        }
        /// <summary>
        /// Reads the general data and stores ClassificazioneNumericaSudd in _suddNum as well as
        /// returning it, which refreshes SuddivisioniNumeriche.
        /// </summary>
        internal bool ClassificazioneNumericaSuddivioni()
        {
            var dat = new DatiFileNrd();
            FileNrd fNrd = PtrFileNrd;
            fNrd.QueryDefault();
            fNrd.DatiGeneraliElencoPrezzi(dat);
            _suddNum = dat.ClassificazioneNumericaSudd;

            return dat.ClassificazioneNumericaSudd;
        }
        internal void CaricaElencoUnitaMisura()
        {
            PtrFileUnitaMisura.ElencoUnitaMisura(_vElUmisura, true);
        }
        /// <summary>
        /// Linear search of the cached list by exact, case-sensitive code; returns the first
        /// match's Arrotondamento, or 0 when the code is absent or the cache was never loaded.
        /// </summary>
        internal int DecimaliUnitaMisura(string um)
        {
            int dec = 0;
            foreach (var t in _vElUmisura)
            {
                if (string.Compare(t.Codice, um) == 0)
                {
                    dec = t.Arrotondamento;
                    break;
                }
            }
            return dec;
        }
        /// <summary>
        /// Returns the first short class of the price-list or analysis table, leaving connection 0
        /// open or closed as it found it.
        /// </summary>
        internal string PrimoArticoloElencoPrezzi(bool flagAP)
        {
            OpenDataBase();
            string clsCorta;
            if (!flagAP)
                clsCorta = PtrFileDt5Cla.Top();
            else
                clsCorta = PtrFileDt5ClaAP.Top();

            CloseDataBase();

            return clsCorta;
        }
        /// <summary>
        /// Same as PrimoArticoloElencoPrezzi, returning the last short class instead.
        /// </summary>
        internal string UltimoArticoloElencoPrezzi(bool flagAP)
        {
            OpenDataBase();
            string clsCorta;
            if (!flagAP)
                clsCorta = PtrFileDt5Cla.Bottom();
            else
                clsCorta = PtrFileDt5ClaAP.Bottom();

            CloseDataBase();
            return clsCorta;
        }
        /// <summary>
        /// Reads the article row and returns its DecimaliPrezzo column for the given price column,
        /// e.g. colonna 3 reads DecimaliPrezzo3; returns 0 when no row matches. Only the long class
        /// and nSudd1 select the row.
        /// </summary>
        internal int DecimaliPrezzoArticolo(string clLunga, int nSudd1, int nSudd2, int colonna)
        {
            int ret = 0;
            var dtb = new DataTable();
            PtrFileDt5Cla.DatiArticolo(clLunga, nSudd1, dtb, false);

            if (dtb.Rows.Count != 0)
                ret = Convert.ToInt32(dtb.Rows[0]["DecimaliPrezzo" + colonna.ToString()]);

            dtb.Dispose();
            dtb = null;

            return ret;
        }
        /// <summary>
        /// Deletes the articles selected by the query built from the two long classes, keeping
        /// those used by registrations. It loads the candidate rows, uses DecimaliPrezzo1 as a
        /// keep/delete mark, deletes the marked rows, then writes "@" subdivisions so kept
        /// subdivision numbers stay in sequence. Progress is logged to the optional list box.
        /// </summary>
        internal void EliminaArticoli(string clsCortaInizio, string clsCortaFine, bool flagAP, FilesComWin.FileCreg _ptrFCreg = null, ListBox _ptrLstBox = null)
        {
            int index;

            // FileDt5ClaAP is assignable to FileDt5Cla, so one variable serves both tables for the
            // selection query.
            FileDt5Cla ptrFileDt5Cla = PtrFileDt5Cla;

            if (flagAP)
                ptrFileDt5Cla = PtrFileDt5ClaAP;

            var clCortaInizio = new ClasseArticolo();
            clCortaInizio.Assign(clsCortaInizio);

            var clCortaFine = new ClasseArticolo();
            clCortaFine.Assign(clsCortaFine);

            string queryFromCancellazioneArticoliElencoPrezzi = ptrFileDt5Cla.QueryFromCancellazioneArticoliElencoPrezzi(clCortaInizio.ClasseLunga, clCortaFine.ClasseLunga);

            OpenDataBase();

            var tb = new DataTable();
            ptrFileDt5Cla.GetDataAdapterNOTransaction(queryFromCancellazioneArticoliElencoPrezzi, tb);

            // serve per cancellare le classi che contengono delle suddivisioni e le stampe dei prezzi
            // solo se e' possibile individuare il puntatore a FCreg
            // scorre l'insieme dei record selezionati, e incarica la colonna "Decimali" 
            // per identificare quali articoli verranno cancellati (vale 0) e quali no (vale 1) 
            foreach (DataRow t in tb.Rows)
            {
                t["DecimaliPrezzo1"] = 1;
            }

            // se flagAP non e' abilitato mettiamo a 0 tutti gli articoli (elenco prezzi) che hanno registrazioni associate
            if (!flagAP && _ptrFCreg != null)
            {
                AddMessaggioListBox(_ptrLstBox, "==>> VERIFICA ESISTENZA ARTICOLI CON REGISTRAZIONI ASSOCIATE <<==");
                var tbCreg = new DataTable();
                // Each row of tbCreg names a class and subdivision that have registrations; rows
                // are consumed from the front and removed until the table is empty.
                _ptrFCreg.ElaboraQuantitaTotaliDiscordanze(tbCreg);

                while (tbCreg.Rows.Count != 0)
                {

                    if (Convert.ToInt32(tbCreg.Rows[0]["Suddivisione1"]) == 0)
                    {
                        AddMessaggioListBox(_ptrLstBox, "Cancellazione Negata - Articolo : " + tbCreg.Rows[0]["ClasseBreve"].ToString());
                    }
                    else
                    {
                        AddMessaggioListBox(_ptrLstBox, "Cancellazione Negata - Articolo : " + tbCreg.Rows[0]["ClasseBreve"].ToString() + ".." + Convert.ToInt32(tbCreg.Rows[0]["Suddivisione1"]));
                    }

                    for (index = 0; index < tb.Rows.Count; index++)
                    {
                        if (Convert.ToInt32(tb.Rows[index]["DecimaliPrezzo1"]) == 1)
                        {
                            if (string.Compare(tb.Rows[index]["ClasseLunga"].ToString(),
                                tbCreg.Rows[0]["ClasseLunga"].ToString()) == 0)
                            {
                                // A registration on subdivision 2 protects both the base row
                                // (subdivision 0) and subdivision 2 of that class, because
                                // deleting a base row through EliminaArticolo removes every
                                // subdivision of the class.
                                if (Convert.ToInt32(tb.Rows[index]["Suddivisione1"]) == 0 ||
                                    Convert.ToInt32(tb.Rows[index]["Suddivisione1"]) ==
                                    Convert.ToInt32(tbCreg.Rows[0]["Suddivisione1"]))
                                {
                                    tb.Rows[index]["DecimaliPrezzo1"] = 0;
                                }
                            }
                        }
                    }
                    tbCreg.Rows.RemoveAt(0);
                }
                tbCreg.Dispose();
                tbCreg = null;
            }

            AddMessaggioListBox(_ptrLstBox, "==>> ELIMINAZIONE DEGLI ARTICOLI <<==");
            foreach (DataRow rw in tb.Rows)
            {
                if (Convert.ToInt32(rw["DecimaliPrezzo1"]) == 1)
                { 
                    if (Convert.ToInt32(rw["Suddivisione1"]) == 0)
                    {
                        AddMessaggioListBox(_ptrLstBox, "Cancellazione Articolo : " + rw["ClasseBreve"].ToString());
                    }
                    else
                    {
                        AddMessaggioListBox(_ptrLstBox, "Cancellazione Articolo : " + rw["ClasseBreve"].ToString() + ".." + Convert.ToInt32(rw["Suddivisione1"]));
                    }
                    // Only rows still marked 1 are passed on; a base row (Suddivisione1 0) takes
                    // every row of its class with it.
                    EliminaArticolo(rw["ClasseBreve"].ToString(), flagAP, Convert.ToInt32(rw["Suddivisione1"]));
                }
            }

            AddMessaggioListBox(_ptrLstBox, "==>> RIPRISTINO EVENTUALI SUDDIVISIONI CON @ <<==");
            var vClsDelete = new List<DatiFileDt5Cla>();
            // This phase runs only if at least one subdivision row was marked for deletion. For
            // each kept base row it finds the highest kept subdivision of that class among the
            // following rows, which are expected grouped by class in ascending order; the scan
            // stops at a kept row of another class.
            if (tb.Select("Suddivisione1<>0 And DecimaliPrezzo1=1").Length != 0)
            {
                for (index = 0; index < tb.Rows.Count - 1; index++)
                {
                    // se la suddivisione azzero e decimali prezzo e' a 0 vuol dire che e' una voce con suddivisione a @
                    if (Convert.ToInt32(tb.Rows[index]["DecimaliPrezzo1"]) == 0 && Convert.ToInt32(tb.Rows[index]["Suddivisione1"]) == 0)
                    {
                        int nMaxSudd = 0;
                        // se c'e' una suddivisione, quindi sono rimasti dei record appartenenti alla suddivisione
                        // seleziono il codice massimo di suddivisione.
                        for (int i = index + 1; i < tb.Rows.Count; i++)
                        {
                            if (Convert.ToInt32(tb.Rows[i]["DecimaliPrezzo1"]) == 0 && Convert.ToInt32(tb.Rows[i]["Suddivisione1"]) != 0)
                            {
                                if (string.Compare(tb.Rows[i]["ClasseLunga"].ToString(), tb.Rows[index]["ClasseLunga"].ToString()) != 0)
                                    break;
                                if (nMaxSudd < Convert.ToInt32(tb.Rows[i]["Suddivisione1"]))
                                    nMaxSudd = Convert.ToInt32(tb.Rows[i]["Suddivisione1"]);
                            }
                        }

                        // Deleted subdivisions numbered below the highest kept one are re-created.
                        // Example: kept subdivisions 2 and 5 with 1, 3, 4 and 6 deleted give
                        // nMaxSudd 5, decremented to 4, so 1, 3 and 4 are re-created and the scan
                        // stops at 6. If the highest kept is 1, the decrement gives 0 and nothing
                        // is written.
                        if (nMaxSudd > 0)
                        {
                            nMaxSudd--;
                            if (nMaxSudd > 0)
                            {
                                for (int i = index + 1; i < tb.Rows.Count; i++)
                                {
                                    if (Convert.ToInt32(tb.Rows[i]["DecimaliPrezzo1"]) == 1 && Convert.ToInt32(tb.Rows[i]["Suddivisione1"]) != 0)
                                    {
                                        if (string.Compare(tb.Rows[i]["ClasseLunga"].ToString(),
                                            tb.Rows[index]["ClasseLunga"].ToString()) == 0)
                                        {
                                            if (nMaxSudd < Convert.ToInt32(tb.Rows[i]["Suddivisione1"]))
                                                break;
                                            // The new record takes class and subdivision from the
                                            // rows; its other fields stay as DatiFileDt5Cla
                                            // creates them.
                                            vClsDelete.Add(new DatiFileDt5Cla(_tipoCalcoloMOpera));

                                            vClsDelete[vClsDelete.Count - 1].ClasseCorta = tb.Rows[index]["ClasseBreve"].ToString();
                                            vClsDelete[vClsDelete.Count - 1].ClasseLunga = tb.Rows[index]["ClasseLunga"].ToString();
                                            vClsDelete[vClsDelete.Count - 1].Suddivisione1 = Convert.ToInt32(tb.Rows[i]["Suddivisione1"]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Each re-created subdivision is a class row plus a description row of "@", which
                // IsEsisteClasseChiocciola treats as not existing. One description object is
                // reused and overwritten for every append.
                if (vClsDelete.Count != 0)
                {
                    var rw = new DatiFileDt5Des();
                    foreach (var t in vClsDelete)
                    {
                        rw.ClasseLunga = t.ClasseLunga;
                        rw.Suddivisione1 = t.Suddivisione1;
                        rw.DescrizioneRTF = "@";
                        rw.DescrizioneQRY = "@";

                        if (!flagAP)
                        {
                            PtrFileDt5Cla.ScriviRecordAppend(t);
                            PtrFileDt5Des.ScriviRecordAppend(rw);
                        }
                        else
                        {
                            PtrFileDt5ClaAP.ScriviRecordAppend(t);
                            PtrFileDt5DesAP.ScriviRecordAppend(rw);
                        }
                    }
                    rw = null;
                }
            }

            CloseDataBase();

            tb.Dispose();
            tb = null;

            AddMessaggioListBox(_ptrLstBox, "==>> FINE ELIMINAZIONE ARTICOLI <<==");
        }
        /// <summary>
        /// Does nothing when no list box is given. After adding the line it selects it, then Invoke
        /// at Background priority runs an empty delegate, which returns only after the dispatcher
        /// has handled queued work of higher priority, so the list box repaints during the long
        /// loop.
        /// </summary>
        private void AddMessaggioListBox(ListBox _ptrLstBox, string msg)
        {
            if (_ptrLstBox != null)
            {
                _ptrLstBox.Items.Add(msg);
                _ptrLstBox.SelectedIndex = _ptrLstBox.Items.Count - 1;
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
            }
        }
        public string GetUnitaMisura(string clsLunga, int sudd1, int sudd2)
        {
            return PtrFileDt5Cla.GetUnitaMisura(clsLunga, sudd1, sudd2);
        }
        /// <summary>
        /// Dispatches to the overload below with the analysis table when flagAP is true, otherwise
        /// with the price-list table.
        /// </summary>
        public void VariaPrezziInPercentuale(double perc, string inizio, string fine, bool[] colonna, string[] vCodArrot, bool sicurezzaInPiu, bool flagAP)
        {
            if (!flagAP)
            {
                VariaPrezziInPercentuale(perc, inizio, fine, colonna, vCodArrot, sicurezzaInPiu, PtrFileDt5Cla);
            }
            else
            {
                VariaPrezziInPercentuale(perc, inizio, fine, colonna, vCodArrot, sicurezzaInPiu, PtrFileDt5ClaAP);
            }
        }
        /// <summary>
        /// Loads one rounding row per price column, reads every article row selected by the range
        /// into memory, closes the connection, and then varies and writes back each row. vCodArrot
        /// and vfArrPrezzi are zero-based per column, while colonna, RelazionePrezzo and Prezzo use
        /// the one-based column number, so colonna needs NUMEROPREZZI + 1 entries with entry 0
        /// ignored.
        /// </summary>
        public void VariaPrezziInPercentuale(double perc, string inizio, string fine, bool[] colonna, string[] vCodArrot, bool sicurezzaInPiu, FileDt5Cla _ptrFileDt5Cla)
        {
            int iPreAri;
            int index;
            var dNr = new DatiFileNrd();
            var vfArrPrezzi = new List<DatiFileArrotonda02>();
            var vClaOut = new List<DatiFileDt5Cla>();
            var clInizio = new ClasseArticolo();
            var clFine = new ClasseArticolo();

            clInizio.Assign(inizio);
            clFine.Assign(fine);

            string queryFromStampaElencoPrezzi = _ptrFileDt5Cla.QueryFromStampaElencoPrezzi(clInizio.ClasseLunga,
                clFine.ClasseLunga);

            // apertura transazione database
            OpenDataBase();

            PtrFileNrd.DatiGeneraliElencoPrezzi(dNr);

            // per tutti i prezzi, ovvero colononne dell'elenco prezzi
            for (iPreAri = 1; iPreAri <= DefinizioniGenerali.NUMEROPREZZI; iPreAri++)
            {
                // Column iPreAri uses code vCodArrot[iPreAri - 1], and its row lands at
                // vfArrPrezzi[iPreAri - 1], which the variation loop reads back with the same
                // offset.
                PtrFileArrotonda02.AddTransazione(PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0).StartTransazione());
                PtrFileArrotonda02.AddCommand(PtrFileArrotonda02.VectTransaction.Count - 1, PtrFileArrotonda02.QueryWhereCodiArrot(vCodArrot[iPreAri - 1]));
                PtrFileArrotonda02.AddSQLiteDataReader(PtrFileArrotonda02.VectTransaction.Count - 1);
                index = PtrFileArrotonda02.VectTransaction.Count - 1;

                vfArrPrezzi.Add(new DatiFileArrotonda02());
                PtrFileArrotonda02.LeggiRecord(vfArrPrezzi[vfArrPrezzi.Count - 1], index);
                PtrFileArrotonda02.DisposeQuery(index);
            }

            index = 0;
            _ptrFileDt5Cla.AddTransazione(PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0).StartTransazione());
            _ptrFileDt5Cla.AddCommand(_ptrFileDt5Cla.VectTransaction.Count - 1, queryFromStampaElencoPrezzi);
            _ptrFileDt5Cla.AddSQLiteDataReader(_ptrFileDt5Cla.VectTransaction.Count - 1);
            index = _ptrFileDt5Cla.VectTransaction.Count - 1;

            // All rows are read before any update, so the reader's query slot is released before
            // ScriviRecordUpDate runs.
            while (_ptrFileDt5Cla.VectSQLiteDataReader[index].Read())
            {
                vClaOut.Add(new DatiFileDt5Cla(_tipoCalcoloMOpera));
                _ptrFileDt5Cla.LeggiRecord(vClaOut[vClaOut.Count - 1], index);
            }
            _ptrFileDt5Cla.DisposeQuery(index);
            // si chiude la transazione
            CloseDataBase();

            // ciclo while che scorre tutto l'insieme di articoli estratti
            foreach (var t in vClaOut)
            {
                for (iPreAri = 1; iPreAri <= DefinizioniGenerali.NUMEROPREZZI; iPreAri++)
                {
                    // Only columns ticked in colonna and having no price relation (empty
                    // RelazionePrezzo) are varied; related columns keep their values. The column's
                    // rounding row and sicurezzaInPiu are passed on to VariazionePercentuale.
                    if (string.IsNullOrEmpty(dNr.RelazionePrezzo[iPreAri].Trim()) && colonna[iPreAri])
                        t.Prezzo[iPreAri].VariazionePercentuale(perc, vfArrPrezzi[iPreAri - 1], sicurezzaInPiu);
                }

                // Each row is rewritten by its long class and subdivision, with single quotes
                // doubled; the variable that held the selection query is reused for this WHERE
                // clause.
                queryFromStampaElencoPrezzi = "ClasseLunga='" + (t.ClasseLunga ?? "").Replace("'", "''") + "' And Suddivisione1=" + t.Suddivisione1.ToString();

                _ptrFileDt5Cla.ScriviRecordUpDate(t, queryFromStampaElencoPrezzi);
            }
        }
        /// <summary>
        /// Re-binds the general-data table to connection 0 before filling vect, as
        /// SigleDisplayValute does.
        /// </summary>
        public void ElencoDescrizioniColonnePrezzi(List<string> vect)
        {
            _fNrd.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            _fNrd.ElencoDescrizioniColonnePrezzi(vect);
        }

        /// <summary>
        /// Runs two passes, the first over the price-list table and the second over the analysis
        /// table, each handed to ProgressDialog.Execute as a delegate. For every price column it
        /// lists the articles and recomputes the separated labour only on rows whose PercSicurezza
        /// for that column is not 0. Returns true if any row had a nonzero percentage.
        /// </summary>
        internal bool CambiaCalcoloManoOperaScorporata(FileCreg ptrFileCREG, int colPrzLavoro)
        {
            bool ret = false;
            for (int j = 1; j <= 2; j++)
            {
                ProgressDialog.Execute(null, "Ricalcolo della mano d'opera scorporata nell'E.P.", (BackgroundWorker bw) =>
                {
                    for (int i = 1; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
                    {
                        // One DatiFileDt5Cla is reused for every row of the column; each row
                        // overwrites its price, class and subdivision before the update.
                        var vu = new DatiFileDt5Cla(TipoCalcoloMOpera);
                        var vResultset = new DataTable();

                        if (j == 1)
                            PtrFileDt5Cla.ElencoArticoliModificaPrezzi(vResultset, true, i);
                        else
                            PtrFileDt5ClaAP.ElencoArticoliModificaPrezzi(vResultset, true, i);

                        foreach (DataRow t in vResultset.Rows)
                        {
                            double pSicurezza = Convert.ToDouble(t["PercSicurezza" + i.ToString()]);

                            if (pSicurezza != 0)
                            {
                                ret = true;

                                vu.AssignPrezzo(t, i);
                                vu.Prezzo[i].RielaboraManoOperaScorporata();
                                vu.ClasseLunga = t["ClasseLunga"].ToString();
                                vu.Suddivisione1 = Convert.ToInt32(t["Suddivisione1"]);
                                if (j == 1)
                                {
                                    PtrFileDt5Cla.AggiornaPrezziUnitari(vu, i);

                                    // In the price-list pass, the column equal to colPrzLavoro is
                                    // also pushed to the registrations through ptrFileCREG, keyed
                                    // by class and subdivision.
                                    if (i == colPrzLavoro)
                                        ptrFileCREG.AggiornaPrezzoUnitario(vu.Prezzo[i], vu.ClasseLunga, vu.Suddivisione1);
                                }
                                else
                                    PtrFileDt5ClaAP.AggiornaPrezziUnitari(vu, i);
                            }
                        }

                        vResultset.Dispose();
                        vResultset = null;
                    }
                }, ProgressDialogSettings.WithSubLabel);
            }
            return ret;
        }

        /// <summary>
        /// Binds the general-data table to connection 0 and runs its QueryDefault, Open and Close
        /// sequence with the connection opened through PtrAllocaDBSQLite.Open(0), then calls
        /// InizializzaDati before closing it.
        /// </summary>
        internal void InizializzaDatiGenElencoPrezzi()
        {
            _fNrd.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            _fNrd.QueryDefault();

            PtrAllocaDBSQLite.Open(0);
            _fNrd.Open();
            _fNrd.Close();

            _fNrd.InizializzaDati();

            PtrAllocaDBSQLite.Close(0);
        }

        /// <summary>
        /// Allocates the general base-archive database as the source, copies units of measure,
        /// currencies, rounding tables, exchange rates and print headers into this database's
        /// connection 0, and releases the source when done.
        /// </summary>
        internal void CopiaArchiviDiBase()
        {
            var dtb = new GestioneDatabase();

            dtb.AllocaDataBaseArchiviDiBaseGenerali();

            var ptrDB = dtb.PtrAllocaDB;

            // apertura transazione database
            PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0).VerifyOpen();

            CopiaArchivioUnitaMisura(ptrDB);
            CopiaArchivioValute(ptrDB);
            CopiaTabelleArrotondamento(ptrDB);
            CopiaCambio(ptrDB);
            CopiaTestataPiedeStampe(ptrDB);

            PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0).VerifyClose();

            dtb.DisposeDati();
            dtb = null;
        }

        /// <summary>
        /// Each copier binds its table to connection 0, sets the default query, generates the table
        /// and then copies the rows from the source database.
        /// </summary>
        private void CopiaArchivioUnitaMisura(AllocaDataBaseSQLiteNet4CSharp dbSourceSQLite)
        {
            _fUnitaMisura.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);

            _fUnitaMisura.QueryDefault();
            _fUnitaMisura.GeneraTabella();

            _fUnitaMisura.CopiaArchivio(dbSourceSQLite);
        }
        private void CopiaTestataPiedeStampe(AllocaDataBaseSQLiteNet4CSharp dbSourceSQLite)
        {
            _fTestataPiedeStampe.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);

            _fTestataPiedeStampe.QueryDefault();
            _fTestataPiedeStampe.GeneraTabella();

            _fTestataPiedeStampe.CopiaArchivio(dbSourceSQLite);
        }
        private void CopiaArchivioValute(AllocaDataBaseSQLiteNet4CSharp dbSourceSQLite)
        {
            _fValute.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);

            _fValute.QueryDefault();
            _fValute.GeneraTabella();

            _fValute.CopiaArchivio(dbSourceSQLite);
        }

        /// <summary>
        /// Both rounding tables are bound and given their default query before either is generated
        /// and filled.
        /// </summary>
        private void CopiaTabelleArrotondamento(AllocaDataBaseSQLiteNet4CSharp dbSourceSQLite)
        {
            _fArrotonda1.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            _fArrotonda2.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);

            _fArrotonda1.QueryDefault();
            _fArrotonda2.QueryDefault();

            _fArrotonda1.GeneraTabella();
            _fArrotonda1.CopiaArchivio(dbSourceSQLite);

            _fArrotonda2.GeneraTabella();
            _fArrotonda2.CopiaArchivio(dbSourceSQLite);
        }

        /// <summary>
        /// Unlike the other copiers, the exchange table is prepared with Open and Close rather than
        /// GeneraTabella before copying.
        /// </summary>
        private void CopiaCambio(AllocaDataBaseSQLiteNet4CSharp dbSourceSQLite)
        {
            _fCambio.PtrConnessioneSQLiteNet4CSharp = PtrAllocaDBSQLite.GetPtrConnessioneSQLiteNetCSharp(0);
            
            _fCambio.QueryDefault();
            _fCambio.Open();
            _fCambio.Close();

            _fCambio.CopiaArchivio(dbSourceSQLite);
        }
        #endregion
    }

}
