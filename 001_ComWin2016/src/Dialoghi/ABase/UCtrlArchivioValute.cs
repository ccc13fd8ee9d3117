#pragma warning disable 1591

namespace ComWin2016.Dialoghi.ABase {
    
    
    /// <summary>
    /// Interaction logic for UCtrlArchivioValute.xaml
    /// </summary>
    public class UCtrlArchivioValute : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        private ComWin2016.Calcoli.Database.GestioneDatabase _gstDB;
        
        private System.Collections.Generic.List<ComWin2016.Files.ABase.DatiFileValute> _vect;
        
        
        #line 14 "..\..\..\Dialoghi\ABase\UCtrlArchivioValute.xaml"
        internal DevExpress.Xpf.Grid.GridControl grdDati;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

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
            fileFile.Delete("");
            foreach (ComWin2016.Files.ABase.DatiFileValute datiFile in this._vect) {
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

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/ComWin2016;component/dialoghi/abase/uctrlarchiviovalute.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Dialoghi\ABase\UCtrlArchivioValute.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.grdDati = ((DevExpress.Xpf.Grid.GridControl)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
