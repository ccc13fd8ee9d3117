/*
 * Runs a dialog that applies a percentage change to price-list prices for a range of articles,
 * then refreshes the open forms that show the changed data. The two-argument constructor stores
 * the dialog and the job (Lavoro), and three DataTables are allocated once and reused as lookup
 * sources until DisposeDati releases them. InitCampiEdit fills six rounding-table lookups and the
 * start and end article lookups. The elementary-items checkbox chooses between PtrFileDt5Cla and
 * PtrFileDt5ClaAP. AvviaElaborazione checks the input, copies the control values into locals, and
 * calls VariaPrezziInPercentuale inside a progress dialog. It then refreshes the registration
 * forms of the selected job and shows a completion message.
 */
#pragma warning disable 1591

namespace ComWin2016.GestoreDialoghi.EpElaborazioni
{
    using ComWin2016.Calcoli.ElencoPrezzi;
    using ComWin2016.Calcoli.FilesElencoPrezzi;
    using ComWin2016.Calcoli.Gestione;
    using ComWin2016.Calcoli.Utility;
    using ComWin2016.Dialoghi.EpElaborazioni;
    using ComWin2016.Dialoghi.Registrazioni;
    using DevExpress.Xpf.Grid.LookUp;
    using System;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using ElreDex.ProgressDialog;
    using ComWin2016.Calcoli;

    /// <summary>
    /// Holds no data of its own beyond the three lookup tables; every read and write goes through
    /// the dialog's controls and the job's PtrMagazzino.
    /// </summary>
    internal class GestioneDlgVariazionePercentualePrzEP
    {
        Lavoro _ptrLavoro;

        DlgWinVariazPercentualePrzEP _ptrDlgWinVariazPercentualePrzEP;
        /// <summary>
        /// A single table of rounding codes, bound as the source of all six rounding lookups, so
        /// refilling it changes all six at once.
        /// </summary>
        System.Data.DataTable _dtElencoArrotondamwenti;
        /// <summary>
        /// Rows for the start-article lookup, loaded with an empty filter string.
        /// </summary>
        System.Data.DataTable _elencoArticoliInizio; 
        /// <summary>
        /// Rows for the end-article lookup, loaded with the end lookup's current text as filter.
        /// </summary>
        System.Data.DataTable _elencoArticoliFine;

        public System.Data.DataTable ElencoArticoliInizio
        {
            get { return _elencoArticoliInizio; }
        }

        public System.Data.DataTable ElencoArticoliFine
        {
            get { return _elencoArticoliFine; }
        }

        protected Lavoro PtrLavoro
        {
            get { return _ptrLavoro; }
            set { _ptrLavoro = value; }
        }


  #region Costruttore

        public GestioneDlgVariazionePercentualePrzEP()
        {
            Alloca();
        }

        public GestioneDlgVariazionePercentualePrzEP( DlgWinVariazPercentualePrzEP _ptrDlg, Lavoro ptr)
        {
            _ptrDlgWinVariazPercentualePrzEP = _ptrDlg;
            _ptrLavoro = ptr;
            Alloca();
        }

        /// <summary>
        /// Creates empty tables so the Clear calls in the refresh methods always have an object to
        /// work on; DisposeDati later sets all three to null.
        /// </summary>
        void Alloca()
        {
            _dtElencoArrotondamwenti = new System.Data.DataTable();
            _elencoArticoliInizio = new System.Data.DataTable();
            _elencoArticoliFine = new System.Data.DataTable();
        }
#endregion

        /// <summary>
        /// ElencoTabelle fills the shared table, and each lookup both shows and returns the
        /// CODIARROT column, so the Text read later in AvviaElaborazione is a rounding code.
        /// </summary>
        void InitElencoTabelleArrotondamento()
        {
            _ptrLavoro.PtrMagazzino.PtrFileArrotonda01.ElencoTabelle(_dtElencoArrotondamwenti);
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda1.ItemsSource = _dtElencoArrotondamwenti;
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda2.ItemsSource = _dtElencoArrotondamwenti;
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda3.ItemsSource = _dtElencoArrotondamwenti;
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda4.ItemsSource = _dtElencoArrotondamwenti;
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda5.ItemsSource = _dtElencoArrotondamwenti;
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda6.ItemsSource = _dtElencoArrotondamwenti;

            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda1.DisplayMember = "CODIARROT";
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda1.ValueMember = "CODIARROT";

            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda2.DisplayMember = "CODIARROT";
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda2.ValueMember = "CODIARROT";

            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda3.DisplayMember = "CODIARROT";
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda3.ValueMember = "CODIARROT";

            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda4.DisplayMember = "CODIARROT";
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda4.ValueMember = "CODIARROT";

            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda5.DisplayMember = "CODIARROT";
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda5.ValueMember = "CODIARROT";

            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda6.DisplayMember = "CODIARROT";
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda6.ValueMember = "CODIARROT";

            // Every price column starts with the rounding code "CENT" until the user picks
            // another.
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda1.Text = "CENT";
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda2.Text = "CENT";
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda3.Text = "CENT";
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda4.Text = "CENT";
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda5.Text = "CENT";
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda6.Text = "CENT";
        }

#region Elenco articoli

        /// <summary>
        /// Clears the start table and reloads it from the given class file with an empty filter,
        /// then binds it to the lookup on the CLASSEBREVE column.
        /// </summary>
        void AggiornaElencoArticoliInizio( FileDt5Cla fDt5Cla, LookUpEdit ptrLkUp)
        {
            _elencoArticoliInizio.Clear();
            fDt5Cla.GetDataAdapterConnect(fDt5Cla.QueryFromOpzioniStampaElencoPrezzi(""), _elencoArticoliInizio);

            ptrLkUp.ItemsSource = _elencoArticoliInizio;
            ptrLkUp.DisplayMember = "CLASSEBREVE";
            ptrLkUp.ValueMember = "CLASSEBREVE";
        }

        /// <summary>
        /// flagAP picks the AP class file (true) or the regular one (false); both fill the same
        /// start table.
        /// </summary>
        protected void ElencoArticoli(bool flagAP, LookUpEdit ptrLkUp)
        {
            if (!flagAP) AggiornaElencoArticoliInizio(_ptrLavoro.PtrMagazzino.PtrFileDt5Cla, ptrLkUp);
            else AggiornaElencoArticoliInizio(_ptrLavoro.PtrMagazzino.PtrFileDt5ClaAP, ptrLkUp);
        }
#endregion

        /// <summary>
        /// Order matters: rounding tables first, then the start list, then the end list, which is
        /// filtered by whatever text the end lookup holds at that moment.
        /// </summary>
        public virtual void InitCampiEdit()
        {
            InitElencoTabelleArrotondamento();
            ElencoArticoli();
            AggiornaElencoArticoliFine( _ptrDlgWinVariazPercentualePrzEP.chkBoxVociElementari.IsChecked.Value, _ptrDlgWinVariazPercentualePrzEP.lkUpEdAArticolo);
        }

        /// <summary>
        /// Disposes and nulls all three tables; call it only when the dialog is finished, since the
        /// refresh methods and lookups use these tables.
        /// </summary>
        public void DisposeDati()
        {
            _dtElencoArrotondamwenti.Dispose(); 
            _elencoArticoliInizio.Dispose();
            _elencoArticoliFine.Dispose();
            _dtElencoArrotondamwenti = null; 
            _elencoArticoliInizio = null;
            _elencoArticoliFine = null;

        }

        #region Gestori eventi


        /// <summary>
        /// Reloads the start-article lookup from the file that matches the elementary-items
        /// checkbox; it can be called again when that checkbox changes.
        /// </summary>
        public virtual void ElencoArticoli()
        {
            if (!_ptrDlgWinVariazPercentualePrzEP.chkBoxVociElementari.IsChecked.Value ) ElencoArticoli(false, _ptrDlgWinVariazPercentualePrzEP.lkUpEDDaArticolo);
            else ElencoArticoli(true, _ptrDlgWinVariazPercentualePrzEP.lkUpEDDaArticolo);
        }

        /// <summary>
        /// Works like the start-list refresh, but passes ptrLkUp.Text to
        /// QueryFromOpzioniStampaElencoPrezzi instead of an empty string, and picks the AP file
        /// when flagAP is true.
        /// </summary>
        public void AggiornaElencoArticoliFine(bool flagAP, LookUpEdit ptrLkUp)
        {
            _elencoArticoliFine.Clear();
            ClasseArticolo cla = new ClasseArticolo();
			FileDt5Cla ptrFileDt5Cla = ptrFileDt5Cla = _ptrLavoro.PtrMagazzino.PtrFileDt5Cla;
			if ( flagAP)
				ptrFileDt5Cla = _ptrLavoro.PtrMagazzino.PtrFileDt5ClaAP;

			ptrFileDt5Cla.GetDataAdapterConnect(ptrFileDt5Cla.QueryFromOpzioniStampaElencoPrezzi(ptrLkUp.Text), _elencoArticoliFine);

            ptrLkUp.ItemsSource = _elencoArticoliFine;
            ptrLkUp.DisplayMember = "CLASSEBREVE";
            ptrLkUp.ValueMember = "CLASSEBREVE";
        }

        /// <summary>
        /// Clears the text block, then looks for the first row whose ClasseBreve equals the lookup
        /// text and shows that row's second column; with empty text or no match the block stays
        /// blank.
        /// </summary>
        public void DisplayArticolo(LookUpEdit ptrLook, TextBlock ptrTxtBlock, System.Data.DataTable elencoArticoli)
        {
            ptrTxtBlock.Text = "";
            if (!string.IsNullOrEmpty(ptrLook.Text))
            {
                var _queryresult = from myRow in elencoArticoli.AsEnumerable()
                                   where myRow.Field<string>("ClasseBreve") == ptrLook.Text
                                   select myRow;

                if (_queryresult != null && _queryresult.Any())
                {
                    var _dataview = _queryresult.AsDataView();
                    ptrTxtBlock.Text = _dataview[0][1].ToString();
                }
            }
        }

        /// <summary>
        /// Stops with a warning if the percentage is zero or either article code is blank after
        /// trimming; nothing is changed in those cases.
        /// </summary>
        public void AvviaElaborazione( )
        {
            if (_ptrDlgWinVariazPercentualePrzEP.spEDPercentuale.Value == decimal.Zero )
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("NON avete definito la percentuale di variazione dei prezzi !", "Avviso",
                                                           MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (string.IsNullOrEmpty( _ptrDlgWinVariazPercentualePrzEP.lkUpEDDaArticolo.Text.Trim()) ||
                string.IsNullOrEmpty(_ptrDlgWinVariazPercentualePrzEP.lkUpEdAArticolo.Text.Trim() ))
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("NON avete definito correttamente l'articolo iniziale e/o finale dell'E.P. !", "Avviso",
                                                           MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Six rounding codes, index 0 to 5, one for each price column 1 to 6.
            string[] _codTabArrot = new string[] {_ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda1.Text ,_ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda2.Text, _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda3.Text ,
            _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda4.Text, _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda5.Text, _ptrDlgWinVariazPercentualePrzEP.lkUpEDTabArrotonda6.Text };

            // Seven flags with index 0 fixed at false, so price checkbox n sits at index n; for
            // example, only chkBoxPrezzo3 checked gives
            // {false,false,false,true,false,false,false}.
            bool[] _colPrz = new bool[] { false, _ptrDlgWinVariazPercentualePrzEP.chkBoxPrezzo1.IsChecked.Value, _ptrDlgWinVariazPercentualePrzEP.chkBoxPrezzo2.IsChecked.Value ,
            _ptrDlgWinVariazPercentualePrzEP.chkBoxPrezzo3.IsChecked.Value, _ptrDlgWinVariazPercentualePrzEP.chkBoxPrezzo4.IsChecked.Value,
            _ptrDlgWinVariazPercentualePrzEP.chkBoxPrezzo5.IsChecked.Value, _ptrDlgWinVariazPercentualePrzEP.chkBoxPrezzo6.IsChecked.Value };

            // Every value the work needs is read into locals before the progress dialog starts, so
            // the lambda uses plain values rather than the dialog's controls.
            bool _flagAP = _ptrDlgWinVariazPercentualePrzEP.chkBoxVociElementari.IsChecked.Value;
            // The spin editor's decimal value is converted to double because
            // VariaPrezziInPercentuale takes a double.
            double _perc = (double)_ptrDlgWinVariazPercentualePrzEP.spEDPercentuale.Value;
            string _ci = _ptrDlgWinVariazPercentualePrzEP.lkUpEDDaArticolo.Text.Trim();
            string _cf = _ptrDlgWinVariazPercentualePrzEP.lkUpEdAArticolo.Text.Trim();

            // Both branches make the same call and differ only in the last argument, which always
            // equals _flagAP.
            ProgressDialog.Execute(null, "Attendere : Variazione dei prezzi in corso", (bw) =>
            {
                if (!_flagAP)
                    _ptrLavoro.PtrMagazzino.VariaPrezziInPercentuale(_perc, _ci, _cf, _colPrz, _codTabArrot, _ptrLavoro.SommaOneriSicurezza, false);
                else
                    _ptrLavoro.PtrMagazzino.VariaPrezziInPercentuale(_perc, _ci, _cf, _colPrz, _codTabArrot, _ptrLavoro.SommaOneriSicurezza, true);
            }
          , ProgressDialogSettings.WithSubLabel);



            // After the price change, walks the open forms of the selected job and refreshes each
            // form named "UCtrlMainRegistrazioni".
            foreach (DatiFormAperta myfrm in MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].VettoreFormAperte)
            {
                if (string.Compare(myfrm.NomeForm, "UCtrlMainRegistrazioni") == 0)
                {
                    string _articolo = (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.txtEDClasse.Text.Trim();
                    if (!string.IsNullOrEmpty(_articolo))
                    {
                        // The price-list article is reloaded only when that panel's
                        // FlagVociElementari matches _flagAP, so a panel that shows the other file
                        // is left unchanged.
                        if ((myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.PtrGstDlgElencoPrezzi.FlagVociElementari &&
                            _flagAP)
                            (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.PtrGstDlgElencoPrezzi.EditDatiArticolo(_articolo, true);
                        else if (!(myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.PtrGstDlgElencoPrezzi.FlagVociElementari &&
                                 !_flagAP)
                            (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.PtrGstDlgElencoPrezzi.EditDatiArticolo(_articolo, false);

                    }

                    // The book-registration panel is redisplayed whenever it shows an article,
                    // whatever the elementary-items mode.
                    _articolo = (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtBlockClasseArticolo.Text.Trim();
                    if (!string.IsNullOrEmpty(_articolo))
                    {
                        string _sudd = (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtBlockDescrSuddArticolo.Text.Trim();
                        // Keeps only the text before the first " - "; for example "B - Parte
                        // seconda" becomes "B", which NumeroSuddivisione then turns into a number.
                        if (!string.IsNullOrEmpty(_sudd)) _sudd = _sudd.Substring(0, _sudd.IndexOf(" - ")).Trim();
                        int _an1 = UtilityDialoghiVari.NumeroSuddivisione(_sudd);
                        // An empty book-number box counts as 0; otherwise its text is converted
                        // with Convert.ToInt32.
                        int _an2 = string.IsNullOrEmpty((myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtEdNumeroLibro.Text) ? 0 :
                                                        Convert.ToInt32((myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtEdNumeroLibro.Text);
                        (myfrm.PtrUserControl as UCtrlMainRegistrazioni).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.PtrGestioneDialogoRedazLibro.DisplayDatiRegistrazione(_articolo, _an1, _sudd, _an2, true);
                    }
                }
            }


            // Shown once, after the price change and all form refreshes have finished.
            DevExpress.Xpf.Core.DXMessageBox.Show("Elaborazione terminata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            return;
        }
#endregion
    }
}
#pragma warning restore 1591
