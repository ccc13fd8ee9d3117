/*
 * Builds and removes the child controls shown in a UCtrlMainRegistrazioni host for the job
 * selected in MainWindow. These are two DlgPageSceltaArticolo query pages (the second built with a
 * true flag), ten DlgPageImportaArticoloEP import pages, one UCtrlElencoPrezzi and one
 * DlgWinRedazioneLibro, each set as the Child of a named frame. The constructor creates them in a
 * fixed order because later controls receive earlier ones as arguments. Afterwards the class
 * forwards host requests to those controls and tracks which query page was last resized.
 * DisposeDati detaches every frame, disposes each control and nulls the fields.
 */
using System.Collections.Generic;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.ElencoPrezzi;
using ComWin2016.Dialoghi.Libri;
using ComWin2016.Dialoghi.Registrazioni;


namespace ComWin2016.GestoreDialoghi.Registrazioni
{
    class GestioneDialogoInputEpAndMisure
    {
        private UCtrlMainRegistrazioni _ucMainRegistrazioni;
        private DlgPageSceltaArticolo _dlgPgQueryArticoloEP;
        private DlgPageSceltaArticolo _dlgPgQueryArticoloAP;
        private UCtrlElencoPrezzi _ucElencoPrezzi;
        private DlgWinRedazioneLibro _ucRegistrazioniLibro;
        /// <summary>
        /// Holds the ten import pages by position, where index k is the child of frameImpoEp(k+1).
        /// The same list instance is handed to both UCtrlElencoPrezzi and DlgWinRedazioneLibro.
        /// </summary>
        private List<DlgPageImportaArticoloEP> _vPtrDlgPageImportaArticoloEP;
        private Lavoro _ptrLavoro;
        /// <summary>
        /// Records which query page was last resized: -1 before any, 0 for the EP page, 1 for the
        /// AP page. Resizing uses it so the price-list control is refreshed only on a change of
        /// page.
        /// </summary>
        private int tabRicercaArticoliSelezionata;


        internal List<DlgPageImportaArticoloEP> VectPtrDlgPageImportaArticoloEP
        {
            get { return _vPtrDlgPageImportaArticoloEP; }
        }
        internal UCtrlElencoPrezzi PTRUCtrlElencoPrezzi
        {
            get { return _ucElencoPrezzi; }
        }
        internal DlgWinRedazioneLibro PTRUcRegistrazioniLibro
        {
            get { return _ucRegistrazioniLibro; }
        }


        /// <summary>
        /// Init must come first because it nulls _ucMainRegistrazioni. The job must be read before
        /// Alloca and LoadControlli, which pass _ptrLavoro to every control. The job is looked up
        /// by IDLavoroSelezionato only here, so this instance keeps that job.
        /// </summary>
        internal GestioneDialogoInputEpAndMisure(UCtrlMainRegistrazioni ptr)
        {
            Init();

            this._ucMainRegistrazioni = ptr;
            _ptrLavoro = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato];

            Alloca();
            LoadControlli();
        }


        private void Init()
        {
            _ucMainRegistrazioni = null;
            _dlgPgQueryArticoloEP = null;
            _dlgPgQueryArticoloAP = null;
            _ucElencoPrezzi = null;
            _ucMainRegistrazioni = null;
            _ptrLavoro = null;
            _vPtrDlgPageImportaArticoloEP = null;
            tabRicercaArticoliSelezionata = -1;
        }
        /// <summary>
        /// Fills the list with ten null slots so LoadImportaEP can assign by index. Setting a List
        /// element at an index not yet present throws ArgumentOutOfRangeException.
        /// </summary>
        private void Alloca()
        {
            _vPtrDlgPageImportaArticoloEP = new List<DlgPageImportaArticoloEP>();
            for (int n = 1; n <= 10; n++)
            {
                _vPtrDlgPageImportaArticoloEP.Add(null);
            }
        }
        /// <summary>
        /// Both query pages are built before LoadInputEP passes them to UCtrlElencoPrezzi; in the
        /// reverse order it would receive null. All ten import pages also exist before the two
        /// controls that receive their list are built.
        /// </summary>
        private void LoadControlli()
        {
            LoadQueryEP();
            LoadQueryAP();
            LoadImportaEP();
            LoadInputEP();
            LoadInputRegistrazioni();
        }
        private void LoadQueryEP()
        {
            _dlgPgQueryArticoloEP = new DlgPageSceltaArticolo(_ptrLavoro, false);
            _ucMainRegistrazioni.frameQueryEP.Child = _dlgPgQueryArticoloEP;
        }
        private void LoadQueryAP()
        {
            // The true flag is the only difference from the EP query page built in LoadQueryEP.
            _dlgPgQueryArticoloAP = new DlgPageSceltaArticolo(_ptrLavoro, true);
            _ucMainRegistrazioni.frameQueryAP.Child = _dlgPgQueryArticoloAP;
        }
        private void LoadInputEP()
        {
            _ucElencoPrezzi = new UCtrlElencoPrezzi(_ptrLavoro,
                                                        _dlgPgQueryArticoloEP,
                                                        _dlgPgQueryArticoloAP,
                                                        VectPtrDlgPageImportaArticoloEP);
            _ucMainRegistrazioni.frameEP.Child = _ucElencoPrezzi;
        }
        private void LoadInputRegistrazioni()
        {
            _ucRegistrazioniLibro = new DlgWinRedazioneLibro(_ptrLavoro, VectPtrDlgPageImportaArticoloEP, this);
            _ucMainRegistrazioni.frameReg.Child = _ucRegistrazioniLibro;
        }
        /// <summary>
        /// Each assignment stores the new page in its slot and also sets it as the frame child, so
        /// slot k and frameImpoEp(k+1) stay paired.
        /// </summary>
        private void LoadImportaEP()
        {
            _ucMainRegistrazioni.frameImpoEp1.Child = (_vPtrDlgPageImportaArticoloEP[0] = new DlgPageImportaArticoloEP());
            _ucMainRegistrazioni.frameImpoEp2.Child = (_vPtrDlgPageImportaArticoloEP[1] = new DlgPageImportaArticoloEP());
            _ucMainRegistrazioni.frameImpoEp3.Child = (_vPtrDlgPageImportaArticoloEP[2] = new DlgPageImportaArticoloEP());
            _ucMainRegistrazioni.frameImpoEp4.Child = (_vPtrDlgPageImportaArticoloEP[3] = new DlgPageImportaArticoloEP());
            _ucMainRegistrazioni.frameImpoEp5.Child = (_vPtrDlgPageImportaArticoloEP[4] = new DlgPageImportaArticoloEP());
            _ucMainRegistrazioni.frameImpoEp6.Child = (_vPtrDlgPageImportaArticoloEP[5] = new DlgPageImportaArticoloEP());
            _ucMainRegistrazioni.frameImpoEp7.Child = (_vPtrDlgPageImportaArticoloEP[6] = new DlgPageImportaArticoloEP());
            _ucMainRegistrazioni.frameImpoEp8.Child = (_vPtrDlgPageImportaArticoloEP[7] = new DlgPageImportaArticoloEP());
            _ucMainRegistrazioni.frameImpoEp9.Child = (_vPtrDlgPageImportaArticoloEP[8] = new DlgPageImportaArticoloEP());
            _ucMainRegistrazioni.frameImpoEp10.Child = (_vPtrDlgPageImportaArticoloEP[9] = new DlgPageImportaArticoloEP());
        }




        /// <summary>
        /// Frames are emptied before their controls are disposed, and Init runs last, leaving null
        /// fields and page state -1. The import loop calls DisposeDati on each slot without a null
        /// check, relying on the constructor having filled all ten.
        /// </summary>
        internal void DisposeDati()
        {
            _ucMainRegistrazioni.frameQueryEP.Child = null;
            _ucMainRegistrazioni.frameQueryAP.Child = null;
            _ucMainRegistrazioni.frameEP.Child = null;
            _ucMainRegistrazioni.frameReg.Child = null;

            _dlgPgQueryArticoloAP.DisposeDati();
            _dlgPgQueryArticoloEP.DisposeDati();
            _ucElencoPrezzi.DisposeDati();
            _ucRegistrazioniLibro.DisposeDati();

            foreach (DlgPageImportaArticoloEP item in _vPtrDlgPageImportaArticoloEP)
            {
                item.DisposeDati();
            }
            _vPtrDlgPageImportaArticoloEP.Clear();
            _ucMainRegistrazioni.frameImpoEp1.Child = null;
            _ucMainRegistrazioni.frameImpoEp2.Child = null;
            _ucMainRegistrazioni.frameImpoEp3.Child = null;
            _ucMainRegistrazioni.frameImpoEp4.Child = null;
            _ucMainRegistrazioni.frameImpoEp5.Child = null;
            _ucMainRegistrazioni.frameImpoEp6.Child = null;
            _ucMainRegistrazioni.frameImpoEp7.Child = null;
            _ucMainRegistrazioni.frameImpoEp8.Child = null;
            _ucMainRegistrazioni.frameImpoEp9.Child = null;
            _ucMainRegistrazioni.frameImpoEp10.Child = null;

            Init();
        }

        /// <summary>
        /// Resizes the EP page to hCtrl, and only when coming from another page (state -1 or 1)
        /// records 0 and refreshes the price-list title and first article. Example: from -1 an EP
        /// call sets 0 and refreshes; a second EP call only resizes.
        /// </summary>
        internal void AggiustaDimensioniUCtrlQueryEP(double hCtrl)
        {
            _dlgPgQueryArticoloEP.AggiustaDimensioniUCtrl(_ucMainRegistrazioni.frameQueryEP, hCtrl);
            if (tabRicercaArticoliSelezionata != 0)
            {
                tabRicercaArticoliSelezionata = 0;
                _ucElencoPrezzi.TitoloDialogo(false);
                _ucElencoPrezzi.DisplayPrimoArticolo();
            }
        }
        internal void AggiustaDimensioniUCtrlQueryAP(double hCtrl)
        {
            _dlgPgQueryArticoloAP.AggiustaDimensioniUCtrl(_ucMainRegistrazioni.frameQueryAP, hCtrl);
            // The state only ever holds -1, 0 or 1, so from -1 or 0 it becomes 1 and the price
            // list shows the AP title and first article. From 1 only the resize happens.
            if (tabRicercaArticoliSelezionata <= 0)
            {
                tabRicercaArticoliSelezionata = 1;
                _ucElencoPrezzi.TitoloDialogo(true);
                _ucElencoPrezzi.DisplayPrimoArticolo();
            }
        }

        internal void AttivaControlliMisure()
        {
            ArrivaImportazioneEP(false);
        }
        internal void AttivaControlliEP()
        {
            ArrivaImportazioneEP(true);
        }
        /// <summary>
        /// Passes the flag to every import page, skipping null slots. AttivaControlliMisure sends
        /// false and AttivaControlliEP sends true.
        /// </summary>
        private void ArrivaImportazioneEP(bool ep)
        {
            foreach (DlgPageImportaArticoloEP importa in _vPtrDlgPageImportaArticoloEP)
            {
                if (importa != null)
                    importa.AttivaImportazioneEP(ep);
            }
        }

        internal void AggiornaElencoArticoliEP(string clsCorta, bool flagAP)
        {
            _ucElencoPrezzi.AggiornaElencoArticoloDaScegliere(clsCorta, flagAP);
        }

        internal void ModificaArticoloEP(string clsCorta)
        {
            // The host's tab group is moved to index 0 before the edit is delegated to the
            // price-list control.
            _ucMainRegistrazioni.docGrpTipoDati.SelectedTabIndex = 0;
            _ucElencoPrezzi.ModificaArticoloEP(clsCorta);
        }

        internal void AggiornaDialogoCambioDtg()
        {
            _ucRegistrazioniLibro.AggiornaDialogoCambioDtg();
        }

        internal void AggiornaElencoArticoliEPRegistrazioni()
        {
            _ucRegistrazioniLibro.AggiornaElencoArticoliEPRegistrazioni();
        }
    }
}
