/*
 * Window that shows the job's base archive pages one at a time inside frameArchivio, chosen
 * through navigation items. Each navigation click calls LoadPagina with a fixed page number.
 * LoadPagina creates the page control on its first visit, keeps it for later visits, shows it and
 * reloads its data, and it records the number in _numeroPaginaAttiva. The OK button saves only
 * that page through its FormToFile and leaves the window open. The exit button calls DisposeDati,
 * which detaches the frame and deallocates every page created so far, and then closes the window.
 */
#pragma warning disable 1591

namespace ComWin2016.Dialoghi.ABaseLavoro {
    using DevExpress.Xpf.NavBar;
    
    
    /// <summary>
    /// Interaction logic for DlgPageWinArchiviBaseLavoro.xaml
    /// </summary>
    public partial class DlgPageWinArchiviBaseLavoro : DevExpress.Xpf.Core.DXWindow {
        
        /// <summary>
        /// Page last requested through LoadPagina. It is 0 before any page is chosen and after a
        /// load error, and OK saves nothing in that case. It can also hold 5, 7 or 8, which have no
        /// page.
        /// </summary>
        private int _numeroPaginaAttiva;
        
        /// <summary>
        /// Each page field stays null until its page is first shown and is reused after that. Every
        /// page receives _ptrLavoroAttuale.
        /// </summary>
        private ComWin2016.Dialoghi.ABase.UCtrlArchivioValute _ptrDlgPaginaArchivioValute;
        
        private ComWin2016.Dialoghi.ABase.UCtrlAchivioCambioValute _ptrDlgPaginaArchivoCambio;
        
        private ComWin2016.Dialoghi.ABase.UCtrlArchivioTabelleArrotondamento _ptrDlgPaginaArchivoTabelleArrotondamento;

        private ComWin2016.Dialoghi.ABase.UCtrlArchivioUnitaMisura _ptrDlgPaginaArchivoUnitaMisura;

        private ComWin2016.Dialoghi.ABase.UCtrlArchivioCategorieArticoli _ptrDlgPaginaArchivoCategorieArticoli;

        private ComWin2016.Dialoghi.ABase.UCtrlArchivioRipartizioni _ptrDlgPaginaArchivoRipartizioni;

        private ComWin2016.Dialoghi.ABase.UCtrlArchivioFirmeStampe _ptrDlgPaginaArchivioFirmePerStampe;

        private ComWin2016.Dialoghi.ABase.UCtrlArchivioTestataPiedePerStampe _ptrDlgPaginaArchivioTestataPiedePerStampe;
        
        /// <summary>
        /// Passed to every page constructor. When it is null, the page controls shown here allocate
        /// the general base archives instead of the job's.
        /// </summary>
        private ComWin2016.Calcoli.Gestione.Lavoro _ptrLavoroAttuale;
        
        private string _caption;

        public DlgPageWinArchiviBaseLavoro(ComWin2016.Calcoli.Gestione.Lavoro ptr) {
            this.InitializeComponent();
            // The caption comes from the job that MainWindow has selected, not from ptr, and its
            // name is upper-cased. VectGestioneLavori must hold an entry at IDLavoroSelezionato,
            // or construction throws.
            this._caption = "Archivi base del lavoro - " + MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].NomeLavoro.ToUpper();
            this._ptrLavoroAttuale = ptr;
        }
        
        /// <summary>
        /// Sets every page reference to null without calling DeAlloca, so the next LoadPagina for
        /// each page builds a new control.
        /// </summary>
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
        
        /// <summary>
        /// Only pages 1, 2, 3, 4, 6, 9, 10 and 11 have a branch. Any other number just updates
        /// _numeroPaginaAttiva and leaves the frame and the caption unchanged. The data is reloaded
        /// on every visit, so switching away and back rereads the stored values into the page.
        /// </summary>
        private void LoadPagina(int pagina) {
            try {
                // Aggiorna
                this._numeroPaginaAttiva = pagina;
                // Archivi
                if (pagina == 1) {
                    // Valute
                    if (this._ptrDlgPaginaArchivioValute == null) {
                        // Built only on the first visit; later visits reuse this control and
                        // refresh it with FileToForm.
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
                    // Pages 3 and 11 reload through AggiornaDatiForm rather than FileToForm.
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
                // Resets the active page to 0 so that a later OK writes nothing, even if the frame
                // already shows the new page. The error is only shown to the user and is not
                // rethrown.
                this._numeroPaginaAttiva = 0;
                System.Windows.MessageBox.Show(Err.Message);
            }
        }
        
        /// <summary>
        /// Detaches the frame first, then calls DeAlloca on each page that was created and nulls
        /// its field. Pages never opened are skipped, and a later LoadPagina would build new
        /// controls. ForzaLiberaMemoria runs last, once all the references are gone.
        /// </summary>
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
            // Saves only the page currently shown. For 0, 5, 7, 8 or any other number without a
            // case, nothing is written. The window stays open, so several pages can be saved in
            // turn.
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
            // Releases every page and its database object before the window is closed.
            this.DisposeDati();
            this.Close();
        }
        
        /// <summary>
        /// Each navigation handler passes a fixed number. These numbers must match the branches in
        /// LoadPagina and the cases in btnOK_Click.
        /// </summary>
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
        
        /// <summary>
        /// LoadPagina has no branch for 5, so this click only changes the active page number, and
        /// OK then saves nothing.
        /// </summary>
        private void NavBarItemTabSuddTabAP_Click(object sender, System.EventArgs e) {
            // Archivio 5
            this.LoadPagina(5);
        }
        
        private void NavBarItemTabCategoArticoli_Click(object sender, System.EventArgs e) {
            this.LoadPagina(6);
        }
        
        /// <summary>
        /// As with page 5, page 7 has no branch in LoadPagina or case in btnOK_Click.
        /// </summary>
        private void NavBarItemTabFormulePrecalco_Click(object sender, System.EventArgs e) {
            // Archivio 7
            this.LoadPagina(7);
        }
        
        /// <summary>
        /// Page 8 likewise only sets the number: nothing is shown and nothing is saved.
        /// </summary>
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
    }
}

#pragma warning restore 1591
