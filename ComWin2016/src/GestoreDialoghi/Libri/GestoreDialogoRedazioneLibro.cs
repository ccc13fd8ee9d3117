/*
 * Drives the book-editing window of a works job. It reads the article picked in the article grid
 * and loads the registration that matches the chosen book type, book number, date and allocation
 * codes. It then shows that registration's measure rows, voice totals, book totals and the gap
 * between planned and used quantity. The public methods act on the registration held in
 * PtrLavoro.ElencoLibri at the type combo's selected index, then redraw the totals in a fixed
 * order. Grid queries are forwarded to a GstSezioneDatiGenRegistrazioneRedazLibro section built in
 * the constructor, and article edits are forwarded to a GestioneDialogoInputEpAndMisure. A
 * modified flag set by edits drives the save button colour and the autosave.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Dialoghi.ElencoPrezzi;
using ComWin2016.Dialoghi.Generici;
using ComWin2016.Dialoghi.Libri;
using ComWin2016.GestoreDialoghi.Registrazioni;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.FilesComWin;
using DevExpress.Xpf.LayoutControl;
using ElreDex.ProgressDialog;
using DevExpress.Xpf.Core;
using DevExpress.Data;
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Xpf.Docking;
using Microsoft.SqlServer.Server;
using ComWin2016.Dialoghi;
using ComWin2016.GestoreDialoghi;
using System.Windows;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.Bars;
using Stimulsoft.Report;
using System.Windows.Interop;

namespace ComWin2016.GestoreDialoghi.Libri
{
    #region CLASSE gestione misure registrazioni

    /// <summary>
    /// Holds no data of its own beyond pointers and UI state. The registration being edited always
    /// lives in PtrLavoro.ElencoLibri[cmbBoxTipoLibro.SelectedIndex], so changing the combo
    /// selection changes which book every method below works on.
    /// </summary>
    internal class GestoreDialogoRedazioneLibro
    {
        #region Variabili e oggetti membro

        private ComWin2016.Dialoghi.Libri.DlgWinRedazioneLibro _ptrDlgWinRedazioneLibro;
        /// <summary>
        /// Section helper that owns the article query grid, book number and date controls. It is
        /// created in Alloca and set to null by DisposeDati, which is why several public wrappers
        /// test it for null first.
        /// </summary>
        private GstSezioneDatiGenRegistrazioneRedazLibro _gstSezDtgRegRedazLibro;

        private Lavoro _ptrLavoro;

        /// <summary>
        /// Filled by DisplayArticolo with the article at index 0 and, when a subdivision exists,
        /// the subdivision at index 1. Its last element supplies the unit price to the
        /// registration, and the whole list is handed to SalvaRegistrazione.
        /// </summary>
        private List<DatiFileDt5Cla> _vDatiArticoloSelezionato;

        /// <summary>
        /// Page currently hosted in frameInputMisura for editing one measure row.
        /// VisibleElencoMisure(false) sets it back to null, so it is only valid between
        /// EditMisuraVoce and the OK handlers.
        /// </summary>
        private ComWin2016.Dialoghi.Libri.DlgPageInputSingolaMisura _ptrDlgPageInputSingolaMisura;
        private ComWin2016.Dialoghi.Libri.DlgPageArrotondamentoQuantita _ptrDlgPageArrotondamentoQuantita;

        /// <summary>
        /// Zero-based index into VettoreMisure of the row being edited; -1 when none has been
        /// chosen. EditMisuraVoce sets it from the one-based row text, and the OK handlers write
        /// back into that row.
        /// </summary>
        private int rigaMisuraSelezionata;
        /// <summary>
        /// Query last used to load a registration. EliminaRegistrazione and DisplayQtaDiscordanti
        /// read its class, subdivision and book type again, so it must reflect the registration on
        /// screen.
        /// </summary>
        private DatiRicercaRegistrazione _datiQryRegistr;

        /// <summary>
        /// Ten slots of import pages, addressed by their Progressivo number from
        /// ApriElencoPrezziImporta.
        /// </summary>
        private List<ComWin2016.Dialoghi.ElencoPrezzi.DlgPageImportaArticoloEP> _vPtrDlgPageImportaArticoloEP;

        /// <summary>
        /// When false, SalvaRegistrazioneAutoSave does nothing even if measures were modified. Init
        /// sets it to true.
        /// </summary>
        private bool _fAutoSave;
        /// <summary>
        /// True while the shown measures differ from what was last loaded or saved. Only
        /// AttivaColoreMisureDaSalvare changes it after construction.
        /// </summary>
        private bool _fModifyMisure = false;

        /// <summary>
        /// Receives the requests to edit an article and to refresh the article list, which this
        /// class does not handle itself.
        /// </summary>
        private GestioneDialogoInputEpAndMisure _ptgGstDlgInputEpAndMisure;


        #endregion

        #region Proprietà

        private GstSezioneDatiGenRegistrazioneRedazLibro PtrSezioneDtgRegistrazione
        {
            get { return _gstSezDtgRegRedazLibro; }
        }

        /// <summary>
        /// Puntatore di servizio a progetto gestione contabilità
        /// </summary>
        internal Lavoro PtrLavoro
        {
            get { return _ptrLavoro; }
        }

        internal DlgWinRedazioneLibro PTRDlgWinRedazioneLibro
        {
            get { return _ptrDlgWinRedazioneLibro; }
        }

        public List<DlgPageImportaArticoloEP> VectPtrDlgPageImportaArticoloEP
        {
            get => _vPtrDlgPageImportaArticoloEP;
            set => _vPtrDlgPageImportaArticoloEP = value;
        }

        public bool FlagAutoSave
        {
            get => _fAutoSave;
            set => _fAutoSave = value;
        }
        #endregion

        #region Costruttori

        /// <summary>
        /// The order of steps matters here. Init clears every field, the two pointers are stored,
        /// and then Alloca builds the section with them, since it needs the job and the window.
        /// Only after that can the radio buttons be bound, the units of measure loaded and the
        /// first registration of book 0 shown.
        /// </summary>
        internal GestoreDialogoRedazioneLibro(DlgWinRedazioneLibro ptr, Lavoro ptrL, GestioneDialogoInputEpAndMisure ptgGst)
        {
            Init();

            _ptrDlgWinRedazioneLibro = ptr;
            _ptrLavoro = ptrL;

            Alloca();

            _ptgGstDlgInputEpAndMisure = ptgGst;

            // attivo associazione radiobutton ad elenco registrazioni
            _gstSezDtgRegRedazLibro.AttivaRadioButtonElencoRegistrazioni();
            PtrLavoro.PtrMagazzino.CaricaElencoUnitaMisura();
            // Shows the registration of the article in the grid's first row, with book number 0.
            CaricaPrimaRegistrazione(0);
        }
        /// <summary>
        /// Numbers each import page by its slot, 0 to 9, and gives it a back pointer to this
        /// manager. This lets a page call ApriElencoPrezziImporta with its own index. The loop
        /// touches every slot, so every one of the ten must hold a page before the call.
        /// </summary>
        internal void SettaPuntatoriImportaArticoli()
        {
            int k = -1;
            foreach (DlgPageImportaArticoloEP p in VectPtrDlgPageImportaArticoloEP)
            {
                ++k;
                p.Progressivo = k;
                p.PtrGestioneDlgWinRedazioneLibro = this;
            }
        }

        #endregion 

        #region Funzioni membro private di servizio

        /// <summary>
        /// Puts every field in its empty state, with the row index at -1 and autosave on, before
        /// the constructor assigns anything.
        /// </summary>
        private void Init()
        {
            _ptrDlgWinRedazioneLibro = null;
            _ptrLavoro = null;
            _gstSezDtgRegRedazLibro = null;
            _vDatiArticoloSelezionato = null;
            _ptrDlgPageInputSingolaMisura = null;
            _ptrDlgPageArrotondamentoQuantita = null;
            rigaMisuraSelezionata = -1;
            _datiQryRegistr = null;
            _vPtrDlgPageImportaArticoloEP = null;
            FlagAutoSave = true;

            _fModifyMisure = false;
            _ptgGstDlgInputEpAndMisure = null;
        }

        /// <summary>
        /// Builds the section helper and prepares its data. It then creates the article list, the
        /// query and the ten empty import-page slots. Because DisposeDati clears exactly indices 0
        /// to 9, the slot count here and there must stay the same.
        /// </summary>
        private void Alloca()
        {
            _gstSezDtgRegRedazLibro = new GstSezioneDatiGenRegistrazioneRedazLibro(this, PtrLavoro, _ptrDlgWinRedazioneLibro);
            _gstSezDtgRegRedazLibro.InizializzaDati();


            _vDatiArticoloSelezionato = new List<DatiFileDt5Cla>();
            _datiQryRegistr = new DatiRicercaRegistrazione();

            _vPtrDlgPageImportaArticoloEP = new List<DlgPageImportaArticoloEP>();
            for (int k = 1; k <= 10; ++k)
            {
                _vPtrDlgPageImportaArticoloEP.Add(null);
            }
        }

        /// <summary>
        /// Reads the article data for a class and subdivision, then writes class, description,
        /// subdivision description, price, unit of measure and unit decimals into the header text
        /// blocks. nSudd of 0 selects index 0 of the loaded list and any other value selects index
        /// 1. If nothing is found, the fields get empty text and a price of "0".
        /// </summary>
        private void DisplayArticolo(String clsCorta, int nSudd, string nSuddStr)
        {
            //leggo dati articolo
            int sudd = nSudd == 0 ? 0 : 1;
            _vDatiArticoloSelezionato.Clear();
            // Book type index 0 reads prices from the job's computo price column; every other book
            // type reads them from the contabilità column.
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(clsCorta, nSudd, _ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex == 0 ? PtrLavoro.ColonnaPrezziComputoMetrico :
                                                                            PtrLavoro.ColonnaPrezziContabilita, _vDatiArticoloSelezionato, PtrLavoro.TipoCalcoloManoOperaScorporata, false);
            // dati articolo
            _ptrDlgWinRedazioneLibro.txtBlockClasseArticolo.Text = clsCorta;
            _ptrDlgWinRedazioneLibro.txtBlockDescrArticolo.Text = _vDatiArticoloSelezionato.Count == 0 ? "" : _vDatiArticoloSelezionato[0].DescrizioneQRY;
            _ptrDlgWinRedazioneLibro.txtBlockDescrSuddArticolo.Text = "";

            // A second element means the subdivision was loaded too. Its description is shown
            // after the subdivision label, for example "b - description".
            if (_vDatiArticoloSelezionato.Count == 2)
            {
                _ptrDlgWinRedazioneLibro.txtBlockDescrSuddArticolo.Text = nSuddStr + " - " + _vDatiArticoloSelezionato[1].DescrizioneQRY;
            }
            // Formatted with the currency's own decimal count; with DecimaliValuta 2 the format
            // string is "N2", so 1234.5 becomes 1,234.50 under an English culture.
            _ptrDlgWinRedazioneLibro.txtBlockPrezzoArticolo.Text = _vDatiArticoloSelezionato.Count == 0 ? "0" : _vDatiArticoloSelezionato[sudd].Prezzo[1].PrezzoTotale.ToString("N" + _vDatiArticoloSelezionato[sudd].Prezzo[1].DecimaliValuta);
            _ptrDlgWinRedazioneLibro.txtBlockUMisuraArticolo.Text = _vDatiArticoloSelezionato.Count == 0 ? "" : _vDatiArticoloSelezionato[sudd].UnitaMisura;
            // The decimal count shown here is parsed back by EditMisuraVoce,
            // ShowDialogoArrotondaMisure and IncollaMisureDaExcel, so it must remain a plain
            // integer string.
            _ptrDlgWinRedazioneLibro.txtDlockNDecimaliUMisura.Text = _vDatiArticoloSelezionato.Count == 0 ? "" : PtrLavoro.PtrMagazzino.DecimaliUnitaMisura(_vDatiArticoloSelezionato[sudd].UnitaMisura).ToString();
        }
        /// <summary>
        /// Returns the code part of the selected item of allocation combo 1, 2 or 3. The code is
        /// the text before the first " - ", so an item "01 - Scavi" gives "01". Returns "" when the
        /// combo has no selection or livello is outside 1 to 3.
        /// </summary>
        string CodiceRipartizioneComboBox(int livello)
        {
            string cod = "";
            if (livello == 1)
            {
                if (_ptrDlgWinRedazioneLibro.cmbBoxRipa1.SelectedIndex >= 0)
                {
                    cod = _ptrDlgWinRedazioneLibro.cmbBoxRipa1.Items[_ptrDlgWinRedazioneLibro.cmbBoxRipa1.SelectedIndex].ToString();
                }
            }
            else if (livello == 2)
            {
                if (_ptrDlgWinRedazioneLibro.cmbBoxRipa2.SelectedIndex >= 0)
                {
                    cod = _ptrDlgWinRedazioneLibro.cmbBoxRipa2.Items[_ptrDlgWinRedazioneLibro.cmbBoxRipa2.SelectedIndex].ToString();
                }
            }
            else if (livello == 3)
            {
                if (_ptrDlgWinRedazioneLibro.cmbBoxRipa3.SelectedIndex >= 0)
                {
                    cod = _ptrDlgWinRedazioneLibro.cmbBoxRipa3.Items[_ptrDlgWinRedazioneLibro.cmbBoxRipa3.SelectedIndex].ToString();
                }
            }

            if (!string.IsNullOrEmpty(cod))
            {
                return cod.Substring(0, cod.IndexOf(" - "));
            }
            else
            {
                return "";
            }
        }


        /// <summary>
        /// Carica e visualizza le misure della registrazione selezionata
        /// </summary>
        /// <param name="clsCorta">classe corta articolo</param>
        /// <param name="nSudd">numero suddivisione</param>
        /// <param name="nl">numero libro</param>
        private void CaricaMisureRegistrazione(string clsCorta, int nSudd, int nl)
        {
            // Reads the current book type, number, date and the three allocation codes from the
            // window into _datiQryRegistr, and asks the book to load the matching registration for
            // the article. When nothing is found, it prepares a new empty registration carrying
            // those keys instead. It then applies the article price, recomputes the totals and
            // redraws the list and the totals. If the keys are incomplete, it only clears the
            // display.
            ElreDex.Date.TsCsDate d = new ElreDex.Date.TsCsDate();
            d.Set(_ptrDlgWinRedazioneLibro.dtEdDataMisura.DateTime);
            PtrLavoro.CaricaNumeroTotaliAllegatiRegistrazioni();
            // query di giustapposizione misure del record selezionato
            _datiQryRegistr.TipoLibro = _ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex;
            _datiQryRegistr.NumeroLibro = nl;
            // Book type 0 carries no date: the date is zeroed and set from the date editor only
            // for other book types.
            _datiQryRegistr.Data.MakeZero();

            if (_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex != 0)
            {
                _datiQryRegistr.Data.Set(_ptrDlgWinRedazioneLibro.dtEdDataMisura.DateTime);
            }

            _datiQryRegistr.CodiceRipartiz1 = CodiceRipartizioneComboBox(1);
            _datiQryRegistr.CodiceRipartiz2 = CodiceRipartizioneComboBox(2);
            _datiQryRegistr.CodiceRipartiz3 = CodiceRipartizioneComboBox(3);
            _datiQryRegistr.Classe.Assign(clsCorta);
            _datiQryRegistr.Suddivisione = nSudd;
            // Book type 0 always loads. Other book types need a non-zero book number and a
            // non-empty date, because a registration of theirs is keyed on both.
            bool conferma = false;
            if (_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex == 0)
            {
                conferma = true;
            }
            else if (_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex != 0 &&
                     _datiQryRegistr.NumeroLibro != 0 && !string.IsNullOrEmpty(_ptrDlgWinRedazioneLibro.dtEdDataMisura.Text))
            {
                conferma = true;
            }
            if (conferma)
            {
                // On a miss, the book's PtrRegistrazione is reused as a new record. It gets the
                // query keys and one empty measure row, so the grid has a row to type into.
                if (!PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].CaricaRegistrazione(_datiQryRegistr))
                {
                    // se la registrazione non è stata caricata ne azzero il valore congelato
                    _ptrDlgWinRedazioneLibro.chkBoxCongelaRegistrazione.IsChecked = false;
                    PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrDatiGenRegistrazione.TipoLibro = _datiQryRegistr.TipoLibro;
                    PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrDatiGenRegistrazione.NumeroLibro = _datiQryRegistr.NumeroLibro;
                    PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrDatiGenRegistrazione.DataMisura = _datiQryRegistr.Data;
                    PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrDatiGenRegistrazione.CodiceRipartizione1 = _datiQryRegistr.CodiceRipartiz1;
                    PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrDatiGenRegistrazione.CodiceRipartizione2 = _datiQryRegistr.CodiceRipartiz2;
                    PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrDatiGenRegistrazione.CodiceRipartizione3 = _datiQryRegistr.CodiceRipartiz3;
                    // Lists of invoices and company reserves are not tied to an article, so only
                    // other book types get class and subdivision written in.
                    if (PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrDatiGenRegistrazione.TipoLibro != DefinizioneTipoLibro.N_LISTAFATTURE &&
                        PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrDatiGenRegistrazione.TipoLibro != DefinizioneTipoLibro.N_RISERVEIMPRESA)
                    {
                        PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrDatiGenRegistrazione.ClasseCorta = _datiQryRegistr.Classe.ClasseCorta;
                        PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrDatiGenRegistrazione.ClasseLunga = _datiQryRegistr.Classe.ClasseLunga;
                        PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrDatiGenRegistrazione.Suddivisione1 = nSudd;
                    }
                    PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrElencoMisureRegistrazione.CreaMisuraVuota();
                }
                else
                {
                    // The checkbox must hold the loaded frozen state before DisplayTotaliVoce and
                    // DisplayQtaDiscordanti run, because both read it.
                    _ptrDlgWinRedazioneLibro.chkBoxCongelaRegistrazione.IsChecked = PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrDatiGenRegistrazione.VoceCongelata;
                }
                if (_vDatiArticoloSelezionato.Count != 0)
                {
                    // The last element is the subdivision when one was loaded, otherwise the
                    // article, so the price always comes from the most specific level.
                    PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.SetPrezzoArticolo(_vDatiArticoloSelezionato[_vDatiArticoloSelezionato.Count - 1].Prezzo[1]);

                    PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].CalcolaImportoTotaleRegistrazione();
                    PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].CalcolaImportoTotaleLibro(_datiQryRegistr, false);
                }

                // display elenco misure registrazione
                DisplayElencoMisure();

                // click sull'enelco V.E.P.
                DisplayTotaliVoce();

                // Calcolo il libro
                DisplayTotaliLibro();

                // Calcolo le qta discordanti
                DisplayQtaDiscordanti();
                // Freshly loaded measures count as saved, so the save button returns to its normal
                // colour.
                AttivaColoreMisureDaSalvare(false);
            }
            else
            {
                SvuotaCampiDisplay();
            }
        }

        /// <summary>
        /// Unbinds the measure grid and resets every total and the gap to "0.0", with the gap
        /// border painted with the plain discordance brush.
        /// </summary>
        private void SvuotaCampiDisplay()
        {
            _ptrDlgWinRedazioneLibro.gridElencoMisure.ItemsSource = null;
            _ptrDlgWinRedazioneLibro.gridElencoMisure.RefreshData();
            _ptrDlgWinRedazioneLibro.txtBlockQtaTotaleVoce.Text = "0.0";
            _ptrDlgWinRedazioneLibro.txtBlockImportoTotaleVoce.Text = "0.0";
            _ptrDlgWinRedazioneLibro.txtEdImportoLibro.Text = "0.0";
            _ptrDlgWinRedazioneLibro.txtEditImportoTotaleLibro.Text = "0.0";

            _ptrDlgWinRedazioneLibro.txtBlockQtaPrevista.Text = "0.0";
            _ptrDlgWinRedazioneLibro.txtBlockQtaImpiegata.Text = "0.0";
            _ptrDlgWinRedazioneLibro.txtBlockQtaDiscordanza.Text = "0.0";
            _ptrDlgWinRedazioneLibro.brdQtaDiscordanza.Background = (LinearGradientBrush)System.Windows.Application.Current.Resources["ColoreDiscordanzaQta"];
        }

        /// <summary>
        /// Binds the grid directly to the registration's VettoreMisure, so edits made through the
        /// grid change that list in place.
        /// </summary>
        private void DisplayElencoMisure()
        {
            _ptrDlgWinRedazioneLibro.gridElencoMisure.ItemsSource = PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure;
            _ptrDlgWinRedazioneLibro.gridElencoMisure.RefreshData();
        }

        /// <summary>
        /// A frozen registration shows zero quantity. The amount is still recomputed through
        /// CalcolaImportoTotaleRegistrazione before it is shown with six decimals.
        /// </summary>
        private void DisplayTotaliVoce()
        {
            if (_ptrDlgWinRedazioneLibro.chkBoxCongelaRegistrazione.IsChecked.Value)
            {
                _ptrDlgWinRedazioneLibro.txtBlockQtaTotaleVoce.Text = "0.0";
            }
            else
            {
                _ptrDlgWinRedazioneLibro.txtBlockQtaTotaleVoce.Text = PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.QuantitaTotale().ToString("n6");
            }
            PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].CalcolaImportoTotaleRegistrazione();
            _ptrDlgWinRedazioneLibro.txtBlockImportoTotaleVoce.Text = PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble.ToString("n6");
        }

        /// <summary>
        /// Shows the total of this book alone and the total across the book type. Both are
        /// formatted with the decimal count of the computo price column, for example "n2" for 2
        /// decimals.
        /// </summary>
        private void DisplayTotaliLibro()
        {
            _ptrDlgWinRedazioneLibro.txtEdImportoLibro.Text = PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].GetImportoTotaleLordoSingoloLibro().ToString("n" + PtrLavoro.DecimaliValutaColonnaPrezziComputoMetrico);
            _ptrDlgWinRedazioneLibro.txtEditImportoTotaleLibro.Text = PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].GetImportoTotaleLordoLibro().ToString("n" + PtrLavoro.DecimaliValutaColonnaPrezziComputoMetrico);
        }

        /// <summary>
        /// Shows planned quantity, used quantity and their difference for the loaded article,
        /// adding the on-screen registration on top of what ElaboraQuantitaTotaliDiscordanze
        /// returns. A negative gap turns the border to the negative brush with bold text, and zero
        /// or positive clears both.
        /// </summary>
        private void DisplayQtaDiscordanti()
        {
            // Calcolo qta prevista e qta totale misurata in registrazioni di tutti i libri
            double qtaPrevista;
            double qtaImpiegata;
            PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].ElaboraQuantitaTotaliDiscordanze(_datiQryRegistr, out qtaPrevista, out qtaImpiegata, true);
            // A frozen registration adds nothing to either total.
            var qtaRegistrazioneAttuale = _ptrDlgWinRedazioneLibro.chkBoxCongelaRegistrazione.IsChecked.Value ? 0.0 : PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.QuantitaTotale();
            // The computo book holds planned quantity and every other book type holds used
            // quantity. For example, planned 10, used 8 and a current contabilità row set of 3
            // give used 11 and a gap of -1.00, shown in bold.
            if (_datiQryRegistr.TipoLibro == DefinizioneTipoLibro.N_COMPUTO)
            {
                qtaPrevista += qtaRegistrazioneAttuale;
            }
            else
            {
                qtaImpiegata += qtaRegistrazioneAttuale;
            }

            _ptrDlgWinRedazioneLibro.txtBlockQtaPrevista.Text = qtaPrevista.ToString("N6");
            _ptrDlgWinRedazioneLibro.txtBlockQtaImpiegata.Text = qtaImpiegata.ToString("N6");
            _ptrDlgWinRedazioneLibro.txtBlockQtaDiscordanza.Text = (qtaPrevista - qtaImpiegata).ToString("N6");
            // Both doubles are cast to decimal before comparing. A gap that is only double
            // rounding noise, such as 0.3 against 0.1 + 0.2, then compares as zero and is not
            // flagged.
            if ((decimal)qtaPrevista - (decimal)qtaImpiegata < 0.0M)
            {
                _ptrDlgWinRedazioneLibro.brdQtaDiscordanza.Background = (LinearGradientBrush)System.Windows.Application.Current.Resources["ColoreDiscordanzaQtaNegativa"];
                _ptrDlgWinRedazioneLibro.txtBlockQtaDiscordanza.FontWeight = System.Windows.FontWeights.Bold;
            }
            else
            {
                _ptrDlgWinRedazioneLibro.brdQtaDiscordanza.Background = null;
                _ptrDlgWinRedazioneLibro.txtBlockQtaDiscordanza.FontWeight = System.Windows.FontWeights.Normal;
            }
        }
        #endregion 

        #region Funzioni membro pubbliche
        internal void AggiornaDialogoCambioDtg()
        {
            // Passes the three allocation combos and the job to AbilitaRipartizioni after the
            // general data have changed.
            UtilityDialoghiVari.AbilitaRipartizioni(_ptrDlgWinRedazioneLibro.cmbBoxRipa1, _ptrDlgWinRedazioneLibro.cmbBoxRipa2, _ptrDlgWinRedazioneLibro.cmbBoxRipa3, PtrLavoro);
        }
        /// <summary>
        /// Maps the type combo's selected index to a TipoLibro value.
        /// </summary>
        internal TipoLibro GetTipoLibroAttuale()
        {
            return UtilityDialoghiVari.IntToTipoLibro(_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex);
        }

        public int NumeroArticoliEP()
        {
            return _gstSezDtgRegRedazLibro.NumeroArticoliEP();
        }

        /// <summary>
        /// Resets the job's table extension with -1, disposes the section and sets every owned
        /// field to null. Any later call that touches these fields will find them null, so this
        /// must be the last call on the instance.
        /// </summary>
        public void DisposeDati()
        {
            PtrLavoro.RiassegnaEstensioneTabelle(-1);
            _gstSezDtgRegRedazLibro.DisposeDati();
            _gstSezDtgRegRedazLibro = null;
            _vDatiArticoloSelezionato.Clear();
            _vDatiArticoloSelezionato = null;
            _datiQryRegistr = null;
            // Empties the ten slots before clearing the list itself; the count matches the ten
            // slots added in Alloca.
            for (int k = 0; k < 10; k++)
            {
                _vPtrDlgPageImportaArticoloEP[k] = null;
            }
            _vPtrDlgPageImportaArticoloEP.Clear();
            _vPtrDlgPageImportaArticoloEP = null;
        }
        /// <summary>
        /// PASSO A GESTIONE DIALOGO
        /// Riempe datagrid query articoli secondo opzioni
        /// </summary>
        /// <param name="rdBtnTipoArticoliEPrezzi">puntatore a radio btn</param>
        /// <param name="grdCtrlElencoArticoliIMisure">puntatore a datagrid query</param>
        public void RiempiTabellaQueryArticoli(System.Windows.Controls.RadioButton rdBtnTipoArticoliEPrezzi, TextEditBase txtEdQryClsDescr, RadioButton rdBtnTipoRicercaQryClasse, System.Windows.Controls.ComboBox cmbBoxTipoLibro, GridControl grdCtrlElencoArticoliIMisure, TreeListView treeListViewEArticoli, TextEdit txtEdNumeroLibro, DateEdit dtEdDataMisura)
        {
            // Does nothing once DisposeDati has cleared the section.
            if (PtrSezioneDtgRegistrazione != null)
            {
                PtrSezioneDtgRegistrazione.RiempiTabellaQueryArticoli(rdBtnTipoArticoliEPrezzi, txtEdQryClsDescr, rdBtnTipoRicercaQryClasse, cmbBoxTipoLibro, grdCtrlElencoArticoliIMisure, treeListViewEArticoli, txtEdNumeroLibro, dtEdDataMisura);
            }
        }
        /// <summary>
        /// PASSO A GESTIONE DIALOGO
        /// Aggiorno interfaccia numero libri.
        /// </summary>
        public void CambioSelezioneComboBoxTipoLibro()
        {
            // The section first refreshes the book number and date controls for the new type. Only
            // then is txtEdNumeroLibro parsed, so the first registration loads for the number that
            // belongs to the new type.
            if (PtrSezioneDtgRegistrazione != null)
            {
                // Aggiono numero libro e data edit
                PtrSezioneDtgRegistrazione.CambioSelezioneComboBoxTipoLibro();
                // Carico la prima registrazione!
                int nl = Convert.ToInt32(_ptrDlgWinRedazioneLibro.txtEdNumeroLibro.Text);
                CaricaPrimaRegistrazione(nl);
            }
        }
        /// <summary>
        /// Carica prima registrazione
        /// </summary>
        /// <param name="nl">numero libro</param>
        public void CaricaPrimaRegistrazione(int nl)
        {
            // Uses row 0 of the article grid. The subdivision's display text is turned into its
            // number with NumeroSuddivisione and is also passed unchanged as the label.
            if (PtrSezioneDtgRegistrazione != null)
            {
                DisplayDatiRegistrazione(_ptrDlgWinRedazioneLibro.grdCtrlElencoArticoliIMisure.GetCellDisplayText(0, "CLASSEBREVE")
                                        , UtilityDialoghiVari.NumeroSuddivisione(_ptrDlgWinRedazioneLibro.grdCtrlElencoArticoliIMisure.GetCellDisplayText(0, "SUDDIVISIONETXT")),
                                         _ptrDlgWinRedazioneLibro.grdCtrlElencoArticoliIMisure.GetCellDisplayText(0, "SUDDIVISIONETXT"), nl, false);
            }
        }
        /// <summary>
        /// PASSO A GESTIONE DIALOGO
        /// Aggiorna giustapposizione misure al cambiare del num. registrazione.
        /// </summary>
        /// <param name="nl">numero libro.</param>
        /// <param name="cmbBoxTipoLibro">combo box tipo libro.</param>
        /// <param name="lkUpEditElencoDateLibro">lk up edit di elenco date.</param>
        /// <param name="dtEdDataMisura">date edit data misura.</param>
        public void CambioNumeroLibro(int nl, System.Windows.Controls.ComboBox cmbBoxTipoLibro, LookUpEdit lkUpEditElencoDateLibro, DateEdit dtEdDataMisura)
        {
            // The section updates number and date before loading, in the same way as
            // CambioSelezioneComboBoxTipoLibro.
            if (PtrSezioneDtgRegistrazione != null)
            {
                // Aggiorno numero libro e data 
                PtrSezioneDtgRegistrazione.CambioNumeroLibro(nl, cmbBoxTipoLibro, lkUpEditElencoDateLibro, dtEdDataMisura);
                // Carico la prima registrazione!
                CaricaPrimaRegistrazione(nl);
            }
        }
        /// <summary>
        /// PASSO A GESTIONE DIALOGO
        /// Dati dialogo al cambio ripartizioni
        /// </summary>
        /// <param name="liv">numero livello ripartizione.</param>
        /// <param name="pos">posizione.</param>
        public void AggiornaDescrizioneRipartizioniArticoliRegistrazione(int liv, int pos = -1)
        {
            // Forwards to the section without the null test used by the other wrappers.
            PtrSezioneDtgRegistrazione.AggiornaDescrizioneRipartizioniArticoliRegistrazione(liv, pos);
        }

        /// <summary>
        /// DisplayArticolo must run before CaricaMisureRegistrazione, because it refills
        /// _vDatiArticoloSelezionato. That list gives the price applied to the registration being
        /// loaded. With posizSceltaArticolo true, the article grid first moves to the article's
        /// row.
        /// </summary>
        public void DisplayDatiRegistrazione(string clsCorta, int nSudd, string nSuddStr, int nl, bool posizSceltaArticolo)
        {
            if (posizSceltaArticolo)
            {
                PtrSezioneDtgRegistrazione.PosizionatiSuArticolo(_ptrDlgWinRedazioneLibro.rdBtnTipoArticoliEPrezzi, _ptrDlgWinRedazioneLibro.grdCtrlElencoArticoliIMisure, clsCorta, nSuddStr);
            }
            DisplayArticolo(clsCorta, nSudd, nSuddStr);
            CaricaMisureRegistrazione(clsCorta, nSudd, nl);
        }
        /// <summary>
        /// Sets the modified flag and paints the save button with the to-save or the normal brush.
        /// Every edit path calls it with true and every load or save path with false.
        /// </summary>
        private void AttivaColoreMisureDaSalvare(bool attiva)
        {
            _fModifyMisure = attiva;
            if (attiva)
            {
                _ptrDlgWinRedazioneLibro.btnSaveRegistrazione.Background = (LinearGradientBrush)System.Windows.Application.Current.Resources["BottoneMisureDaSalvare"];
            }
            else
            {
                _ptrDlgWinRedazioneLibro.btnSaveRegistrazione.Background = (LinearGradientBrush)System.Windows.Application.Current.Resources["BottoneMisureNormale"];
            }
        }


        /// <summary>
        /// PASSO A GESTIONE DIALOGO
        /// Edit misura per singola voce selezionata
        /// </summary>
        /// <param name="rigo">numero riga</param>
        /// <param name="testo">testo misura</param>
        public void EditMisuraVoce(string rigo, string testo)
        {
            // Locks the general data and the buttons and switches to the input tab before the page
            // is created. VisibleElencoMisure(false) sets the page field to null, so creating the
            // page first would lose it.
            EnabledDatiGenRegistrazione(false);
            VisibleElencoMisure(false);
            // The row text is one-based, so "3" selects VettoreMisure[2].
            rigaMisuraSelezionata = Convert.ToInt32(rigo) - 1;
            DatiFileCdes elemento = PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure[rigaMisuraSelezionata];

            _ptrDlgPageInputSingolaMisura = null;
            _ptrDlgWinRedazioneLibro.frameInputMisura.Child = _ptrDlgPageInputSingolaMisura = new DlgPageInputSingolaMisura(this, elemento);

            // An empty testo means the row's current CdeRTF text is edited; otherwise the passed
            // text replaces it as the starting value.
            if (string.IsNullOrEmpty(testo))
            {
                _ptrDlgPageInputSingolaMisura.txtEditMisura.Text = _ptrDlgWinRedazioneLibro.gridElencoMisure.GetCellDisplayText(rigaMisuraSelezionata, "CdeRTF");
            }
            else
            {
                _ptrDlgPageInputSingolaMisura.txtEditMisura.Text = testo;
            }
            // The calculator rounds to the decimals of the article's unit of measure, taken from
            // the header text block.
            _ptrDlgPageInputSingolaMisura.CifreDecimaliCalcolatrice = Convert.ToInt32(_ptrDlgWinRedazioneLibro.txtDlockNDecimaliUMisura.Text);

            _ptrDlgPageInputSingolaMisura.txtEditMisura.Focus();
            _ptrDlgPageInputSingolaMisura.txtEditMisura.SelectionLength = 0;
            _ptrDlgPageInputSingolaMisura.txtEditMisura.Refresh();
            _ptrDlgPageInputSingolaMisura.txtEditMisura.Focus();
        }

        /// <summary>
        /// PASSO A GESTIONE DIALOGO
        /// Dai dati per visualizzare pagina arrotondamento in redazione libro
        /// </summary>
        public void ShowDialogoArrotondaMisure()
        {
            VisibleElencoMisure(false);
            _ptrDlgPageArrotondamentoQuantita = null;
            _ptrDlgWinRedazioneLibro.frameInputMisura.Child = _ptrDlgPageArrotondamentoQuantita = new DlgPageArrotondamentoQuantita();
            _ptrDlgPageArrotondamentoQuantita.PtrGstDialogoRedazioneLibro = this;
            _ptrDlgPageArrotondamentoQuantita.NumeroCifreDecimaliMisure = Convert.ToInt32(_ptrDlgWinRedazioneLibro.txtDlockNDecimaliUMisura.Text);
            _ptrDlgPageArrotondamentoQuantita.PrezzoUnitario = Convert.ToDouble(_ptrDlgWinRedazioneLibro.txtBlockPrezzoArticolo.Text);
            _ptrDlgPageArrotondamentoQuantita.QuantitaDaArrotondare = Convert.ToDouble(_ptrDlgWinRedazioneLibro.txtBlockQtaTotaleVoce.Text);
        }

        /// <summary>
        /// PASSO GESTIONE DIALOGO
        /// Visualizza o nasconde view con elenco misure
        /// </summary>
        /// <param name="v">true per visualizzare l'elenco misure</param>
        private void VisibleElencoMisure(bool v)
        {
            // With v true, the measure list tab is visible and selected at index 0 and the input
            // tab is hidden; with v false, the input tab is shown and selected at index 1. Hiding
            // the list also sets the input page field to null and asks MainWindow to free memory.
            _ptrDlgWinRedazioneLibro.tbItemElencoMisureParziali.Visibility = v == false ? Visibility.Hidden : Visibility.Visible;
            _ptrDlgWinRedazioneLibro.tbItemInputSingolaMisura.Visibility = v == true ? Visibility.Hidden : Visibility.Visible;
            _ptrDlgWinRedazioneLibro.dxTabMisure.SelectedIndex = v == true ? 0 : 1;
            if (!v)
            {
                _ptrDlgPageInputSingolaMisura = null;
                MainWindow.ForzaLiberaMemoria();
            }
        }

        /// <summary>
        /// PASSO GESTIONE DIALOGO
        /// Dati dialogo per OK input misure
        /// </summary>
        public void InputMisureOK()
        {
            // Writes the edited text and its computed quantity into the grid row while the input
            // page is still referenced. The grid is bound to VettoreMisure, so the totals
            // recomputed next include the new value.
            _ptrDlgWinRedazioneLibro.gridElencoMisure.SetCellValue(rigaMisuraSelezionata, "CdeRTF", _ptrDlgPageInputSingolaMisura.txtEditMisura.Text);
            _ptrDlgWinRedazioneLibro.gridElencoMisure.SetCellValue(rigaMisuraSelezionata, "Qta", _ptrDlgPageInputSingolaMisura.Risultato);
            VisibleElencoMisure(true);
            // click sull'enelco V.E.P.
            DisplayTotaliVoce();
            // Calcolo il libro
            DisplayTotaliLibro();
            // Calcolo le qta discordanti
            DisplayQtaDiscordanti();
            AttivaColoreMisureDaSalvare(true);
            EnabledDatiGenRegistrazione(true);
        }

        /// <summary>
        /// PASSO GESTIONE DIALOGO
        /// Dati dialogo per OK and Nuova riga input misure
        /// </summary>
        public void InputMisureOKeNuovaRiga()
        {
            // Same write-back as InputMisureOK, followed by the same recomputation of totals and
            // the same to-save mark.
            _ptrDlgWinRedazioneLibro.gridElencoMisure.SetCellValue(rigaMisuraSelezionata, "CdeRTF", _ptrDlgPageInputSingolaMisura.txtEditMisura.Text);
            _ptrDlgWinRedazioneLibro.gridElencoMisure.SetCellValue(rigaMisuraSelezionata, "Qta", _ptrDlgPageInputSingolaMisura.Risultato);
            VisibleElencoMisure(true);

            // click sull'enelco V.E.P.
            DisplayTotaliVoce();
            // Calcolo il libro
            DisplayTotaliLibro();
            // Calcolo le qta discordanti
            DisplayQtaDiscordanti();
            AttivaColoreMisureDaSalvare(true);

            // A new row is added only when the edited row was the last one. For example, with 5
            // rows and index 4 edited, a row is added at index 5, selected and focused on the
            // CdeRTF column. Editing a middle row just returns to the list.
            if (rigaMisuraSelezionata == PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure.Count - 1)
            {
                PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.AggiungiNuovaRigaMisura(rigaMisuraSelezionata, false);
                _ptrDlgWinRedazioneLibro.gridElencoMisure.UnselectAll();
                _ptrDlgWinRedazioneLibro.gridElencoMisure.RefreshData();
                _ptrDlgWinRedazioneLibro.gridElencoMisure.SelectItem(rigaMisuraSelezionata + 1);
                _ptrDlgWinRedazioneLibro.tblViewElencoMisure.FocusedRowHandle = rigaMisuraSelezionata + 1;
                _ptrDlgWinRedazioneLibro.gridElencoMisure.CurrentColumn = _ptrDlgWinRedazioneLibro.gridElencoMisure.Columns["CdeRTF"];
                _ptrDlgWinRedazioneLibro.gridElencoMisure.Focus();
            }

            EnabledDatiGenRegistrazione(true);
        }

        /// <summary>
        /// Enables or disables the general data panel and the button group together.
        /// </summary>
        private void EnabledDatiGenRegistrazione(bool f)
        {
            _ptrDlgWinRedazioneLibro.lyPnlDatiGeneraliRegistrazione.IsEnabled = f;
            _ptrDlgWinRedazioneLibro.lyGrpBottoni.IsEnabled = f;
        }

        /// <summary>
        /// PASSO GESTIONE DIALOGO
        /// Dati dialogo per input misure CANCEL
        /// </summary>
        public void InputMisureCANCEL()
        {
            // Discards the edit: nothing is written to the grid and the modified flag is left as
            // it was.
            VisibleElencoMisure(true);
            EnabledDatiGenRegistrazione(true);
        }

        /// <summary>
        /// Evento dati pagina per input arrotondamento OK
        /// </summary>
        public void InputArrotondaQtaOK()
        {
            // Replaces the shared copy-paste list with a single measure holding the rounded
            // quantity, so anything copied before is lost. The text is the job's
            // calculated-quantity label, a colon and the number with its comma turned into a dot:
            // 12,35 gives "label:12.35".
            MainWindow.PtrDatiGlobali.CopyPasteMisure.Clear();
            MainWindow.PtrDatiGlobali.CopyPasteMisure.Add(new DatiFileCdes());
            string s = _ptrDlgPageArrotondamentoQuantita.QtaArrotondata.ToString();
            s = s.Replace(',', '.');
            MainWindow.PtrDatiGlobali.CopyPasteMisure[MainWindow.PtrDatiGlobali.CopyPasteMisure.Count - 1].CdeRTF = PtrLavoro.PtrFileDatiGeneraliLavoro.GetDescrQtaCalcolate() + ":" + s;
            MainWindow.PtrDatiGlobali.CopyPasteMisure[MainWindow.PtrDatiGlobali.CopyPasteMisure.Count - 1].Qta = _ptrDlgPageArrotondamentoQuantita.QtaArrotondata;
            VisibleElencoMisure(true);
            // Passing null rows with append true adds the rounding row through the normal paste
            // path, which also refreshes the totals.
            IncollaMisureSelezionate(null, true);
            _ptrDlgWinRedazioneLibro.gridElencoMisure.RefreshData();
            AttivaColoreMisureDaSalvare(true);
        }

        /// <summary>
        /// Reloads the current registration from its own class and subdivision and the book number
        /// in the text box, where empty text means 0. It then marks the measures as saved.
        /// </summary>
        public void RicaricaRegistrazione()
        {
            string cl = PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrDatiGenRegistrazione.ClasseCorta;
            int sudd = PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.PtrDatiGenRegistrazione.Suddivisione1;
            int nl = string.IsNullOrEmpty(_ptrDlgWinRedazioneLibro.txtEdNumeroLibro.Text) ? 0 : Convert.ToInt32(_ptrDlgWinRedazioneLibro.txtEdNumeroLibro.Text);
            CaricaMisureRegistrazione(cl, sudd, nl);
            AttivaColoreMisureDaSalvare(false);
        }
        /// <summary>
        /// Evento switch congela/scongela registrazione
        /// </summary>
        public void CongelaScongelaRegistrazione()
        {
            // Congelo o Scongelo
            PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.CongelaRegistrazione(_ptrDlgWinRedazioneLibro.chkBoxCongelaRegistrazione.IsChecked.Value);
            // click sull'enelco V.E.P.
            DisplayTotaliVoce();
            // Calcolo il libro
            DisplayTotaliLibro();
            // Calcolo le qta discordanti
            DisplayQtaDiscordanti();
            AttivaColoreMisureDaSalvare(true);
        }
        /// <summary>
        /// PASSO A GESTIONE DIALOGO
        /// Elimina intera registrazione
        /// </summary>
        public void EliminaRegistrazione()
        {
            // After confirmation, deletes the registration and reloads the same article and
            // subdivision from _datiQryRegistr, which then shows an empty registration for those
            // keys. Book type 0 uses book number 0 and every other book type uses the number
            // editor's value.
            if (DXMessageBox.Show("Desiderate continuare con la cancellazione DEFINITIVA della registrazione ?", "Conferma", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
            {
                PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].EliminaRegistrazione();

                int nl = _ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex == 0 ? 0 : Convert.ToInt32(_ptrDlgWinRedazioneLibro.txtEdNumeroLibro.Value);
                DisplayDatiRegistrazione(_datiQryRegistr.Classe.ClasseCorta, _datiQryRegistr.Suddivisione, UtilityDialoghiVari.StringaSuddivisione(_datiQryRegistr.Suddivisione, PtrLavoro.SuddivisioniNumeriche), nl, false);
            }
        }

        /// <summary>
        /// Opens the modal dialog for moving the registration to new general data. It builds two
        /// query records: index 0 holds the keys currently on screen and index 1 holds the keys
        /// chosen in the dialog. Both go to CambiaDatiGeneraliLavoro, and then the window controls
        /// are switched to the new keys and the moved registration is shown.
        /// </summary>
        public void CambiaDtgRegistrazione()
        {
            DlgWinCambioDtgRegistrazione _ptrDlgWinCambioDtg = new DlgWinCambioDtgRegistrazione(PtrLavoro);
            _ptrDlgWinCambioDtg.ShowDialog();
            if (_ptrDlgWinCambioDtg.DialogResult.Value)
            {
                List<DatiRicercaRegistrazione> datiRegisVect = new List<DatiRicercaRegistrazione>();
                datiRegisVect.Add(new DatiRicercaRegistrazione());
                datiRegisVect[datiRegisVect.Count - 1].CodiceRipartiz1 = CodiceRipartizioneComboBox(1);
                datiRegisVect[datiRegisVect.Count - 1].CodiceRipartiz2 = CodiceRipartizioneComboBox(2);
                datiRegisVect[datiRegisVect.Count - 1].CodiceRipartiz3 = CodiceRipartizioneComboBox(3);
                datiRegisVect[datiRegisVect.Count - 1].TipoLibro = _ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex;
                datiRegisVect[datiRegisVect.Count - 1].NumeroLibro = (int)_ptrDlgWinRedazioneLibro.txtEdNumeroLibro.Value;
                datiRegisVect[datiRegisVect.Count - 1].Data.Set(_ptrDlgWinRedazioneLibro.dtEdDataMisura.DateTime);
                datiRegisVect[datiRegisVect.Count - 1].Classe.Assign(_ptrDlgWinRedazioneLibro.txtBlockClasseArticolo.Text);
                // The subdivision text block holds "label - description", so the part before " - "
                // is its label. Empty text gives the label "" for NumeroSuddivisione.
                string sudd = _ptrDlgWinRedazioneLibro.txtBlockDescrSuddArticolo.Text.Trim();
                if (!string.IsNullOrEmpty(sudd))
                {
                    sudd = sudd.Substring(0, sudd.IndexOf(" - ")).Trim();
                }
                datiRegisVect[datiRegisVect.Count - 1].Suddivisione = UtilityDialoghiVari.NumeroSuddivisione(sudd);

                datiRegisVect.Add(new DatiRicercaRegistrazione());
                datiRegisVect[datiRegisVect.Count - 1].CodiceRipartiz1 = _ptrDlgWinCambioDtg.CodiceRipartiz1;
                datiRegisVect[datiRegisVect.Count - 1].CodiceRipartiz2 = _ptrDlgWinCambioDtg.CodiceRipartiz2;
                datiRegisVect[datiRegisVect.Count - 1].CodiceRipartiz3 = _ptrDlgWinCambioDtg.CodiceRipartiz3;
                datiRegisVect[datiRegisVect.Count - 1].TipoLibro = _ptrDlgWinCambioDtg.TipoLibro;
                datiRegisVect[datiRegisVect.Count - 1].NumeroLibro = _ptrDlgWinCambioDtg.NumeroLibro;
                datiRegisVect[datiRegisVect.Count - 1].Data.Set(_ptrDlgWinCambioDtg.Data);
                datiRegisVect[datiRegisVect.Count - 1].Classe.Assign(_ptrDlgWinCambioDtg.ClasseCorta);
                datiRegisVect[datiRegisVect.Count - 1].Suddivisione = _ptrDlgWinCambioDtg.Suddivisione;
                PtrLavoro.CambiaDatiGeneraliLavoro(datiRegisVect);
                // FlagIsActivate is set to true before the combos, number and date are changed
                // from code, and reset to false once they are done.
                _ptrDlgWinRedazioneLibro.FlagIsActivate = true;
                if (PtrLavoro.UtilizzoRipartizioni)
                {
                    AggiornaComboBoxRipartizione(datiRegisVect[1].CodiceRipartiz1, 1);
                    AggiornaComboBoxRipartizione(datiRegisVect[1].CodiceRipartiz2, 2);
                    AggiornaComboBoxRipartizione(datiRegisVect[1].CodiceRipartiz3, 3);
                }
                // A type change goes through CambioSelezioneComboBoxTipoLibro, which loads the
                // first registration of the new type. The DisplayDatiRegistrazione call further
                // down then replaces it with the moved registration.
                if (datiRegisVect[0].TipoLibro != datiRegisVect[1].TipoLibro)
                {
                    _ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex = (int)datiRegisVect[1].TipoLibro;
                    CambioSelezioneComboBoxTipoLibro();
                }

                if (datiRegisVect[0].NumeroLibro != datiRegisVect[1].NumeroLibro)
                {
                    _ptrDlgWinRedazioneLibro.txtEdNumeroLibro.Value = datiRegisVect[1].NumeroLibro;
                }

                // Only non-computo books with a date get the date set; otherwise the date editor
                // is emptied, matching the way CaricaMisureRegistrazione ignores the date for
                // computo.
                if (datiRegisVect[1].TipoLibro != DefinizioneTipoLibro.N_COMPUTO && !datiRegisVect[1].Data.IsEmpty())
                {
                    _ptrDlgWinRedazioneLibro.dtEdDataMisura.DateTime = Convert.ToDateTime(datiRegisVect[1].Data.ToStringa);
                }
                else
                {
                    _ptrDlgWinRedazioneLibro.dtEdDataMisura.Text = "";
                }
                _ptrDlgWinRedazioneLibro.FlagIsActivate = false;

                // Subdivision 0 keeps an empty label. Any other value is formatted as numeric or
                // lettered, following the job's SuddivisioniNumeriche setting.
                string nsuddstr = "";
                if (datiRegisVect[1].Suddivisione != 0)
                {
                    nsuddstr = UtilityDialoghiVari.StringaSuddivisione(datiRegisVect[1].Suddivisione, PtrLavoro.SuddivisioniNumeriche);
                }

                DisplayDatiRegistrazione(datiRegisVect[1].Classe.ClasseCorta, datiRegisVect[1].Suddivisione, nsuddstr, datiRegisVect[1].NumeroLibro, false);
                PosizionatiSuArticolo(datiRegisVect[1].Classe.ClasseCorta, datiRegisVect[1].Suddivisione, nsuddstr);

            }
            _ptrDlgWinCambioDtg = null;
        }
        /// <summary>
        /// Focuses the first visible row of the article grid that matches. With nSudd 0 only the
        /// class is compared; otherwise the subdivision text must match too. Comparisons are
        /// case-sensitive. If no row matches, the focus does not move.
        /// </summary>
        private void PosizionatiSuArticolo(string cl, int nSudd, string nSuddStr)
        {
            for (int j = 0; j < _ptrDlgWinRedazioneLibro.grdCtrlElencoArticoliIMisure.VisibleRowCount; j++)
            {
                if (nSudd == 0)
                {
                    if (string.Compare(_ptrDlgWinRedazioneLibro.grdCtrlElencoArticoliIMisure.GetCellDisplayText(j, "CLASSEBREVE"), cl) == 0)
                    {
                        (_ptrDlgWinRedazioneLibro.grdCtrlElencoArticoliIMisure.View as TreeListView).FocusedRowHandle = j;
                        break;
                    }
                }
                else
                {
                    if ((string.Compare(_ptrDlgWinRedazioneLibro.grdCtrlElencoArticoliIMisure.GetCellDisplayText(j, "CLASSEBREVE"), cl) == 0) && (string.Compare(_ptrDlgWinRedazioneLibro.grdCtrlElencoArticoliIMisure.GetCellDisplayText(j, "SUDDIVISIONETXT"), nSuddStr) == 0))
                    {
                        (_ptrDlgWinRedazioneLibro.grdCtrlElencoArticoliIMisure.View as TreeListView).FocusedRowHandle = j;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Selects the item matching a code in allocation combo 1, 2 or 3; any liv other than 2 or
        /// 3 uses combo 1. An empty code leaves the combo as it is.
        /// </summary>
        private void AggiornaComboBoxRipartizione(string cod, int liv)
        {
            if (!string.IsNullOrEmpty(cod))
            {
                ComboBox cb = _ptrDlgWinRedazioneLibro.cmbBoxRipa1;
                if (liv == 2)
                {
                    cb = _ptrDlgWinRedazioneLibro.cmbBoxRipa2;
                }
                else if (liv == 3)
                {
                    cb = _ptrDlgWinRedazioneLibro.cmbBoxRipa3;
                }
                GestioneCodiceComboBox g = new GestioneCodiceComboBox();
                int n = g.GetCodice(cb, cod);
                cb.SelectedIndex = n;
            }
        }
        /// <summary>
        /// Salva registrazioni in memoria e disco
        /// </summary>
        public void SalvaRegistrazione()
        {
            // The index is read here, before the progress dialog starts, so the save delegate
            // captures a plain int instead of reading the combo itself.
            int pos = _ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex;
            // Before saving, the attachment counter of the book family is stored in the general
            // data: the computo counter for type 0 and the contabilità counter for every other
            // type.
            if ((int)GetTipoLibroAttuale() == 0)
            {
                PtrLavoro.PtrFileDatiGeneraliLavoro.SetNumeroAllegatiComputo(PtrLavoro.NumeroProgressivoAllegatoComputo);
            }
            else
            {
                PtrLavoro.PtrFileDatiGeneraliLavoro.SetNumeroAllegatiContabilita(PtrLavoro.NumeroProgressivoAllegatoContabilita);
            }
            ProgressDialog.Execute(null, "Attendere: Salvataggio della registrazione", bw =>
            {
                PtrLavoro.ElencoLibri[pos].SalvaRegistrazione(_vDatiArticoloSelezionato);
            }, ProgressDialogSettings.WithSubLabel);
            AttivaColoreMisureDaSalvare(false);
        }
        public void SalvaRegistrazioneAutoSave()
        {
            // Saves only when there are unsaved measure changes and autosave is on.
            if (_fModifyMisure && FlagAutoSave)
            {
                SalvaRegistrazione();
            }
        }
        /// <summary>
        /// PASSO GESTIONE DIALOGO
        /// Elimina righe elenco misure da grid control tramite menu contestuale
        /// </summary>
        public void EliminaRigheMisure(ObservableCollectionCore<object> rowsSelected)
        {
            // After confirmation, removes the selected rows from the registration, refreshes the
            // three totals and marks the measures as to save.
            if (DXMessageBox.Show("Desiderate continuare con la cancellazione della/e righa/e selezionate ?", "Conferma", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
            {
                PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.EliminaRigheMisure(rowsSelected);
                // click sull'enelco V.E.P.
                DisplayTotaliVoce();

                // Calcolo il libro
                DisplayTotaliLibro();

                // Calcolo le qta discordanti
                DisplayQtaDiscordanti();
                AttivaColoreMisureDaSalvare(true);
            }
        }

        /// <summary>
        /// PASSO GESTIONE DIALOGO
        /// Aggiunge nuova riga di misure
        /// </summary>
        /// <param name="rowsSelected">righe selezionate</param>
        public void AggiungiNuovaRigaMisura(ObservableCollectionCore<object> rowsSelected, bool rigaSopra = false)
        {
            // A missing registration means no article is loaded, so the user is warned instead.
            // Totals are not redrawn here, since the added row starts empty.
            if (PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione != null)
            {
                PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.AggiungiNuovaRigaMisura(rowsSelected, rigaSopra);
                AttivaColoreMisureDaSalvare(true);
            }
            else
            {
                DXMessageBox.Show("Dovete selezionare un'articolo dell'E.P. !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }
        }


        /// <summary>
        /// Fills the shared copy-paste list with a new DatiFileCdes per selected row, taking its
        /// values through Assign. The list lives in MainWindow.PtrDatiGlobali, so it can be pasted
        /// into another registration. The save button is also marked as to save.
        /// </summary>
        public void CopiaMisureSelezionate(ObservableCollectionCore<object> rowsSelected)
        {
            MainWindow.PtrDatiGlobali.CopyPasteMisure.Clear();
            foreach (DatiFileCdes c in rowsSelected)
            {
                MainWindow.PtrDatiGlobali.CopyPasteMisure.Add(new DatiFileCdes());
                MainWindow.PtrDatiGlobali.CopyPasteMisure[MainWindow.PtrDatiGlobali.CopyPasteMisure.Count - 1].Assign(c);
            }
            AttivaColoreMisureDaSalvare(true);
        }

        /// <summary>
        /// Pastes only when the shared list holds rows, but always marks the measures as to save. A
        /// null rowsSelected is passed on as is; InputArrotondaQtaOK uses this with append true.
        /// </summary>
        public void IncollaMisureSelezionate(ObservableCollectionCore<object> rowsSelected, bool append)
        {
            if (MainWindow.PtrDatiGlobali.CopyPasteMisure.Count != 0)
            {
                PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.IncollaMisureSelezionate(rowsSelected, MainWindow.PtrDatiGlobali.CopyPasteMisure, append);
                // click sull'enelco V.E.P.
                DisplayTotaliVoce();

                // Calcolo il libro
                DisplayTotaliLibro();
                // Calcolo le qta discordanti
                DisplayQtaDiscordanti();
            }
            AttivaColoreMisureDaSalvare(true);
        }
        public void IncollaMisureDaExcel(ObservableCollectionCore<object> rowsSelected, bool append)
        {
            // The unit's decimal count from the header is passed so the pasted values are handled
            // with that precision.
            PtrLavoro.ElencoLibri[_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex].PtrRegistrazione.IncollaMisureDaExcel(rowsSelected, Convert.ToInt32(_ptrDlgWinRedazioneLibro.txtDlockNDecimaliUMisura.Text), append);
            // click sull'enelco V.E.P.
            DisplayTotaliVoce();

            // Calcolo il libro
            DisplayTotaliLibro();
            // Calcolo le qta discordanti
            DisplayQtaDiscordanti();
            AttivaColoreMisureDaSalvare(true);
        }

        /// <summary>
        /// Hands the class shown in the header to the EP manager for editing.
        /// </summary>
        internal void ModificaArticoloEP()
        {
            string cl = _ptrDlgWinRedazioneLibro.txtBlockClasseArticolo.Text;
            _ptgGstDlgInputEpAndMisure.ModificaArticoloEP(cl);

        }

        /// <summary>
        /// A progr of -1 means no page and is ignored. Otherwise the page at that slot opens the
        /// job given by its import path and name.
        /// </summary>
        public void ApriElencoPrezziImporta(int progr)
        {
            if (progr != -1)
            {
                DatiCreazioneNuovoLavoro d = new DatiCreazioneNuovoLavoro();
                d.PathLavoro = VectPtrDlgPageImportaArticoloEP[progr].PathLavoroImporta;
                d.NomeLavoro = VectPtrDlgPageImportaArticoloEP[progr].NomeLavoroImporta;
                VectPtrDlgPageImportaArticoloEP[progr].ApriLavoro(d);
            }
        }

        /// <summary>
        /// Copies an article, or one subdivision, from another job's store into this job, then
        /// shows it. If the class already exists, a dialog asks how to proceed, and the copy
        /// happens only on OK or OverWrite, under the class the dialog returns. Returns true when a
        /// copy was made.
        /// </summary>
        public bool DragAndDropArticolo(string clCorta, int nSudd, bool artIntero, Lavoro ptrLavSource)
        {
            bool ris = false;
            if (PtrLavoro.PtrMagazzino.IsEsisteClasseChiocciola(clCorta, nSudd + 1))
            {
                DlgWinArticoloEpPresente dlg = new DlgWinArticoloEpPresente(false);
                dlg.ClassePresente = clCorta;
                dlg.PtrLavoro = PtrLavoro;
                dlg.ShowDialog();
                if (dlg.OK || dlg.OverWrite)
                {
                    PtrLavoro.PtrMagazzino.CopiaArticolo(clCorta, nSudd, dlg.NewClasseCorta, ptrLavSource.PtrMagazzino, false);
                    ris = true;
                }
                dlg = null;
            }
            else
            {
                PtrLavoro.PtrMagazzino.CopiaArticolo(clCorta, nSudd, "", ptrLavSource.PtrMagazzino, false);
                ris = true;
            }
            if (ris)
            {
                // After a copy, the query box is set to the class and the article grid is
                // refilled, so the new article appears before it is shown.
                _ptrDlgWinRedazioneLibro.txtEdQryClsDescr.Text = clCorta;
                RiempiTabellaQueryArticoli(_ptrDlgWinRedazioneLibro.rdBtnTipoArticoliEPrezzi, _ptrDlgWinRedazioneLibro.txtEdQryClsDescr, _ptrDlgWinRedazioneLibro.rdBtnTipoRicercaQryClasse, _ptrDlgWinRedazioneLibro.cmbBoxTipoLibro, _ptrDlgWinRedazioneLibro.grdCtrlElencoArticoliIMisure, _ptrDlgWinRedazioneLibro.treeListViewEArticoli, _ptrDlgWinRedazioneLibro.txtEdNumeroLibro, _ptrDlgWinRedazioneLibro.dtEdDataMisura);
                int nl = string.IsNullOrEmpty(_ptrDlgWinRedazioneLibro.txtEdNumeroLibro.Text) ? 0 : Convert.ToInt32(_ptrDlgWinRedazioneLibro.txtEdNumeroLibro.Text);
                // A whole article with subdivision 0 is shown without a label. A non-negative
                // subdivision gets a numeric label or a letter built from 96 plus its number, so 1
                // gives "a" and 2 gives "b". A negative one is shown as subdivision 0.
                if (artIntero && nSudd == 0)
                {
                    DisplayDatiRegistrazione(clCorta, nSudd, "", nl, false);
                }
                else if (nSudd >= 0)
                {
                    string nsuddstr = nSudd.ToString();
                    if (!PtrLavoro.SuddivisioniNumeriche)
                    {
                        nsuddstr = Convert.ToChar(96 + nSudd).ToString();
                    }
                    DisplayDatiRegistrazione(clCorta, nSudd, nsuddstr, nl, false);
                }
                else
                {
                    DisplayDatiRegistrazione(clCorta, 0, "", nl, false);
                }
            }
            return ris;

        }

        /// <summary>
        /// Asks the EP manager to refresh its article list, optionally around a class.
        /// </summary>
        internal void AggiornaElencoArticoloDaScegliere(string clsCorta = "", bool flagAP = false)
        {
            _ptgGstDlgInputEpAndMisure.AggiornaElencoArticoliEP(clsCorta, flagAP);
        }

        /// <summary>
        /// Display registrazioni da perizie corrette
        /// </summary>
        /// <param name="sender"></param>
        public void DisplayElencoRegistrazioniCorrette(object sender)
        {
            // Switches the job's tables to the perizia picked by sender, rebuilds the section's
            // data and shows the first registration of book 0. This is the same start-up sequence
            // the constructor uses.
            int pos = PtrSezioneDtgRegistrazione.GetNumeroPeriziaSelezionata(sender);
            PtrLavoro.RiassegnaEstensioneTabelle(pos);
            _gstSezDtgRegRedazLibro.InizializzaDati();
            CaricaPrimaRegistrazione(0);

        }
        #endregion
    }
    #endregion
}
