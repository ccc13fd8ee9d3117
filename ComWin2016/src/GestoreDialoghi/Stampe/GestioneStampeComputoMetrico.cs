/*
 * Gathers the choices a user makes in one of several print-option dialogs into one shared
 * DatiOpzioniStampa, builds the print data under a progress dialog, then loads a Stimulsoft report
 * template and prints it. The caller first sets PtrLavoro, PtrDlgOpzioniStampeVirtual and one of
 * the specific dialog references. It then calls Alloca to build the DA and A range pages and hide
 * checkboxes that don't apply, DatiDefault to fill in defaults, and one of the AvviaStampa
 * methods. Every AvviaStampa method runs AssegnaDatiComuni first and then adds its own options.
 * Inside the delegate given to ProgressDialog.Execute it picks a StampaLibriVirtuale subclass.
 * Only when that object's Stampa returns true does it free the previous report, load a .mrt
 * template chosen from the options and register the produced records as business objects. The Ptr
 * properties look up controls on whichever specific dialog is set, checking the dialogs in a fixed
 * order.
 */
using System;
using TsLibreriaGenericaCSharp.ConversioneValori;
using System.Windows.Controls;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.Stampe;
using ComWin2016.Calcoli.Stampe.Virtuale;
using DevExpress.Xpf.Core;
using Stimulsoft.Report;
using System.Windows;
using ComWin2016.Calcoli.Stampe.Libri;
using ElreDex.ProgressDialog;

namespace ComWin2016.GestoreDialoghi.Stampe
{
    /// <summary>
    /// Classe GestioneStampeComputoMetrico.
    /// </summary>
    internal class GestioneStampeComputoMetrico
    {
        /// <summary> Attributo privato ptrLav <see cref="Lavoro"/></summary>
        private Lavoro _ptrLav;
        /// <summary> Attributo privato ptrDlgOpzStComputoMetrico <see cref="DlgOpzioniStampaComputoMetrico"/></summary>
        private DlgOpzioniStampaComputoMetrico _ptrDlgOpzStComputoMetrico;
        /// <summary> Attributo privato ptrDlgOpzStStimaCmpMetricoEstimativo <see cref="DlgOpzioniStampaStimaCmpMetricoEstimativo"/></summary>
        private DlgOpzioniStampaStimaCmpMetricoEstimativo _ptrDlgOpzStStimaCmpMetricoEstimativo;
        /// <summary> Attributo privato ptrDlgOpzioniStampaCategoriaLavoro <see cref="DlgOpzioniStampaCategoriaLavoro"/></summary>
        private DlgOpzioniStampaCategoriaLavoro _ptrDlgOpzioniStampaCategoriaLavoro;
        /// <summary> Attributo privato ptrDlgOpzioniStampaNoteRiassuntive <see cref="DlgOpzioniStampaNoteRiassuntive"/></summary>
        private DlgOpzioniStampaNoteRiassuntive _ptrDlgOpzioniStampaNoteRiassuntive;
        /// <summary> Attributo privato ptrDlgOpzioniStampaConfrontiSommario <see cref="DlgOpzioniStampaConfrontiSommario"/></summary>
        private DlgOpzioniStampaConfrontiSommario _ptrDlgOpzioniStampaConfrontiSommario;
        /// <summary> Attributo privato _dOpzStampeVirtual <see cref="DlgOpzioniStampeVirtual"/></summary>
        private DlgOpzioniStampeVirtual _dOpzStampeVirtual;
        /// <summary> Attributo privato _dPgOpzStampaRegistrazioniDA <see cref="DlgPageOpzioniStampaRegistrazioni"/></summary>
        private DlgPageOpzioniStampaRegistrazioni _dPgOpzStampaRegistrazioniDA;
        /// <summary> Attributo privato _dPgOpzStampaRegistrazioniA <see cref="DlgPageOpzioniStampaRegistrazioni"/></summary>
        private DlgPageOpzioniStampaRegistrazioni _dPgOpzStampaRegistrazioniA;
        /// <summary> Attributo privato ptrCtrlDlgStampe <see cref="PuntatoriControlliDialogoStampe"/></summary>
        private PuntatoriControlliDialogoStampe _ptrCtrlDlgStampe;
        /// <summary> Attributo privato opz <see cref="DatiOpzioniStampa"/></summary>
        private DatiOpzioniStampa opz;
        /// <summary> Attributo privato rgpRipaLiv <see cref="Int32"/></summary>
        private int _rgpRipaLiv;
        /// <summary>
        /// Attributo pubblico RaggruppaRipartizioniSuLivello <see cref="System.Int32"/>
        /// </summary>
        public int RaggruppaRipartizioniSuLivello
        {
            // Init sets this to -1. AvviaStampaNoteRiassuntive copies it into
            // opz.RaggruppaSuLivello: any value below 1 selects the summary-notes print, and 1 or
            // more selects the homogeneous-parts print.
            get { return _rgpRipaLiv; }
            set { _rgpRipaLiv = value; }
        }
        /// <summary>
        /// Proprietà pubblica PtrLavoro <see cref="Lavoro"/>
        /// </summary>
        public Lavoro PtrLavoro { get => _ptrLav; set => _ptrLav = value; }
        /// <summary>
        /// Proprietà pubblica PtrDlgOpzioniStampaComputoMetrico <see cref="DlgOpzioniStampaComputoMetrico"/>
        /// </summary>
        public DlgOpzioniStampaComputoMetrico PtrDlgOpzioniStampaComputoMetrico { set { _ptrDlgOpzStComputoMetrico = value; } }
        /// <summary>
        /// Proprietà pubblica PtrDlgOpzioniStampaStimaCmpMetricoEstimativo <see cref="DlgOpzioniStampaStimaCmpMetricoEstimativo"/>
        /// </summary>
        public DlgOpzioniStampaStimaCmpMetricoEstimativo PtrDlgOpzioniStampaStimaCmpMetricoEstimativo { set { _ptrDlgOpzStStimaCmpMetricoEstimativo = value; } }
        /// <summary>
        /// Proprietà pubblica PtrDlgOpzioniStampaCategoriaLavoro <see cref="DlgOpzioniStampaCategoriaLavoro"/>
        /// </summary>
        public DlgOpzioniStampaCategoriaLavoro PtrDlgOpzioniStampaCategoriaLavoro { set { _ptrDlgOpzioniStampaCategoriaLavoro = value; } }
        /// <summary>
        /// Proprietà pubblica PtrDlgOpzioniStampaNoteRiassuntive <see cref="DlgOpzioniStampaNoteRiassuntive"/>
        /// </summary>
        public DlgOpzioniStampaNoteRiassuntive PtrDlgOpzioniStampaNoteRiassuntive { set => _ptrDlgOpzioniStampaNoteRiassuntive = value; }
        /// <summary>
        /// Proprietà pubblica PtrDlgOpzioniStampaConfrontiSommario <see cref="DlgOpzioniStampaConfrontiSommario"/>
        /// </summary>
        public DlgOpzioniStampaConfrontiSommario PtrDlgOpzioniStampaConfrontiSommario { set => _ptrDlgOpzioniStampaConfrontiSommario = value; }
        /// <summary>
        /// Proprietà pubblica PtrDlgOpzioniStampeVirtual <see cref="DlgOpzioniStampeVirtual"/>
        /// </summary>
        public DlgOpzioniStampeVirtual PtrDlgOpzioniStampeVirtual { get => _dOpzStampeVirtual; set => _dOpzStampeVirtual = value; }
        /// <summary>
        /// Proprietà pubblica PtrFrameDA <see cref="Frame"/>
        /// </summary>
        public Frame PtrFrameDA
        {
            get
            {
                // The dialogs are checked in a fixed order (computo, stima, categoria, note) and
                // the first one that is set wins. The confronti dialog is not consulted, so with
                // only that dialog set this returns null and Alloca skips building the range
                // pages.
                if (_ptrDlgOpzStComputoMetrico != null) return _ptrDlgOpzStComputoMetrico.frameDA;
                if (_ptrDlgOpzStStimaCmpMetricoEstimativo != null) return _ptrDlgOpzStStimaCmpMetricoEstimativo.frameDA;
                if (_ptrDlgOpzioniStampaCategoriaLavoro != null) return _ptrDlgOpzioniStampaCategoriaLavoro.frameDA;
                if (_ptrDlgOpzioniStampaNoteRiassuntive != null) return _ptrDlgOpzioniStampaNoteRiassuntive.frameDA;
                return null;
            }
        }
        /// <summary>
        /// Proprietà pubblica PtrFrameA <see cref="Frame"/>
        /// </summary>
        public Frame PtrFrameA
        {
            get
            {
                // Uses the same order as PtrFrameDA, so it returns the A frame of the same dialog
                // whose DA frame PtrFrameDA returned. Alloca relies on the two coming from one
                // dialog.
                if (_ptrDlgOpzStComputoMetrico != null) return _ptrDlgOpzStComputoMetrico.frameA;
                if (_ptrDlgOpzStStimaCmpMetricoEstimativo != null) return _ptrDlgOpzStStimaCmpMetricoEstimativo.frameA;
                if (_ptrDlgOpzioniStampaCategoriaLavoro != null) return _ptrDlgOpzioniStampaCategoriaLavoro.frameA;
                if (_ptrDlgOpzioniStampaNoteRiassuntive != null) return _ptrDlgOpzioniStampaNoteRiassuntive.frameA;
                return null;
            }
        }
        /// <summary>
        /// Proprietà pubblica PtrCheckBoxRipa1 <see cref="CheckBox"/>
        /// </summary>
        public CheckBox PtrCheckBoxRipa1
        {
            get
            {
                // Returns null when none of the four dialogs is set. AssegnaDatiComuni then treats
                // level 1 as active, and DatiDefault skips its checkbox setup.
                if (_ptrDlgOpzStComputoMetrico != null) return _ptrDlgOpzStComputoMetrico.chkBoxRipa1Livello;
                if (_ptrDlgOpzStStimaCmpMetricoEstimativo != null) return _ptrDlgOpzStStimaCmpMetricoEstimativo.chkBoxRipa1Livello;
                if (_ptrDlgOpzioniStampaCategoriaLavoro != null) return _ptrDlgOpzioniStampaCategoriaLavoro.chkBoxRipa1Livello;
                if (_ptrDlgOpzioniStampaNoteRiassuntive != null) return _ptrDlgOpzioniStampaNoteRiassuntive.chkBoxRipa1Livello;
                return null;
            }
        }
        /// <summary>
        /// Proprietà pubblica PtrCheckBoxRipa2 <see cref="CheckBox"/>
        /// </summary>
        public CheckBox PtrCheckBoxRipa2
        {
            get
            {
                // Follows the same order as PtrCheckBoxRipa1, so when that property is non-null
                // this one comes from the same dialog. DatiDefault depends on this.
                if (_ptrDlgOpzStComputoMetrico != null) return _ptrDlgOpzStComputoMetrico.chkBoxRipa2Livello;
                if (_ptrDlgOpzStStimaCmpMetricoEstimativo != null) return _ptrDlgOpzStStimaCmpMetricoEstimativo.chkBoxRipa2Livello;
                if (_ptrDlgOpzioniStampaCategoriaLavoro != null) return _ptrDlgOpzioniStampaCategoriaLavoro.chkBoxRipa2Livello;
                if (_ptrDlgOpzioniStampaNoteRiassuntive != null) return _ptrDlgOpzioniStampaNoteRiassuntive.chkBoxRipa2Livello;
                return null;
            }
        }
        /// <summary>
        /// Proprietà pubblica PtrCheckBoxRipa3 <see cref="CheckBox"/>
        /// </summary>
        public CheckBox PtrCheckBoxRipa3
        {
            get
            {
                // Same lookup as the other two level checkboxes. A null result makes level 3 count
                // as active in AssegnaDatiComuni.
                if (_ptrDlgOpzStComputoMetrico != null) return _ptrDlgOpzStComputoMetrico.chkBoxRipa3Livello;
                if (_ptrDlgOpzStStimaCmpMetricoEstimativo != null) return _ptrDlgOpzStStimaCmpMetricoEstimativo.chkBoxRipa3Livello;
                if (_ptrDlgOpzioniStampaCategoriaLavoro != null) return _ptrDlgOpzioniStampaCategoriaLavoro.chkBoxRipa3Livello;
                if (_ptrDlgOpzioniStampaNoteRiassuntive != null) return _ptrDlgOpzioniStampaNoteRiassuntive.chkBoxRipa3Livello;
                return null;
            }
        }
        /// <summary>
        /// Proprietà pubblica PtrCheckBoxStampaOrdineInput <see cref="CheckBox"/>
        /// </summary>
        public CheckBox PtrCheckBoxStampaOrdineInput
        {
            get
            {
                // Only three dialogs are consulted here, not the note dialog. With the note or
                // confronti dialog alone this returns null, and printing then does not follow
                // insertion order.
                if (_ptrDlgOpzStComputoMetrico != null) return _ptrDlgOpzStComputoMetrico.chkBoxStOrdInput;
                if (_ptrDlgOpzStStimaCmpMetricoEstimativo != null) return _ptrDlgOpzStStimaCmpMetricoEstimativo.chkBoxStOrdInput;
                if (_ptrDlgOpzioniStampaCategoriaLavoro != null) return _ptrDlgOpzioniStampaCategoriaLavoro.chkBoxStOrdInput;
                return null;
            }
        }


        /// <summary>
        /// Costruttore della classe GestioneStampeComputoMetrico.
        /// </summary>
        public GestioneStampeComputoMetrico()
        {
            // Init sets opz to null, so the new DatiOpzioniStampa has to be created after it. In
            // the reverse order, every later AssegnaDatiComuni would call MakeZero on null.
            Init();
            opz = new DatiOpzioniStampa();
        }
        /// <summary>
        /// Metodo privato Init - Inizializza gli attributi della classe GestioneStampeComputoMetrico.
        /// </summary>
        private void Init()
        {
            _ptrLav = null;
            _ptrDlgOpzStComputoMetrico = null;
            _ptrDlgOpzStStimaCmpMetricoEstimativo = null;
            _ptrDlgOpzioniStampaCategoriaLavoro = null;
            opz = null;
            // -1 means no grouping level. AvviaStampaNoteRiassuntive treats any value below 1 as
            // the plain summary-notes print.
            RaggruppaRipartizioniSuLivello = -1;
        }
        /// <summary>
        /// Metodo privato AssegnaPercentualeVariazionePrezzi - Assegna a opz la percentuale di variazione dei prezzi.
        /// The dot is changed to the current decimal separator, so "2.5" gives 2.5 whatever the
        /// culture; a text that isn't a number is reported and gives false, and nothing is printed.
        /// </summary>
        private bool AssegnaPercentualeVariazionePrezzi(string testo)
        {
            double percVarPrz;
            // percVarPrz is used only when TryParse succeeds. On failure the method returns false
            // at once, so opz keeps whatever percentage it already held.
            if (!double.TryParse(ConvertiStringheAndNumeri.SeparatoreDecimale(testo), out percVarPrz))
            {
                DXMessageBox.Show("Percentuale di variazione prezzi non valida !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            // Callers run this after AssegnaDatiComuni, so the MakeZero reset there cannot wipe
            // the parsed percentage.
            opz.PercentualeVariazionePrezzi = percVarPrz;
            return true;
        }
        /// <summary>
        /// Metodo privato AssegnaDatiComuni - Richiamo i dati presenti nel dialogo spesso utilizzati.
        /// </summary>
        private void AssegnaDatiComuni()
        {
            // assegno a opz i valori inseriti nel dialogo "Opzioni di Stampa"
            opz.MakeZero();
            // opz is reused by every print from this instance, so MakeZero clears options left by
            // an earlier print before any value is set. The book type is always COMPUTO here,
            // whichever print follows.
            opz.TipoLibroStampa = ComWin2016.Calcoli.Gestione.TipoLibro.COMPUTO;
            // Convert.ToInt32 throws on text that is not an integer. The same spin edit also feeds
            // NumeroPaginaInizioStampa further down, so both fields get the same number.
            opz.NumeroPaginaIniziale = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNPaginaInizioStampa.Text);
            opz.StampaSoloDescrizioneBreve = PtrDlgOpzioniStampeVirtual.chkBoxSoloDescrBreve.IsChecked.Value;
            opz.StampaDescrizioneBreveCompleta = PtrDlgOpzioniStampeVirtual.chkBoxDescrBreveCompleta.IsChecked.Value;
            opz.NumeroRigheDescrizione = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNRigheArticolo.Text);
            opz.StampaPrezziSicurezza = PtrDlgOpzioniStampeVirtual.chkBoxPrzSicurezza.IsChecked.Value;
            opz.StampaPercentualeManoOpera = PtrDlgOpzioniStampeVirtual.chkBoxPercManoOpera.IsChecked.Value;
            opz.StampaSenzaPrezzi = PtrDlgOpzioniStampeVirtual.chkBoxSenzaPrz.IsChecked.Value;
            opz.StampaCompleta = PtrDlgOpzioniStampeVirtual.chkBoxStampaCompleta.IsChecked.Value;
            opz.NumeroPaginaInizioStampa = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNPaginaInizioStampa.Text);
            // The list index is zero-based and price columns are one-based, so index 0 gives
            // column 1 and index 2 gives column 3. DatiDefault applies the inverse mapping when it
            // selects the job's column.
            opz.ColonnaPrezziStampa = PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex + 1;
            opz.TitoloStampa = PtrDlgOpzioniStampeVirtual.txtEditTitoloStampa.Text;
            opz.NomeFileLavoro = PtrLavoro.NomeLavoro;
            // Each checkbox property may be null when the active dialog lacks that control, so
            // each one is tested before reading IsChecked.Value. Here a missing control means
            // insertion order is off.
            opz.StampaInOrdineInserimento = (PtrCheckBoxStampaOrdineInput != null ? PtrCheckBoxStampaOrdineInput.IsChecked.Value : false);
            // A missing level checkbox makes that level active. The range codes below then take
            // the full code from the DA and A pages rather than an empty string.
            opz.RipartizioneAttiva1 = (PtrCheckBoxRipa1 != null ? PtrCheckBoxRipa1.IsChecked.Value : true);
            opz.RipartizioneAttiva2 = (PtrCheckBoxRipa2 != null ? PtrCheckBoxRipa2.IsChecked.Value : true);
            opz.RipartizioneAttiva3 = (PtrCheckBoxRipa3 != null ? PtrCheckBoxRipa3.IsChecked.Value : true);
            // The range pages exist only if Alloca found a DA frame. Without them the start and
            // end codes and classes stay as MakeZero left them.
            if (_dPgOpzStampaRegistrazioniDA != null)
            {
                // An inactive level gets an empty code on both ends. For example, with level 2
                // unchecked, CodiceInizialeRipartizione2 and CodiceFinaleRipartizione2 are both
                // "", while levels 1 and 3 take the codes chosen on the DA and A pages.
                opz.CodiceInizialeRipartizione1 = (opz.RipartizioneAttiva1 ? _dPgOpzStampaRegistrazioniDA.CodiceRipartizione1 : "");
                opz.CodiceInizialeRipartizione2 = (opz.RipartizioneAttiva2 ? _dPgOpzStampaRegistrazioniDA.CodiceRipartizione2 : "");
                opz.CodiceInizialeRipartizione3 = (opz.RipartizioneAttiva3 ? _dPgOpzStampaRegistrazioniDA.CodiceRipartizione3 : "");
                // The start class comes from the DA page's class field and the end class, a few
                // lines below, from the A page's. Together they bound the range of articles
                // printed.
                opz.ClasseArticoloIniziale.Assign(_dPgOpzStampaRegistrazioniDA.txtEditClasseRegistrazione.Text);
                opz.CodiceFinaleRipartizione1 = (opz.RipartizioneAttiva1 ? _dPgOpzStampaRegistrazioniA.CodiceRipartizione1 : "");
                opz.CodiceFinaleRipartizione2 = (opz.RipartizioneAttiva2 ? _dPgOpzStampaRegistrazioniA.CodiceRipartizione2 : "");
                opz.CodiceFinaleRipartizione3 = (opz.RipartizioneAttiva3 ? _dPgOpzStampaRegistrazioniA.CodiceRipartizione3 : "");
                opz.ClasseArticoloFinale.Assign(_dPgOpzStampaRegistrazioniA.txtEditClasseRegistrazione.Text);
            }
            // The page-break rule comes from the job's general data. The category, note and
            // confronti prints overwrite it afterwards with TipoSaltoPagina.NESSUNO.
            opz.SaltoPaginaCambioRipartizione = PtrLavoro.PtrFileDatiGeneraliLavoro.GetCambioPagina();
        }
        /// <summary>
        /// Metodo pubblico Alloca - Aggiorna i dati del dialogo.
        /// </summary>
        public void Alloca()
        {
            // A new pointer holder is created on every call. The DA page receives it in its
            // constructor, and the lines below fill it with the A page's controls, so the object
            // the DA page holds ends up pointing at the A page's number, combo, date and class
            // fields.
            _ptrCtrlDlgStampe = new PuntatoriControlliDialogoStampe();

            if (PtrFrameDA != null)
            {
                // The assignment inside the Navigate argument stores the page in its field and
                // shows it in the frame in one step. The A page is built with null instead of a
                // pointer holder.
                PtrFrameDA.Navigate(_dPgOpzStampaRegistrazioniDA = new DlgPageOpzioniStampaRegistrazioni(PtrLavoro, _ptrCtrlDlgStampe));
                PtrFrameA.Navigate(_dPgOpzStampaRegistrazioniA = new DlgPageOpzioniStampaRegistrazioni(PtrLavoro, null));
                // In WPF, Visibility.Hidden still reserves layout space, so Height is also set to
                // 0 to collapse the book-number and book-date groups on both pages.
                _dPgOpzStampaRegistrazioniDA.grpBoxNLibro.Visibility = Visibility.Hidden;
                _dPgOpzStampaRegistrazioniDA.grpBoxNLibro.Height = 0;
                _dPgOpzStampaRegistrazioniDA.grpBoxDataLibro.Visibility = Visibility.Hidden;
                _dPgOpzStampaRegistrazioniDA.grpBoxDataLibro.Height = 0;
                _dPgOpzStampaRegistrazioniA.grpBoxNLibro.Visibility = Visibility.Hidden; //Controlli 
                _dPgOpzStampaRegistrazioniA.grpBoxNLibro.Height = 0;         //inutili
                _dPgOpzStampaRegistrazioniA.grpBoxDataLibro.Visibility = Visibility.Hidden;
                _dPgOpzStampaRegistrazioniA.grpBoxDataLibro.Height = 0;
                _ptrCtrlDlgStampe.PtrSpEDNumeroLibro = _dPgOpzStampaRegistrazioniA.spEDNumeroLibro;
                _ptrCtrlDlgStampe.PtrComboBoxRipa1 = _dPgOpzStampaRegistrazioniA.cmbBoxRipa1;
                _ptrCtrlDlgStampe.PtrComboBoxRipa2 = _dPgOpzStampaRegistrazioniA.cmbBoxRipa2;
                _ptrCtrlDlgStampe.PtrComboBoxRipa3 = _dPgOpzStampaRegistrazioniA.cmbBoxRipa3;
                _ptrCtrlDlgStampe.PtrLkEditDataLibro = _dPgOpzStampaRegistrazioniA.lkEditDataLibro;
                _ptrCtrlDlgStampe.PtrTextBlockClasse = _dPgOpzStampaRegistrazioniA.txtEditClasseRegistrazione;
                // The group headers mark the two pages as the start (DA) and end (A) of the range.
                _dPgOpzStampaRegistrazioniDA.grpBoxTitolo.Header = "DA";
                _dPgOpzStampaRegistrazioniA.grpBoxTitolo.Header = "A";
                // Each page fills its own distribution combos from the job passed to its
                // constructor.
                _dPgOpzStampaRegistrazioniDA.RiempiComboBoxRipartizioni();
                _dPgOpzStampaRegistrazioniA.RiempiComboBoxRipartizioni();
                // The range groups start disabled, and the caller enables them later through
                // EnabledOpzioniEstremiRegistrazioni(true). This call needs both pages, so it
                // stays inside the frame check.
                EnabledOpzioniEstremiRegistrazioni(false);
            }
            if (_ptrDlgOpzStComputoMetrico != null)
            {
                // Hiding a checkbox does not change IsChecked, so AssegnaDatiComuni still copies
                // whatever value these hidden boxes hold into opz.
                _ptrDlgOpzStComputoMetrico.dlgOpzStampeVirtuali.chkBoxPercManoOpera.Visibility = Visibility.Hidden;
                _ptrDlgOpzStComputoMetrico.dlgOpzStampeVirtuali.chkBoxPrzSicurezza.Visibility = Visibility.Hidden;
                _ptrDlgOpzStComputoMetrico.dlgOpzStampeVirtuali.chkBoxSenzaPrz.Visibility = Visibility.Hidden;
            }
            if (_ptrDlgOpzStStimaCmpMetricoEstimativo != null)
            {
                _ptrDlgOpzStStimaCmpMetricoEstimativo.dlgOpzStampeVirtuali.chkBoxPercManoOpera.Visibility = Visibility.Hidden;
                // The stima dialog keeps the safety checkbox but relabels it.
                // AvviaStampaStimaLavoriComputoMetricoEstimativo uses that checkbox to choose
                // between the plain templates and the Sicurezza/MOpera ones.
                _ptrDlgOpzStStimaCmpMetricoEstimativo.dlgOpzStampeVirtuali.chkBoxPrzSicurezza.Content = "Prezzi Sicurezza / Mano d'Opera";
            }
            if (_ptrDlgOpzioniStampaCategoriaLavoro != null)
            {
                // The category dialog hides the shared safety checkbox because
                // AvviaStampaListaDelleCategorieLavoro takes StampaPrezziSicurezza from its own
                // chkBoxStampaOneriSicurezza.
                _ptrDlgOpzioniStampaCategoriaLavoro.dlgOpzStampeVirtuali.chkBoxPercManoOpera.Visibility = Visibility.Hidden;
                _ptrDlgOpzioniStampaCategoriaLavoro.dlgOpzStampeVirtuali.chkBoxPrzSicurezza.Visibility = Visibility.Hidden;
            }
            if (_ptrDlgOpzioniStampaNoteRiassuntive != null)
            {
                // The note dialog hides the no-prices and labour-percentage boxes and relabels the
                // safety box, as the stima dialog does.
                _ptrDlgOpzioniStampaNoteRiassuntive.dlgOpzStampeVirtuali.chkBoxSenzaPrz.Visibility = Visibility.Hidden;
                _ptrDlgOpzioniStampaNoteRiassuntive.dlgOpzStampeVirtuali.chkBoxPercManoOpera.Visibility = Visibility.Hidden;
                _ptrDlgOpzioniStampaNoteRiassuntive.dlgOpzStampeVirtuali.chkBoxPrzSicurezza.Content = "Prezzi Sicurezza / Mano d'Opera";
            }
            if (_ptrDlgOpzioniStampaConfrontiSommario != null)
            {
                // The confronti dialog hides all four of these boxes, including full print. Their
                // current checked state still reaches opz through AssegnaDatiComuni.
                _ptrDlgOpzioniStampaConfrontiSommario.dlgOpzStampeVirtuali.chkBoxSenzaPrz.Visibility = Visibility.Hidden;
                _ptrDlgOpzioniStampaConfrontiSommario.dlgOpzStampeVirtuali.chkBoxPercManoOpera.Visibility = Visibility.Hidden;
                _ptrDlgOpzioniStampaConfrontiSommario.dlgOpzStampeVirtuali.chkBoxPrzSicurezza.Visibility = Visibility.Hidden;
                _ptrDlgOpzioniStampaConfrontiSommario.dlgOpzStampeVirtuali.chkBoxStampaCompleta.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Metodo pubblico DatiDefault - Imposta i dati predefiniti.
        /// </summary>
        /// <param name="tStampa"><see cref="System.String"/></param>
        public void DatiDefault(string tStampa)
        {
            // The virtual dialog loads its own defaults from the job first. The title and the
            // price column are then overwritten with values specific to this print.
            PtrDlgOpzioniStampeVirtual.DatiDefault(PtrLavoro);
            PtrDlgOpzioniStampeVirtual.txtEditTitoloStampa.Text = tStampa;
            // Turns the job's one-based computo price column into a list index, so column 3
            // selects index 2.
            PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex = PtrLavoro.ColonnaPrezziComputoMetrico - 1;
            // Only checkbox 1 is tested, because the three properties search the dialogs in the
            // same order and so come from one dialog.
            if (PtrCheckBoxRipa1 != null)
            {
                PtrCheckBoxRipa1.IsChecked = (PtrLavoro.UtilizzoRipartizioni ? true : false);
                // With distributions in use, one level checks box 1, two levels check boxes 1 and
                // 2, and three levels check all three. With distributions off, all three are
                // unchecked and disabled.
                PtrCheckBoxRipa2.IsChecked = (PtrLavoro.UtilizzoRipartizioni && PtrLavoro.NumeroLivelliRipartizioni != 1 ? true : false);
                PtrCheckBoxRipa3.IsChecked = (PtrLavoro.UtilizzoRipartizioni && PtrLavoro.NumeroLivelliRipartizioni >= 3 ? true : false);
                // Enabling depends only on whether distributions are used, so the user can switch
                // on a level the job count left unchecked.
                PtrCheckBoxRipa1.IsEnabled = (PtrLavoro.UtilizzoRipartizioni ? true : false);
                PtrCheckBoxRipa2.IsEnabled = (PtrLavoro.UtilizzoRipartizioni ? true : false);
                PtrCheckBoxRipa3.IsEnabled = (PtrLavoro.UtilizzoRipartizioni ? true : false);
            }
        }
        /// <summary>
        /// Metodo pubblico InitMemoEditDescrizioniListaCategorie - Imposta l'inizio del testo del documento.
        /// </summary>
        public void InitMemoEditDescrizioniListaCategorie()
        {
            // The three texts come from the job's print header and footer archive; this built-in
            // text stays for an empty first-page header. It needs the category dialog to be set.
            string txt;
            // The built-in text is assembled from several literals joined by blank CRLF lines. It
            // is used only as the fallback for the first-page header.
            txt = "La sottoscritta Impresa ......................................................................................................................... con sede in ................................................................................................................................ Codice Fiscale ................................... e Partita Iva .................................... preso atto della nota/determina N. ............ in data ................ del Comune di ..............................................................................................................  con la quale è stata inviata alla licitazione privata per l'appalto dei lavori di ..........................................................................................................................";
            txt += "\r\n\r\n SI OBBLIGA \r\n\r\n";
            txt += "ad assumere l'esecuzione dei succitati lavori che verranno contabilizzati a  misura, contemplati dai documenti di appalto, praticando i prezzi unitari indicati per ogni singola voce compresa nel presente allegato 'A' e quindi offrendo un prezzo complessivo pari a €. .................................................. (diconsi euro ..............................................................................................................................................................................";
            txt += "\r\n\r\n";
            txt += "Al totale delle opere d'asta offerto, dovranno essere sommati gli oneri relativi alla messa in sicurezza del cantiere,  come riportato nell'art. 31, 2° comma della Legge 415/98 - Oneri non soggetti al ribasso d'asta - il cui importo, per comodità di calcolo, è già riportato in calce al presente documento.";
            // The array is read by index 0, 1 and 2 for the first-page header, the economy-works
            // last page and the generic last page, so it must have at least three entries.
            string[] testi = PtrLavoro.PtrMagazzino.PtrFileTestataPiedeStampe.LeggiDescrizioni();
            // Only the first text falls back when it is null or empty. The other two are copied as
            // read, empty or not.
            _ptrDlgOpzioniStampaCategoriaLavoro.memoEdTestata1aPagina.Text = string.IsNullOrEmpty(testi[0]) ? txt : testi[0];
            _ptrDlgOpzioniStampaCategoriaLavoro.memoEdTestataUPaginaOpEconomia.Text = testi[1];
            _ptrDlgOpzioniStampaCategoriaLavoro.memoEdTestataUPaginaGenerica.Text = testi[2];
        }
        /// <summary>
        /// Metodo pubblico EnabledOpzioniEstremiRegistrazioni - Abilita/disabilita componenti dell'interfaccia.
        /// </summary>
        /// <param name="enable"><see cref="System.Boolean"/></param>
        public void EnabledOpzioniEstremiRegistrazioni(bool enable)
        {
            // Switches the whole DA and A group boxes together. Both pages must already exist,
            // which holds only after Alloca has built them through PtrFrameDA.
            _dPgOpzStampaRegistrazioniDA.grpBoxTitolo.IsEnabled = enable;
            _dPgOpzStampaRegistrazioniA.grpBoxTitolo.IsEnabled = enable;
        }
        /// <summary>
        /// Metodo pubblico AvviaStampaComputoMetrico - Avvia la stampa del Computo Metrico.
        /// </summary>
        public void AvviaStampaComputoMetrico()
        {
            // The shared options are filled before the progress delegate runs, because the print
            // object reads them from opz inside it.
            AssegnaDatiComuni();
            bool ret = false;
            StampaLibriVirtuale st = null;
            // The delegate receives a worker bw that is handed to the print object. st and ret are
            // captured locals, so the data object and its result stay available after Execute
            // returns.
            ProgressDialog.Execute(null, "Preparazione dei dati per la stampa", bw => {
                st = new StampaComputoMetrico();
                st.PTRWorker = bw;
                st.PtrLavoro = PtrLavoro;
                st.OpzioniStampa = opz;
                ret = st.Stampa();
                st.DisposeDati();
            }, ProgressDialogSettings.WithSubLabel);
            // When Stampa returns false, nothing is printed and the report currently held by the
            // virtual dialog is left untouched.
            if (ret)
            {
                // The previous report is released before a new StiReport replaces it.
                DisposeDati();
                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = new StiReport();
                // The template path is the configured report folder followed by
                // Libri\ComputoMetrico.mrt.
                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\ComputoMetrico.mrt");
                // Registers the produced records under category DatiStampa with the name Libro,
                // which is the name the template binds its data to.
                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Libro", st.VectRecordsStampa);
                PtrDlgOpzioniStampeVirtual.Print();
            }
        }
        /// <summary>
        /// Metodo pubblico AvviaStampaStimaLavoriComputoMetricoEstimativo - Avvia la stampa della Stima lavori del Computo Metrico Estimativo.
        /// </summary>
        public void AvviaStampaStimaLavoriComputoMetricoEstimativo()
        {
            bool ret = false;
            AssegnaDatiComuni();
            // AssegnaDatiComuni has already run by now, so even when the percentage is rejected,
            // opz holds the fresh common options but nothing is built or printed.
            if (!AssegnaPercentualeVariazionePrezzi(_ptrDlgOpzStStimaCmpMetricoEstimativo.txtEditPercVarPrz.Text)) return;
            // Takes the rounding table for the chosen price column, using the same index + 1
            // mapping as ColonnaPrezziStampa.
            opz.PtrTabellaArrotondamentoPrezzi = PtrLavoro.GetTabellaArrotondamentoPrezzi(PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex + 1);
            opz.StampaManoOperaSoloPercentuale = _ptrDlgOpzStStimaCmpMetricoEstimativo.rdBtnSolaPercIncidenza.IsChecked.Value;
            opz.StampaManoOperaPercentualeEImporto = _ptrDlgOpzStStimaCmpMetricoEstimativo.rdBtnPercIncidPrzUnitari.IsChecked.Value;
            opz.TipoStampaAllegati = _ptrDlgOpzStStimaCmpMetricoEstimativo.dlgOpzStampeVirtuali.lstBoxTipoStampaAllegati.SelectedIndex;
            StampaLibriVirtuale st = null;
            // These choices are read into locals before the delegate runs, so inside it the
            // selection depends only on them.
            bool dividi = _ptrDlgOpzStStimaCmpMetricoEstimativo.chkBoxDividiStLavOpeSicu.IsChecked.Value;
            // List index 0 sets computoMetrico and index 2 sets stimaLavori. Without dividing,
            // either one gives StampaStimaLavori, while index 1 gives
            // StampaComputoMetricoEstimativo. With dividing checked, StampaCMEDiviso is used
            // whatever the index.
            bool computoMetrico = _ptrDlgOpzStStimaCmpMetricoEstimativo.lstBoxTipoStampa.SelectedIndex == 0;
            bool stimaLavori = _ptrDlgOpzStStimaCmpMetricoEstimativo.lstBoxTipoStampa.SelectedIndex == 2;
            ProgressDialog.Execute(null, "Preparazione dei dati per la stampa", bw => {
                if (!dividi)
                {
                    if (computoMetrico || stimaLavori)
                    {
                        st = new StampaStimaLavori();
                    }
                    else
                    {
                        st = new StampaComputoMetricoEstimativo();
                    }
                }
                else
                {
                    st = new StampaCMEDiviso();
                }
                st.PTRWorker = bw;
                st.PtrLavoro = PtrLavoro;
                st.OpzioniStampa = opz;
                ret = st.Stampa();
                st.DisposeDati();
            }, ProgressDialogSettings.WithSubLabel);

            // Only template loading, registration and printing sit inside the try. An exception
            // from data preparation inside the progress delegate is not caught here.
            try
            {
                if (ret)
                {
                    DisposeDati();
                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = new StiReport();
                    // Any index other than 1 uses the StimaLavori templates and index 1 the CME
                    // templates. Within each family the safety checkbox, the no-prices choice and
                    // the percentage-only choice pick one of six files. For example, index 0 with
                    // safety checked, prices shown and percentage only selects
                    // StimaLavoriSicurezzaMOperaSoloPerc.mrt.
                    if (_ptrDlgOpzStStimaCmpMetricoEstimativo.lstBoxTipoStampa.SelectedIndex != 1)
                    {
                        if(!_ptrDlgOpzStStimaCmpMetricoEstimativo.dlgOpzStampeVirtuali.chkBoxPrzSicurezza.IsChecked.Value)
                        {
                            if (!opz.StampaSenzaPrezzi)
                            {
                                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\StimaLavori.mrt");
                            }
                            else
                            {
                                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\StimaLavoriSenzaPrezzi.mrt");
                            }
                        }
                        else
                        {
                            // This checkbox is the one AssegnaDatiComuni copied into
                            // opz.StampaSenzaPrezzi, so the test matches the one used in the
                            // branch without safety prices.
                            if (!PtrDlgOpzioniStampeVirtual.chkBoxSenzaPrz.IsChecked.Value)
                            {
                                // The percentage-only radio button chooses between the templates
                                // that show labour only as an incidence percentage and those that
                                // also show amounts.
                                if (opz.StampaManoOperaSoloPercentuale)
                                {
                                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\StimaLavoriSicurezzaMOperaSoloPerc.mrt");
                                }
                                else
                                {
                                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\StimaLavoriSicurezzaMOpera.mrt");
                                }
                            }
                            else
                            {
                                if (opz.StampaManoOperaSoloPercentuale)
                                {
                                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\StimaLavoriSicurezzaMOperaSoloPercSenzaPrz.mrt");
                                }
                                else
                                {
                                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\StimaLavoriSicurezzaMOperaSenzaPrz.mrt");
                                }
                            }
                        }
                    }
                    else
                    {
                        // The CME family repeats the same three-way choice as the stima family,
                        // with ComputoMetricoEstimativo and CME file names.
                        if(!_ptrDlgOpzStStimaCmpMetricoEstimativo.dlgOpzStampeVirtuali.chkBoxPrzSicurezza.IsChecked.Value)
                        {
                            if (!opz.StampaSenzaPrezzi)
                            {
                                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\ComputoMetricoEstimativo.mrt");
                            }
                            else
                            {
                                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\ComputoMetricoEstimativoSenzaPrezzi.mrt");
                            }
                        }
                        else
                        {
                            if (!PtrDlgOpzioniStampeVirtual.chkBoxSenzaPrz.IsChecked.Value)
                            {
                                if (opz.StampaManoOperaSoloPercentuale)
                                {
                                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\CMESicurezzaMOperaSoloPerc.mrt");
                                }
                                else
                                {
                                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\CMESicurezzaMOpera.mrt");
                                }
                            }
                            else
                            {
                                if (opz.StampaManoOperaSoloPercentuale)
                                {
                                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\CMESicurezzaMOperaSoloPercSenzaPrz.mrt");
                                }
                                else
                                {
                                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\CMESicurezzaMOperaSenzaPrz.mrt");
                                }
                            }
                        }
                    }
                    // Each template receives the records as Libro and the attachment list as
                    // Allegati. The way attachments are printed was set earlier in
                    // opz.TipoStampaAllegati.
                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Libro", st.VectRecordsStampa);
                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Allegati", st.VectElencoAllegati);
                    PtrDlgOpzioniStampeVirtual.Print();
                }
            }
            catch (Exception ex)
            {
                // The message text comes from the exception, and the method name is used as the
                // caption.
                DXMessageBox.Show(ex.Message, "AvviaStampaStimaLavoriComputoMetricoEstimativo", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// Metodo pubblico AvviaStampaListaDelleCategorieLavoro - Avvia la stampa della lista delle categorie di un lavoro.
        /// </summary>
        public void AvviaStampaListaDelleCategorieLavoro()
        {
            AssegnaDatiComuni();
            // An invalid percentage stops the print here, after the common options are already
            // set.
            if (!AssegnaPercentualeVariazionePrezzi(_ptrDlgOpzioniStampaCategoriaLavoro.txtEditPercVarPrz.Text)) return;
            opz.PtrTabellaArrotondamentoPrezzi = PtrLavoro.GetTabellaArrotondamentoPrezzi(PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex + 1);
            // The safety value from the category dialog's own checkbox replaces the one
            // AssegnaDatiComuni took from the virtual dialog, whose safety box Alloca hid for this
            // dialog.
            opz.StampaSecondoDpr544 = _ptrDlgOpzioniStampaCategoriaLavoro.chkBoxStampaDpr544.IsChecked.Value;
            opz.StampaPrezziSicurezza = _ptrDlgOpzioniStampaCategoriaLavoro.chkBoxStampaOneriSicurezza.IsChecked.Value;
            // The three header and footer texts, filled earlier by
            // InitMemoEditDescrizioniListaCategorie or edited by the user, are copied into opz for
            // the print object.
            opz.DescrizioneTestata1aPagina = _ptrDlgOpzioniStampaCategoriaLavoro.memoEdTestata1aPagina.Text;
            opz.DescrizioneOpereEconomia = _ptrDlgOpzioniStampaCategoriaLavoro.memoEdTestataUPaginaOpEconomia.Text;
            opz.DescrizioneGenerica = _ptrDlgOpzioniStampaCategoriaLavoro.memoEdTestataUPaginaGenerica.Text;
            // This print never breaks pages on a distribution change, whatever the job setting
            // copied in AssegnaDatiComuni.
            opz.SaltoPaginaCambioRipartizione = TipoSaltoPagina.NESSUNO;

            bool ret = false;
            StampaLibriVirtuale st = null;
            ProgressDialog.Execute(null, "Preparazione dei dati per la stampa", bw => {
                st = new StampaListaCategorie();
                st.PTRWorker = bw;
                st.PtrLavoro = PtrLavoro;
                st.OpzioniStampa = opz;
                ret = st.Stampa();
                st.DisposeDati();
            }, ProgressDialogSettings.WithSubLabel);

            if (ret)
            {
                DisposeDati();
                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = new StiReport();
                // The no-prices option and the Dpr544 option together select one of four
                // templates. For example, prices shown with Dpr544 checked selects
                // ListaCategorieLavoroDPR544.mrt.
                if (!opz.StampaSenzaPrezzi)
                {
                    if (!opz.StampaSecondoDpr544)
                    {
                        PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\ListaCategorieLavoro.mrt");
                    }
                    else
                    {
                        PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\ListaCategorieLavoroDPR544.mrt");
                    }
                }
                else
                {
                    if (!opz.StampaSecondoDpr544)
                    {
                        PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\ListaCategorieLavoroSenzaPrezzi.mrt");
                    }
                    else
                    {
                        PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\ListaCategorieLavoroDPR544SenzaPrezzi.mrt");
                    }
                }

                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Libro", st.VectRecordsStampa);
                // The last-page records exist only on StampaListaCategorie. The cast matches
                // because the delegate always creates that class.
                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "UPagina", ((StampaListaCategorie)st).VectRecordsStampaUltimaPagina);

                PtrDlgOpzioniStampeVirtual.Print();
            }
        }
        /// <summary>
        /// Metodo pubblico AvviaStampaNoteRiassuntive - Avvia la stampa delle note riassuntive.
        /// </summary>
        public void AvviaStampaNoteRiassuntive()
        {
            AssegnaDatiComuni();
            if (!AssegnaPercentualeVariazionePrezzi(_ptrDlgOpzioniStampaNoteRiassuntive.txtEditPercVarPrz.Text)) return;
            opz.PtrTabellaArrotondamentoPrezzi = PtrLavoro.GetTabellaArrotondamentoPrezzi(PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex + 1);
            // The grouping level is copied into opz and then decides both the data class and the
            // template.
            opz.RaggruppaSuLivello = RaggruppaRipartizioniSuLivello;
            opz.SaltoPaginaCambioRipartizione = TipoSaltoPagina.NESSUNO;

            bool ret = false;
            StampaLibriVirtuale st = null;
            ProgressDialog.Execute(null, "Preparazione dei dati per la stampa", bw => {
                // The default -1 gives StampaNoteRiassuntive, while a level of 1, 2 or 3 gives
                // StampaPartiLavorazioniOmogenee.
                if (opz.RaggruppaSuLivello < 1)
                {
                    st = new StampaNoteRiassuntive();
                }
                else
                {
                    st = new StampaPartiLavorazioniOmogenee();
                }
                st.PTRWorker = bw;
                st.PtrLavoro = PtrLavoro;
                st.OpzioniStampa = opz;
                ret = st.Stampa();
                st.DisposeDati();
            }, ProgressDialogSettings.WithSubLabel);

            if (ret)
            {
                DisposeDati();
                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = new StiReport();
                // The same level test chooses the template, so the data class and the template
                // always match. For the summary notes, the percentage checkbox selects the
                // incidence version.
                if (opz.RaggruppaSuLivello < 1)
                {
                    if (!_ptrDlgOpzioniStampaNoteRiassuntive.chkBoxNoteConPercentuale.IsChecked.Value)
                    {
                        PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\RiepilogoOpere.mrt");
                    }
                    else
                    {
                        PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\RiepilogoOpereIncidenza.mrt");
                    }
                }
                else
                {
                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\PartiLavorazioniOmogenee.mrt");
                }

                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Libro", st.VectRecordsStampa);

                PtrDlgOpzioniStampeVirtual.Print();
            }
        }
        /// <summary>
        /// Metodo pubblico AvviaStampaConfronti - Avvia la stampa dei confronti.
        /// </summary>
        public void AvviaStampaConfronti()
        {
            AssegnaDatiComuni();
            if (!AssegnaPercentualeVariazionePrezzi(_ptrDlgOpzioniStampaConfrontiSommario.txtEditPercVarPrz.Text)) return;
            opz.PtrTabellaArrotondamentoPrezzi = PtrLavoro.GetTabellaArrotondamentoPrezzi(PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex + 1);

            // The radio buttons are tested in order: quantities vs. estimate gives 1, price
            // comparison gives 2, summary gives 3. Only the options for the chosen comparison are
            // copied into opz.
            int selezione = 0;
            if (_ptrDlgOpzioniStampaConfrontiSommario.rdBtnConfrontoQtaPrevContab.IsChecked.Value)
            {
                selezione = 1;
                opz.StampaSoloRegLibri = _ptrDlgOpzioniStampaConfrontiSommario.chkBoxConfrQtaSoloLM.IsChecked.Value;
                opz.StampaSoloRegSal = _ptrDlgOpzioniStampaConfrontiSommario.chkBoxConfrQtaSoloSAL.IsChecked.Value;
            }
            else if (_ptrDlgOpzioniStampaConfrontiSommario.rdBtnConfrontoPrezzi.IsChecked.Value)
            {
                selezione = 2;
                // Price flags are stored at indices 1 to 6, matching price columns 1 to 6. Index 0
                // is not set here and keeps whatever MakeZero left.
                opz.CheckPrezzo[1] = _ptrDlgOpzioniStampaConfrontiSommario.chkBoxConfrPrezzi1.IsChecked.Value;
                opz.CheckPrezzo[2] = _ptrDlgOpzioniStampaConfrontiSommario.chkBoxConfrPrezzi2.IsChecked.Value;
                opz.CheckPrezzo[3] = _ptrDlgOpzioniStampaConfrontiSommario.chkBoxConfrPrezzi3.IsChecked.Value;
                opz.CheckPrezzo[4] = _ptrDlgOpzioniStampaConfrontiSommario.chkBoxConfrPrezzi4.IsChecked.Value;
                opz.CheckPrezzo[5] = _ptrDlgOpzioniStampaConfrontiSommario.chkBoxConfrPrezzi5.IsChecked.Value;
                opz.CheckPrezzo[6] = _ptrDlgOpzioniStampaConfrontiSommario.chkBoxConfrPrezzi6.IsChecked.Value;
            }
            else if (_ptrDlgOpzioniStampaConfrontiSommario.rdBtnSom.IsChecked.Value)
            {
                selezione = 3;
                opz.StampaDettaglioMisure = _ptrDlgOpzioniStampaConfrontiSommario.chkBoxSommarioDettaglioMisure.IsChecked.Value;
            }
            // Comparison prints always run without page breaks on a distribution change.
            opz.SaltoPaginaCambioRipartizione = TipoSaltoPagina.NESSUNO;

            bool ret = false;
            StampaLibriVirtuale st = null;
            ProgressDialog.Execute(null, "Preparazione dei dati per la stampa", bw => {
                // selezione selects the data class here and, after Stampa, the matching template:
                // 1 for the estimate vs. final account comparison, 2 for the price comparison and
                // 3 for the book summary.
                if (selezione == 1)
                {
                    st = new StampaConfrontoPreventivoConsuntivo();
                }
                else if (selezione == 2)
                {
                    st = new StampaConfrontoPrezziComputo();
                }
                else if (selezione == 3)
                {
                    st = new StampaSommarioLibro();
                }
                st.PTRWorker = bw;
                st.PtrLavoro = PtrLavoro;
                st.OpzioniStampa = opz;
                ret = st.Stampa();
                st.DisposeDati();
            }, ProgressDialogSettings.WithSubLabel);

            if (ret)
            {
                DisposeDati();
                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = new StiReport();
                if (selezione == 1)
                {
                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\ConfrontoPreventivoConsuntivo.mrt");
                }
                else if (selezione == 2)
                {
                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\ConfrontoPrezziComputo.mrt");
                }
                else if (selezione == 3)
                {
                    PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + "Libri\\SommarioComputo.mrt");
                }
                // Every comparison template takes its records under the single name Libro.
                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Libro", st.VectRecordsStampa);

                PtrDlgOpzioniStampeVirtual.Print();
            }
        }
        /// <summary>
        /// Metodo pubblico DisposeDati - Dealloca tutti i puntatori.
        /// </summary>
        public void DisposeDati()
        {
            // Acts only when a report exists, so calling it again, or before any print, does
            // nothing. The print methods call it just before creating a new StiReport, so a
            // finished report stays referenced until the next successful data preparation.
            if (PtrDlgOpzioniStampeVirtual.PtrReportStimulSw != null)
            {
                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Dispose();
                PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = null;

                // The memory release is forced only after a report has actually been disposed and
                // its reference cleared.
                MainWindow.ForzaLiberaMemoria();
            }
        }
    }
}
