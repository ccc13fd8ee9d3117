/*
 * Edits the FileCategorieArticoli records in a grid backed by a SQLite table. FileToForm fills the
 * element combo box from the suddivisioni list, reads every stored record into _vect and appends
 * 100 blank rows for new entries. FormToFile empties the table and writes back only the rows that
 * have both Codice and Descrizione set. DeAlloca releases the database object and the list, and
 * after it the control can neither load nor save.
 */
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Database;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Dialoghi.ABase;
using ComWin2016.Files.ABase;
using ComWin2016.GestoreDialoghi;
using ComWin2016.GestoreDialoghi.Utility;

namespace ComWin2016.Dialoghi.ABase
{
    /// <summary>
    /// Logica di interazione per UCtrlArchivioCategorieArticoli.xaml
    /// </summary>
    public partial class UCtrlArchivioCategorieArticoli : UserControl
    {
        private GestioneDatabase _gstDB;
        private List<DatiFileCategorieArticoli> _vect;

        /// <summary>
        /// Alloca must run before _gstDB is used. A null ptr makes the control open the general
        /// base-archive database itself, as DlgWinArchiviBaseGenerali does; a non-null ptr is only
        /// stored.
        /// </summary>
        public UCtrlArchivioCategorieArticoli(Lavoro ptr)
        {
            InitializeComponent();
            this.Alloca();
            _gstDB.PtrLavoroAttuale = ptr;
            if(ptr == null)
            {
                _gstDB.AllocaDataBaseArchiviDiBaseGenerali();
            }
        }
        private void Alloca()
        {
            _gstDB = new GestioneDatabase();
            _vect = new List<DatiFileCategorieArticoli>();
        }
        /// <summary>
        /// Each combo item is built as code, " - " and description from the list that
        /// GetElencoSuddivisioniTabAP fills; the combo is cleared first, so repeated loads do not
        /// duplicate items.
        /// </summary>
        private void AggiornaCombBoxElemAp()
        {
            cmbBoxCodElemento.Items.Clear();
            List<DatiFileSuddivisioneVociTabellaAP> vectDati = new List<DatiFileSuddivisioneVociTabellaAP>();
            _gstDB.GetElencoSuddivisioniTabAP(vectDati);
            foreach (DatiFileSuddivisioneVociTabellaAP dati in vectDati)
            {
                cmbBoxCodElemento.Items.Add(dati.Codice + " - " + dati.Descrizione);
            }
            vectDati.Clear();
            vectDati = null;
        }
        internal void FileToForm()
        {
            this.AggiornaCombBoxElemAp();
            FileCategorieArticoli fileCategorieArticoli = new FileCategorieArticoli();
            // Connection 0 of _gstDB.PtrAllocaDB serves both this read and the write in
            // FormToFile.
            fileCategorieArticoli.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            fileCategorieArticoli.GeneraTabella();
            fileCategorieArticoli.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            fileCategorieArticoli.AddTransazione(fileCategorieArticoli.PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            fileCategorieArticoli.AddCommand(fileCategorieArticoli.VectTransaction.Count - 1, fileCategorieArticoli.StringaQueryDefault);
            fileCategorieArticoli.AddSQLiteDataReader(fileCategorieArticoli.VectTransaction.Count - 1);
            // idx is the position of the transaction just added; the same index selects its
            // command, its data reader and what DisposeQuery releases.
            int idx = fileCategorieArticoli.VectTransaction.Count - 1;
            _vect.Clear();
            // Each row returned becomes a new record filled by LeggiRecord; an empty table leaves
            // only the blank rows added below.
            while (fileCategorieArticoli.VectSQLiteDataReader[idx].Read() == true)
            {
                _vect.Add(new DatiFileCategorieArticoli());
                fileCategorieArticoli.LeggiRecord(_vect[_vect.Count - 1], idx);
            }
            fileCategorieArticoli.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            fileCategorieArticoli.DisposeQuery(idx, true, true, true, true);
            fileCategorieArticoli.DisposeDati();
            fileCategorieArticoli = null;
            // Blank rows for new entries: with 5 stored categories, the grid shows 105 rows.
            int numeroRecords = 100;
            for (int i = 1; i <= numeroRecords; i++)
            {
                _vect.Add(new DatiFileCategorieArticoli());
            }
            grdDati.ItemsSource = _vect;
            grdDati.RefreshData();
        }
        internal void FormToFile()
        {
            FileCategorieArticoli fileCategorieArticoli = new FileCategorieArticoli();
            fileCategorieArticoli.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            // The table is emptied first, so the saved content is exactly the qualifying rows of
            // _vect.
            fileCategorieArticoli.Delete("");
            foreach(DatiFileCategorieArticoli dati in _vect)
            {
                // Rows without both Codice and Descrizione, such as unused blank rows, are
                // skipped. CodiceElementoAP is only rewritten through GetCodice, not checked, and
                // the rewrite changes the list item that the grid shows.
                if (string.IsNullOrEmpty(dati.Codice) == false && string.IsNullOrEmpty(dati.Descrizione) == false)
                {
                    dati.CodiceElementoAP = GestioneCodici.GetCodice(dati.CodiceElementoAP);
                    fileCategorieArticoli.ScriviRecordAppend(dati);
                }
            }
            fileCategorieArticoli.DisposeDati();
            fileCategorieArticoli = null;
        }
        internal void DeAlloca()
        {
            // Releases the database object before dropping both references; the control must not
            // be loaded or saved after this.
            _gstDB.DisposeDati();
            _vect.Clear();
            _gstDB = null;
            _vect = null;
        }
    }
}
