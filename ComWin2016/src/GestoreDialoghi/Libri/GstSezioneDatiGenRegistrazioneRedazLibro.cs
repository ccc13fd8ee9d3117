/*
 * Runs the general-data section of the book-drafting dialog. It fills the partition and book-type
 * combo boxes, and it turns the book number, date and schema controls on or off to match the
 * selected book type. It also loads the article grid from either the price list or the recorded
 * measurements. It keeps the dialog, the Lavoro and two DataTables that it creates and disposes
 * itself: _table feeds the article grid and _tableDateLibro feeds the date lookup. InizializzaDati
 * sets up the controls and runs the first query. Book type index 0 is the first item added to the
 * combo box, and in every method it means "no book number or date".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using ComWin2016.Dialoghi.Libri;
using ComWin2016.Calcoli.Utility;
using ElreDex.Date;

namespace ComWin2016.GestoreDialoghi.Libri
{
    /// <summary>
    /// Works on the dialog's controls directly or through the controls passed in, and reads book
    /// data through Lavoro.PtrFileCreg and article data through PtrMagazzino.PtrFileDt5Cla.
    /// </summary>
    class GstSezioneDatiGenRegistrazioneRedazLibro
    {
        #region Variabili

        private GestoreDialogoRedazioneLibro _gstDlgRedazLibro;
        private DlgWinRedazioneLibro _ptrDlgWinRedazioneLibro;
        private Lavoro _ptrLavoro;

        /// <summary>
        /// Holds the rows shown in the article grid. It is replaced on every query and disposed by
        /// DisposeDati.
        /// </summary>
        private DataTable _table;

        /// <summary>
        /// Holds the measurement dates of the current book for the date lookup. It is rebuilt each
        /// time the book type or number changes.
        /// </summary>
        private DataTable _tableDateLibro;

        /// <summary>
        /// Index 0 is current registrations, 1 is origin, and 2 to 7 are perizie 1 to 6.
        /// GetNumeroPeriziaSelezionata and AttivaRadioButtonElencoRegistrazioni depend on this
        /// order.
        /// </summary>
        private List<RadioButton> _vectPathRegistrazioni;
        #endregion


        #region Properties
        private GestoreDialogoRedazioneLibro PtrGstDlgRedazioneLibro 
        {
            get
            {
                return _gstDlgRedazLibro;
            }
        }

        private DlgWinRedazioneLibro PtrDlgWinRedazioneLibro
        {
            get
            {
                return _ptrDlgWinRedazioneLibro;
            }
        }


        private Lavoro PtrLavoro 
        {
            get
            {
                return _ptrLavoro;
            }
        }



        #endregion
        #region Costruttori, Distruttori, Inizializzazione, ecc.

        /// <summary>
        /// The Lavoro comes second in the argument list even though its parameter is named ptr3.
        /// The dialog must be assigned before InitPathRegistrazioni runs, because that method reads
        /// the dialog's radio buttons.
        /// </summary>
        public GstSezioneDatiGenRegistrazioneRedazLibro(GestoreDialogoRedazioneLibro ptr, Lavoro ptr3, DlgWinRedazioneLibro ptr2)
        {
            _gstDlgRedazLibro = ptr;
            _ptrDlgWinRedazioneLibro = ptr2;
            _ptrLavoro = ptr3;

            _table = null;
            _tableDateLibro = null;
            InitPathRegistrazioni();
        }

        /// <summary>
        /// Sets only the Lavoro. The dialog references and the radio button list stay null, so any
        /// method that touches the dialog or the list throws a NullReferenceException on an object
        /// built this way.
        /// </summary>
        public GstSezioneDatiGenRegistrazioneRedazLibro(Lavoro ptr3)
        {
            _ptrLavoro = ptr3;

            _table = null;
            _tableDateLibro = null;
        }

        private void InitPathRegistrazioni()
        {
            _vectPathRegistrazioni = new List<RadioButton>();
            _vectPathRegistrazioni.Add(_ptrDlgWinRedazioneLibro.rdBtnRegistrazioniAttuali);
            _vectPathRegistrazioni.Add(_ptrDlgWinRedazioneLibro.rdBtnRegistrazioniOrigine);
            _vectPathRegistrazioni.Add(_ptrDlgWinRedazioneLibro.rdBtnRegistrazioniPeriz1);
            _vectPathRegistrazioni.Add(_ptrDlgWinRedazioneLibro.rdBtnRegistrazioniPeriz2);
            _vectPathRegistrazioni.Add(_ptrDlgWinRedazioneLibro.rdBtnRegistrazioniPeriz3);
            _vectPathRegistrazioni.Add(_ptrDlgWinRedazioneLibro.rdBtnRegistrazioniPeriz4);
            _vectPathRegistrazioni.Add(_ptrDlgWinRedazioneLibro.rdBtnRegistrazioniPeriz5);
            _vectPathRegistrazioni.Add(_ptrDlgWinRedazioneLibro.rdBtnRegistrazioniPeriz6);

            // The loop starts at 1, so only the current-registrations button stays visible until
            // AttivaRadioButtonElencoRegistrazioni shows the others.
            for (int i = 1; i < _vectPathRegistrazioni.Count; i++)
                _vectPathRegistrazioni[i].Visibility = System.Windows.Visibility.Collapsed;
        }

        #region ComponiComboBoxXXX

        protected void ComponiComboBoxRipartizioni(ComboBox cmbBoxRipa1, ComboBox cmbBoxRipa2, ComboBox cmbBoxRipa3)
        {
            UtilityDialoghiVari ptrUtils = new UtilityDialoghiVari();
            ptrUtils.RiempiComboBoxRipartizioni(cmbBoxRipa1, cmbBoxRipa2, cmbBoxRipa3, this.PtrLavoro, false);
        }

        /// <summary>
        /// The order of the items fixes the SelectedIndex that is later passed to PtrFileCreg and
        /// ElencoArticoliRegistrazioniLibro as the book type. Selecting index 0 disables the
        /// number, date and lookup controls, and the schema field too when it is given, matching
        /// what EnabledControlliDataSchema does for index 0.
        /// </summary>
        protected void ComponiComboBoxTipoLibro(ComboBox cmbBoxTipoLibro, SpinEdit txtEdNumeroLibro, DateEdit dtEdDataMisura, LookUpEdit lkUpEditElencoDateLibro, TextEdit txtEdSchema)
        {
            cmbBoxTipoLibro.Items.Clear();
            cmbBoxTipoLibro.Items.Add(DefinizioneTipoLibro.D_COMPUTO);
            cmbBoxTipoLibro.Items.Add(DefinizioneTipoLibro.D_LIBRETTOMISURE);
            cmbBoxTipoLibro.Items.Add(DefinizioneTipoLibro.D_MANOOPERA);
            cmbBoxTipoLibro.Items.Add(DefinizioneTipoLibro.D_MEZZIOPERA);
            cmbBoxTipoLibro.Items.Add(DefinizioneTipoLibro.D_MATERIALI);
            cmbBoxTipoLibro.Items.Add(DefinizioneTipoLibro.D_LISTADEIFERRI);
            cmbBoxTipoLibro.Items.Add(DefinizioneTipoLibro.D_LISTAFATTURE);
            cmbBoxTipoLibro.Items.Add(DefinizioneTipoLibro.D_MATERIALIPIEOPERA);
            cmbBoxTipoLibro.Items.Add(DefinizioneTipoLibro.D_RISERVEIMPRESA);
            cmbBoxTipoLibro.Items.Add(DefinizioneTipoLibro.D_OPERECORPO);
            cmbBoxTipoLibro.SelectedIndex = 0;

            txtEdNumeroLibro.IsEnabled = false;
            dtEdDataMisura.IsEnabled = false;
            lkUpEditElencoDateLibro.IsEnabled = false;

            if (txtEdSchema != null)
                txtEdSchema.IsEnabled = false;
        }

        /// <summary>
        /// Returns the code part of the combo text for partition level 1 to 3, meaning the text
        /// before " - ". For example, "A01 - Ground floor" gives "A01". It returns "" when
        /// partitions are off, when the level is above the job's level count, or when the combo box
        /// is empty.
        /// </summary>
        private String CodiceRipartizioneComboBox(int livello)
        {
            if (this.PtrLavoro.UtilizzoRipartizioni == false)
                return "";

            int nLivelli = this.PtrLavoro.NumeroLivelliRipartizioni;
            if (livello > nLivelli)
                return "";

            String ripartizione = "";

            if (livello == 1)
                ripartizione = this.PtrDlgWinRedazioneLibro.cmbBoxRipa1.Text;
            else if (livello == 2)
                ripartizione = this.PtrDlgWinRedazioneLibro.cmbBoxRipa2.Text;
            else if (livello == 3)
                ripartizione = this.PtrDlgWinRedazioneLibro.cmbBoxRipa3.Text;

            if (String.IsNullOrEmpty(ripartizione) == false)
                return ripartizione.Substring(0, ripartizione.IndexOf(" - "));
            else
                return "";
        }

        #endregion
        #region Abilitazione e aggiornamento controlli
        /// <summary>
        /// The number, date, lookup and schema controls are enabled only for a book type other than
        /// index 0. The number and date are then reloaded for the new type.
        /// </summary>
        protected virtual void EnabledControlliDataSchema()
        {

            PtrDlgWinRedazioneLibro.txtEdNumeroLibro.IsEnabled = (PtrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex != 0);
            PtrDlgWinRedazioneLibro.dtEdDataMisura.IsEnabled = (PtrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex != 0);
            PtrDlgWinRedazioneLibro.lkUpEditElencoDateLibro.IsEnabled = (PtrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex != 0);
            PtrDlgWinRedazioneLibro.txtEdSchema.IsEnabled = (PtrDlgWinRedazioneLibro.cmbBoxTipoLibro.SelectedIndex != 0);

            AggiornaControlliNumeroDataSchema(PtrDlgWinRedazioneLibro.txtEdNumeroLibro,
                PtrDlgWinRedazioneLibro.dtEdDataMisura, PtrDlgWinRedazioneLibro.cmbBoxTipoLibro, PtrDlgWinRedazioneLibro.lkUpEditElencoDateLibro);
        }

        /// <summary>
        /// Resets the number to 0 and clears the date first, so type 0 leaves them that way. For
        /// any other type it reads the last book number and its date from the book file, and leaves
        /// the date blank if the file returns none. It then reloads the date lookup for that
        /// number.
        /// </summary>
        protected void AggiornaControlliNumeroDataSchema(SpinEdit txtEdNumeroLibro, DateEdit dtEdDataMisura, ComboBox cmbBoxTipoLibro, LookUpEdit lkUpEditElencoDateLibro)
        {
            int numLibro;
            TsCsDate ptrData = new TsCsDate();

            txtEdNumeroLibro.Text = "0";
            dtEdDataMisura.Text = "";

            if (cmbBoxTipoLibro.SelectedIndex != 0)
            {
                this.PtrLavoro.PtrFileCreg.NumeroUltimoLibroData(cmbBoxTipoLibro.SelectedIndex, out numLibro, ptrData);

                txtEdNumeroLibro.Text = numLibro.ToString();
                if (ptrData.IsEmpty() == false)
                    dtEdDataMisura.DateTime = ptrData.ToDateTimeDateEdit;


                AggiornaLkUpEditElencoDateLibro(Convert.ToInt32(txtEdNumeroLibro.Text), cmbBoxTipoLibro, lkUpEditElencoDateLibro);
            }
        }

        /// <summary>
        /// Unlike AggiornaControlliNumeroDataSchema, it falls back to today's date when the given
        /// book has no stored date.
        /// </summary>
        private void AggiornaControlliPerUltimaDataLibro(int nl, DateEdit dtEdDataMisura, ComboBox cmbBoxTipoLibro)
        {
            TsCsDate ptrData = new TsCsDate();

            dtEdDataMisura.Text = "";

            if (cmbBoxTipoLibro.SelectedIndex != 0)
            {
                this.PtrLavoro.PtrFileCreg.UltimoDataLibro(cmbBoxTipoLibro.SelectedIndex, nl, ptrData);

                if (ptrData.IsEmpty() == false)
                    dtEdDataMisura.DateTime = ptrData.ToDateTimeDateEdit;
                else
                    dtEdDataMisura.DateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Disposes the previous date table before building a new one. The lookup both shows and
        /// returns the DATAMISURA column.
        /// </summary>
        private void AggiornaLkUpEditElencoDateLibro(int nl, ComboBox cmbBoxTipoLibro, LookUpEdit lkUpEditElencoDateLibro)
        {
            DisposeTableDateLibro();

            this._tableDateLibro = new DataTable();
            this.PtrLavoro.PtrFileCreg.ElencoDateMisureInserite(this._tableDateLibro, cmbBoxTipoLibro.SelectedIndex, nl);
            lkUpEditElencoDateLibro.ItemsSource = this._tableDateLibro.DefaultView;
            lkUpEditElencoDateLibro.DisplayMember = "DATAMISURA";
            lkUpEditElencoDateLibro.ValueMember = "DATAMISURA";
        }

        private void DisposeTableDateLibro()
        {
            if (_tableDateLibro != null)
            {
                _tableDateLibro.Dispose();
                _tableDateLibro = null;
            }
        }
        #endregion

        /// <summary>
        /// Adds one to the perizia count because index 1 is the origin button. For example, 3
        /// perizie gives nPer = 4, which shows indices 1 to 4 (origin and perizie 1 to 3). With no
        /// perizie, every button from index 1 to 7 is hidden.
        /// </summary>
        public void AttivaRadioButtonElencoRegistrazioni()
        {
            int nPer = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie();

            if (nPer != 0)
            {
                nPer = nPer + 1;

                for (int i = 1; i <= nPer; i++)
                    _vectPathRegistrazioni[i].Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                for (int i = 1; i <= 7; i++)
                    _vectPathRegistrazioni[i].Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Maps the clicked button to a perizia number: current gives -1, origin gives 0, and index
        /// i of 2 or more gives i - 1 (index 3, which is Periz2, gives 2). A sender that is not in
        /// the list also gives -1.
        /// </summary>
        public Int32 GetNumeroPeriziaSelezionata(object sender)
        {
            for (int iLoop = 0; iLoop < _vectPathRegistrazioni.Count; iLoop++)
            {
                if (sender == _vectPathRegistrazioni[iLoop])
                {
                    if (iLoop == 0)
                        return -1;
                    else if (iLoop == 1)
                        return 0;
                    else
                        return iLoop - 1;
                }
            }

            return -1;
        }

        /// <summary>
        /// Requires _table to have been filled by RiempiTabellaQueryArticoli at least once.
        /// </summary>
        public int NumeroArticoliEP()
        {
            return this._table.Rows.Count;
        }


        /// <summary>
        /// Requires _table to be non-null, so it must follow at least one
        /// RiempiTabellaQueryArticoli call. After this call the object holds no dialog or Lavoro.
        /// </summary>
        public void DisposeDati()
        {
            _gstDlgRedazLibro = null;
            _ptrDlgWinRedazioneLibro = null;
            _ptrLavoro = null;

            this._table.Dispose();
            this._table = null;

            DisposeTableDateLibro();
        }

        /// <summary>
        /// Partitions and book type are set before the query because RiempiTabellaQueryArticoli
        /// reads the partition combo texts and the book type index.
        /// </summary>
        public virtual void InizializzaDati()
        {
            ComponiComboBoxRipartizioni(_ptrDlgWinRedazioneLibro.cmbBoxRipa1, _ptrDlgWinRedazioneLibro.cmbBoxRipa2, _ptrDlgWinRedazioneLibro.cmbBoxRipa3);
            AggiornaDescrizioneRipartizioniArticoliRegistrazione(1);
            ComponiComboBoxTipoLibro(_ptrDlgWinRedazioneLibro.cmbBoxTipoLibro, _ptrDlgWinRedazioneLibro.txtEdNumeroLibro,
                _ptrDlgWinRedazioneLibro.dtEdDataMisura, _ptrDlgWinRedazioneLibro.lkUpEditElencoDateLibro, _ptrDlgWinRedazioneLibro.txtEdSchema);
            RiempiTabellaQueryArticoli(_ptrDlgWinRedazioneLibro.rdBtnTipoArticoliEPrezzi, _ptrDlgWinRedazioneLibro.txtEdQryClsDescr,
                _ptrDlgWinRedazioneLibro.rdBtnTipoRicercaQryClasse, _ptrDlgWinRedazioneLibro.cmbBoxTipoLibro,
                _ptrDlgWinRedazioneLibro.grdCtrlElencoArticoliIMisure, _ptrDlgWinRedazioneLibro.treeListViewEArticoli,
                _ptrDlgWinRedazioneLibro.txtEdNumeroLibro, _ptrDlgWinRedazioneLibro.dtEdDataMisura);
        }

        /// <summary>
        /// Opens the job database for the whole query and binding, and closes it at the end. The
        /// old table is disposed and a new one is filled by the price-list query or by the
        /// measurement query, depending on the first radio button.
        /// </summary>
        public void RiempiTabellaQueryArticoli(RadioButton rdBtnTipoArticoliEPrezzi, TextEditBase txtEdQryClsDescr, RadioButton rdBtnTipoRicercaQryClasse, ComboBox cmbBoxTipoLibro, GridControl grdCtrlElencoArticoliIMisure, TreeListView treeListViewEArticoli, TextEdit txtEdNumeroLibro, DateEdit dtEdDataMisura)
        {
            this.PtrLavoro.OpenDataBase();
            FileDt5Cla ptrFileDt5Cla = this.PtrLavoro.PtrMagazzino.PtrFileDt5Cla;

            if (this._table != null)
            {
                this._table.Dispose();
                this._table = null;
            }

            this._table = new DataTable();

            if (rdBtnTipoArticoliEPrezzi.IsChecked.Value == true)
            {
                ptrFileDt5Cla.ElencoArticoliElencoPrezziLibro(this._table, txtEdQryClsDescr.Text, rdBtnTipoRicercaQryClasse.IsChecked.Value, this.PtrLavoro.SuddivisioniNumeriche);
            }
            else
            {
                int numLibro = 0;
                TsCsDate ptrData = new TsCsDate();
                String ripartizione1 = CodiceRipartizioneComboBox(1);
                String ripartizione2 = CodiceRipartizioneComboBox(2);
                String ripartizione3 = CodiceRipartizioneComboBox(3);

                // With book type 0 the query gets book number 0 and an empty TsCsDate. Otherwise
                // it gets the number and date shown in the dialog.
                if (cmbBoxTipoLibro.SelectedIndex != 0)
                {
                    numLibro = Convert.ToInt32(txtEdNumeroLibro.Text);
                    ptrData.Set(dtEdDataMisura.DateTime);
                }

                ptrFileDt5Cla.ElencoArticoliRegistrazioniLibro(this._table, txtEdQryClsDescr.Text, rdBtnTipoRicercaQryClasse.IsChecked.Value, this.PtrLavoro.SuddivisioniNumeriche, cmbBoxTipoLibro.SelectedIndex, numLibro, ptrData, ripartizione1, ripartizione2, ripartizione3);
            }

            // Binding the new view, refreshing and clearing any grouping makes the grid show the
            // fresh rows ungrouped. Expanding all nodes then opens the whole tree.
            grdCtrlElencoArticoliIMisure.ItemsSource = this._table.DefaultView;
            grdCtrlElencoArticoliIMisure.RefreshData();
            grdCtrlElencoArticoliIMisure.ClearGrouping();

            treeListViewEArticoli.ExpandAllNodes();
            this.PtrLavoro.CloseDataBase();
        }

        /// <summary>
        /// Works only in price-list mode. It scans the visible rows and focuses the first one whose
        /// CLASSEBREVE equals cl and, when nSudd is not empty, whose SUDDIVISIONETXT also equals
        /// nSudd. If nothing matches, the focus stays where it was.
        /// </summary>
        public void PosizionatiSuArticolo(RadioButton rdBtnTipoArticoliEPrezzi, GridControl grdCtrlElencoArticoliIMisure, string cl, string nSudd)
        {
            if (rdBtnTipoArticoliEPrezzi.IsChecked.Value == true)
            {
                for (int iLoop = 0; iLoop < grdCtrlElencoArticoliIMisure.VisibleRowCount; iLoop++)
                {
                    if (nSudd.Length == 0)
                    {
                        if (String.Compare(grdCtrlElencoArticoliIMisure.GetCellDisplayText(iLoop, "CLASSEBREVE"), cl) == 0)
                        {
                            (grdCtrlElencoArticoliIMisure.View as TreeListView).FocusedRowHandle = iLoop;
                            return;
                        }
                    }
                    else
                    {
                        if ((String.Compare(grdCtrlElencoArticoliIMisure.GetCellDisplayText(iLoop, "CLASSEBREVE"), cl) == 0) &&
                        (String.Compare(grdCtrlElencoArticoliIMisure.GetCellDisplayText(iLoop, "SUDDIVISIONETXT"), nSudd) == 0))
                        {
                            (grdCtrlElencoArticoliIMisure.View as TreeListView).FocusedRowHandle = iLoop;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when the book type changes. It re-enables the controls and reloads the number,
        /// date and date list.
        /// </summary>
        public void CambioSelezioneComboBoxTipoLibro()
        {
            this.EnabledControlliDataSchema();
        }

        /// <summary>
        /// Rebuilds the date list for the new book number first, then sets the date field to that
        /// book's last date or to today.
        /// </summary>
        public virtual void CambioNumeroLibro(int nl, ComboBox cmbBoxTipoLibro, LookUpEdit lkUpEditElencoDateLibro, DateEdit dtEdDataMisura)
        {
            AggiornaLkUpEditElencoDateLibro(nl, cmbBoxTipoLibro, lkUpEditElencoDateLibro);
            AggiornaControlliPerUltimaDataLibro(nl, dtEdDataMisura, cmbBoxTipoLibro);
        }

        public void AggiornaDescrizioneRipartizioniArticoliRegistrazione(int liv, int pos = -1)
        {

        }
        #endregion

    }
}
