/*
 * Edits a list of DatiFileValute rows in the grdDati grid and writes it back through FileValute.
 * FileToForm loads the list through GetElencoValute, appends blank rows and binds it to the grid.
 * FormToFile stores every row whose Codice is set. DeAlloca frees the database object and the
 * list.
 */
#pragma warning disable 1591

namespace ComWin2016.Dialoghi.ABase {
    
    
    /// <summary>
    /// Interaction logic for UCtrlArchivioValute.xaml
    /// </summary>
    public partial class UCtrlArchivioValute : System.Windows.Controls.UserControl {
        
        private ComWin2016.Calcoli.Database.GestioneDatabase _gstDB;
        
        /// <summary>
        /// Grid data source. Edits made in the grid land in these objects, and FormToFile reads
        /// from them.
        /// </summary>
        private System.Collections.Generic.List<ComWin2016.Files.ABase.DatiFileValute> _vect;

        public UCtrlArchivioValute(ComWin2016.Calcoli.Gestione.Lavoro ptr) {
            this.InitializeComponent();
            this.Alloca();
            this._gstDB.PtrLavoroAttuale = ptr;
            if (ptr == null) {
                this._gstDB.AllocaDataBaseArchiviDiBaseGenerali();
            }
        }
        
        private void Alloca() {
            this._gstDB = new ComWin2016.Calcoli.Database.GestioneDatabase();
            this._vect = new System.Collections.Generic.List<ComWin2016.Files.ABase.DatiFileValute>();
        }
        
        internal void FileToForm() {
            // Variabili locali di lavoro
            int indice;
            // Inizio
            this._gstDB.GetElencoValute(this._vect);
            // Appends 100 blank rows after the stored ones so new entries can be typed in. They
            // are not saved unless a Codice is entered.
            for (indice = 1; (indice <= 100); indice++) {
                this._vect.Add(new ComWin2016.Files.ABase.DatiFileValute());
            }
            this.grdDati.ItemsSource = this._vect;
            this.grdDati.RefreshData();
        }
        
        internal void FormToFile() {
            // Variabili locali di lavoro
            ComWin2016.Files.ABase.FileValute fileFile;
            // Inizio
            fileFile = new ComWin2016.Files.ABase.FileValute();
            fileFile.PtrConnessioneSQLiteNet4CSharp = this._gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            // Delete is called before any row is appended.
            fileFile.Delete("");
            foreach (ComWin2016.Files.ABase.DatiFileValute datiFile in this._vect) {
                // A null or empty Codice skips the row. For example, 5 stored rows followed by 100
                // untouched blanks give 5 appends.
                if (string.IsNullOrEmpty(datiFile.Codice)) {
                }
                else {
                    fileFile.ScriviRecordAppend(datiFile);
                }
            }
            fileFile.DisposeDati();
            fileFile = null;
        }
        
        internal void DeAlloca() {
            this._gstDB.DisposeDati();
            this._vect.Clear();
            this._gstDB = null;
            this._vect = null;
        }
    }
}

#pragma warning restore 1591
