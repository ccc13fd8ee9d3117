/*
 * Hosts eleven editing pages in one window and swaps them into brdDialog as the user clicks the
 * navigation items. Each navigation handler calls LoadPagina with a fixed number from 1 to 11.
 * LoadPagina builds that page's control on first use and keeps it in its field, then sets the
 * panel caption and has the page load its data. btnOK_Click saves only the page whose number is
 * held in _numeroPaginaAttiva, so pages visited earlier are not written by OK. Closing the window
 * runs DisposeDati, which detaches the shown page and releases every page built so far.
 */
using System;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;

namespace ComWin2016.Dialoghi.ABase
{
    /// <summary>
    /// Logica di interazione per DlgWinArchiviBaseGenerali.xaml
    /// </summary>
    public partial class DlgWinArchiviBaseGenerali : DevExpress.Xpf.Core.DXWindow
    {
        /// <summary>
        /// Number of the page last opened by LoadPagina, from 1 to 11; btnOK_Click uses it to pick
        /// which page to save. It stays 0 until a navigation item is clicked, and goes back to 0
        /// if opening a page fails.
        /// </summary>
        private int _numeroPaginaAttiva;
        /// <summary>
        /// One field per page, each null until LoadPagina first opens that page. After that the
        /// same control is reused on later visits until DisposeDati releases it and sets the field
        /// back to null.
        /// </summary>
        private UCtrlArchivioValute _ptrDlgPaginaArchivioValute;
        private UCtrlAchivioCambioValute _ptrDlgPaginaArchivoCambio;
        private UCtrlArchivioTabelleArrotondamento _ptrDlgPaginaArchivoTabelleArrotondamento;
        private UCtrlArchivioUnitaMisura _ptrDlgPaginaArchivoUnitaMisura;
        private UCtrlArchivioSuddivisioneVociAP _ptrDlgPaginaArchivoSuddivisioneVociAP;
        private UCtrlArchivioCategorieArticoli _ptrDlgPaginaArchivoCategorieArticoli;
        private UCtrlArchivioFormulePrecalcolate _ptrDlgPaginaArchivoFormulePrecalcolate;
        private UCtrlArchivioRipartizioni _ptrDlgPaginaArchivoRipartizioni;
        private UCtrlArchivioSommeDisposizione _ptrDlgPaginaArchivoSommeDisposizione;
        private UCtrlArchivioFirmeStampe _ptrDlgPaginaArchivioFirmePerStampe;
        private UCtrlArchivioTestataPiedePerStampe _ptrDlgPaginaArchivioTestataPiedePerStampe;
        /// <summary>
        /// InitializeComponent must run first so that docPanel, brdDialog and the navigation
        /// handlers exist; Init then marks every page as not yet built.
        /// </summary>
        public DlgWinArchiviBaseGenerali()
        {
            InitializeComponent();
            this.Init();
        }
        /// <summary>
        /// Nulls all eleven page fields, which LoadPagina reads as "build this page on first use".
        /// </summary>
        private void Init()
        {
            _ptrDlgPaginaArchivioValute = null;
            _ptrDlgPaginaArchivoCambio = null;
            _ptrDlgPaginaArchivoTabelleArrotondamento = null; 
            _ptrDlgPaginaArchivoUnitaMisura = null;
            _ptrDlgPaginaArchivoSuddivisioneVociAP = null;
            _ptrDlgPaginaArchivoCategorieArticoli = null;
            _ptrDlgPaginaArchivoFormulePrecalcolate = null;
            _ptrDlgPaginaArchivoSommeDisposizione = null;
            _ptrDlgPaginaArchivioFirmePerStampe = null;
            _ptrDlgPaginaArchivioTestataPiedePerStampe = null;
            _ptrDlgPaginaArchivoRipartizioni = null;
        }
        /// <summary>
        /// Shows page number pagina in brdDialog. It builds the page's control only when its field
        /// is null, otherwise it reuses the earlier one. It then sets the caption, attaches the
        /// control and has it reload its data: AggiornaDatiForm for pages 3, 7, 8 and 11, and
        /// FileToForm for the rest. A number outside 1 to 11 matches no branch, so the shown page
        /// stays, but _numeroPaginaAttiva still takes that number and OK then saves nothing.
        /// </summary>
        private void LoadPagina(int pagina)
        {
            try
            {
                // Set before the page is built; if the build throws, the catch sets it back to 0
                // so that no page is saved.
                _numeroPaginaAttiva= pagina;
                if(pagina == 1)
                {
                    if(_ptrDlgPaginaArchivioValute == null)
                    {
                        // Pages built with a null argument get no Lavoro; in the two page classes
                        // shown here, that makes them open the general base-archive database
                        // themselves. Pages 5, 7 and 8 are built without an argument.
                        _ptrDlgPaginaArchivioValute = new UCtrlArchivioValute(null);
                    }
                    this.docPanel.Caption = "Archivio Valute";
                    // The control is attached before its data loads, so if loading throws, the
                    // page stays on screen while the catch clears the active page number.
                    this.brdDialog.Child = _ptrDlgPaginaArchivioValute;
                    _ptrDlgPaginaArchivioValute.FileToForm();
                }
                else
                if(pagina == 2)
                {
                    if(_ptrDlgPaginaArchivoCambio == null)
                    {
                        _ptrDlgPaginaArchivoCambio = new UCtrlAchivioCambioValute(null);
                    }
                    this.docPanel.Caption = "Archivio dei Cambi";
                    this.brdDialog.Child = _ptrDlgPaginaArchivoCambio;
                    // The data is reloaded on every visit, and UCtrlAchivioCambioValute.FileToForm
                    // rebuilds its list from the table, so edits not saved with OK before
                    // switching pages are lost.
                    _ptrDlgPaginaArchivoCambio.FileToForm();
                }
                else
                if(pagina == 3)
                {
                    if(_ptrDlgPaginaArchivoTabelleArrotondamento == null)
                    {
                        _ptrDlgPaginaArchivoTabelleArrotondamento = new UCtrlArchivioTabelleArrotondamento(null);
                    }
                    this.docPanel.Caption = "Archivio Tabelle arrotondamento";
                    this.brdDialog.Child = _ptrDlgPaginaArchivoTabelleArrotondamento;
                    _ptrDlgPaginaArchivoTabelleArrotondamento.AggiornaDatiForm();
                }
                else
                if (pagina == 4)
                {
                    if(_ptrDlgPaginaArchivoUnitaMisura == null)
                    {
                        _ptrDlgPaginaArchivoUnitaMisura = new UCtrlArchivioUnitaMisura(null);
                    }
                    this.docPanel.Caption = "Archivio Unità di Misura";
                    this.brdDialog.Child = _ptrDlgPaginaArchivoUnitaMisura;
                    _ptrDlgPaginaArchivoUnitaMisura.FileToForm();
                }
                else
                if (pagina == 5)
                {
                    if(_ptrDlgPaginaArchivoSuddivisioneVociAP == null)
                    {
                        _ptrDlgPaginaArchivoSuddivisioneVociAP = new UCtrlArchivioSuddivisioneVociAP();
                    }
                    this.docPanel.Caption = "Suddivisione Voci Analisi Prezzi";
                    this.brdDialog.Child = _ptrDlgPaginaArchivoSuddivisioneVociAP;
                    _ptrDlgPaginaArchivoSuddivisioneVociAP.FileToForm();
                }
                else
                if (pagina == 6)
                {
                    if(_ptrDlgPaginaArchivoCategorieArticoli == null)
                    {
                        _ptrDlgPaginaArchivoCategorieArticoli = new UCtrlArchivioCategorieArticoli(null);
                    }
                    this.docPanel.Caption = "Archivio Categorie Articoli";
                    this.brdDialog.Child = _ptrDlgPaginaArchivoCategorieArticoli;
                    // As with page 2, UCtrlArchivioCategorieArticoli.FileToForm refills its grid
                    // from the table each time the page is opened, replacing unsaved edits.
                    _ptrDlgPaginaArchivoCategorieArticoli.FileToForm();
                }
                else
                if (pagina == 7)
                {
                    if(_ptrDlgPaginaArchivoFormulePrecalcolate == null)
                    {
                        _ptrDlgPaginaArchivoFormulePrecalcolate = new UCtrlArchivioFormulePrecalcolate();
                    }
                    this.docPanel.Caption = "Archivio Formule Precalcolate";
                    this.brdDialog.Child = _ptrDlgPaginaArchivoFormulePrecalcolate;
                    _ptrDlgPaginaArchivoFormulePrecalcolate.AggiornaDatiForm();
                }
                else
                if (pagina == 8)
                {
                    if(_ptrDlgPaginaArchivoSommeDisposizione == null)
                    {
                        _ptrDlgPaginaArchivoSommeDisposizione = new UCtrlArchivioSommeDisposizione();
                    }
                    this.docPanel.Caption = "Archivio Somme a Disposizione";
                    this.brdDialog.Child = _ptrDlgPaginaArchivoSommeDisposizione;
                    _ptrDlgPaginaArchivoSommeDisposizione.AggiornaDatiForm();

                }
                else
                if (pagina == 9)
                {
                    if(_ptrDlgPaginaArchivioFirmePerStampe == null)
                    {
                        _ptrDlgPaginaArchivioFirmePerStampe = new UCtrlArchivioFirmeStampe(null);
                    }
                    this.docPanel.Caption = "Firme per le Stampe della Contabilità";
                    this.brdDialog.Child = _ptrDlgPaginaArchivioFirmePerStampe;
                    _ptrDlgPaginaArchivioFirmePerStampe.FileToForm();
                }
                else
                if (pagina == 10)
                {
                    if(_ptrDlgPaginaArchivioTestataPiedePerStampe == null)
                    {
                        _ptrDlgPaginaArchivioTestataPiedePerStampe = new UCtrlArchivioTestataPiedePerStampe(null);
                    }
                    this.docPanel.Caption = "Testata e Piede per le Stampe";
                    this.brdDialog.Child = _ptrDlgPaginaArchivioTestataPiedePerStampe;
                    _ptrDlgPaginaArchivioTestataPiedePerStampe.FileToForm();
                }
                else
                if (pagina == 11)
                {
                    if(_ptrDlgPaginaArchivoRipartizioni == null)
                    {
                        _ptrDlgPaginaArchivoRipartizioni = new UCtrlArchivioRipartizioni(null);
                    }
                    this.docPanel.Caption = "Archivio delle Ripartizioni";
                    this.brdDialog.Child = _ptrDlgPaginaArchivoRipartizioni;
                    _ptrDlgPaginaArchivoRipartizioni.AggiornaDatiForm();

                }
            }
            catch (Exception excp)
            {
                // With 0, btnOK_Click matches no case, so a page whose build or load failed is
                // never saved. A constructor that throws also leaves its field null, and the next
                // visit tries to build it again.
                _numeroPaginaAttiva = 0;
                MessageBox.Show(excp.Message);
            }
        }
        /// <summary>
        /// Detaches the shown page first, then for each page built so far calls DeAlloca and nulls
        /// its field, so a later LoadPagina would build a fresh control. Pages never opened are
        /// skipped. Called from DXWindow_Closing.
        /// </summary>
        public void DisposeDati()
        {
            this.brdDialog.Child = null;
            if(_ptrDlgPaginaArchivioValute != null)
            {
                _ptrDlgPaginaArchivioValute.DeAlloca();
                _ptrDlgPaginaArchivioValute = null;
            }
            if(_ptrDlgPaginaArchivoCambio != null)
            {
                _ptrDlgPaginaArchivoCambio.DeAlloca();
                _ptrDlgPaginaArchivoCambio = null;
            }
            if(_ptrDlgPaginaArchivoTabelleArrotondamento != null)
            {
                _ptrDlgPaginaArchivoTabelleArrotondamento.DeAlloca();
                _ptrDlgPaginaArchivoTabelleArrotondamento = null;
            }
            if (_ptrDlgPaginaArchivoUnitaMisura != null)
            {
                _ptrDlgPaginaArchivoUnitaMisura.DeAlloca();
                _ptrDlgPaginaArchivoUnitaMisura = null;
            }
            if (_ptrDlgPaginaArchivoSuddivisioneVociAP != null)
            {
                _ptrDlgPaginaArchivoSuddivisioneVociAP.DeAlloca();
                _ptrDlgPaginaArchivoSuddivisioneVociAP = null;
            }
            if(_ptrDlgPaginaArchivoCategorieArticoli != null)
            {
                _ptrDlgPaginaArchivoCategorieArticoli.DeAlloca();
                _ptrDlgPaginaArchivoCategorieArticoli = null;
            }
            if(_ptrDlgPaginaArchivoFormulePrecalcolate != null)
            {
                _ptrDlgPaginaArchivoFormulePrecalcolate.DeAlloca();
                _ptrDlgPaginaArchivoFormulePrecalcolate = null;
            }
            if(_ptrDlgPaginaArchivoSommeDisposizione != null)
            {
                _ptrDlgPaginaArchivoSommeDisposizione.DeAlloca();
                _ptrDlgPaginaArchivoSommeDisposizione = null;
            }
            if(_ptrDlgPaginaArchivioFirmePerStampe != null)
            {
                _ptrDlgPaginaArchivioFirmePerStampe.DeAlloca();
                _ptrDlgPaginaArchivioFirmePerStampe = null;
            }
            if(_ptrDlgPaginaArchivioTestataPiedePerStampe != null)
            {
                _ptrDlgPaginaArchivioTestataPiedePerStampe.DeAlloca();
                _ptrDlgPaginaArchivioTestataPiedePerStampe = null;
            }
            if(_ptrDlgPaginaArchivoRipartizioni != null)
            {
                _ptrDlgPaginaArchivoRipartizioni.DeAlloca();
                _ptrDlgPaginaArchivoRipartizioni = null;
            }
            // Called once, after every page field has been released.
            MainWindow.ForzaLiberaMemoria();
        }



        /// <summary>
        /// Saves only the active page through its FormToFile and leaves the window open. With
        /// _numeroPaginaAttiva at 0 (before any page is opened, or after a failed load) no case
        /// matches and nothing is written. When the number is 1 to 11, the matching field has been
        /// built, because a constructor that throws sends LoadPagina to its catch, which resets the
        /// number to 0.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            switch (_numeroPaginaAttiva)
            {
                case 1:
                    _ptrDlgPaginaArchivioValute.FormToFile();
                break;
                case 2:
                    _ptrDlgPaginaArchivoCambio.FormToFile();
                break;
                case 3:
                    _ptrDlgPaginaArchivoTabelleArrotondamento.FormToFile();
                break;
                case 4:
                    _ptrDlgPaginaArchivoUnitaMisura.FormToFile();
                break;
                case 5:
                    _ptrDlgPaginaArchivoSuddivisioneVociAP.FormToFile();
                break;
                case 6:
                    _ptrDlgPaginaArchivoCategorieArticoli.FormToFile();
                break;
                case 7:
                    _ptrDlgPaginaArchivoFormulePrecalcolate.FormToFile();
                break;
                case 8:
                    _ptrDlgPaginaArchivoSommeDisposizione.FormToFile();
                break;
                case 9:
                    _ptrDlgPaginaArchivioFirmePerStampe.FormToFile();
                break;
                case 10:
                    _ptrDlgPaginaArchivioTestataPiedePerStampe.FormToFile();
                break;
                case 11:
                    _ptrDlgPaginaArchivoRipartizioni.FormToFile();

                break;
            }
        }

        /// <summary>
        /// Closing passes through DXWindow_Closing, which releases the pages without saving; only
        /// btnOK_Click writes data.
        /// </summary>
        private void btnUscita_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles the window's Closing event, so every way of closing releases all built pages,
        /// and any edits not saved with OK are dropped.
        /// </summary>
        private void DXWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.DisposeDati();
        }

        /// <summary>
        /// Each navigation handler passes its page's fixed number, and that number must match the
        /// branch in LoadPagina and the case in btnOK_Click.
        /// </summary>
        private void NavBarItemValute_Click(object sender, EventArgs e)
        {
            this.LoadPagina(1);
        }

        private void NavBarItemCambio_Click(object sender, EventArgs e)
        {
            this.LoadPagina(2);
        }

        private void NavBarItemTabArrot_Click(object sender, EventArgs e)
        {
            this.LoadPagina(3);
        }

        private void NavBarItemTabUMisura_Click(object sender, EventArgs e)
        {
            this.LoadPagina(4);
        }

        private void NavBarItemTabSuddTabAP_Click(object sender, EventArgs e)
        {
            this.LoadPagina(5);
        }

        private void NavBarItemTabCategoArticoli_Click(object sender, EventArgs e)
        {
            this.LoadPagina(6);
        }

        private void NavBarItemTabFormulePrecalco_Click(object sender, EventArgs e)
        {
            this.LoadPagina(7);
        }

        private void NavBarItemTabSommeDispo_Click(object sender, EventArgs e)
        {
            this.LoadPagina(8);
        }

        private void NavBarItemTabFirmeStampe_Click(object sender, EventArgs e)
        {
            this.LoadPagina(9);
        }

        private void NavBarItemTabTestataPiede_Click(object sender, EventArgs e)
        {
            this.LoadPagina(10);
        }

        private void NavBarItemTabRipartizioni_Click(object sender, EventArgs e)
        {
            this.LoadPagina(11);
        }
    }
}
