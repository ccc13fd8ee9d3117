/*
 * Lets the user revise registrations in a grid. The base class loads registrations into a shared
 * DataTable, builds one row object per table row (keeping the loaded values beside the editable
 * ones), binds that list to the grid and hands both list and table to a compaction step. The
 * derived class reuses the same table and list to edit book number and measurement date, writing
 * changed rows back. Selecting a grid row fills the description labels through virtual setters,
 * which the derived class redirects to its own window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Linq;
using System.Globalization;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;

using ElreDex.ProgressDialog;

using Lavoro = ComWin2016.Calcoli.Gestione.Lavoro;
using DlgWinModifyCodiceRipartizioni = ComWin2016.Dialoghi.Elaborazioni.DlgWinModifyCodiceRipartizioni;
using DlgWinModifyNumeroLibroData = ComWin2016.Dialoghi.Elaborazioni.DlgWinModifyNumeroLibroData;
using RigoDatiModificaCodiceRipartizioni = ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni;
using DefLibro = ComWin2016.Calcoli.Gestione.DefinizioneTipoLibro;
using DatoRipartizione = ComWin2016.Files.ABase.DatiFileRipartizioni;

namespace ComWin2016.GestoreDialoghi.Elaborazioni
{
    class GestioneDialogoModifyCodiceRipartizioni
    {
        private Lavoro _ptrLavoro;
        private DlgWinModifyCodiceRipartizioni _ptrDlgWinModifyCodiceRipartizioni;
        /// <summary>
        /// Items follow the rows of _records in the same order, and the list itself is what the
        /// grid shows.
        /// </summary>
        private List<RigoDatiModificaCodiceRipartizioni> _vectRigoInput;
        /// <summary>
        /// Raw query result, kept after the list is built because compaction and the derived
        /// class's updates work on these rows.
        /// </summary>
        private DataTable _records;
        /// <summary>
        /// One table per allocation level, each feeding a lookup editor through its DefaultView, so
        /// they must stay alive until DisposeDati.
        /// </summary>
        private DataTable _recordsRipa1;
        private DataTable _recordsRipa2;
        private DataTable _recordsRipa3;
        /// <summary>
        /// Copy of the last row whose descriptions were shown. It is allocated in Alloca so the
        /// first comparison in AggiornaDescrizioneArticolo has an object to compare against.
        /// </summary>
        private RigoDatiModificaCodiceRipartizioni oldRigoSelezionato;

        protected Lavoro PtrLavoro { get { return _ptrLavoro; } }
        protected DataTable Records { get { return _records; } }
        protected List<RigoDatiModificaCodiceRipartizioni> VectRigoInput { get { return _vectRigoInput; } }

        /// <summary>
        /// Init blanks every field, then the two pointers are stored and Alloca creates the
        /// containers. The window may be null, as the derived class passes, because that class
        /// never reaches the base code that uses it.
        /// </summary>
        public GestioneDialogoModifyCodiceRipartizioni(DlgWinModifyCodiceRipartizioni ptrW, Lavoro ptr)
        {
            Init();
            _ptrLavoro = ptr;
            _ptrDlgWinModifyCodiceRipartizioni = ptrW;
            Alloca();
        }

        private void Init()
        {
            _ptrLavoro = null;
            _ptrDlgWinModifyCodiceRipartizioni = null;
            _vectRigoInput = null;
            _records = null;
            _recordsRipa1 = null;
            _recordsRipa2 = null;
            _recordsRipa3 = null;
            oldRigoSelezionato = null;
        }

        private void Alloca()
        {
            _vectRigoInput = new List<RigoDatiModificaCodiceRipartizioni>();
            _records = new DataTable();
            _recordsRipa1 = new DataTable();
            _recordsRipa2 = new DataTable();
            _recordsRipa3 = new DataTable();
            oldRigoSelezionato = new RigoDatiModificaCodiceRipartizioni();
        }

        private void InitLookUpRipartizioni()
        {
            // Only levels 1 to 3 have editors. With two levels, lookups 1 and 2 are filled and
            // lkUpEditRipa3 keeps no source. Levels above 3 match no case, and zero levels fill
            // nothing.
            for (int i = 1; i <= _ptrLavoro.NumeroLivelliRipartizioni; ++i)
            {
                switch (i)
                {
                    case 1:
                        _ptrLavoro.PtrFileRipartizioni.ElencoRipartizioni(_recordsRipa1, 1);
                        _ptrDlgWinModifyCodiceRipartizioni.lkUpEditRipa1.ItemsSource = _recordsRipa1.DefaultView;
                        _ptrDlgWinModifyCodiceRipartizioni.lkUpEditRipa1.DisplayMember = "CODICE";
                        _ptrDlgWinModifyCodiceRipartizioni.lkUpEditRipa1.ValueMember = "CODICE";
                        break;
                    case 2:
                        _ptrLavoro.PtrFileRipartizioni.ElencoRipartizioni(_recordsRipa2, 2);
                        _ptrDlgWinModifyCodiceRipartizioni.lkUpEditRipa2.ItemsSource = _recordsRipa2.DefaultView;
                        _ptrDlgWinModifyCodiceRipartizioni.lkUpEditRipa2.DisplayMember = "CODICE";
                        _ptrDlgWinModifyCodiceRipartizioni.lkUpEditRipa2.ValueMember = "CODICE";
                        break;
                    case 3:
                        _ptrLavoro.PtrFileRipartizioni.ElencoRipartizioni(_recordsRipa3, 3);
                        _ptrDlgWinModifyCodiceRipartizioni.lkUpEditRipa3.ItemsSource = _recordsRipa3.DefaultView;
                        _ptrDlgWinModifyCodiceRipartizioni.lkUpEditRipa3.DisplayMember = "CODICE";
                        _ptrDlgWinModifyCodiceRipartizioni.lkUpEditRipa3.ValueMember = "CODICE";
                        break;
                }
            }

        }
        
        //----------------------------------------------------------------------------------------------
        #region Blocco Setting Stringhe

        protected virtual void SetClasseSuddArticolo(string c, string s)
        {
            _ptrDlgWinModifyCodiceRipartizioni.txtBlockClasseArticolo.Text = c;
            _ptrDlgWinModifyCodiceRipartizioni.txtBlockSuddArticolo.Text = s;
        }
        protected virtual void SetDescrArticolo(string s)
        {
            _ptrDlgWinModifyCodiceRipartizioni.txtBlockDescrArticolo.Text = s;
        }
        protected virtual void SetDescrSuddArticolo(string s)
        {
            _ptrDlgWinModifyCodiceRipartizioni.txtBlockDescrSuddArticolo.Text = s;
        }
        protected virtual void SetDescrRipa(int l, string s)
        {
            // Any level other than 1 or 2 writes to the third label.
            if (l == 1)
                _ptrDlgWinModifyCodiceRipartizioni.txtBlockRipa1.Text = s;
            else if (l == 2)
                _ptrDlgWinModifyCodiceRipartizioni.txtBlockRipa2.Text = s;
            else
                _ptrDlgWinModifyCodiceRipartizioni.txtBlockRipa3.Text = s;
        }
        #endregion

        //----------------------------------------------------------------------------------------------
        #region Blocco FileToForm e utility in genere
        public virtual void FileToForm()
        {
            // The lookup sources are filled before the grid is bound, so allocation-code editors
            // in the rows have values to offer.
            InitLookUpRipartizioni();
            _records.Locale = CultureInfo.InvariantCulture;
            // This dialog passes -1 and false, while the derived one passes a book type from 1 to
            // 9 and true.
            _ptrLavoro.PtrFileCreg.GetDataAdapterNOTransaction(_ptrLavoro.PtrFileCreg.QueryModificaCodiciRipartizioni(-1, false), _records);
            _vectRigoInput.Clear();
            foreach (DataRow row in _records.Rows)
            {
                _vectRigoInput.Add(new RigoDatiModificaCodiceRipartizioni());
                int r = _vectRigoInput.Count - 1;
                _vectRigoInput[r].NumeroRegistrazione = Convert.ToInt32(row["NRegistrazione"]);
                _vectRigoInput[r].TipoLibro = Convert.ToInt32(row["TipoLibro"]);
                _vectRigoInput[r].TipoLibroStringa = DefLibro.NomeLibro(_vectRigoInput[r].TipoLibro);
                _vectRigoInput[r].NumeroLibro = Convert.ToInt32(row["NumeroLibro"]);
                _vectRigoInput[r].ClasseArticolo = row["ClasseBreve"].ToString();
                _vectRigoInput[r].ClasseArticoloLunga = row["ClasseLunga"].ToString();
                _vectRigoInput[r].NSuddivisioneArticolo = Convert.ToInt32(row["Suddivisione1"]);
                _vectRigoInput[r].NSuddivisioneArticoloStringa = Calcoli.Utility.UtilityDialoghiVari.StringaSuddivisione(_vectRigoInput[r].NSuddivisioneArticolo, _ptrLavoro.SuddivisioniNumeriche);
                _vectRigoInput[r].Qta = Convert.ToDouble(row["QtaCalcolata"]);
                _vectRigoInput[r].CodiceRipa1 = row["Ripartizione1"].ToString();
                _vectRigoInput[r].CodiceRipa2 = row["Ripartizione2"].ToString();
                _vectRigoInput[r].CodiceRipa3 = row["Ripartizione3"].ToString();
                // Loaded codes are stored separately so the originals remain available after grid
                // edits change the CodiceRipa fields.
                _vectRigoInput[r].OldCodiceRipa1 = row["Ripartizione1"].ToString();
                _vectRigoInput[r].OldCodiceRipa2 = row["Ripartizione2"].ToString();
                _vectRigoInput[r].OldCodiceRipa3 = row["Ripartizione3"].ToString();
                // Convert.ToDateTime cannot convert DBNull, so a missing date leaves DataMisura as
                // constructed.
                if (!row.IsNull("DataMisura"))
                {
                    _vectRigoInput[r].DataMisura.Set(Convert.ToDateTime(row["DataMisura"]));
                }
            }
            // The grid is bound to the list instance itself, so edits in the grid change these
            // same objects later passed to compaction.
            _ptrDlgWinModifyCodiceRipartizioni.grdElencoRegistrazioni.ItemsSource = _vectRigoInput;
        }

        /// <summary>
        /// Afterwards the tables are null, so loading or compaction must not be called again on
        /// this instance.
        /// </summary>
        public void DisposeDati()
        {
            _records.Dispose();
            _recordsRipa1.Dispose();
            _recordsRipa2.Dispose();
            _recordsRipa3.Dispose();
            _records = null;
            _recordsRipa1 = null;
            _recordsRipa2 = null;
            _recordsRipa3 = null;
        }

        public void AggiornaDescrizioneArticolo(RoutedEventArgs e, GridControl ptrGridCtrl)
        {
            // Aggiorno la classificazione degli articoli
            if (ptrGridCtrl.SelectedItems.Count != 0)
            {
                // Only the first selected item is used; the as-cast yields null for any item that
                // is not this row type.
                RigoDatiModificaCodiceRipartizioni ptrR = ptrGridCtrl.SelectedItems[0] as RigoDatiModificaCodiceRipartizioni;
                
                // Reselecting the row already shown skips every query below.
                if (!oldRigoSelezionato.IsEqual(ptrR))
                {
                    oldRigoSelezionato.Assign(ptrR);
                    // The third argument is true only when the row has a non-zero subdivision,
                    // which decides whether the query also returns the subdivision text.
                    string query = _ptrLavoro.PtrMagazzino.PtrFileDt5Des.QueryElencoDescrizioni(ptrR.ClasseArticoloLunga, ptrR.NSuddivisioneArticolo, ptrR.NSuddivisioneArticolo != 0);
                    SetClasseSuddArticolo(ptrR.ClasseArticolo, ptrR.NSuddivisioneArticoloStringa);
                    DataTable dati = new DataTable();
                    dati.Locale = CultureInfo.InvariantCulture;

                    _ptrLavoro.PtrMagazzino.PtrFileDt5Des.GetDataAdapterNOTransaction(query, dati);

                    // Labels are reset before filling so values from the previously selected row
                    // do not linger.
                    SetDescrSuddArticolo("");
                    SetDescrArticolo(dati.Rows[0]["DescrizioneQRY"].ToString());
                    // A second row carries the subdivision description; with a single row the
                    // subdivision label stays empty.
                    if (dati.Rows.Count == 2)
                    {
                        SetDescrSuddArticolo(dati.Rows[1]["DescrizioneQRY"].ToString());
                    }
                    // One object is reused for all three levels, and each description is read
                    // right after its own lookup.
                    DatoRipartizione datiRipa = new DatoRipartizione();
                    // Levels with an empty code stay blank instead of keeping the previous row's
                    // text.
                    SetDescrRipa(1, "");
                    SetDescrRipa(2, "");
                    SetDescrRipa(3, "");
                    if (!string.IsNullOrEmpty(ptrR.CodiceRipa1))
                    {
                        _ptrLavoro.PtrFileRipartizioni.DatiRipartizione(1, ptrR.CodiceRipa1, datiRipa);
                        SetDescrRipa(1, datiRipa.DescrizioneQUERY);
                    }
                    if (!string.IsNullOrEmpty(ptrR.CodiceRipa2))
                    {
                        _ptrLavoro.PtrFileRipartizioni.DatiRipartizione(2, ptrR.CodiceRipa2, datiRipa);
                        SetDescrRipa(2, datiRipa.DescrizioneQUERY);
                    }
                    if (!string.IsNullOrEmpty(ptrR.CodiceRipa3))
                    {
                        _ptrLavoro.PtrFileRipartizioni.DatiRipartizione(3, ptrR.CodiceRipa3, datiRipa);
                        SetDescrRipa(3, datiRipa.DescrizioneQUERY);
                    }
                    dati.Dispose();
                    dati = null;
                }
            }
        }

        public void ApplicaModificheCodici()
        {
            Calcoli.Libri.LibroGenerico ptrStampa = null;
            // The work runs inside the progress dialog's worker; ptrStampa is captured from the
            // enclosing method.
            Action<BackgroundWorker> loadData = (bw) =>
            {
                ptrStampa = new Calcoli.Libri.LibroGenerico(_ptrLavoro);
                ptrStampa.CompattaRegistrazioni(_vectRigoInput, _records);
            };
            // No owner window is passed. The sub-label setting gives the dialog a secondary text
            // line under the title.
            ProgressDialog.Execute(null, "Compattazione delle registrazioni", loadData, ProgressDialogSettings.WithSubLabel);
        }
        #endregion

    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    class GestioneDialogoModifyNumeroLibroData : GestioneDialogoModifyCodiceRipartizioni
    {
        private DlgWinModifyNumeroLibroData _ptrDlgWinModifyNumeroLibroData;

        /// <summary>
        /// The base receives a null window and uses only the work pointer. The combo must be filled
        /// here, because CaricaDati reads its SelectedIndex on the first FileToForm.
        /// </summary>
        public GestioneDialogoModifyNumeroLibroData(DlgWinModifyNumeroLibroData ptrW, Lavoro ptr) : base(null, ptr)
        {
            Init();
            _ptrDlgWinModifyNumeroLibroData = ptrW;
            InitComboBoxTipoLibro();
        }

        private void Init()
        {
            _ptrDlgWinModifyNumeroLibroData = null;
        }

        private void InitComboBoxTipoLibro()
        {
            _ptrDlgWinModifyNumeroLibroData.cmbBoxTipoLibro.Items.Clear();
            // Order matters: entry index i is loaded as book type i + 1 in CaricaDati, so nine
            // entries give types 1 to 9.
            _ptrDlgWinModifyNumeroLibroData.cmbBoxTipoLibro.Items.Add(DefLibro.D_LIBRETTOMISURE);
            _ptrDlgWinModifyNumeroLibroData.cmbBoxTipoLibro.Items.Add(DefLibro.D_MANOOPERA);
            _ptrDlgWinModifyNumeroLibroData.cmbBoxTipoLibro.Items.Add(DefLibro.D_MEZZIOPERA);
            _ptrDlgWinModifyNumeroLibroData.cmbBoxTipoLibro.Items.Add(DefLibro.D_MATERIALI);
            _ptrDlgWinModifyNumeroLibroData.cmbBoxTipoLibro.Items.Add(DefLibro.D_LISTADEIFERRI);
            _ptrDlgWinModifyNumeroLibroData.cmbBoxTipoLibro.Items.Add(DefLibro.D_LISTAFATTURE);
            _ptrDlgWinModifyNumeroLibroData.cmbBoxTipoLibro.Items.Add(DefLibro.D_MATERIALIPIEOPERA);
            _ptrDlgWinModifyNumeroLibroData.cmbBoxTipoLibro.Items.Add(DefLibro.D_RISERVEIMPRESA);
            _ptrDlgWinModifyNumeroLibroData.cmbBoxTipoLibro.Items.Add(DefLibro.D_OPERECORPO);
            // Index 0 selects book type 1 on first load.
            _ptrDlgWinModifyNumeroLibroData.cmbBoxTipoLibro.SelectedIndex = 0;
        }

        private void CaricaDati()
        {
            // Rows left from the previously selected book type are cleared before reloading.
            Records.Locale = CultureInfo.InvariantCulture;
            Records.Rows.Clear();
            // The query receives the combo position plus one: picking the fourth entry (index 3)
            // loads book type 4.
            PtrLavoro.PtrFileCreg.GetDataAdapterNOTransaction( PtrLavoro.PtrFileCreg.QueryModificaCodiciRipartizioni(_ptrDlgWinModifyNumeroLibroData.cmbBoxTipoLibro.SelectedIndex + 1, true), Records);
            VectRigoInput.Clear();
            foreach (DataRow row in Records.Rows)
            {
                VectRigoInput.Add(new RigoDatiModificaCodiceRipartizioni());
                int r = VectRigoInput.Count - 1;
                VectRigoInput[r].NumeroRegistrazione = Convert.ToInt32(row["NRegistrazione"]);
                VectRigoInput[r].TipoLibro = Convert.ToInt32(row["TipoLibro"]);
                VectRigoInput[r].TipoLibroStringa = DefLibro.NomeLibro(VectRigoInput[r].TipoLibro);
                VectRigoInput[r].NumeroLibro = Convert.ToInt32(row["NumeroLibro"]);
                // OldNumeroLibro holds the loaded value that change detection compares against.
                VectRigoInput[r].OldNumeroLibro = Convert.ToInt32(row["NumeroLibro"]);
                VectRigoInput[r].ClasseArticolo = row["ClasseBreve"].ToString();
                VectRigoInput[r].ClasseArticoloLunga = row["ClasseLunga"].ToString();
                VectRigoInput[r].NSuddivisioneArticolo = Convert.ToInt32(row["Suddivisione1"]);
                VectRigoInput[r].NSuddivisioneArticoloStringa = Calcoli.Utility.UtilityDialoghiVari.StringaSuddivisione(VectRigoInput[r].NSuddivisioneArticolo, PtrLavoro.SuddivisioniNumeriche);
                VectRigoInput[r].Qta = Convert.ToDouble(row["QtaCalcolata"]);
                VectRigoInput[r].CodiceRipa1  = row["Ripartizione1"].ToString();
                VectRigoInput[r].CodiceRipa2 = row["Ripartizione2"].ToString();
                VectRigoInput[r].CodiceRipa3 = row["Ripartizione3"].ToString();
                if (!row.IsNull("DataMisura"))
                {
                    // DataMisura and OldDataMisura keep the loaded date, while DataMisuraDateTime
                    // is the value bulk edits overwrite. Change detection compares DataMisura with
                    // DataMisuraDateTime.
                    VectRigoInput[r].DataMisura.Set(Convert.ToDateTime(row["DataMisura"]));
                    VectRigoInput[r].OldDataMisura.Set(Convert.ToDateTime(row["DataMisura"]));
                    VectRigoInput[r].DataMisuraDateTime = Convert.ToDateTime(row["DataMisura"]);
                }
            }
            _ptrDlgWinModifyNumeroLibroData.grdElencoRegistrazioni.ItemsSource = VectRigoInput;
            // RefreshData is needed because the same list instance may already be bound from an
            // earlier load, so reassigning ItemsSource alone may not redraw.
            _ptrDlgWinModifyNumeroLibroData.grdElencoRegistrazioni.RefreshData();
        }

        private bool VerificaDatiModificati()
        {
            foreach (RigoDatiModificaCodiceRipartizioni rigo in VectRigoInput)
            {
                // Stops at the first row whose book number or date differs from what was loaded.
                if (rigo.NumeroLibro != rigo.OldNumeroLibro || rigo.DataMisura.ToDateTime != rigo.DataMisuraDateTime)
                    return true;
            }
            return false;
        }
        //------------------------------------------------------------
        #region override delle funzioni di settaggio
        protected override void SetClasseSuddArticolo(string c, string s)
        {
            _ptrDlgWinModifyNumeroLibroData.txtBlockClasseArticolo.Text = c;
            _ptrDlgWinModifyNumeroLibroData.txtBlockSuddArticolo.Text = s;
        }
        protected override void SetDescrArticolo(string s)
        {
            _ptrDlgWinModifyNumeroLibroData.txtBlockDescrArticolo.Text = s;
        }
        protected override void SetDescrSuddArticolo(string s)
        {
            _ptrDlgWinModifyNumeroLibroData.txtBlockDescrSuddArticolo.Text = s;
        }
        protected override void SetDescrRipa(int l, string s)
        {
            if (l == 1)
                _ptrDlgWinModifyNumeroLibroData.txtBlockRipa1.Text = s;
            else if (l == 2)
                _ptrDlgWinModifyNumeroLibroData.txtBlockRipa2.Text = s;
            else
                _ptrDlgWinModifyNumeroLibroData.txtBlockRipa3.Text = s;
        }
        #endregion
        //------------------------------------------------------------
        #region Blocco FileToForm
        public override void FileToForm()
        {
            // Replaces base loading entirely, so InitLookUpRipartizioni and the null base window
            // are never touched.
            CaricaDati();
        }

        public void CambioSelezioneTipoLibro()
        {
            // CaricaDati rebuilds the list, so pending edits are offered for saving first and are
            // discarded if the user answers No.
            if (VerificaDatiModificati())
            {
                if (DXMessageBox.Show("Sono state modificate delle registrazioni, desiderate confermare la modifica ?", "Conferma", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    FormToFile();
                }
            }
            CaricaDati();
        }

        public void FormToFile()
        {
            foreach (RigoDatiModificaCodiceRipartizioni rigo in VectRigoInput)
            {
                if (rigo.NumeroLibro != rigo.OldNumeroLibro || rigo.DataMisura.ToDateTime != rigo.DataMisuraDateTime)
                {
                    // The same filter string locates the DataRow and serves as the update
                    // condition.
                    string query = "NRegistrazione=" + rigo.NumeroRegistrazione.ToString();
                    DataRow[] ptrR = Records.Select(query);
                    // The book number is always copied; if only the date changed, it rewrites the
                    // unchanged value.
                    ptrR[0]["NumeroLibro"] = rigo.NumeroLibro;
                    if (rigo.DataMisura.ToDateTime != rigo.DataMisuraDateTime)
                        ptrR[0]["DataMisura"] = rigo.DataMisuraDateTime;
                    // Each changed row is written on its own, so a failure partway leaves earlier
                    // rows already saved.
                    PtrLavoro.PtrFileCreg.ScriviRecordUpDate(ptrR[0], query);
                }
            }
        }

        public void ModificaRegistrazioniInBlocco(ObservableCollectionCore<object> rowsSelected)
        {
            if (rowsSelected.Count > 1)
            {
                // An empty field gives 0, which leaves book numbers untouched. For example, three
                // rows with "5" and no date all get book 5 and keep their dates.
                int nLi = string.IsNullOrEmpty(_ptrDlgWinModifyNumeroLibroData.spnEdNumeroNewLibro.Text) ? 0 : Convert.ToInt32(_ptrDlgWinModifyNumeroLibroData.spnEdNumeroNewLibro.Text);
                // The date stays empty unless the date editor has text, and an empty date leaves
                // measurement dates untouched.
                ElreDex.Date.TsCsDate data = new ElreDex.Date.TsCsDate();
                if (!string.IsNullOrEmpty(_ptrDlgWinModifyNumeroLibroData.dtEdNuovaData.Text))
                {
                    data.Set(_ptrDlgWinModifyNumeroLibroData.dtEdNuovaData.DateTime);
                }
                foreach (RigoDatiModificaCodiceRipartizioni rigo in rowsSelected)
                {
                    if (nLi != 0)
                    {
                        rigo.NumeroLibro = nLi;
                    }
                    if (!data.IsEmpty())
                    {
                        rigo.DataMisuraDateTime = data.ToDateTimeNew;
                    }
                }
                // Properties were set on the row objects directly, so the grid is refreshed to
                // show them.
                _ptrDlgWinModifyNumeroLibroData.grdElencoRegistrazioni.RefreshData();
            }
            else
            {
                // Shown when fewer than two registrations are selected; nothing is changed.
                DXMessageBox.Show("Dovete selezionare più di una registrazione !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
        #endregion
    }

}
