/*
 * Edits a list of DatiFileUnitaMisura rows in the grdDati grid and saves it back through
 * FileUnitaMisura. FileToForm fills _vectUm from the database object, pads it with blank rows and
 * binds it to the grid. FormToFile writes back only the rows that have a Codice. DeAlloca releases
 * both fields.
 */
#pragma warning disable 1591

namespace ComWin2016.Dialoghi.ABase {
    
    
    /// <summary>
    /// Interaction logic for UCtrlArchivioUnitaMisura.xaml
    /// </summary>
    public partial class UCtrlArchivioUnitaMisura : System.Windows.Controls.UserControl {
        
        private ComWin2016.Calcoli.Database.GestioneDatabase _gstDB;
        
        /// <summary>
        /// Bound as the grid's ItemsSource, so grid edits change these objects directly, and
        /// FormToFile saves exactly what is in this list.
        /// </summary>
        private System.Collections.Generic.List<ComWin2016.Files.ABase.DatiFileUnitaMisura> _vectUm;

        public UCtrlArchivioUnitaMisura(ComWin2016.Calcoli.Gestione.Lavoro ptr) {
            this.InitializeComponent();
            this.Alloca();
            this._gstDB.PtrLavoroAttuale = ptr;
            if (ptr == null) {
                this._gstDB.AllocaDataBaseArchiviDiBaseGenerali();
            }
        }
        
        private void Alloca() {
            this._gstDB = new ComWin2016.Calcoli.Database.GestioneDatabase();
            this._vectUm = new System.Collections.Generic.List<ComWin2016.Files.ABase.DatiFileUnitaMisura>();
        }
        
        internal void FileToForm() {
            // Variabili locali di lavoro
            int indice;
            // Inizio
            this._gstDB.GetElencoUnitaMisura(this._vectUm);
            // Adds 100 empty records after the loaded ones to give the grid room for new entries.
            // They are dropped again on save while their Codice stays empty.
            for (indice = 1; (indice <= 100); indice++) {
                this._vectUm.Add(new ComWin2016.Files.ABase.DatiFileUnitaMisura());
            }
            this.grdDati.ItemsSource = this._vectUm;
            this.grdDati.RefreshData();
        }
        
        internal void FormToFile() {
            // Variabili locali di lavoro
            ComWin2016.Files.ABase.FileUnitaMisura fileFile;
            // Inizio
            fileFile = new ComWin2016.Files.ABase.FileUnitaMisura();
            fileFile.PtrConnessioneSQLiteNet4CSharp = this._gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            // Delete runs before the loop, and only the rows that pass the Codice check are
            // appended afterwards.
            fileFile.Delete("");
            foreach (ComWin2016.Files.ABase.DatiFileUnitaMisura datiFile in this._vectUm) {
                // Rows with a null or empty Codice are skipped. For example, 3 filled rows plus
                // the 100 blanks append exactly 3 records.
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
            this._vectUm.Clear();
            this._gstDB = null;
            this._vectUm = null;
        }
    }
}

#pragma warning restore 1591
