/*
 * Drives the dialog that copies COMPUTO registrations into a libro, either from the current job or
 * from another job picked in a combo box. A search for the start registration and then one for the
 * end both write into one shared DatiOpzioniStampa. The end search is seeded with the start codes,
 * so the start search is expected to run first. The copy methods set the ripartizione levels from
 * the current job and hand the shared options to LibroGenerico inside a progress dialog. The other
 * job is opened as a temporary Lavoro and released with DisposeDati after each use.
 */
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Dialoghi.Elaborazioni;
using ComWin2016.Dialoghi.Stampe;
using DevExpress.Xpf.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using ElreDex.Date;
using ElreDex.ProgressDialog;


namespace ComWin2016.GestoreDialoghi.Elaborazioni
{
    class GestioneDialogoCopyRegistrazioniComputo
    {
        private ComWin2016.Calcoli.Gestione.Lavoro _ptrLavoro;
        private DlgWinCopyRegistrazioniComputo _ptrDlgWinCopyRegistrazioniComputo;
        /// <summary>
        /// Holds the start codes (Iniziale fields) and the end codes (Finale fields) gathered
        /// across searches, and is passed as it is to the copy calls. It is never recreated, so
        /// values from an earlier search stay until a later one overwrites them.
        /// </summary>
        private DatiOpzioniStampa _codiceCopia;

        /// <summary>
        /// Init must run before Alloca, because Init sets _codiceCopia to null and would discard
        /// the object Alloca just created. The two pointers are assigned last and replace the nulls
        /// Init left.
        /// </summary>
        public GestioneDialogoCopyRegistrazioniComputo(DlgWinCopyRegistrazioniComputo ptrW,
            ComWin2016.Calcoli.Gestione.Lavoro ptr)
        {
            Init();
            Alloca();
            _ptrLavoro = ptr;
            _ptrDlgWinCopyRegistrazioniComputo = ptrW;
        }

        private void Init()
        {
            _ptrDlgWinCopyRegistrazioniComputo = null;
            _codiceCopia = null;

        }
        private void Alloca()
        {
            _codiceCopia = new DatiOpzioniStampa();
        }

        /// <summary>
        /// A null or empty ripartizione code leaves the earlier value in place: a result with codes
        /// "01", "", "" replaces only level 1. The class is assigned in every case, even when it is
        /// empty.
        /// </summary>
        private void SettaCodiciInizialiCopiaComputoToLM(string cRipa1, string cRipa2, string cRipa3, string cls)
        {
            if (!String.IsNullOrEmpty(cRipa1)) _codiceCopia.CodiceInizialeRipartizione1 = cRipa1;
            if (!String.IsNullOrEmpty(cRipa2)) _codiceCopia.CodiceInizialeRipartizione2 = cRipa2;
            if (!String.IsNullOrEmpty(cRipa3)) _codiceCopia.CodiceInizialeRipartizione3 = cRipa3;

            _codiceCopia.ClasseArticoloIniziale.Assign(cls);

        }

        /// <summary>
        /// Follows the same rule as the start setter but writes the Finale fields. Callers pass it
        /// the Iniziale fields of the search result.
        /// </summary>
        private void SettaCodiciFinaliCopiaComputoToLM(string cRipa1, string cRipa2, string cRipa3, string cls)
        {
            if (!String.IsNullOrEmpty(cRipa1)) _codiceCopia.CodiceFinaleRipartizione1 = cRipa1;
            if (!String.IsNullOrEmpty(cRipa2)) _codiceCopia.CodiceFinaleRipartizione2 = cRipa2;
            if (!String.IsNullOrEmpty(cRipa3)) _codiceCopia.CodiceFinaleRipartizione3 = cRipa3;

            _codiceCopia.ClasseArticoloFinale.Assign(cls);

        }
        


        /// <summary>
        /// Opens the registration search on the current job's computo with no starting codes. A
        /// non-null PtrDatiOpzioniRitorno means a registration was picked, and its codes become the
        /// copy start.
        /// </summary>
        public void CercaRegistrazioneInizialeCopiaCmpToLM()
        {
            DatiOpzioniStampa _ptrDatiOpzioniRicerca = new DatiOpzioniStampa();
            _ptrDatiOpzioniRicerca.TipoLibroStampa = ComWin2016.Calcoli.Gestione.TipoLibro.COMPUTO;
            _ptrDatiOpzioniRicerca.SuddivisioniNumeriche = _ptrLavoro.SuddivisioniNumeriche;

            DlgWinRicercaRegistrazioniLibro winRicRegLib = new DlgWinRicercaRegistrazioniLibro(_ptrLavoro);
            winRicRegLib.PtrDatiOpzioniRicerca = _ptrDatiOpzioniRicerca;
            winRicRegLib.ShowDialog();

            // se ho fatto la ricerca allra ripopolo esattamente come ho fatto per i filtri
            if (winRicRegLib.PtrDatiOpzioniRitorno != null)
            {
                SettaCodiciInizialiCopiaComputoToLM(winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione1,
                    winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione2, winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione3,
                    winRicRegLib.PtrDatiOpzioniRitorno.ClasseArticoloIniziale.ClasseCortaConSuddivisione);
                // The label is the class followed by the three codes joined by " - ". With class C
                // and codes 01, 02 and empty, it reads "C - 01 - 02 - ".
                string sFrase = winRicRegLib.PtrDatiOpzioniRitorno.ClasseArticoloIniziale.ClasseCortaConSuddivisione + " - "
                    + winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione1 + " - "
                    + winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione2 + " - "
                    + winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione3;
                _ptrDlgWinCopyRegistrazioniComputo.txtBlockRegInizComputoToLM.Text = sFrase;
            }
            winRicRegLib = null;
        }

        /// <summary>
        /// Seeds the search with the start codes and class already held in _codiceCopia. The class
        /// is rebuilt from ClasseCorta and PrimaSuddivisione with 0 as the third argument, instead
        /// of being copied whole.
        /// </summary>
        public void CercaRegistrazioneFinaleCopiaCmpToLM()
        {
            DatiOpzioniStampa _ptrDatiOpzioniRicerca = new DatiOpzioniStampa();
            _ptrDatiOpzioniRicerca.TipoLibroStampa = ComWin2016.Calcoli.Gestione.TipoLibro.COMPUTO;
            _ptrDatiOpzioniRicerca.SuddivisioniNumeriche = _ptrLavoro.SuddivisioniNumeriche;
            _ptrDatiOpzioniRicerca.CodiceInizialeRipartizione1 = _codiceCopia.CodiceInizialeRipartizione1;
            _ptrDatiOpzioniRicerca.CodiceInizialeRipartizione2 = _codiceCopia.CodiceInizialeRipartizione2;
            _ptrDatiOpzioniRicerca.CodiceInizialeRipartizione3 = _codiceCopia.CodiceInizialeRipartizione3;
            _ptrDatiOpzioniRicerca.ClasseArticoloIniziale.Assign(
                _codiceCopia.ClasseArticoloIniziale.ClasseCorta,
                _codiceCopia.ClasseArticoloIniziale.PrimaSuddivisione,
                0);

            DlgWinRicercaRegistrazioniLibro winRicRegLib = new DlgWinRicercaRegistrazioniLibro(_ptrLavoro);
            winRicRegLib.PtrDatiOpzioniRicerca = _ptrDatiOpzioniRicerca;
            winRicRegLib.ShowDialog();

            // se ho fatto la ricerca allra ripopolo esattamente come ho fatto per i filtri
            if (winRicRegLib.PtrDatiOpzioniRitorno != null)
            {
                // The end codes come from the result's Iniziale fields, the same fields the start
                // search reads.
                SettaCodiciFinaliCopiaComputoToLM(winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione1,
                    winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione2, winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione3,
                    winRicRegLib.PtrDatiOpzioniRitorno.ClasseArticoloIniziale.ClasseCortaConSuddivisione);
                string sFrase = winRicRegLib.PtrDatiOpzioniRitorno.ClasseArticoloIniziale.ClasseCortaConSuddivisione + " - "
                    + winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione1 + " - "
                    + winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione2 + " - "
                    + winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione3;
                _ptrDlgWinCopyRegistrazioniComputo.txtBlockRegFineComputoToLM.Text = sFrase;
            }
            winRicRegLib = null;
        }

        /// <summary>
        /// Date, book number and the copy-all flag are read from the dialog before the progress
        /// dialog starts. The work lambda therefore uses only captured locals and the shared
        /// options.
        /// </summary>
        public void CopiaRegistrazioniDaComputoALibro()
        {
            ComWin2016.Calcoli.Libri.LibroGenerico lbr;
            int ret = 0;
            TsCsDate dt = new TsCsDate();
            dt.Set(_ptrDlgWinCopyRegistrazioniComputo.dtEdDataMisure.DateTime);
            int nLibro = (int)_ptrDlgWinCopyRegistrazioniComputo.spnEdNumeroLibro.Value;
            // IsChecked is a bool?, and .Value needs the check box to hold true or false, not
            // null.
            bool copiaTutto = _ptrDlgWinCopyRegistrazioniComputo.chkBoxCopyAllComputoToLM.IsChecked.Value;
            // Turns on one ripartizione flag per configured level: with NumeroLivelliRipartizioni
            // at 2, levels 1 and 2 are set. Flags are only ever set to true here and never
            // cleared.
            if (_ptrLavoro.UtilizzoRipartizioni)
            {
                _codiceCopia.RipartizioneAttiva1 = true;
                if (_ptrLavoro.NumeroLivelliRipartizioni >= 2)
                    _codiceCopia.RipartizioneAttiva2 = true;
                if (_ptrLavoro.NumeroLivelliRipartizioni == 3)
                    _codiceCopia.RipartizioneAttiva3 = true;
            }
            _codiceCopia.TipoLibroStampa = ComWin2016.Calcoli.Gestione.TipoLibro.COMPUTO;
            // ret is written inside the lambda and read after Execute returns. A result of 1 is
            // the only value that produces a message.
            ProgressDialog.Execute(null, "Attendere: Copia delle registrazioni in corso", bw =>
            {
                lbr = new ComWin2016.Calcoli.Libri.LibroGenerico(_ptrLavoro);
                ret = lbr.CopiaRegistrazioniDaComputoALibro(_codiceCopia, copiaTutto, nLibro, dt, _ptrLavoro);

            }, ProgressDialogSettings.WithSubLabel);
            if (ret == 1)
                DXMessageBox.Show("Alcune registrazioni NON sono state copiare in quanto già esistenti nel L.M. ma congelate !", "Avviso", 
                    MessageBoxButton.OK, MessageBoxImage.Warning);

        }




        //-------------------------------------------------------------------------------------------------
        public void CercaRegistrazioneInizialeCopiaCmpToLMAL()
        {
            // With nothing selected (SelectedIndex -1) only a warning is shown. Otherwise the job
            // name comes from the selected item's text and the folder from the path box.
            if (_ptrDlgWinCopyRegistrazioniComputo.cmbBoxEditElencoLavori.SelectedIndex != -1)
            {
                DatiCreazioneNuovoLavoro datiNewLav = new DatiCreazioneNuovoLavoro();
                datiNewLav.PathLavoro = _ptrDlgWinCopyRegistrazioniComputo.textEditPathLavoro.Text;
                datiNewLav.NomeLavoro = _ptrDlgWinCopyRegistrazioniComputo.cmbBoxEditElencoLavori.Items[_ptrDlgWinCopyRegistrazioniComputo.cmbBoxEditElencoLavori.SelectedIndex].ToString();
                // The other job is opened as a separate Lavoro just for this search. It is
                // released with DisposeDati once the search dialog closes, whether or not a
                // registration was picked.
                ComWin2016.Calcoli.Gestione.Lavoro lav = new ComWin2016.Calcoli.Gestione.Lavoro();
                lav.DatiPathLavoro = datiNewLav;
                lav.AllocaLavoro(true);
                DatiOpzioniStampa _ptrDatiOpzioniRicerca = new DatiOpzioniStampa();
                _ptrDatiOpzioniRicerca.TipoLibroStampa = ComWin2016.Calcoli.Gestione.TipoLibro.COMPUTO;
                _ptrDatiOpzioniRicerca.SuddivisioniNumeriche = lav.SuddivisioniNumeriche;

                // The search runs against the other job, but the result goes into the same
                // _codiceCopia used for current-job copies. A pick made on either side therefore
                // overwrites the other.
                DlgWinRicercaRegistrazioniLibro winRicRegLib = new DlgWinRicercaRegistrazioniLibro(lav);
                winRicRegLib.PtrDatiOpzioniRicerca = _ptrDatiOpzioniRicerca;
                winRicRegLib.ShowDialog();

                // se ho fatto la ricerca allra ripopolo esattamente come ho fatto per i filtri
                if (winRicRegLib.PtrDatiOpzioniRitorno != null)
                {
                    SettaCodiciInizialiCopiaComputoToLM(winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione1,
                        winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione2, winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione3,
                        winRicRegLib.PtrDatiOpzioniRitorno.ClasseArticoloIniziale.ClasseCortaConSuddivisione);
                    string sFrase = winRicRegLib.PtrDatiOpzioniRitorno.ClasseArticoloIniziale.ClasseCortaConSuddivisione + " - "
                        + winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione1 + " - "
                        + winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione2 + " - "
                        + winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione3;
                    _ptrDlgWinCopyRegistrazioniComputo.txtBlockRegInizComputoToLMAL.Text = sFrase;
                }
                lav.DisposeDati();
                lav = null;
                winRicRegLib = null;
                datiNewLav = null;
                _ptrDatiOpzioniRicerca = null;
            }
            else
            {
                DXMessageBox.Show("Dovete selezionare il lavoro da cui copiare le registrazioni !", "Avviso", MessageBoxButton.OK,
                       MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Works like the current-job end search and is seeded with whichever start codes the last
        /// start search left in _codiceCopia.
        /// </summary>
        public void CercaRegistrazioneFinaleCopiaCmpToLMAL()
        {
            if (_ptrDlgWinCopyRegistrazioniComputo.cmbBoxEditElencoLavori.SelectedIndex != -1)
            {
                DatiCreazioneNuovoLavoro datiNewLav = new DatiCreazioneNuovoLavoro();
                datiNewLav.PathLavoro = _ptrDlgWinCopyRegistrazioniComputo.textEditPathLavoro.Text;
                datiNewLav.NomeLavoro = _ptrDlgWinCopyRegistrazioniComputo.cmbBoxEditElencoLavori.Items[_ptrDlgWinCopyRegistrazioniComputo.cmbBoxEditElencoLavori.SelectedIndex].ToString();
                ComWin2016.Calcoli.Gestione.Lavoro lav = new ComWin2016.Calcoli.Gestione.Lavoro();
                lav.DatiPathLavoro = datiNewLav;
                lav.AllocaLavoro(true);
                DatiOpzioniStampa _ptrDatiOpzioniRicerca = new DatiOpzioniStampa();
                _ptrDatiOpzioniRicerca.TipoLibroStampa = ComWin2016.Calcoli.Gestione.TipoLibro.COMPUTO;
                _ptrDatiOpzioniRicerca.SuddivisioniNumeriche = lav.SuddivisioniNumeriche;
                _ptrDatiOpzioniRicerca.CodiceInizialeRipartizione1 = _codiceCopia.CodiceInizialeRipartizione1;
                _ptrDatiOpzioniRicerca.CodiceInizialeRipartizione2 = _codiceCopia.CodiceInizialeRipartizione2;
                _ptrDatiOpzioniRicerca.CodiceInizialeRipartizione3 = _codiceCopia.CodiceInizialeRipartizione3;
                _ptrDatiOpzioniRicerca.ClasseArticoloIniziale.Assign(
                    _codiceCopia.ClasseArticoloIniziale.ClasseCorta,
                    _codiceCopia.ClasseArticoloIniziale.PrimaSuddivisione,
                    0);
                DlgWinRicercaRegistrazioniLibro winRicRegLib = new DlgWinRicercaRegistrazioniLibro(lav);
                winRicRegLib.PtrDatiOpzioniRicerca = _ptrDatiOpzioniRicerca;
                winRicRegLib.ShowDialog();

                // se ho fatto la ricerca allra ripopolo esattamente come ho fatto per i filtri
                if (winRicRegLib.PtrDatiOpzioniRitorno != null)
                {
                    SettaCodiciFinaliCopiaComputoToLM(winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione1,
                        winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione2, winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione3,
                        winRicRegLib.PtrDatiOpzioniRitorno.ClasseArticoloIniziale.ClasseCortaConSuddivisione);
                    string sFrase = winRicRegLib.PtrDatiOpzioniRitorno.ClasseArticoloIniziale.ClasseCortaConSuddivisione + " - "
                        + winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione1 + " - "
                        + winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione2 + " - "
                        + winRicRegLib.PtrDatiOpzioniRitorno.CodiceInizialeRipartizione3;
                    _ptrDlgWinCopyRegistrazioniComputo.txtBlockRegFineComputoToLMAL.Text = sFrase;
                }
                lav.DisposeDati();
                lav = null;
                winRicRegLib = null;
                _ptrDatiOpzioniRicerca = null;
                datiNewLav = null;
            }
            else
            {
                DXMessageBox.Show("Dovete selezionare il lavoro da cui copiare le registrazioni !", "Avviso", MessageBoxButton.OK,
                       MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Returns true when both jobs agree on whether ripartizioni are used and, if both use
        /// them, on the number of levels. For example, two jobs that both skip ripartizioni give
        /// true even with different level counts. Unlike the search methods it calls
        /// CaricaDatiGeneraliLavoro. It does not check SelectedIndex, so a job must already be
        /// selected.
        /// </summary>
        public bool VerificaParametriLavoroUguali()
        {
            DatiCreazioneNuovoLavoro datiNewLav = new DatiCreazioneNuovoLavoro();
            datiNewLav.PathLavoro = _ptrDlgWinCopyRegistrazioniComputo.textEditPathLavoro.Text;
            datiNewLav.NomeLavoro = _ptrDlgWinCopyRegistrazioniComputo.cmbBoxEditElencoLavori.Items[_ptrDlgWinCopyRegistrazioniComputo.cmbBoxEditElencoLavori.SelectedIndex].ToString();
            ComWin2016.Calcoli.Gestione.Lavoro lav = new ComWin2016.Calcoli.Gestione.Lavoro();
            lav.DatiPathLavoro = datiNewLav;
            lav.AllocaLavoro(true);
            lav.CaricaDatiGeneraliLavoro();
            bool ret = lav.UtilizzoRipartizioni == _ptrLavoro.UtilizzoRipartizioni;
            if (ret == true && lav.UtilizzoRipartizioni == true)
            {
                ret = lav.NumeroLivelliRipartizioni == _ptrLavoro.NumeroLivelliRipartizioni;
            }
            lav.DisposeDati();
            lav = null;
            return ret;
        }

        /// <summary>
        /// Takes no date or book number and passes the other job's path data instead of an opened
        /// Lavoro. The ripartizione flags still follow the current job. This method does not check
        /// SelectedIndex.
        /// </summary>
        public void CopiaRegistrazioniDaComputoALibroAltroLavoro()
        {
            ComWin2016.Calcoli.Libri.LibroGenerico lbr;
            int ret = 0;
            bool copiaTutto = _ptrDlgWinCopyRegistrazioniComputo.chkBoxCopyAllComputoToLMAL.IsChecked.Value;
            if (_ptrLavoro.UtilizzoRipartizioni)
            {
                _codiceCopia.RipartizioneAttiva1 = true;
                if (_ptrLavoro.NumeroLivelliRipartizioni >= 2)
                    _codiceCopia.RipartizioneAttiva2 = true;
                if (_ptrLavoro.NumeroLivelliRipartizioni == 3)
                    _codiceCopia.RipartizioneAttiva3 = true;
            }
            _codiceCopia.TipoLibroStampa = ComWin2016.Calcoli.Gestione.TipoLibro.COMPUTO;
            // definisco dati x nuovo lavoro da caricare
            DatiCreazioneNuovoLavoro dtCreaNewLav = new DatiCreazioneNuovoLavoro();
            dtCreaNewLav.PathLavoro = _ptrDlgWinCopyRegistrazioniComputo.textEditPathLavoro.Text;
            dtCreaNewLav.NomeLavoro = _ptrDlgWinCopyRegistrazioniComputo.cmbBoxEditElencoLavori.Items[_ptrDlgWinCopyRegistrazioniComputo.cmbBoxEditElencoLavori.SelectedIndex].ToString();
            // dtCreaNewLav is built before Execute, so the lambda reads no dialog controls.
            ProgressDialog.Execute(null, "Attendere: Copia delle registrazioni in corso", bw =>
            {
                lbr = new ComWin2016.Calcoli.Libri.LibroGenerico(_ptrLavoro);
                ret = lbr.CopiaRegistrazioniComputoDaAltroLavoro(_codiceCopia, copiaTutto, dtCreaNewLav);

            }, ProgressDialogSettings.WithSubLabel);
            if (ret == 1)
                DXMessageBox.Show("Alcune registrazioni NON sono state copiare in quanto già esistenti nel L.M. ma congelate !", "Avviso",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
        }


    }
}
