/*
 * Drives the article editor of a price list: it loads one article into the form's text boxes,
 * combo boxes, six rows of unit-price controls and a subdivision grid, writes edits back into the
 * article, and saves, renames, deletes or copies articles through the work's store. The form shows
 * one subdivision at a time, and AggiornaDatiSuddivisioneArticolo copies the controls into the old
 * subdivision before filling them from the new one. The flag set by TitoloDialogo picks which of
 * two article objects every method works on. Price-analysis work goes to
 * GestioneTabellaAnalisiPrezzi, with the analysis subdivision and the price column chosen by radio
 * buttons.
 */
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.AnalisiPrezzi;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Dialoghi.Appoggio;
using ComWin2016.Dialoghi.ElencoPrezzi;
using ComWin2016.Dialoghi.Generici;
using ComWin2016.Dialoghi.Registrazioni;
using ComWin2016.Files.ABase;
using ComWin2016.GestoreDialoghi.Utility;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ComWin2016.GestoreDialoghi.ElencoPrezzi
{
    /// <summary>
    /// Class GestioneControlloElencoPrezzi
    /// Gestione campi di input nei dialoghi Display e Edit Articolo
    /// </summary>
    class GestioneControlloElencoPrezzi
    {
        //puntatori utilizzati per copiare i control utilizzati per la visualizzazione ed editing di dati
        private UCtrlElencoPrezzi _ucElencoPrezzi;
        /// <summary>
        /// Both selection pages get a back-pointer to this object in the constructor, so their
        /// events can call back into it.
        /// </summary>
        private DlgPageSceltaArticolo _ptrPgSceltaArticoloEP;    // puntatore per page scelta articolo ep    
        private DlgPageSceltaArticolo _ptrPgSceltaArticoloAP;    // puntatore per page scelta articolo ap    
        private Lavoro _ptrLavoro;

        /// <summary>
        /// Set only by TitoloDialogo. Every member that goes through ArticoloEP depends on it, so
        /// it must be set before an article is read.
        /// </summary>
        private bool _flagVociElem;

        /// <summary>
        /// Both article objects are created once in Alloca and reused for every article read.
        /// Switching the flag switches objects without clearing either one.
        /// </summary>
        private ArticoloElencoPrezzi _artEP;      //proprieta articolo ep quando  flagVociElementari = false;
        private ArticoloElencoPrezzi _artVE;      //proprieta articolo ve quando  flagVociElementari = true;
        private GestioneTabellaAnalisiPrezzi _gstTabellaAnalisiPrezzi;   //puntatore per gestire la tabella ap

        /// <summary>
        /// Index into ArticoloEP.DatiSuddivisione of the subdivision shown in the form. Index 0 is
        /// the main one.
        /// </summary>
        private int _nSuddSelez;                   // numero della suddivisione selezionata nella def. articolo ( principale x suddivisione)
        /// <summary>
        /// Returns the elementary-items article when FlagVociElementari is true and the price-list
        /// article otherwise. Callers never hold a separate reference, so a change of flag takes
        /// effect on the next access.
        /// </summary>
        internal ArticoloElencoPrezzi ArticoloEP
        {
            get
            {
                if (!FlagVociElementari)
                    return _artEP;
                else
                    return _artVE;
            }
        }
        internal bool FlagVociElementari { get { return _flagVociElem; } }

        internal int NumeroSuddivisioneSelezionata { get => _nSuddSelez; set => _nSuddSelez = value; }
        internal UCtrlElencoPrezzi PtrDlgWinElencoPrezzi
        {
            get
            {
                return _ucElencoPrezzi;
            }
        }



        /// <summary>
        /// Currency symbols and decimals per price column, indexed like the price lists (column 1
        /// at index 1). Filled once in InitDatiDefault.
        /// </summary>
        private List<DatiFileValute> vectSiglaValuta;
        /// <summary>
        /// Default prices used by InizializzaPrezziUnitari for a new article. They hold
        /// NUMEROPREZZI + 1 entries, so that columns can be indexed from 1.
        /// </summary>
        private List<PrezzoArticolo> _vectPrzTemp;
        /// <summary>
        /// Holds the six rows of price controls wired in InitCampiEditPrezziUnitariArticolo, read
        /// and written by SetDatiPrezzi and GetDatiPrezzi.
        /// </summary>
        private VettoreRigheControlliPrezziUnitari _vectRigheInputPrezzi;

        /// <summary>
        /// -1 means "not chosen yet". AggiornaTabellaAP replaces it with 1 when the article has
        /// subdivisions and with 0 otherwise.
        /// </summary>
        private int _suddSelezionataAP;       // indica la suddivisione per la quale definire il PREZZO per l'articolo
        /// <summary>
        /// Written only by AttivaColoreArticoloDaSalvare, together with the background colour of
        /// the save group.
        /// </summary>
        private bool _fModifyArticolo;       // indica di aver eseguito una modiffica all'articolo in elenco prezzi

        List<DlgPageImportaArticoloEP> _vPtrDlgPageImportaArticoloEP;   //vettore per gestire la pagine di import articolo ep-ap

        internal List<DlgPageImportaArticoloEP> VectPtrDlgPageImportaArticoloEP { get => _vPtrDlgPageImportaArticoloEP; }


        private bool suddivisioniNumeriche;    // suddivisioni numeriche nella unita di park del computo

        /// <summary>
        /// Ctor.
        /// </summary>
        internal GestioneControlloElencoPrezzi(UCtrlElencoPrezzi uc, Lavoro ptr, DlgPageSceltaArticolo queryEP, DlgPageSceltaArticolo queryAP, List<DlgPageImportaArticoloEP> _vPtrDlgImportaArtEP)
        {
            // Init nulls every field first. The assignments below must then come before Alloca,
            // because Alloca reads _ptrLavoro and _ucElencoPrezzi.
            Init();

            _ucElencoPrezzi = uc;
            _ptrPgSceltaArticoloEP = queryEP;
            _ptrPgSceltaArticoloAP = queryAP;
            _ptrLavoro = ptr;
            _ptrPgSceltaArticoloEP.PtrGestioneDlgWinEP = this;
            _ptrPgSceltaArticoloAP.PtrGestioneDlgWinEP = this;

            _vPtrDlgPageImportaArticoloEP = _vPtrDlgImportaArtEP;
            // Each import page is numbered by its position, starting at 0. That number is the
            // index ApriElencoPrezziImporta later uses in this same list.
            int n = -1;
            foreach (DlgPageImportaArticoloEP pag in _vPtrDlgPageImportaArticoloEP)
            {
                n++;
                pag.Progressivo = n;
                pag.PtrGestioneElencoPrezzi = this;
            }

            // Alloca must run before the Init* calls: InitDatiDefault writes into ArticoloEP and
            // InitCampiEditPrezziUnitariArticolo uses the price-row vector.
            Alloca();

            InitDatiDefault();
            InitComboBoxCategorie();
            InitComboBoxUnitaMisura();
            InitCampiEditPrezziUnitariArticolo();

        }
        private void Init()
        {
            _ucElencoPrezzi = null;
            _ptrPgSceltaArticoloEP = null;
            _ptrPgSceltaArticoloAP = null;
            _ptrLavoro = null;


            _flagVociElem = false;

            _artEP = null;
            _artVE = null;
            _gstTabellaAnalisiPrezzi = null;
            NumeroSuddivisioneSelezionata = 0;
            _suddSelezionataAP = 0;
            _fModifyArticolo = false;
            vectSiglaValuta = null;
            suddivisioniNumeriche = false;
            _vectPrzTemp = null;


            _vectRigheInputPrezzi = null;

            _vPtrDlgPageImportaArticoloEP = null;

        }

        private void Alloca()
        {
            // The second argument tells the two articles apart: false for the price list, true for
            // elementary items.
            _artEP = new ArticoloElencoPrezzi(_ptrLavoro.PtrMagazzino, false);
            _artVE = new ArticoloElencoPrezzi(_ptrLavoro.PtrMagazzino, true);

            // The analysis-table manager gets this object, the grid and the work. It then derives
            // its subdivisions and surcharges before it is given an article.
            _gstTabellaAnalisiPrezzi = new GestioneTabellaAnalisiPrezzi(this);
            _gstTabellaAnalisiPrezzi.PtrGridCtrlTabellaAP = this._ucElencoPrezzi.grdCtrlTabellaAP;
            _gstTabellaAnalisiPrezzi.PtrLavoro = _ptrLavoro;
            _gstTabellaAnalisiPrezzi.RicavaSuddivisioneTabellaAP();
            _gstTabellaAnalisiPrezzi.RicavaMaggiorazioniAP();
            // At this point the flag is still false, so the table starts with the price-list
            // article. LeggiDatiArticoloDaFile reassigns it on every read.
            _gstTabellaAnalisiPrezzi.PtrArticoloEP = ArticoloEP;

            vectSiglaValuta = new List<DatiFileValute>();

            _vectPrzTemp = new List<PrezzoArticolo>();
            // The bound is inclusive, so the list gets NUMEROPREZZI + 1 entries. Entry 0 is never
            // read by SetDatiPrezzi, which runs from 1.
            for (int i = 0; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
            {
                _vectPrzTemp.Add(new PrezzoArticolo(_ptrLavoro.TipoCalcoloManoOperaScorporata));
            }

            _vectRigheInputPrezzi = new VettoreRigheControlliPrezziUnitari(_ptrLavoro);


        }


        private void InitDatiDefault()
        {
            // Only the article selected by the flag at construction, the price-list one, receives
            // this setting here.
            suddivisioniNumeriche = _ptrLavoro.PtrMagazzino.ClassificazioneNumericaSuddivioni();
            ArticoloEP.SuddivisioniNumeriche = suddivisioniNumeriche;
            _ptrLavoro.SigleDisplayValute(vectSiglaValuta);
        }
        private void InitComboBoxCategorie()
        {
            // The combo gets a blank first item meaning "no category". Each other item is "code -
            // description", the form that SalvaArticolo later parses back into a code.
            List<DatiFileCategorieArticoli> catArticoli = new List<DatiFileCategorieArticoli>();
            _ptrLavoro.PtrMagazzino.PtrFileCategorieArticoli.ElencoCategorieArticoli(catArticoli);
            _ucElencoPrezzi.cmbBoxCategoria.Items.Clear();
            _ucElencoPrezzi.cmbBoxCategoria.Items.Add("");
            foreach (DatiFileCategorieArticoli dati in catArticoli)
            {
                _ucElencoPrezzi.cmbBoxCategoria.Items.Add(dati.Codice + " - " + dati.Descrizione);
            }
        }
        private void InitComboBoxUnitaMisura()
        {
            List<DatiFileUnitaMisura> listUM = new List<DatiFileUnitaMisura>();
            // A blank first item lets a unit of measure be left empty.
            _ptrLavoro.PtrMagazzino.PtrFileUnitaMisura.ElencoUnitaMisura(listUM, true);
            _ucElencoPrezzi.cmbBoxUM.Items.Clear();
            _ucElencoPrezzi.cmbBoxUM.Items.Add("");
            foreach (DatiFileUnitaMisura dati in listUM)
            {
                _ucElencoPrezzi.cmbBoxUM.Items.Add(dati.Codice);
            }
            // The list is only a local buffer for the combo items.
            listUM.Clear();
            listUM = null;
        }

        private void InitCampiEditPrezziUnitariArticolo()
        {
            //NumeroPrezzo = 1 
            _vectRigheInputPrezzi.AssegnaBorder(1, _ucElencoPrezzi.brdPercSicurezza1, _ucElencoPrezzi.brdPrezzoSicurezza1, _ucElencoPrezzi.brdPercMOpera1, _ucElencoPrezzi.brdPrezzoMOpera1);
            // Each price number gets its four border controls and seven editors. The same number
            // later indexes _vectRigheInputPrezzi in SetDatiPrezzi and GetDatiPrezzi.
            _vectRigheInputPrezzi.AssegnaTextEdit(1, _ucElencoPrezzi.txtPrzLavorazione1, _ucElencoPrezzi.txtPercSicurezza1, _ucElencoPrezzi.txtPrezzoSicurezza1, _ucElencoPrezzi.txtPercMOpera1, _ucElencoPrezzi.txtPrezzoMOpera1, _ucElencoPrezzi.txtPrezzoTotale1, _ucElencoPrezzi.txtDecimaliPrezzo1);
            //NumeroPrezzo = 2 
            _vectRigheInputPrezzi.AssegnaBorder(2, _ucElencoPrezzi.brdPercSicurezza2, _ucElencoPrezzi.brdPrezzoSicurezza2, _ucElencoPrezzi.brdPercMOpera2, _ucElencoPrezzi.brdPrezzoMOpera2);
            _vectRigheInputPrezzi.AssegnaTextEdit(2, _ucElencoPrezzi.txtPrzLavorazione2, _ucElencoPrezzi.txtPercSicurezza2, _ucElencoPrezzi.txtPrezzoSicurezza2, _ucElencoPrezzi.txtPercMOpera2, _ucElencoPrezzi.txtPrezzoMOpera2, _ucElencoPrezzi.txtPrezzoTotale2, _ucElencoPrezzi.txtDecimaliPrezzo2);
            //NumeroPrezzo = 3 
            _vectRigheInputPrezzi.AssegnaBorder(3, _ucElencoPrezzi.brdPercSicurezza3, _ucElencoPrezzi.brdPrezzoSicurezza3, _ucElencoPrezzi.brdPercMOpera3, _ucElencoPrezzi.brdPrezzoMOpera3);
            _vectRigheInputPrezzi.AssegnaTextEdit(3, _ucElencoPrezzi.txtPrzLavorazione3, _ucElencoPrezzi.txtPercSicurezza3, _ucElencoPrezzi.txtPrezzoSicurezza3, _ucElencoPrezzi.txtPercMOpera3, _ucElencoPrezzi.txtPrezzoMOpera3, _ucElencoPrezzi.txtPrezzoTotale3, _ucElencoPrezzi.txtDecimaliPrezzo3);
            //NumeroPrezzo = 4 
            _vectRigheInputPrezzi.AssegnaBorder(4, _ucElencoPrezzi.brdPercSicurezza4, _ucElencoPrezzi.brdPrezzoSicurezza4, _ucElencoPrezzi.brdPercMOpera4, _ucElencoPrezzi.brdPrezzoMOpera4);
            _vectRigheInputPrezzi.AssegnaTextEdit(4, _ucElencoPrezzi.txtPrzLavorazione4, _ucElencoPrezzi.txtPercSicurezza4, _ucElencoPrezzi.txtPrezzoSicurezza4, _ucElencoPrezzi.txtPercMOpera4, _ucElencoPrezzi.txtPrezzoMOpera4, _ucElencoPrezzi.txtPrezzoTotale4, _ucElencoPrezzi.txtDecimaliPrezzo4);
            //NumeroPrezzo = 5 
            _vectRigheInputPrezzi.AssegnaBorder(5, _ucElencoPrezzi.brdPercSicurezza5, _ucElencoPrezzi.brdPrezzoSicurezza5, _ucElencoPrezzi.brdPercMOpera5, _ucElencoPrezzi.brdPrezzoMOpera5);
            _vectRigheInputPrezzi.AssegnaTextEdit(5, _ucElencoPrezzi.txtPrzLavorazione5, _ucElencoPrezzi.txtPercSicurezza5, _ucElencoPrezzi.txtPrezzoSicurezza5, _ucElencoPrezzi.txtPercMOpera5, _ucElencoPrezzi.txtPrezzoMOpera5, _ucElencoPrezzi.txtPrezzoTotale5, _ucElencoPrezzi.txtDecimaliPrezzo5);
            //NumeroPrezzo = 6 
            _vectRigheInputPrezzi.AssegnaBorder(6, _ucElencoPrezzi.brdPercSicurezza6, _ucElencoPrezzi.brdPrezzoSicurezza6, _ucElencoPrezzi.brdPercMOpera6, _ucElencoPrezzi.brdPrezzoMOpera6);
            _vectRigheInputPrezzi.AssegnaTextEdit(6, _ucElencoPrezzi.txtPrzLavorazione6, _ucElencoPrezzi.txtPercSicurezza6, _ucElencoPrezzi.txtPrezzoSicurezza6, _ucElencoPrezzi.txtPercMOpera6, _ucElencoPrezzi.txtPrezzoMOpera6, _ucElencoPrezzi.txtPrezzoTotale6, _ucElencoPrezzi.txtDecimaliPrezzo6);

            // Clears the six rows so the form starts without values.
            _vectRigheInputPrezzi.AzzeraValori();
        }



        //================================================================
        private void LeggiDatiArticoloDaFile(string clsBreve)
        {
            // A fresh read discards any pending change, so the save colour goes back to normal
            // first.
            AttivaColoreArticoloDaSalvare(false);
            // Reads the article with the given short class into whichever object ArticoloEP
            // selects. The form is then filled from it, starting on the main subdivision.
            ArticoloEP.Leggi(clsBreve, true, true, 0);

            // suddivisione principale
            NumeroSuddivisioneSelezionata = 0;
            // -1 lets AggiornaTabellaAP choose the default analysis subdivision the next time the
            // table is refreshed.
            _suddSelezionataAP = -1;

            _ucElencoPrezzi.txtEDClasse.Text = ArticoloEP.ClasseCorta;
            _ucElencoPrezzi.txtEDDescrBreve.Text = ArticoloEP.DescrizioneBreve;

            // The stored description may be RTF or plain text. It is loaded through RtfText or
            // Text to match.
            if (UtilityDialoghiVari.IsTestoRtf(ArticoloEP.DescrizionePrincipaleRTF))
            {
                _ucElencoPrezzi.usCtrlDescrizione.redCtrl.RtfText = ArticoloEP.DescrizionePrincipaleRTF;
            }
            else
            {
                _ucElencoPrezzi.usCtrlDescrizione.redCtrl.Text = ArticoloEP.DescrizionePrincipaleRTF;
            }

            _ucElencoPrezzi.cmbBoxUM.Text = ArticoloEP.UnitaMisuraPrincipale;
            SetNumeroVerbaleNuovoPrezzo(ArticoloEP.NumeroVerbaleNuovoPrezzoPrincipale);

            // Currency symbols are put on the main prices before SetDatiPrezzi shows them in the
            // rows.
            AggiornaSigleValuta(ArticoloEP.PrezzoArticoloPrincipale);
            SetDatiPrezzi(ArticoloEP.PrezzoArticoloPrincipale);


            GestioneCodiceComboBox pcodEpCategoria = new GestioneCodiceComboBox();
            // The category code is stored in the access key of subdivision 0. GetCodice turns it
            // back into the index of the matching combo item.
            _ucElencoPrezzi.cmbBoxCategoria.SelectedIndex = pcodEpCategoria.GetCodice(_ucElencoPrezzi.cmbBoxCategoria, ArticoloEP.DatiSuddivisione[0].ChiaveAccesso);

            AggiornaGrdCtrlSuddivisioni();

            _gstTabellaAnalisiPrezzi.PtrArticoloEP = ArticoloEP;
            // The analysis tables are rebuilt from the subdivisions of the newly read article.
            _gstTabellaAnalisiPrezzi.AssegnaTabelleAP(ArticoloEP.DatiSuddivisione);

        }

        /// <summary>
        /// Two steps: first save the form into subdivision suddSelezGet, then load subdivision
        /// suddSelezSet into the form. For the save step, 0 means skip and -1 means save into index
        /// 0, the main one. For the load step, -1 means skip. Example: (-1, -1) saves the main
        /// subdivision and loads nothing; (0, 3) saves nothing and shows subdivision 3.
        /// </summary>
        public void AggiornaDatiSuddivisioneArticolo(int suddSelezGet, int suddSelezSet)
        {
            // gestione indice suddivisione correno
            // recupero  valore dalla griglia
            if (suddSelezGet != 0 && suddSelezGet < ArticoloEP.DatiSuddivisione.Count)
            {
                // -1 passes the test above because it is below Count. It is mapped here to index
                // 0.
                if (suddSelezGet == -1) suddSelezGet = 0;
                ArticoloEP.DatiSuddivisione[suddSelezGet].DescrizioneRTF = _ucElencoPrezzi.usCtrlDescrizione.redCtrl.RtfText;
                ArticoloEP.DatiSuddivisione[suddSelezGet].DescrizioneQRY = _ucElencoPrezzi.usCtrlDescrizione.redCtrl.Text;
                ArticoloEP.DatiSuddivisione[suddSelezGet].UnitaMisura = _ucElencoPrezzi.cmbBoxUM.Text;
                ArticoloEP.DatiSuddivisione[suddSelezGet].NumeroVerbaleNuovoPrezzo = GetNumeroVerbaleNuovoPrezzo();
                // Copies the six price rows back into the subdivision's price list.
                GetDatiPrezzi(ArticoloEP.DatiSuddivisione[suddSelezGet].Prezzo);

                // visualizza la riga modificata nella griglia
                _ucElencoPrezzi.grdCtrlSuddivisioni.RefreshRow(suddSelezGet);
            }

            // sposta i dati ed i controlli per editing
            if (suddSelezSet != -1 && suddSelezSet < ArticoloEP.DatiSuddivisione.Count)
            {
                // Loads unit, report number, prices and description. Currency symbols are applied
                // before the prices are shown.
                _ucElencoPrezzi.cmbBoxUM.Text = ArticoloEP.DatiSuddivisione[suddSelezSet].UnitaMisura;
                SetNumeroVerbaleNuovoPrezzo(ArticoloEP.DatiSuddivisione[suddSelezSet].NumeroVerbaleNuovoPrezzo);

                AggiornaSigleValuta(ArticoloEP.DatiSuddivisione[suddSelezSet].Prezzo);
                SetDatiPrezzi(ArticoloEP.DatiSuddivisione[suddSelezSet].Prezzo);

                if (UtilityDialoghiVari.IsTestoRtf(ArticoloEP.DatiSuddivisione[suddSelezSet].DescrizioneRTF))
                {
                    _ucElencoPrezzi.usCtrlDescrizione.redCtrl.RtfText = ArticoloEP.DatiSuddivisione[suddSelezSet].DescrizioneRTF;
                }
                else
                {
                    _ucElencoPrezzi.usCtrlDescrizione.redCtrl.Text = ArticoloEP.DatiSuddivisione[suddSelezSet].DescrizioneRTF;
                }
            }
        }

        /// <summary>
        /// Walks the forms open on the selected work and refreshes every registrations dialog that
        /// currently shows an article class. Its display then reflects the edited price list.
        /// </summary>
        private void AggiornaTabellaQueryArticoliInputMisure()
        {
            string classeBreve;
            //aggiorna  i dialoghi di input misure se aperti
            foreach (DatiFormAperta dt in MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].VettoreFormAperte)
            {
                if (string.Compare(dt.NomeForm, "UCtrlMainRegistrazioni") == 0)
                {
                    classeBreve = ((UCtrlMainRegistrazioni)dt.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtBlockClasseArticolo.Text.Trim();
                    if (!string.IsNullOrEmpty(classeBreve))
                    {
                        string descr =
                        ((UCtrlMainRegistrazioni)dt.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtBlockDescrSuddArticolo.Text.Trim();
                        if (!string.IsNullOrEmpty(descr))
                        {
                            // The subdivision text is cut before the first " - ", so only its
                            // leading part is passed on to NumeroSuddivisione.
                            descr = descr.Substring(0, descr.IndexOf(" - ")).Trim();
                        }
                        int numSudd = UtilityDialoghiVari.NumeroSuddivisione(descr);
                        // An empty book-number box counts as book 0. Any other text is converted
                        // with Convert.ToInt32.
                        int numLibro = string.IsNullOrEmpty(((UCtrlMainRegistrazioni)dt.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtEdNumeroLibro.Text) ? 0 : Convert.ToInt32(((UCtrlMainRegistrazioni)dt.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtEdNumeroLibro.Text);
                        ((UCtrlMainRegistrazioni)dt.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.PtrGestioneDialogoRedazLibro.DisplayDatiRegistrazione(classeBreve, numSudd, descr, numLibro, true);
                    }
                }
            }

        }

        private void AggiornaGrdCtrlSuddivisioni()
        {
            // The grid is bound straight to the article's subdivision list, so RefreshRow and
            // RefreshData show edits made to that list.
            this._ucElencoPrezzi.grdCtrlSuddivisioni.ItemsSource = ArticoloEP.DatiSuddivisione;
            this._ucElencoPrezzi.grdCtrlSuddivisioni.RefreshData();
        }

        private int GetNumeroVerbaleNuovoPrezzo()
        {
            // The report number is the selected index in the list box, so -1 means nothing
            // selected.
            return _ucElencoPrezzi.lstBoxNVerbaleNuoviPrezzi.SelectedIndex;
        }

        private void SetNumeroVerbaleNuovoPrezzo(int n)
        {
            _ucElencoPrezzi.lstBoxNVerbaleNuoviPrezzi.SelectedIndex = n;
        }

        private int GetNumeroColonnaPrezziAP()
        {
            // The first checked radio button wins, in order 1 to 6. The result is 1 when none is
            // checked.
            int nRet = 1;
            if (_ucElencoPrezzi.rdBtnPrezzo1Ap.IsChecked.Value)
            {
                nRet = 1;
            }

            else if (_ucElencoPrezzi.rdBtnPrezzo2Ap.IsChecked.Value)
            {
                nRet = 2;
            }

            else if (_ucElencoPrezzi.rdBtnPrezzo3Ap.IsChecked.Value)
            {
                nRet = 3;
            }

            else if (_ucElencoPrezzi.rdBtnPrezzo4Ap.IsChecked.Value)
            {
                nRet = 4;
            }

            else if (_ucElencoPrezzi.rdBtnPrezzo5Ap.IsChecked.Value)
            {
                nRet = 5;
            }

            else if (_ucElencoPrezzi.rdBtnPrezzo6Ap.IsChecked.Value)
            {
                nRet = 6;
            }
            return nRet;
        }


        private void AggiornaSigleValuta(List<PrezzoArticolo> ptr)
        {
            // Symbols are copied only when there is a currency entry for every price column.
            // Otherwise the prices are left untouched and the user gets a warning.
            if ((vectSiglaValuta.Count >= ptr.Count)) { 
                for (int i = 1; i < ptr.Count; i++)
                { 
                    ptr[i].SiglaValuta = vectSiglaValuta[i].SiglaDisplay; 
                    // Decimals are filled from the currency only when the price has 0, so a value
                    // already stored is kept.
                    if (ptr[i].DecimaliValuta == 0)
                    {
                        ptr[i].DecimaliValuta = vectSiglaValuta[i].Decimali;
                    } 
                } 
            }
            else 
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Attenzione : vi sono dei problemi con gli archivi di base del lavoro !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        ///Assegna i prezzi di default x un articolo che viene creato
        /// </summary>
        internal void InizializzaPrezziUnitari()
        {
            // Shows the default price objects built in Alloca in the six rows.
            SetDatiPrezzi(_vectPrzTemp);
        }

        /// <summary>
        /// Salva le modifiche effettuate all'articolo 
        /// </summary>
        internal void SalvaArticolo()
        {
            // Nothing is written when the class box is empty.
            if (!String.IsNullOrEmpty(_ucElencoPrezzi.txtEDClasse.Text.Trim()))     //verifica che sia stata inserita la classe
            {

                ArticoloEP.ClasseCorta = _ucElencoPrezzi.txtEDClasse.Text.Trim();
                ArticoloEP.DescrizioneBreve = _ucElencoPrezzi.txtEDDescrBreve.Text;
                // The key is cleared first, so an empty category combo saves an empty key.
                ArticoloEP.DatiSuddivisione[0].ChiaveAccesso = "";
                if (!String.IsNullOrEmpty(_ucElencoPrezzi.cmbBoxCategoria.Text))
                {
                    int posizioneTrattino = _ucElencoPrezzi.cmbBoxCategoria.Text.IndexOf('-');
                    // The code is the text up to one character before the first '-'. Example: "A12
                    // - Scavi" has '-' at index 4, so the code is "A12".
                    ArticoloEP.DatiSuddivisione[0].ChiaveAccesso = _ucElencoPrezzi.cmbBoxCategoria.Text.Substring(0, (posizioneTrattino - 1));
                }

                // The subdivision still on screen is written back before saving: index n if one is
                // selected, otherwise the main one through -1.
                if (NumeroSuddivisioneSelezionata > 0)
                {
                    AggiornaDatiSuddivisioneArticolo(NumeroSuddivisioneSelezionata, -1);      // prementre su bottone save bisogna salvare anche dati in video della suddivisione attiva
                }
                else
                {
                    AggiornaDatiSuddivisioneArticolo(-1, -1);
                }

                // The analysis tables are put into the article before Salva, so they are stored
                // with it.
                _gstTabellaAnalisiPrezzi.AggiornaArticoloEpConTabelleAP();
                ArticoloEP.Salva();

                AttivaColoreArticoloDaSalvare(false);     // torna a colore normale
            }
            else
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("NON avete definito la classe dell'articolo !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        internal void EditDatiArticolo(string clsBreve, bool vociElementari)
        {
           // Switches the layout group to its first tab before loading.
           _ucElencoPrezzi.lyGrpEpAp.SelectedIndex = 0;
            // The flag must be set before reading, because LeggiDatiArticoloDaFile works through
            // ArticoloEP.
            TitoloDialogo(vociElementari);
            LeggiDatiArticoloDaFile(clsBreve);
        }
        internal void TitoloDialogo(bool ve)
        {
            // Besides the title, this sets the flag that picks the price-list or elementary-items
            // article for every later call.
            _flagVociElem = ve;
            if (!ve)
                _ucElencoPrezzi.txtBlkTitoloArticolo.Text = "Articolo - ELENCO PREZZI";
            else
                _ucElencoPrezzi.txtBlkTitoloArticolo.Text = "Articolo - VOCI ELEMENTARI";
        }

        /// <summary>
        /// Each branch refreshes its own selection list. Only the price-list branch updates the
        /// open registrations dialogs.
        /// </summary>
        internal void AggiornaElencoArticoloDaScegliere(string clsCorta, bool flagAP)
        {
            if (!flagAP)
            {
                _ptrPgSceltaArticoloEP.RefreschElencoArticoli();
                // An empty class means no article to go back to, so the first row of the selection
                // grid is shown.
                if (string.IsNullOrEmpty(clsCorta))
                    DisplayPrimoArticolo();
                else
                    _ptrPgSceltaArticoloEP.PosizionatiSuArticolo(clsCorta);

                AggiornaTabellaQueryArticoliInputMisure();

            }
            else
            {
                _ptrPgSceltaArticoloAP.RefreschElencoArticoli();
                if (string.IsNullOrEmpty(clsCorta))
                    DisplayPrimoArticolo();
                else
                    _ptrPgSceltaArticoloAP.PosizionatiSuArticolo(clsCorta);
            }
        }

        internal void DisplayPrimoArticolo()
        {
            string clsBreve;
            if (!FlagVociElementari)
                clsBreve = (string)_ptrPgSceltaArticoloEP.grdCtrlElencoArticoliScelta.GetCellDisplayText(0, "CLASSEBREVE");
            else
                clsBreve = (string)_ptrPgSceltaArticoloAP.grdCtrlElencoArticoliScelta.GetCellDisplayText(0, "CLASSEBREVE");

            TitoloDialogo(FlagVociElementari);
            EditDatiArticolo(clsBreve, FlagVociElementari);
        }
        internal bool CambiaSiglaArticolo(string newClsCorta)
        {
            VerificaInputClasse verif = new VerificaInputClasse();
            bool modificato = false;

            // The class checks run in order: format first, then uniqueness within the list chosen
            // by the flag. The rename happens only when both pass, and the return value says
            // whether it did.
            if (!verif.IsClasseCorretta(newClsCorta))
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("La nuova classe inserita non è corretta !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else if (_ptrLavoro.PtrMagazzino.IsEsisteClasse(newClsCorta, FlagVociElementari))
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("La nuova classe [ " + newClsCorta + " ] è già presente nell'elenco prezzi !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                modificato = true;
                // The old class is taken from the class box, so it must still hold the article
                // being renamed.
                _ptrLavoro.CambiaClasseArticolo(_ucElencoPrezzi.txtEDClasse.Text.Trim(), newClsCorta, FlagVociElementari);
            }
            return modificato;
        }

        internal bool EliminaArticolo()
        {
            bool articoloEliminato = false;
            // Three gates run before deletion: a class must be entered, the work must allow it
            // (not used by registrations), and the user must confirm.
            if (!String.IsNullOrEmpty(_ucElencoPrezzi.txtEDClasse.Text.Trim()))     //verifica che sia stata inserita la classe
            {
                if (_ptrLavoro.IsPossibileDeleteArticolo(_ucElencoPrezzi.txtEDClasse.Text.Trim()))
                {
                    MessageBoxResult dialogResult = (DevExpress.Xpf.Core.DXMessageBox.Show("Desiderate continuare con la cancellazione dell'articolo ?", "Conferma", MessageBoxButton.YesNo, MessageBoxImage.Question));
                    if (dialogResult == MessageBoxResult.Yes)
                    {

                        _ptrLavoro.PtrMagazzino.EliminaArticolo(_ucElencoPrezzi.txtEDClasse.Text.Trim(), FlagVociElementari, 0);
                        // After deletion, the form moves to the first article of the current list.
                        DisplayPrimoArticolo();

                        AttivaColoreArticoloDaSalvare(false);     // torna a colore normale
                        articoloEliminato = true;
                    }
                }
                else
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show("NON è possibile cancellare l'articolo in quanto è utilizzato in una o più registrazioni !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("NON avete definito la classe dell'articolo !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            return articoloEliminato;
        }
        internal bool FileToForm(bool read)
        {
            // Returns true only when the class in the box has a valid format. With read false, it
            // only validates and resets the save colour.
            VerificaInputClasse verif = new VerificaInputClasse();
            if (!verif.IsClasseCorretta(_ucElencoPrezzi.txtEDClasse.Text.Trim()))
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("La classe inserita non è corretta !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);

            }
            else
            {
                AttivaColoreArticoloDaSalvare(false);     // torna a colore normale
                if (read)
                {
                    LeggiDatiArticoloDaFile(_ucElencoPrezzi.txtEDClasse.Text.Trim());
                }
                return true;
            }
            return false;
        }


        internal void AttivaColoreArticoloDaSalvare(bool attiva)
        {
            _fModifyArticolo = attiva;

            if (attiva)
            {
                // Both brushes are looked up by key in the application resources.
                _ucElencoPrezzi.lyGroupBtnSaveDeleteRecharge.Background = (LinearGradientBrush)System.Windows.Application.Current.Resources["ColoreArticoloEPModify"];
            }
            else
            {
                _ucElencoPrezzi.lyGroupBtnSaveDeleteRecharge.Background = (LinearGradientBrush)System.Windows.Application.Current.Resources["ColoreArticoloEPNormale"];
            }
        }


        internal void EliminaRigaTabellaAP(DevExpress.Xpf.Core.ObservableCollectionCore<object> rowsSelected)
        {
            // The selected rows are removed from the table of the current analysis subdivision and
            // price column.
            _gstTabellaAnalisiPrezzi.EliminaRigaTabellaAP(rowsSelected, _suddSelezionataAP, GetNumeroColonnaPrezziAP());
        }

        internal void AggiornaUnitaMisura()
        {
            // Any change of unit marks the article as needing a save, even when no subdivision is
            // written below.
            AttivaColoreArticoloDaSalvare(true);
            // cambio di unità di misura di una suddivisione 
            if (NumeroSuddivisioneSelezionata >= 0 && NumeroSuddivisioneSelezionata < (ArticoloEP.DatiSuddivisione.Count - 1))
            {
                ArticoloEP.DatiSuddivisione[NumeroSuddivisioneSelezionata].UnitaMisura = _ucElencoPrezzi.cmbBoxUM.Text;
            }
        }

        internal void AssegnaTotaliRigheTabellaAPXPrezzoArticolo()
        {
            double valoreTotaleMO, percUnitariaMO, valoreTotaleSicureza, percUnitariaSicureza, valoreTotalePrezzoApplicato;
            // Totals are computed for the current analysis subdivision and price column. They come
            // back as doubles and are converted to decimal for the spin editors.
            _gstTabellaAnalisiPrezzi.RicavaTotaliTabellaAP(_suddSelezionataAP, GetNumeroColonnaPrezziAP(), out valoreTotaleMO, out percUnitariaMO, out valoreTotaleSicureza, out percUnitariaSicureza, out valoreTotalePrezzoApplicato);

            /** visualizza i valori totali*/
            _ucElencoPrezzi.spEDPercManoOperaPrezzoApplicatoAP.Value = Convert.ToDecimal(percUnitariaMO);
            _ucElencoPrezzi.spEDPercSiucrezzaPrezzoApplicatoAP.Value = Convert.ToDecimal(percUnitariaSicureza);
            _ucElencoPrezzi.spEDPrezzoManoOperaPrezzoApplicatoAP.Value = Convert.ToDecimal(valoreTotaleMO);
            _ucElencoPrezzi.spEDPrezzoSiurezzaPrezzoApplicatoAP.Value = Convert.ToDecimal(valoreTotaleSicureza);
            _ucElencoPrezzi.spEDPrezzoApplicatoAP.Value = Convert.ToDecimal(valoreTotalePrezzoApplicato);
        }

        internal void AggiornaTabellaAP()
        {
            // Resolves the "not chosen" value left by LeggiDatiArticoloDaFile. With subdivisions
            // it becomes 1, the first one after the main entry; without them it becomes 0.
            if (_suddSelezionataAP == -1)
            {
                if (ArticoloEP.IsSuddivisioni())
                {
                    _suddSelezionataAP = 1;
                }
                else
                {
                    _suddSelezionataAP = 0;
                }
            }
            // The table and its applied price are both refreshed for the same subdivision and the
            // column from the radio buttons.
            _gstTabellaAnalisiPrezzi.AggiornaTabella(_suddSelezionataAP, GetNumeroColonnaPrezziAP());
            _gstTabellaAnalisiPrezzi.DisplayPrezzoApplicato(_suddSelezionataAP, GetNumeroColonnaPrezziAP());

        }
        internal void AggiornaPrezzoApplicatoTabellaAP()
        {
            _gstTabellaAnalisiPrezzi.AggiornaPrezzoApplicatoTabellaAP(_suddSelezionataAP, GetNumeroColonnaPrezziAP());
        }


        /// <summary>
        /// Both directions touch entries 1 to NUMEROPREZZI only. The list passed in must therefore
        /// have at least NUMEROPREZZI + 1 entries.
        /// </summary>
        internal void SetDatiPrezzi(List<PrezzoArticolo> vectPrz)
        {
            for (int i = 1; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
            {
                _vectRigheInputPrezzi[i].SetDatiPrezzi(vectPrz[i]);
            }
        }

        internal void GetDatiPrezzi(List<PrezzoArticolo> vectPrz)
        {
            for (int i = 1; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
            {
                _vectRigheInputPrezzi[i].GetDatiPrezzi(vectPrz[i]);
            }
        }


        // si suppone che la riga della tabella sia stata modificata 
        internal void ElaboraRigoTabellaAP(int nRigo)
        {
            // The row is recomputed against the current analysis subdivision and price column.
            _gstTabellaAnalisiPrezzi.ElaboraRigoTabellaAP(nRigo, _suddSelezionataAP, GetNumeroColonnaPrezziAP());
        }

        internal void ApplicaPrezzoAP()
        {
            _gstTabellaAnalisiPrezzi.ApplicaPrezzoAP(_suddSelezionataAP);
        }

        /// <summary>
        /// Changing the analysis subdivision refreshes the table at once. If -1 is passed,
        /// AggiornaTabellaAP replaces it with the default.
        /// </summary>
        internal void SetNumeroSuddivisioneAPSelezionata(int _nSudd)
        {
            _suddSelezionataAP = _nSudd;
            AggiornaTabellaAP();
        }

        internal void SetNumeroSuddivisioneSelezionata(int nSudd)
        {
            // First saves the form into the current subdivision, with 0 mapped to -1 so the main
            // one is saved. It then loads the new one with 0, so nothing is saved twice. Example:
            // from 2 to 3, the form goes into index 2 and index 3 is shown.
            AggiornaDatiSuddivisioneArticolo(NumeroSuddivisioneSelezionata == 0 ? -1 : NumeroSuddivisioneSelezionata, -1);
            NumeroSuddivisioneSelezionata = nSudd;
            AggiornaDatiSuddivisioneArticolo(0, NumeroSuddivisioneSelezionata);


        }


        internal void AggiornaValoriPrezziUnitari(object sender)
        {
            // Passes on the control that raised the event, so the price-row vector can recompute
            // that control's row.
            _vectRigheInputPrezzi.AggiornaValoriPrezziUnitari(sender);
        }

        internal void AggiornaDescrizioneArticoloPerAnalisiPrezzi()
        {
            // The analysis page is filled only when the article has subdivisions. It shows the
            // plain-text description of index 0 and binds its grid to the same list as the main
            // page.
            if (ArticoloEP.DatiSuddivisione.Count != 0)
            {
                this.PtrDlgWinElencoPrezzi.txtBlockDescrArtAp.Text = ArticoloEP.DatiSuddivisione[0].DescrizioneQRY;
                this.PtrDlgWinElencoPrezzi.grdCtrlElencoSuddAp.ItemsSource = ArticoloEP.DatiSuddivisione;
                this.PtrDlgWinElencoPrezzi.grdCtrlElencoSuddAp.RefreshData();
                AggiornaTabellaAP();

            }


        }

        internal void ApriElencoPrezziImporta(int progr)
        {
            // -1 means no page. Any other value is the Progressivo given to the page in the
            // constructor.
            if (progr != -1)
            {
                DatiCreazioneNuovoLavoro pDatiNuovoLavoro = new DatiCreazioneNuovoLavoro();
                pDatiNuovoLavoro.PathLavoro = _vPtrDlgPageImportaArticoloEP[progr].PathLavoroImporta;
                pDatiNuovoLavoro.NomeLavoro = _vPtrDlgPageImportaArticoloEP[progr].NomeLavoroImporta;
                _vPtrDlgPageImportaArticoloEP[progr].ApriLavoro(pDatiNuovoLavoro);
            }
        }

        internal bool DragAndDropArticoloAP(string clCorta, DatiPassaggioDragDrop dtPass, Lavoro ptrLavSource)
        {
            bool ret = false;
            bool chiediClasse = false;
            string clsNew = "";
            // Works are compared by name. A class clash is checked only when the article comes
            // from a different work.
            if (string.Compare(_ptrLavoro.NomeLavoro, ptrLavSource.NomeLavoro) != 0)  // deve essere un articolo di un altro libro
            {
                if (_ptrLavoro.PtrMagazzino.IsEsisteClasse(clCorta, dtPass.VociElementari))
                {
                    chiediClasse = true;

                    DlgWinArticoloEpPresente dlgWin = new DlgWinArticoloEpPresente(dtPass.VociElementari);
                    dlgWin.ClassePresente = clCorta;
                    dlgWin.PtrLavoro = _ptrLavoro;
                    dlgWin.ShowDialog();
                    // With OK or OverWrite, the dialog's new class is used. Any other close leaves
                    // chiediClasse true, and nothing is dropped.
                    if (dlgWin.OK || dlgWin.OverWrite)
                    {
                        clsNew = dlgWin.NewClasseCorta;
                        chiediClasse = false;
                    }
                    dlgWin = null;
                }
            }
            if (!chiediClasse)
            {
                // clsNew stays empty when there was no clash or the source is the same work.
                _gstTabellaAnalisiPrezzi.DragAndDropArticoloAP(clCorta, clsNew, _suddSelezionataAP, GetNumeroColonnaPrezziAP(), dtPass, ptrLavSource);
            }

            // ret is never changed in this method, so the result is false on every path.
            return ret;
        }

        internal bool DragAndDropArticolo(string clCorta, int nSudd, bool artIntero, Lavoro ptrLavSource)
        {
            bool ret = false;

            // verifica se è un articolo da un altro libro o è lo stesso libro
            if (_ptrLavoro.PtrMagazzino.IsEsisteClasse(clCorta, FlagVociElementari))
            {
                DlgWinArticoloEpPresente dlgWin = new DlgWinArticoloEpPresente(FlagVociElementari);
                dlgWin.ClassePresente = clCorta;
                dlgWin.PtrLavoro = _ptrLavoro;
                dlgWin.ShowDialog();
                if (dlgWin.OK || dlgWin.OverWrite)
                {
                    // esegui comunque la copia/spotamento tra archivi
                    _ptrLavoro.PtrMagazzino.CopiaArticolo(clCorta, nSudd, dlgWin.NewClasseCorta, ptrLavSource.PtrMagazzino, FlagVociElementari);
                    ret = true;
                }

                dlgWin = null;

            }
            else
            {
                // esegui comunque la copia/spotamento tra archivi
                _ptrLavoro.PtrMagazzino.CopiaArticolo(clCorta, nSudd, "", ptrLavSource.PtrMagazzino, FlagVociElementari);
                ret = true;
            }
            if (ret)
            {
                // After a copy, the article is loaded into the form under clCorta through
                // FileToForm, which also checks the class format.
                PtrDlgWinElencoPrezzi.txtEDClasse.Text = clCorta.Trim();
                FileToForm(true);
            }
            return ret;
        }


        internal void AggiornaUnitaMisuraPrezzoArticoloPrincipale()
        {
            if (ArticoloEP.DatiSuddivisione.Count != 0)
            {
                // Saves the subdivision on screen (main through -1) and loads index 0. The main
                // unit, report number and prices are then shown on top of it.
                if (NumeroSuddivisioneSelezionata == 0)
                {
                    AggiornaDatiSuddivisioneArticolo(-1, 0);
                }
                else
                {
                    AggiornaDatiSuddivisioneArticolo(NumeroSuddivisioneSelezionata, 0);
                }
                NumeroSuddivisioneSelezionata = 0;

                _ucElencoPrezzi.cmbBoxUM.Text = ArticoloEP.UnitaMisuraPrincipale;
                AggiornaSigleValuta(ArticoloEP.PrezzoArticoloPrincipale);
                SetNumeroVerbaleNuovoPrezzo(ArticoloEP.NumeroVerbaleNuovoPrezzoPrincipale);
                SetDatiPrezzi(ArticoloEP.PrezzoArticoloPrincipale);
            }
        }

        /// <summary>
        /// The current subdivision is saved first. After the add, the selection moves to the next
        /// index and that subdivision is loaded without saving again. Example: with the main one
        /// selected (0), the form ends on subdivision 1.
        /// </summary>
        internal void AddSuddivisione()
        {
            // salva dati input suddivisione corrente 
            if (NumeroSuddivisioneSelezionata == 0)
            {
                AggiornaDatiSuddivisioneArticolo(-1, 0);
            }
            else
            {
                AggiornaDatiSuddivisioneArticolo(NumeroSuddivisioneSelezionata, 0);
            }

            ArticoloEP.AddSuddivisione(NumeroSuddivisioneSelezionata);
            AggiornaGrdCtrlSuddivisioni();

            NumeroSuddivisioneSelezionata++;
            AggiornaDatiSuddivisioneArticolo(0, NumeroSuddivisioneSelezionata);
        }

        internal void EliminaSuddivisione()
        {
            // The main subdivision (0) is never deleted. Any other is removed only when the work
            // has no registration that uses it.
            if (NumeroSuddivisioneSelezionata != 0)
            {
                if (_ptrLavoro.IsPossibileDeleteSuddivisione(PtrDlgWinElencoPrezzi.txtEDClasse.Text.Trim(), NumeroSuddivisioneSelezionata))
                {
                    ArticoloEP.EliminaSuddivisione(NumeroSuddivisioneSelezionata);
                    // The subdivision is removed from both the article and the analysis tables.
                    // This keeps their indices in step.
                    _gstTabellaAnalisiPrezzi.EliminaTabellaAp(NumeroSuddivisioneSelezionata);
                    NumeroSuddivisioneSelezionata = 0;
                    // The selection is reset to 0 first. (0, 0) then loads the main subdivision
                    // without saving the one just deleted.
                    AggiornaDatiSuddivisioneArticolo(0, 0);
                    AggiornaUnitaMisuraPrezzoArticoloPrincipale();
                    _ucElencoPrezzi.grdCtrlSuddivisioni.RefreshData();
                }
                else
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show("NON è possibile elminare la suddivisione selezionata in quanto esiste una registrazione associata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
    }
}
