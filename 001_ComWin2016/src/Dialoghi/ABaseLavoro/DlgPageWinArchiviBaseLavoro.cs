#pragma warning disable 1591

namespace ComWin2016.Dialoghi.ABaseLavoro {
    using DevExpress.Xpf.NavBar;
    
    
    /// <summary>
    /// Interaction logic for DlgPageWinArchiviBaseLavoro.xaml
    /// </summary>
    public class DlgPageWinArchiviBaseLavoro : DevExpress.Xpf.Core.DXWindow, System.Windows.Markup.IComponentConnector {
        
        private int _numeroPaginaAttiva;
        
        private ComWin2016.Dialoghi.ABase.UCtrlArchivioValute _ptrDlgPaginaArchivioValute;
        
        private ComWin2016.Dialoghi.ABase.UCtrlAchivioCambioValute _ptrDlgPaginaArchivoCambio;
        
        private ComWin2016.Dialoghi.ABase.UCtrlArchivioTabelleArrotondamento _ptrDlgPaginaArchivoTabelleArrotondamento;

        private ComWin2016.Dialoghi.ABase.UCtrlArchivioUnitaMisura _ptrDlgPaginaArchivoUnitaMisura;

        private ComWin2016.Dialoghi.ABase.UCtrlArchivioCategorieArticoli _ptrDlgPaginaArchivoCategorieArticoli;

        private ComWin2016.Dialoghi.ABase.UCtrlArchivioRipartizioni _ptrDlgPaginaArchivoRipartizioni;

        private ComWin2016.Dialoghi.ABase.UCtrlArchivioFirmeStampe _ptrDlgPaginaArchivioFirmePerStampe;

        private ComWin2016.Dialoghi.ABase.UCtrlArchivioTestataPiedePerStampe _ptrDlgPaginaArchivioTestataPiedePerStampe;
        
        private ComWin2016.Calcoli.Gestione.Lavoro _ptrLavoroAttuale;
        
        private string _caption;
        
        
        #line 235 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
        internal DevExpress.Xpf.Docking.DocumentPanel docPanel;
        
        #line default
        #line hidden
        
        
        #line 243 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
        internal System.Windows.Controls.Border frameArchivio;
        
        #line default
        #line hidden
        
        
        #line 250 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
        internal System.Windows.Controls.Button btnOK;
        
        #line default
        #line hidden
        
        
        #line 255 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
        internal System.Windows.Controls.Button btnUscita;
        
        #line default
        #line hidden

        #line 260 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
        internal System.Windows.Controls.Button btnHelp;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        public DlgPageWinArchiviBaseLavoro(ComWin2016.Calcoli.Gestione.Lavoro ptr) {
            this.InitializeComponent();
            this._caption = "Archivi base del lavoro - " + MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].NomeLavoro.ToUpper();
            this._ptrLavoroAttuale = ptr;
        }
        
        private void Init() {
            this._ptrDlgPaginaArchivioValute = null;
            this._ptrDlgPaginaArchivoCambio = null;
            this._ptrDlgPaginaArchivoTabelleArrotondamento = null;
            this._ptrDlgPaginaArchivoUnitaMisura = null;
            this._ptrDlgPaginaArchivoCategorieArticoli = null;
            this._ptrDlgPaginaArchivioFirmePerStampe = null;
            this._ptrDlgPaginaArchivioTestataPiedePerStampe = null;
            this._ptrDlgPaginaArchivoRipartizioni = null;
        }
        
        private void LoadPagina(int pagina) {
            try {
                // Aggiorna
                this._numeroPaginaAttiva = pagina;
                // Archivi
                if (pagina == 1) {
                    // Valute
                    if (this._ptrDlgPaginaArchivioValute == null) {
                        this._ptrDlgPaginaArchivioValute = new ComWin2016.Dialoghi.ABase.UCtrlArchivioValute(this._ptrLavoroAttuale);
                    }
                    this.docPanel.Caption = "Archivio Valute";
                    this.frameArchivio.Child = this._ptrDlgPaginaArchivioValute;
                    this._ptrDlgPaginaArchivioValute.FileToForm();
                }
                else if (pagina == 2) {
                    // Cambio Valute
                    if (this._ptrDlgPaginaArchivoCambio == null) {
                        this._ptrDlgPaginaArchivoCambio = new ComWin2016.Dialoghi.ABase.UCtrlAchivioCambioValute(this._ptrLavoroAttuale);
                    }
                    this.docPanel.Caption = "Archivio dei Cambi";
                    this.frameArchivio.Child = this._ptrDlgPaginaArchivoCambio;
                    this._ptrDlgPaginaArchivoCambio.FileToForm();
                }
                else if (pagina == 3) {
                    // Tabelle di arrotondamento
                    if (this._ptrDlgPaginaArchivoTabelleArrotondamento == null) {
                        this._ptrDlgPaginaArchivoTabelleArrotondamento = new ComWin2016.Dialoghi.ABase.UCtrlArchivioTabelleArrotondamento(this._ptrLavoroAttuale);
                    }
                    this.docPanel.Caption = "Archivio Tabelle arrotondamento";
                    this.frameArchivio.Child = this._ptrDlgPaginaArchivoTabelleArrotondamento;
                    this._ptrDlgPaginaArchivoTabelleArrotondamento.AggiornaDatiForm();
                }
                else if (pagina == 4) {
                    // Archivio Unita di Misura
                    if (this._ptrDlgPaginaArchivoUnitaMisura == null) {
                        this._ptrDlgPaginaArchivoUnitaMisura = new ComWin2016.Dialoghi.ABase.UCtrlArchivioUnitaMisura(this._ptrLavoroAttuale);
                    }
                    this.docPanel.Caption = "Archivio Unità di Misura";
                    this.frameArchivio.Child = this._ptrDlgPaginaArchivoUnitaMisura;
                    this._ptrDlgPaginaArchivoUnitaMisura.FileToForm();
                }
                else if (pagina == 6) {
                    // Categorie Articoli
                    if (this._ptrDlgPaginaArchivoCategorieArticoli == null) {
                        this._ptrDlgPaginaArchivoCategorieArticoli = new ComWin2016.Dialoghi.ABase.UCtrlArchivioCategorieArticoli(this._ptrLavoroAttuale);
                    }
                    this.docPanel.Caption = "Archivio Categorie Articoli";
                    this.frameArchivio.Child = this._ptrDlgPaginaArchivoCategorieArticoli;
                    this._ptrDlgPaginaArchivoCategorieArticoli.FileToForm();
                }
                else if (pagina == 9) {
                    // Archivio Firme Stampe
                    if (this._ptrDlgPaginaArchivioFirmePerStampe == null) {
                        this._ptrDlgPaginaArchivioFirmePerStampe = new ComWin2016.Dialoghi.ABase.UCtrlArchivioFirmeStampe(this._ptrLavoroAttuale);
                    }
                    this.docPanel.Caption = "Firme per le Stampe della Contabilità";
                    this.frameArchivio.Child = this._ptrDlgPaginaArchivioFirmePerStampe;
                    this._ptrDlgPaginaArchivioFirmePerStampe.FileToForm();
                }
                else if (pagina == 10) {
                    // Archivio Testata Piede Per Stampe
                    if (this._ptrDlgPaginaArchivioTestataPiedePerStampe == null) {
                        this._ptrDlgPaginaArchivioTestataPiedePerStampe = new ComWin2016.Dialoghi.ABase.UCtrlArchivioTestataPiedePerStampe(this._ptrLavoroAttuale);
                    }
                    this.docPanel.Caption = "Testata e Piede per le Stampe";
                    this.frameArchivio.Child = this._ptrDlgPaginaArchivioTestataPiedePerStampe;
                    this._ptrDlgPaginaArchivioTestataPiedePerStampe.FileToForm();
                }
                else if (pagina == 11) {
                    // Archivio Ripartizioni
                    if (this._ptrDlgPaginaArchivoRipartizioni == null) {
                        this._ptrDlgPaginaArchivoRipartizioni = new ComWin2016.Dialoghi.ABase.UCtrlArchivioRipartizioni(this._ptrLavoroAttuale);
                    }
                    this.docPanel.Caption = "Archivio delle Ripartizioni";
                    this.frameArchivio.Child = this._ptrDlgPaginaArchivoRipartizioni;
                    this._ptrDlgPaginaArchivoRipartizioni.AggiornaDatiForm();
                }
            }
            catch (System.Exception Err) {
                System.Windows.MessageBox.Show(Err.Message);
            }
        }
        
        public void DisposeDati() {
            this.frameArchivio.Child = null;
            if (this._ptrDlgPaginaArchivioValute != null) {
                this._ptrDlgPaginaArchivioValute.DeAlloca();
                this._ptrDlgPaginaArchivioValute = null;
            }
            if (this._ptrDlgPaginaArchivoCambio != null) {
                this._ptrDlgPaginaArchivoCambio.DeAlloca();
                this._ptrDlgPaginaArchivoCambio = null;
            }
            if (this._ptrDlgPaginaArchivoTabelleArrotondamento != null) {
                this._ptrDlgPaginaArchivoTabelleArrotondamento.DeAlloca();
                this._ptrDlgPaginaArchivoTabelleArrotondamento = null;
            }
            if (this._ptrDlgPaginaArchivoUnitaMisura != null) {
                this._ptrDlgPaginaArchivoUnitaMisura.DeAlloca();
                this._ptrDlgPaginaArchivoUnitaMisura = null;
            }
            if (this._ptrDlgPaginaArchivoCategorieArticoli != null) {
                this._ptrDlgPaginaArchivoCategorieArticoli.DeAlloca();
                this._ptrDlgPaginaArchivoCategorieArticoli = null;
            }
            if (this._ptrDlgPaginaArchivioFirmePerStampe != null) {
                this._ptrDlgPaginaArchivioFirmePerStampe.DeAlloca();
                this._ptrDlgPaginaArchivioFirmePerStampe = null;
            }
            if (this._ptrDlgPaginaArchivioTestataPiedePerStampe != null) {
                this._ptrDlgPaginaArchivioTestataPiedePerStampe.DeAlloca();
                this._ptrDlgPaginaArchivioTestataPiedePerStampe = null;
            }
            if (this._ptrDlgPaginaArchivoRipartizioni != null) {
                this._ptrDlgPaginaArchivoRipartizioni.DeAlloca();
                this._ptrDlgPaginaArchivoRipartizioni = null;
            }
            MainWindow.ForzaLiberaMemoria();
        }
        
        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e) {
            switch (this._numeroPaginaAttiva) {
                case 1:
                    this._ptrDlgPaginaArchivioValute.FormToFile();
                    break;
                case 2:
                    this._ptrDlgPaginaArchivoCambio.FormToFile();
                    break;
                case 3:
                    this._ptrDlgPaginaArchivoTabelleArrotondamento.FormToFile();
                    break;
                case 4:
                    this._ptrDlgPaginaArchivoUnitaMisura.FormToFile();
                    break;
                case 6:
                    this._ptrDlgPaginaArchivoCategorieArticoli.FormToFile();
                    break;
                case 9:
                    this._ptrDlgPaginaArchivioFirmePerStampe.FormToFile();
                    break;
                case 10:
                    this._ptrDlgPaginaArchivioTestataPiedePerStampe.FormToFile();
                    break;
                case 11:
                    this._ptrDlgPaginaArchivoRipartizioni.FormToFile();
                    break;
            }
        }
        
        private void btnUscita_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.DisposeDati();
            this.Close();
        }
        
        private void NavBarItemValute_Click(object sender, System.EventArgs e) {
            this.LoadPagina(1);
        }
        
        private void NavBarItemCambio_Click(object sender, System.EventArgs e) {
            this.LoadPagina(2);
        }
        
        private void NavBarItemTabArrot_Click(object sender, System.EventArgs e) {
            this.LoadPagina(3);
        }
        
        private void NavBarItemTabUMisura_Click(object sender, System.EventArgs e) {
            this.LoadPagina(4);
        }
        
        private void NavBarItemTabSuddTabAP_Click(object sender, System.EventArgs e) {
            // Archivio 5
            this.LoadPagina(5);
        }
        
        private void NavBarItemTabCategoArticoli_Click(object sender, System.EventArgs e) {
            this.LoadPagina(6);
        }
        
        private void NavBarItemTabFormulePrecalco_Click(object sender, System.EventArgs e) {
            // Archivio 7
            this.LoadPagina(7);
        }
        
        private void NavBarItemTabSommeDispo_Click(object sender, System.EventArgs e) {
            // Archivio 8
            this.LoadPagina(8);
        }
        
        private void NavBarItemTabFirmeStampe_Click(object sender, System.EventArgs e) {
            this.LoadPagina(9);
        }
        
        private void NavBarItemTabTestataPiede_Click(object sender, System.EventArgs e) {
            this.LoadPagina(10);
        }
        
        private void NavBarItemTabRipartizioni_Click(object sender, System.EventArgs e) {
            this.LoadPagina(11);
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
            System.Uri resourceLocater = new System.Uri("/ComWin2016;component/dialoghi/abaselavoro/dlgpagewinarchivibaselavoro.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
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
            
            #line 96 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
            ((DevExpress.Xpf.NavBar.NavBarItem)(target)).Click += new System.EventHandler(this.NavBarItemValute_Click);
            
            #line default
            #line hidden
            return;
            case 2:
            
            #line 97 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
            ((DevExpress.Xpf.NavBar.NavBarItem)(target)).Click += new System.EventHandler(this.NavBarItemCambio_Click);
            
            #line default
            #line hidden
            return;
            case 3:
            
            #line 98 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
            ((DevExpress.Xpf.NavBar.NavBarItem)(target)).Click += new System.EventHandler(this.NavBarItemTabArrot_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            
            #line 99 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
            ((DevExpress.Xpf.NavBar.NavBarItem)(target)).Click += new System.EventHandler(this.NavBarItemTabUMisura_Click);
            
            #line default
            #line hidden
            return;
            case 5:
            
            #line 103 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
            ((DevExpress.Xpf.NavBar.NavBarItem)(target)).Click += new System.EventHandler(this.NavBarItemTabCategoArticoli_Click);
            
            #line default
            #line hidden
            return;
            case 6:
            
            #line 108 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
            ((DevExpress.Xpf.NavBar.NavBarItem)(target)).Click += new System.EventHandler(this.NavBarItemTabFirmeStampe_Click);
            
            #line default
            #line hidden
            return;
            case 7:
            
            #line 109 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
            ((DevExpress.Xpf.NavBar.NavBarItem)(target)).Click += new System.EventHandler(this.NavBarItemTabTestataPiede_Click);
            
            #line default
            #line hidden
            return;
            case 8:
            
            #line 110 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
            ((DevExpress.Xpf.NavBar.NavBarItem)(target)).Click += new System.EventHandler(this.NavBarItemTabRipartizioni_Click);
            
            #line default
            #line hidden
            return;
            case 9:
            this.docPanel = ((DevExpress.Xpf.Docking.DocumentPanel)(target));
            return;
            case 10:
            this.frameArchivio = ((System.Windows.Controls.Border)(target));
            return;
            case 11:
            this.btnOK = ((System.Windows.Controls.Button)(target));
            
            #line 250 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
            this.btnOK.Click += new System.Windows.RoutedEventHandler(this.btnOK_Click);
            
            #line default
            #line hidden
            return;
            case 12:
            this.btnUscita = ((System.Windows.Controls.Button)(target));
            
            #line 255 "..\..\..\..\..\Cs\Dialoghi\ABaseLavoro\DlgPageWinArchiviBaseLavoro.xaml"
            this.btnUscita.Click += new System.Windows.RoutedEventHandler(this.btnUscita_Click);
            
            #line default
            #line hidden
            return;
            case 13:
            this.btnHelp = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
