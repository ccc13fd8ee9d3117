#pragma warning disable 1591

namespace ComWin2016.Dialoghi.ABase {
    
    
    /// <summary>
    /// Interaction logic for UCtrlArchivioTestataPiedePerStampe.xaml
    /// </summary>
    public class UCtrlArchivioTestataPiedePerStampe : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        private ComWin2016.Calcoli.Database.GestioneDatabase _gstDB;
        
        
        #line 14 "..\..\..\Dialoghi\ABase\UCtrlArchivioTestataPiedePerStampe.xaml"
        internal DevExpress.Xpf.Core.DXTabControl dXTabControl1;
        
        #line default
        #line hidden
        
        
        #line 15 "..\..\..\Dialoghi\ABase\UCtrlArchivioTestataPiedePerStampe.xaml"
        internal DevExpress.Xpf.Core.DXTabItem dXTabItemTest1aPagina;
        
        #line default
        #line hidden
        
        
        #line 17 "..\..\..\Dialoghi\ABase\UCtrlArchivioTestataPiedePerStampe.xaml"
        internal DevExpress.Xpf.Editors.TextEdit textEditPrimaPagina;
        
        #line default
        #line hidden
        
        
        #line 29 "..\..\..\Dialoghi\ABase\UCtrlArchivioTestataPiedePerStampe.xaml"
        internal DevExpress.Xpf.Core.DXTabItem dXTabItemPiedeUPagina;
        
        #line default
        #line hidden
        
        
        #line 31 "..\..\..\Dialoghi\ABase\UCtrlArchivioTestataPiedePerStampe.xaml"
        internal DevExpress.Xpf.Editors.TextEdit textEditUltimaPaginaEco;
        
        #line default
        #line hidden
        
        
        #line 43 "..\..\..\Dialoghi\ABase\UCtrlArchivioTestataPiedePerStampe.xaml"
        internal DevExpress.Xpf.Core.DXTabItem dXTabItemPiedeUPaginaGen;
        
        #line default
        #line hidden
        
        
        #line 45 "..\..\..\Dialoghi\ABase\UCtrlArchivioTestataPiedePerStampe.xaml"
        internal DevExpress.Xpf.Editors.TextEdit textEditUltimaPaginaGen;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        public UCtrlArchivioTestataPiedePerStampe(ComWin2016.Calcoli.Gestione.Lavoro ptr) {
            this.InitializeComponent();
            this.Alloca();
            this._gstDB.PtrLavoroAttuale = ptr;
            if (ptr == null) {
                this._gstDB.AllocaDataBaseArchiviDiBaseGenerali();
            }
        }
        
        private void Alloca() {
            this._gstDB = new ComWin2016.Calcoli.Database.GestioneDatabase();
        }
        
        internal void FileToForm() {
            // Variabili locali di lavoro
            int queryNumero;
            ComWin2016.Files.ABase.FileTestataPiedeStampe fileFile;
            int numRecDB;
            ComWin2016.Files.ABase.DatiFileTestataPiedeStampe recFileElenco;
            string s01;
            string s02;
            string s03;
            // Inizio
            queryNumero = 0;
            fileFile = new ComWin2016.Files.ABase.FileTestataPiedeStampe();
            fileFile.PtrConnessioneSQLiteNet4CSharp = this._gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            fileFile.GeneraTabella();
            recFileElenco = new ComWin2016.Files.ABase.DatiFileTestataPiedeStampe();
            // Leggo ed analizzo
            fileFile.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
            fileFile.AddTransazione(fileFile.PtrConnessioneSQLiteNet4CSharp.StartTransazione());
            fileFile.AddCommand(queryNumero, fileFile.StringaQueryDefault);
            fileFile.AddSQLiteDataReader(queryNumero);
            numRecDB = 0;
            s01 = "";
            s02 = "";
            s03 = "";
            while (fileFile.VectSQLiteDataReader[queryNumero].Read()) {
                fileFile.LeggiRecord(recFileElenco, 0);
                numRecDB++;
                if (numRecDB == 1) {
                    s01 = recFileElenco.Descrizione;
                }
                else if (numRecDB == 2) {
                    s02 = recFileElenco.Descrizione;
                }
                else if (numRecDB == 3) {
                    s03 = recFileElenco.Descrizione;
                }
            }
            // Rilascio memoria etc
            fileFile.PtrConnessioneSQLiteNet4CSharp.VerifyClose();
            fileFile.DisposeQuery(queryNumero, true, true, true, true);
            fileFile.DisposeDati();
            fileFile = null;
            // Aggiorna Form
            this.textEditPrimaPagina.Text = s01;
            this.textEditUltimaPaginaEco.Text = s02;
            this.textEditUltimaPaginaGen.Text = s03;
        }
        
        internal void FormToFile() {
            // Variabili locali di lavoro
            ComWin2016.Files.ABase.FileTestataPiedeStampe fileFile;
            ComWin2016.Files.ABase.DatiFileTestataPiedeStampe recFileDati;
            // Inizio
            fileFile = new ComWin2016.Files.ABase.FileTestataPiedeStampe();
            fileFile.PtrConnessioneSQLiteNet4CSharp = this._gstDB.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            recFileDati = new ComWin2016.Files.ABase.DatiFileTestataPiedeStampe();
            // Scrive il file
            fileFile.Delete("");
            recFileDati.Codice = "01";
            recFileDati.Descrizione = this.textEditPrimaPagina.Text;
            fileFile.ScriviRecordAppend(recFileDati);
            recFileDati.Codice = "02";
            recFileDati.Descrizione = this.textEditUltimaPaginaEco.Text;
            fileFile.ScriviRecordAppend(recFileDati);
            recFileDati.Codice = "03";
            recFileDati.Descrizione = this.textEditUltimaPaginaGen.Text;
            fileFile.ScriviRecordAppend(recFileDati);
            // Rilascio memoria etc
            fileFile.DisposeDati();
        }
        
        internal void DeAlloca() {
            this._gstDB.DisposeDati();
            this._gstDB = null;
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
            System.Uri resourceLocater = new System.Uri("/ComWin2016;component/dialoghi/abase/uctrlarchiviotestatapiedeperstampe.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Dialoghi\ABase\UCtrlArchivioTestataPiedePerStampe.xaml"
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
            this.dXTabControl1 = ((DevExpress.Xpf.Core.DXTabControl)(target));
            return;
            case 2:
            this.dXTabItemTest1aPagina = ((DevExpress.Xpf.Core.DXTabItem)(target));
            return;
            case 3:
            this.textEditPrimaPagina = ((DevExpress.Xpf.Editors.TextEdit)(target));
            return;
            case 4:
            this.dXTabItemPiedeUPagina = ((DevExpress.Xpf.Core.DXTabItem)(target));
            return;
            case 5:
            this.textEditUltimaPaginaEco = ((DevExpress.Xpf.Editors.TextEdit)(target));
            return;
            case 6:
            this.dXTabItemPiedeUPaginaGen = ((DevExpress.Xpf.Core.DXTabItem)(target));
            return;
            case 7:
            this.textEditUltimaPaginaGen = ((DevExpress.Xpf.Editors.TextEdit)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
