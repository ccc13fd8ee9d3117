/*
 * Edits one flat table of DatiFileSuddivisioneVociTabellaAP records in a grid, using the general
 * base archives of its own GestioneDatabase. FileToForm fills the grid from the database plus 100
 * blank entry rows, FormToFile writes the grid back, and DeAlloca releases everything and must
 * come last.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using ComWin2016.Calcoli.Database;
using ComWin2016.Files.ABase;

namespace ComWin2016.Dialoghi.ABase
{
    /// <summary>
    /// Logica di interazione per UCtrlArchivioSuddivisioneVociAP.xaml
    /// </summary>
    public partial class UCtrlArchivioSuddivisioneVociAP : UserControl
    {
        private GestioneDatabase _gstDB;

        private List<DatiFileSuddivisioneVociTabellaAP> _vectUm;

        public UCtrlArchivioSuddivisioneVociAP()
        {
            InitializeComponent();
            Alloca();
            _gstDB.AllocaDataBaseArchiviDiBaseGenerali();
        }

        private void Alloca()
        {
            _gstDB = new GestioneDatabase();
            _vectUm = new List<DatiFileSuddivisioneVociTabellaAP>();
        }
        internal void FileToForm()
        {
            // The stored records come first; the 100 blank rows appended after them give room for
            // new entries.
            _gstDB.GetElencoSuddivisioniTabAP(_vectUm);

            for (int i = 1; i <= 100; i++)
            {
                _vectUm.Add(new DatiFileSuddivisioneVociTabellaAP());
            }

            grdDati.ItemsSource = _vectUm;
            grdDati.RefreshData();
        }

        internal void FormToFile()
        {
            FileSuddivisioneVociTabellaAP objDB = new FileSuddivisioneVociTabellaAP();
            objDB.PtrConnessioneSQLiteNet4CSharp = _gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);

            // Delete runs before the appends, and only rows with a non-empty Codice are written,
            // so the blank padding rows are never stored.
            objDB.Delete("");
            foreach (DatiFileSuddivisioneVociTabellaAP vRec in _vectUm)
            {
                if (!String.IsNullOrEmpty(vRec.Codice)) objDB.ScriviRecordAppend(vRec);
            }

            objDB.DisposeDati();
            objDB = null;
        }

        internal void DeAlloca()
        {
            _gstDB.DisposeDati();
            _vectUm.Clear();

            _gstDB = null;
            _vectUm = null;
        }
    }
}
