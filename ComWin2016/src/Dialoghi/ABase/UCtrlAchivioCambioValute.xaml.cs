/*
 * Edits the FileCambioValute records in a grid backed by a SQLite table. FileToForm fills two
 * combo boxes from the valute list, reads every stored record into _vect and appends 100 blank
 * rows for new entries. FormToFile empties the table and writes back only the rows that have both
 * nation codes set, so clearing a row's codes drops that row on the next save. DeAlloca releases
 * the database object and the list, and after it the control can neither load nor save.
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
    /// Logica di interazione per UCtrlAchivioCambioValute.xaml
    /// </summary>
    public partial class UCtrlAchivioCambioValute : UserControl
    {
        private GestioneDatabase _gstDB;
        private List<DatiFileCambioValute> _vect;

        /// <summary>
        /// Alloca must run before _gstDB is used. A null ptr makes the control open the general
        /// base-archive database itself, which is how DlgWinArchiviBaseGenerali builds it; a
        /// non-null ptr is only stored.
        /// </summary>
        public UCtrlAchivioCambioValute(Lavoro ptr)
        {
            InitializeComponent();
            this.Alloca();
            _gstDB.PtrLavoroAttuale = ptr;
            if (ptr == null)
            {
                _gstDB.AllocaDataBaseArchiviDiBaseGenerali();
            }
        }
        private void Alloca()
        {
            _gstDB = new GestioneDatabase();
            _vect= new List<DatiFileCambioValute>();
        }

        /// <summary>
        /// Both combo boxes get the same items, each built as code, " - " and nation, from the list
        /// that GetElencoValute fills.
        /// </summary>
        private void AggiornaCombBoxValute()
        {
            cmbBoxCodNaz1.Items.Clear();
            cmbBoxCodNaz2.Items.Clear();
            List<DatiFileValute> vectDati = new List<DatiFileValute>();
            _gstDB.GetElencoValute(vectDati);
            foreach (DatiFileValute dati in vectDati)
            {
                cmbBoxCodNaz1.Items.Add(dati.Codice + " - " + dati.Nazione);
                cmbBoxCodNaz2.Items.Add(dati.Codice + " - " + dati.Nazione);
            }
            vectDati.Clear();
            vectDati = null;
        }
        internal void FileToForm()
        {
            this.AggiornaCombBoxValute();
            FileCambioValute fileCambiValute = new FileCambioValute();
            // Connection 0 of _gstDB.PtrAllocaDB is used both for reading here and for writing in
            // FormToFile.
            fileCambiValute.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            fileCambiValute.GeneraTabella();
            fileCambiValute.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            fileCambiValute.AddTransazione(fileCambiValute.PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            fileCambiValute.AddCommand(fileCambiValute.VectTransaction.Count - 1, fileCambiValute.StringaQueryDefault);
            fileCambiValute.AddSQLiteDataReader(fileCambiValute.VectTransaction.Count - 1);
            // idx is the position of the transaction just added; the same index picks its command,
            // its data reader and what DisposeQuery releases below.
            int idx = fileCambiValute.VectTransaction.Count - 1;
            _vect.Clear();
            // Each row the reader returns becomes a new record filled by LeggiRecord. An empty
            // table leaves _vect empty before the padding.
            while (fileCambiValute.VectSQLiteDataReader[idx].Read() == true)
            {
                _vect.Add(new DatiFileCambioValute());
                fileCambiValute.LeggiRecord(_vect[_vect.Count - 1], idx);
            }
            fileCambiValute.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            fileCambiValute.DisposeQuery(idx, true, true, true, true);
            fileCambiValute.DisposeDati();
            fileCambiValute = null;
            // Blank rows for new entries: with 3 stored records, the grid shows 103 rows.
            int numeroRecords = 100;
            for (int i = 1; i <= numeroRecords; i++)
            {
                _vect.Add(new DatiFileCambioValute());
            }
            grdDati.ItemsSource = _vect;
            grdDati.RefreshData();
        }
        internal void FormToFile()
        {
            FileCambioValute fileCambiValute = new FileCambioValute();
            fileCambiValute.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            // The whole table is cleared first and rebuilt from _vect, so the grid's content
            // replaces everything stored.
            fileCambiValute.Delete("");
            foreach(DatiFileCambioValute dati in _vect)
            {
                // Rows missing either code, including unused blank rows, are skipped. GetCodice
                // rewrites both codes on the list items themselves, so the grid shows the
                // rewritten values afterwards.
                if (string.IsNullOrEmpty(dati.CodiceNazione1) == false && string.IsNullOrEmpty(dati.CodiceNazione2) == false)
                {
                    dati.CodiceNazione1 = GestioneCodici.GetCodice(dati.CodiceNazione1);
                    dati.CodiceNazione2 = GestioneCodici.GetCodice(dati.CodiceNazione2);
                    fileCambiValute.ScriviRecordAppend(dati);
                }
            }
            fileCambiValute.DisposeDati();
            fileCambiValute = null;
        }
        internal void DeAlloca()
        {
            // Releases the database object before dropping both references; any later FileToForm
            // or FormToFile call would find them null.
            _gstDB.DisposeDati();
            _vect.Clear();
            _gstDB = null;
            _vect = null;
        }

    }
}
