/*
 * Edits the general data of one Lavoro across thirteen pages, each bound to the same Lavoro and
 * hosted in its own named frame. The constructor runs Init, builds the pages in LoadPagine, then
 * fills them through FileToForm; that order matters because each step uses what the previous one
 * set up. Pointer movement over a frame sets that page's slot in vistaSelezionata. Save writes
 * back only the marked pages and then clears every mark, so each save covers pages touched since
 * the last one. On close the Lavoro reloads its general data and every page releases its data
 * before frames and fields are cleared.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.LayoutControl;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Dialoghi.ABase;

namespace ComWin2016.Dialoghi.DatiGenLavoro
{
    /// <summary>
    /// Interaction logic for DlgWinDatiGeneraliLavoro.xaml
    /// </summary>
    public partial class DlgWinDatiGeneraliLavoro : DXWindow
    {
        /// <summary>
        /// One flag per page, filled with 21 false entries by Init; indices 1 to 13 follow frame
        /// order (1 impostazioni, 2 copertina, … 13 AuRibAsta), are set by the MouseMove handlers,
        /// and are read and reset by FormToFile.
        /// </summary>
        private List<bool> vistaSelezionata;
        /// <summary>
        /// The page fields are assigned in LoadPagine, used by FileToForm, FormToFile and the
        /// Closed handler, and set to null on close.
        /// </summary>
        private DlgPageDtgImpostazioniLavoro ptrDlgPageDtgImpostazioniLavoro;
        private DlgPageDtgCopertina ptrDlgPageDtgCopertina;
        private DlgPageDtgImportiLavoro ptrDlgPageDtgImportiLavoro;
        private DlgPageDtgDatiProgetto ptrDlgPageDtgDatiProgetto;
        private DlgPageDtgDatiContratto ptrDlgPageDtgDatiContratto;
        private DlgPageDtgDatiImpresa ptrDlgPageDtgDatiImpresa;
        private DlgPageDtgElencoPrezzi ptrDlgPageDtgElencoPrezzi;
        private UCtrlArchivioFirmeStampe ptrDlgPageArchivioFirmePerStampe;
        private DlgPageDtgAnalisiPrezzi ptrDlgPageDtgAnalisiPrezzi;
        private DlgPageDtgElencoIncarichi ptrDlgPageDtgElencoIncarichi;
        private DlgPageDtgSubappalti ptrDlgPageDtgSubappalti;
        private DlgPageDtgRitenuteSal ptrDlgPageDtgRitenuteSal;
        private DlgPageDtgAuRibAsta ptrDlgPageDtgAuRibAsta;
        
        Lavoro _ptrLavoroAttuale;
        /// <summary>
        /// False after Init; on each save that includes the settings page it takes that page's own
        /// flag, otherwise it keeps its earlier value.
        /// </summary>
        bool _modifyTipoCalcoloManoOperaScorporata;
        Lavoro PtrLavoroAttuale => _ptrLavoroAttuale;
        public DlgPageDtgRitenuteSal PtrDlgPageDtgRitenuteSal => ptrDlgPageDtgRitenuteSal;

        /// <summary>
        /// Set to true whenever the settings page is written back by FormToFile; this window never
        /// sets it back to false.
        /// </summary>
        internal bool IsModifyEssential { get; set; }

        internal bool ModifyTipoCalcoloManoOperaScorporata => _modifyTipoCalcoloManoOperaScorporata;

        #region CostruttoreAndInitLoadPagine
        /// <summary>
        /// Order is required: Init creates the flag list, the Lavoro must be stored before
        /// LoadPagine passes it to every page, and FileToForm needs the page fields that LoadPagine
        /// assigns.
        /// </summary>
        public DlgWinDatiGeneraliLavoro(Lavoro ptrLav)
        {
            InitializeComponent();

            Init();
            _ptrLavoroAttuale = ptrLav;
            LoadPagine();
            this.Title = PtrLavoroAttuale.NomeLavoro.ToUpper();
            FileToForm();

            //titoli del dialogo
            this.txtBlockTitolo.Text = "Dati Generali Lavoro " + UtilityDialoghiVari.TitoloBorderSottocartelleLavoroPerizia(_ptrLavoroAttuale);
        }

        void Init()
        {
            vistaSelezionata = new List<bool>();
            // Looping from 0 to 20 inclusive gives 21 entries, so indices 1 through 13 used by the
            // handlers and FormToFile are in range.
            for (int cont = 0; cont <= 20; cont++)
                this.vistaSelezionata.Add(false);

            _modifyTipoCalcoloManoOperaScorporata = false;
        }

        private void LoadPagine()
        {
            // Each chained assignment stores the new page in its field and also sets it as the
            // frame's child, so field and displayed control are the same object.
            this.frameImpostazioniLavoro.Child = this.ptrDlgPageDtgImpostazioniLavoro = new DlgPageDtgImpostazioniLavoro(PtrLavoroAttuale);
            this.frameCopertina.Child = this.ptrDlgPageDtgCopertina = new DlgPageDtgCopertina(PtrLavoroAttuale);
            this.frameImportiLavoro.Child = this.ptrDlgPageDtgImportiLavoro = new DlgPageDtgImportiLavoro(PtrLavoroAttuale);
            this.frameProgetto.Child = this.ptrDlgPageDtgDatiProgetto = new DlgPageDtgDatiProgetto(PtrLavoroAttuale);
            // The contract page is the only one that also receives this window, alongside the
            // Lavoro.
            this.frameContratto.Child = this.ptrDlgPageDtgDatiContratto = new DlgPageDtgDatiContratto(this, PtrLavoroAttuale);
            this.frameImpresa.Child = this.ptrDlgPageDtgDatiImpresa = new DlgPageDtgDatiImpresa(PtrLavoroAttuale);
            this.frameElencoPrezzi.Child = this.ptrDlgPageDtgElencoPrezzi = new DlgPageDtgElencoPrezzi(PtrLavoroAttuale);
            this.frameFirmeStampe.Child = this.ptrDlgPageArchivioFirmePerStampe = new UCtrlArchivioFirmeStampe(PtrLavoroAttuale);
            this.frameAnalisiPrezzi.Child = this.ptrDlgPageDtgAnalisiPrezzi = new DlgPageDtgAnalisiPrezzi(PtrLavoroAttuale);
            this.frameElencoIncarichi.Child = this.ptrDlgPageDtgElencoIncarichi = new DlgPageDtgElencoIncarichi(PtrLavoroAttuale);
            this.frameSubappalti.Child = this.ptrDlgPageDtgSubappalti = new DlgPageDtgSubappalti(PtrLavoroAttuale);
            this.frameRitenuteSal.Child = this.ptrDlgPageDtgRitenuteSal = new DlgPageDtgRitenuteSal(PtrLavoroAttuale);
            this.frameAuRibAsta.Child = this.ptrDlgPageDtgAuRibAsta = new DlgPageDtgAuRibAsta(PtrLavoroAttuale);

            // The settings page gets its back reference to this window after construction, because
            // its constructor receives only the Lavoro.
            this.ptrDlgPageDtgImpostazioniLavoro.PtrDlgWinDatiGeneraliLavoro = this;
        }
        #endregion

        /// <summary>
        /// Shared by two check boxes: clicking checkShowAsTabs gives the container a Tabs view with
        /// its child groups shown as plain groups; any other sender sets both the container and its
        /// child groups to GroupBox.
        /// </summary>
        private void checkShowAsGroupBoxes_Click(object sender, RoutedEventArgs e)
        {
            var view = LayoutGroupView.GroupBox;
            var view2 = LayoutGroupView.GroupBox;
            if (sender == this.checkShowAsTabs)
            {
                view = LayoutGroupView.Tabs;
                view2 = LayoutGroupView.Group;
            }

            this.groupContainer.View = view;
            // Only logical children that are LayoutGroup instances get the inner view; other
            // children are left as they are.
            foreach (var i in this.groupContainer.GetLogicalChildren(false))
                if (i is LayoutGroup)
                    ((LayoutGroup)i).View = view2;
        }

        #region FileToForm FormToFile
        /// <summary>
        /// Pushes the Lavoro's stored values into every page, in the same page order used for
        /// saving and for disposal.
        /// </summary>
        private void FileToForm()
        {
            ptrDlgPageDtgImpostazioniLavoro.FileToForm();
            ptrDlgPageDtgCopertina.FileToForm();
            ptrDlgPageDtgImportiLavoro.FileToForm();
            ptrDlgPageDtgDatiProgetto.FileToForm();
            ptrDlgPageDtgDatiContratto.FileToForm();
            ptrDlgPageDtgDatiImpresa.FileToForm();
            ptrDlgPageDtgElencoPrezzi.FileToForm();
            ptrDlgPageArchivioFirmePerStampe.FileToForm();
            ptrDlgPageDtgAnalisiPrezzi.FileToForm();
            ptrDlgPageDtgElencoIncarichi.FileToForm();
            ptrDlgPageDtgSubappalti.FileToForm();
            ptrDlgPageDtgRitenuteSal.FileToForm();
            ptrDlgPageDtgAuRibAsta.FileToForm();
        }

        // ATTENZIONE !!!...fa qualcosa di non proprio lineare ma per adesso va bene cosi.
        private void FormToFile()
        {
            // Walks indices 1 to 13, and each case maps one index to one page. For example, if
            // only the cover and contract frames saw pointer movement, flags 2 and 5 are true, so
            // only those two pages call FormToFile; afterwards all thirteen flags are false.
            for (int cont = 1; cont <= 13; cont++)
            {
                switch (cont)
                {
                    case 1:
                        if (this.vistaSelezionata[1])
                        {
                            ptrDlgPageDtgImpostazioniLavoro.FormToFile();
                            IsModifyEssential = true;
                            // Copies whether the settings page changed the mano d'opera scorporata
                            // calculation type, exposed through
                            // ModifyTipoCalcoloManoOperaScorporata.
                            _modifyTipoCalcoloManoOperaScorporata = ptrDlgPageDtgImpostazioniLavoro.ModifyTipoCalcoloManoOperaScorporata;
                        }
                        break;
                    case 2:
                        if (this.vistaSelezionata[2])
                            ptrDlgPageDtgCopertina.FormToFile();
                        break;
                    case 3:
                        if (this.vistaSelezionata[3])
                            ptrDlgPageDtgImportiLavoro.FormToFile();
                        break;
                    case 4:
                        if (this.vistaSelezionata[4])
                            ptrDlgPageDtgDatiProgetto.FormToFile();
                        break;
                    case 5:
                        if (this.vistaSelezionata[5])
                            ptrDlgPageDtgDatiContratto.FormToFile();
                        break;
                    case 6:
                        if (this.vistaSelezionata[6])
                            ptrDlgPageDtgDatiImpresa.FormToFile();
                        break;
                    case 7:
                        if (this.vistaSelezionata[7])
                            ptrDlgPageDtgElencoPrezzi.FormToFile();
                        break;
                    case 8:
                        if (this.vistaSelezionata[8])
                            ptrDlgPageArchivioFirmePerStampe.FormToFile();
                        break;
                    case 9:
                        if (this.vistaSelezionata[9])
                            ptrDlgPageDtgAnalisiPrezzi.FormToFile();
                        break;
                    case 10:
                        if (this.vistaSelezionata[10])
                            ptrDlgPageDtgElencoIncarichi.FormToFile();
                        break;
                    case 11:
                        if (this.vistaSelezionata[11])
                            ptrDlgPageDtgSubappalti.FormToFile();
                        break;
                    case 12:
                        if (this.vistaSelezionata[12])
                            ptrDlgPageDtgRitenuteSal.FormToFile();
                        break;
                    case 13:
                        if (this.vistaSelezionata[13])
                            ptrDlgPageDtgAuRibAsta.FormToFile();
                        break;
                }
                // The flag is cleared whether or not its page was written, so the next save starts
                // with no page marked.
                this.vistaSelezionata[cont] = false;
            }

            // The confirmation message appears after every save, including one where no page was
            // marked and nothing was written.
            DXMessageBox.Show("Salvataggio Terminato !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        #endregion FileToForm FormToFile

        #region Check sui cambiamenti di pagina 
        /// <summary>
        /// A page is marked for saving only when the pointer moves over its frame; this flag is the
        /// only thing FormToFile checks before writing that page.
        /// </summary>
        private void frameImpostazioniLavoro_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.vistaSelezionata[1] = true;
        }

        private void frameCopertina_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.vistaSelezionata[2] = true;
        }

        private void frameImportiLavoro_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.vistaSelezionata[3] = true;
        }

        private void frameProgetto_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.vistaSelezionata[4] = true;
        }

        private void frameContratto_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.vistaSelezionata[5] = true;
        }

        private void frameImpresa_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.vistaSelezionata[6] = true;
        }

        private void frameElencoPrezzi_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.vistaSelezionata[7] = true;
        }

        private void frameFirmeStampe_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.vistaSelezionata[8] = true;
        }

        private void frameAnalisiPrezzi_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.vistaSelezionata[9] = true;
        }

        private void frameElencoIncarichi_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.vistaSelezionata[10] = true;
        }

        private void frameSubappalti_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.vistaSelezionata[11] = true;
        }

        private void frameRitenuteSal_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.vistaSelezionata[12] = true;
        }

        private void frameAuRibAsta_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.vistaSelezionata[13] = true;
        }
        #endregion

        #region Pressione dei pulsanti in basso
        private void btnSalva_Click(object sender, RoutedEventArgs e)
        {
            // Saving does not close the window; the pages stay loaded and can be edited and saved
            // again.
            FormToFile();
        }
        #endregion

        #region DA QUALCHE PARTE
        /// <summary>
        /// Aggiorna posizione  mano d'opera
        /// </summary>
        /// <param name="flag"></param>
        public void AggiornaPosizioneImportiManoOpera(bool flag)
        {
            // Forwards to the amounts page; the page fields are null once the window has closed,
            // so this must be called while the window is open.
            this.ptrDlgPageDtgImportiLavoro.AggiornaPosizioneImportiManoOpera(flag);
        }
        #endregion

        #region Chiusura della finestra
        /// <summary>
        /// The Lavoro reloads its general data before the pages release theirs, so later readers of
        /// the Lavoro get the stored values. The firme page is released with DeAlloca and every
        /// other page with DisposeDati, before the frames lose their children and the fields are
        /// nulled.
        /// </summary>
        private void DXWindow_Closed(object sender, System.EventArgs e)
        {
            PtrLavoroAttuale.CaricaDatiGeneraliLavoro();
            this.ptrDlgPageDtgImpostazioniLavoro.DisposeDati();
            this.ptrDlgPageDtgCopertina.DisposeDati();
            this.ptrDlgPageDtgImportiLavoro.DisposeDati();
            this.ptrDlgPageDtgDatiProgetto.DisposeDati();
            this.ptrDlgPageDtgDatiContratto.DisposeDati();
            this.ptrDlgPageDtgDatiImpresa.DisposeDati();
            this.ptrDlgPageDtgElencoPrezzi.DisposeDati();
            this.ptrDlgPageArchivioFirmePerStampe.DeAlloca();
            this.ptrDlgPageDtgAnalisiPrezzi.DisposeDati();
            this.ptrDlgPageDtgElencoIncarichi.DisposeDati();
            this.ptrDlgPageDtgSubappalti.DisposeDati();
            this.ptrDlgPageDtgRitenuteSal.DisposeDati();
            this.ptrDlgPageDtgAuRibAsta.DisposeDati();
            this.frameImpostazioniLavoro.Child = null;
            this.frameCopertina.Child = null;
            this.frameImportiLavoro.Child = null;
            this.frameProgetto.Child = null;
            this.frameContratto.Child = null;
            this.frameImpresa.Child = null;
            this.frameElencoPrezzi.Child = null;
            this.frameFirmeStampe.Child = null;
            this.frameAnalisiPrezzi.Child = null;
            this.frameElencoIncarichi.Child = null;
            this.frameSubappalti.Child = null;
            this.frameRitenuteSal.Child = null;
            this.frameAuRibAsta.Child = null;
            this.ptrDlgPageDtgImpostazioniLavoro = null;
            this.ptrDlgPageDtgCopertina = null;
            this.ptrDlgPageDtgImportiLavoro = null;
            this.ptrDlgPageDtgDatiProgetto = null;
            this.ptrDlgPageDtgDatiContratto = null;
            this.ptrDlgPageDtgDatiImpresa = null;
            this.ptrDlgPageDtgElencoPrezzi = null;
            this.ptrDlgPageArchivioFirmePerStampe = null;
            this.ptrDlgPageDtgAnalisiPrezzi = null;
            this.ptrDlgPageDtgElencoIncarichi = null;
            this.ptrDlgPageDtgSubappalti = null;
            this.ptrDlgPageDtgRitenuteSal = null;
            this.ptrDlgPageDtgAuRibAsta = null;
        }
        #endregion
    }
}
