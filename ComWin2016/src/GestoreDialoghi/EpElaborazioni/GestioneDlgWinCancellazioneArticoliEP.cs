/*
 * Deletes a chosen range of price-list items and then brings open registration panels of the
 * selected work back in line with what remains. The constructor stores the dialog and the work.
 * InitCampiEdit fills the start and end item lookups. AvviaCancellazione checks both codes, clears
 * the progress list, hands the range to the warehouse delete and then walks the open forms to
 * refresh their price list and book registrations. The dialog's elementary-items checkbox is read
 * at each stage: it decides which items the lookups list, which items are deleted and which open
 * price lists are refreshed.
 */
namespace ComWin2016.GestoreDialoghi.EpElaborazioni
{
    using ComWin2016.Calcoli.Gestione;
    using ComWin2016.Calcoli.Utility;
    using ComWin2016.Dialoghi.Libri;
    using ComWin2016.Dialoghi.EpElaborazioni;
    using ComWin2016.Dialoghi.Registrazioni;
    using System;

    /// <summary>
    /// Reuses the item-range lookups of the price-variation class to delete a range of price-list
    /// items.
    /// </summary>
    internal class GestioneDlgWinCancellazioneArticoliEP : GestioneDlgVariazionePercentualePrzEP
    {
        /// <summary>
        /// The delete dialog: its start and end lookups, elementary checkbox and progress list box
        /// are read and written by the other methods here.
        /// </summary>
        DlgWinCancellazioneArticoliEP _ptrDlgWinCancellazioneArticoliEP;

  #region Costruttore

        /// <summary>
        /// The base parameterless constructor allocates the tables; the work is set through
        /// PtrLavoro because the base field is private.
        /// </summary>
        public GestioneDlgWinCancellazioneArticoliEP( DlgWinCancellazioneArticoliEP _ptrDlg, Lavoro ptr )
        {
            // Must be set before InitCampiEdit or AvviaCancellazione run, since both read this
            // dialog's controls.
            _ptrDlgWinCancellazioneArticoliEP = _ptrDlg;
            PtrLavoro = ptr;
        }
#endregion


        /// <summary>
        /// Unlike the base, no rounding lookups are filled, since the delete dialog does not have
        /// them.
        /// </summary>
        public override void InitCampiEdit()
        {
            // The start lookup is filled first, then the end lookup is updated for the same item
            // kind; IsChecked.Value throws InvalidOperationException if the checkbox is ever in
            // the indeterminate (null) state.
            ElencoArticoli();
            AggiornaElencoArticoliFine(_ptrDlgWinCancellazioneArticoliEP.chkBoxVociElementari.IsChecked.Value, _ptrDlgWinCancellazioneArticoliEP.lkUpEdAArticolo); 

        }

        #region Gestori eventi


        public override void ElencoArticoli()
        {
            // Both branches call the base overload on the start lookup, passing true for
            // elementary items and false for main items, so the call is equivalent to passing the
            // checkbox value directly.
            if (!_ptrDlgWinCancellazioneArticoliEP.chkBoxVociElementari.IsChecked.Value) ElencoArticoli(false, _ptrDlgWinCancellazioneArticoliEP.lkUpEDDaArticolo);
            else ElencoArticoli(true, _ptrDlgWinCancellazioneArticoliEP.lkUpEDDaArticolo);
        }

        /// <summary>
        /// Checks the range, deletes it, refreshes open registration panels and then confirms with
        /// a message box.
        /// </summary>
        public void AvviaCancellazione()
        {
            // The codes are trimmed before the check, so a code of only spaces counts as missing;
            // the same trimmed codes are passed to the delete.
            if (string.IsNullOrEmpty(_ptrDlgWinCancellazioneArticoliEP.lkUpEDDaArticolo.Text.Trim()) ||
                string.IsNullOrEmpty(_ptrDlgWinCancellazioneArticoliEP.lkUpEdAArticolo.Text.Trim()))
            {
                // With either code missing nothing is cleared or deleted.
                DevExpress.Xpf.Core.DXMessageBox.Show("NON avete definito correttamente l'articolo iniziale e/o finale dell'E.P. !", "Avviso",
                                                           System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return;
            }

            // The list box is emptied before the run because the delete routine writes its
            // progress lines into it.
            _ptrDlgWinCancellazioneArticoliEP.lstBoxElaborazione.Items.Clear();
 
            // Runs on the UI thread without a progress dialog, so the window stays unresponsive
            // until every item is deleted.
            PtrLavoro.PtrMagazzino.EliminaArticoli(_ptrDlgWinCancellazioneArticoliEP.lkUpEDDaArticolo.Text.Trim(), _ptrDlgWinCancellazioneArticoliEP.lkUpEdAArticolo.Text.Trim(), _ptrDlgWinCancellazioneArticoliEP.chkBoxVociElementari.IsChecked.Value,
                                                     PtrLavoro.PtrFileCreg,_ptrDlgWinCancellazioneArticoliEP.lstBoxElaborazione);

            // After deletion, open price lists jump to the first remaining item, since the one
            // they showed may no longer exist.
            foreach (var myfrm in MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].VettoreFormAperte)
            {
                // Only main registrations panels are touched, matched by an exact, case-sensitive
                // name. When both the panel's list and the deleted range are elementary, or both
                // are main, the first remaining item of that kind is fetched with the checkbox
                // value and the shared kind is passed as the second argument. When the kinds
                // differ, the price list is left as it is.
                if (string.Compare(myfrm.NomeForm, "UCtrlMainRegistrazioni") == 0)
                {
                    // The refresh happens only when the open list and the deleted range are the
                    // same kind, main or elementary.
                    if ((myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.PtrGstDlgElencoPrezzi.FlagVociElementari && _ptrDlgWinCancellazioneArticoliEP.chkBoxVociElementari.IsChecked.Value)
                        (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.PtrGstDlgElencoPrezzi.EditDatiArticolo( PtrLavoro.PtrMagazzino.PrimoArticoloElencoPrezzi(_ptrDlgWinCancellazioneArticoliEP.chkBoxVociElementari.IsChecked.Value), true);
                    else if (!(myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.PtrGstDlgElencoPrezzi.FlagVociElementari && !_ptrDlgWinCancellazioneArticoliEP.chkBoxVociElementari.IsChecked.Value)
                        (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.PtrGstDlgElencoPrezzi.EditDatiArticolo(PtrLavoro.PtrMagazzino.PrimoArticoloElencoPrezzi(_ptrDlgWinCancellazioneArticoliEP.chkBoxVociElementari.IsChecked.Value), false);

                    // The same panel's book registrations control shows its item again.
                    string _articolo = (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtBlockClasseArticolo.Text.Trim();
                    // With no item shown in the book registrations control, that control is not
                    // reloaded.
                    if (!string.IsNullOrEmpty(_articolo))
                    {
                        // For example, "3 - Ground floor" becomes "3"; an empty text stays empty
                        // and is passed on unchanged.
                        string _sudd = (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtBlockDescrSuddArticolo.Text.Trim();
                        // Keeps the part before " - "; if the text holds no " - ", Substring
                        // throws.
                        if (!string.IsNullOrEmpty(_sudd)) _sudd = _sudd.Substring(0, _sudd.IndexOf(" - ")).Trim();
                        // The subdivision number is derived from the trimmed subdivision text by
                        // the helper, and is used with the text itself to show the registration
                        // again.
                        int _an1 = UtilityDialoghiVari.NumeroSuddivisione(_sudd);
                        // An empty book number gives 0; other text goes through Convert.ToInt32,
                        // which throws FormatException if it is not an integer. The article query
                        // table is then refilled from the control's current query controls, before
                        // DisplayDatiRegistrazione shows the same item, subdivision and book
                        // again.
                        int _an2 = string.IsNullOrEmpty((myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtEdNumeroLibro.Text) ? 0 :
                                                        Convert.ToInt32((myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtEdNumeroLibro.Text);

                        (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.PtrGestioneDialogoRedazLibro.RiempiTabellaQueryArticoli( (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.rdBtnTipoArticoliEPrezzi,
                                                                                                                            (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtEdQryClsDescr,
                                                                                                                            (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.rdBtnTipoRicercaQryClasse,
                                                                                                                            (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.cmbBoxTipoLibro,
                                                                                                                            (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.grdCtrlElencoArticoliIMisure,
                                                                                                                            (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.treeListViewEArticoli,
                                                                                                                            (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtEdNumeroLibro,
                                                                                                                            (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.dtEdDataMisura);

                        (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.PtrGestioneDialogoRedazLibro.DisplayDatiRegistrazione(_articolo, _an1, _sudd, _an2, true);
                    }
                }
            }

            // Shown once after the loop, whether or not any open panel was refreshed.
            DevExpress.Xpf.Core.DXMessageBox.Show("Cancellazione terminata !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            return;
        }

        #endregion
    }

}
