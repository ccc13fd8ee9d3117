/*
 * Handles the dialog that changes the general data of a registration, building on the shared
 * registration-section logic of the base class. The constructor stores the dialog and the Lavoro,
 * then resets the captured values. InizializzaDati fills the combos and the article table.
 * EnabledControlliDataSchema turns the number and date controls on or off according to the book
 * type. DisplayDatiRegistrazione snapshots the dialog's choices into fields that callers read
 * through the properties. IsAvviaCambioDatiGeneraliRegistrazione then checks that an article was
 * chosen.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using TsPvtDevExCSharp46x86;
using ElreDex;
using ElreDex.Date;
using System.Data.Common;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.RichEdit;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.NavBar;
using DevExpress.Xpf.Docking;
using TsWordProcessorNet46x86;

using ComWin2016.Dialoghi.Libri;
using ComWin2016.Files.ABase;
using ComWin2016.Files;



namespace ComWin2016.GestoreDialoghi.Libri
{
    internal class GestoreDialogoCambioDtgRegistrazione : GstSezioneDatiGenRegistrazioneRedazLibro
    {        

        /// <summary>
        /// Kept so DisplayDatiRegistrazione can check whether the work uses allocation codes.
        /// </summary>
        private Calcoli.Gestione.Lavoro _ptrLavoro;

        private DlgWinCambioDtgRegistrazione _ptrDlgWinCambioDtgRegistrazione;

        /// <summary>
        /// Captured values, reset by Init and filled only by DisplayDatiRegistrazione.
        /// </summary>
        private string _codRipa1;
        private string _codRipa2;
        private string _codRipa3;
        private Int32 _tLibro;
        private Int32 _nLibro;
        private TsCsDate _data;
        private string _cls;
        private int _nSudd;


        public string CodiceRipartiz1
        {
            get { return _codRipa1; }
        }

        public string CodiceRipartiz2
        {
            get { return _codRipa2; }
        }

        public string CodiceRipartiz3
        {
            get { return _codRipa3; }
        }


        public Int32 TipoLibro
        {
            get { return _tLibro; }
        }

        public Int32 NumeroLibro
        {
            get { return _nLibro; }
        }

        public TsCsDate Data
        {
            get { return _data; }
        }

        public string ClasseCorta
        {
            get { return _cls; }
        }

        public int Suddivisione
        {
            get { return _nSudd; }
        }


        public GestoreDialogoCambioDtgRegistrazione(DlgWinCambioDtgRegistrazione _ptrDlg, Calcoli.Gestione.Lavoro ptr)
            : base(ptr)
        {

            _ptrDlgWinCambioDtgRegistrazione = _ptrDlg;

            _ptrLavoro = ptr;

            // Alloca must run before Init, because Init calls MakeZero on the date object that
            // Alloca creates.
            Alloca();

            Init();
        }


        private void Alloca()
        {
            _data = new TsCsDate();
        }

        private void Init()
        {
            _codRipa1 = "";
            _codRipa2 = "";
            _codRipa3 = "";
            _tLibro = 0;
            _nLibro = 0;
            _data.MakeZero();
            _cls = "";
            _nSudd = 0;
        }

        /// <summary>
        /// Returns the code part of a combo entry for levels 1 to 3, with any other level treated
        /// as empty. For example, "A01 - Scavi" becomes "A01". An empty selection returns "".
        /// </summary>
        private string CodiceRipartizioneComboBox(int livello)
        {
            string codice = "";

            if (livello == 1)
            {
                codice = _ptrDlgWinCambioDtgRegistrazione.cmbBoxRipa1.Text;
            }
            else if (livello == 2)
            {
                codice = _ptrDlgWinCambioDtgRegistrazione.cmbBoxRipa2.Text;
            }
            else if (livello == 3)
            {
                codice = _ptrDlgWinCambioDtgRegistrazione.cmbBoxRipa3.Text;
            }

            if (!string.IsNullOrEmpty(codice))
            {
                return codice.Substring(0, codice.IndexOf(" - ") );
            }

            return "";

        }

        protected override void EnabledControlliDataSchema() 
        {
            // Tipo libro index 0 disables the book number, measure date and date list. Any other
            // index enables them. The base class then adjusts these same controls.
            _ptrDlgWinCambioDtgRegistrazione.txtEdNumeroLibro.IsEnabled = (_ptrDlgWinCambioDtgRegistrazione.cmbBoxTipoLibro.SelectedIndex != 0);
            _ptrDlgWinCambioDtgRegistrazione.dtEdDataMisura.IsEnabled = (_ptrDlgWinCambioDtgRegistrazione.cmbBoxTipoLibro.SelectedIndex != 0);
            _ptrDlgWinCambioDtgRegistrazione.lkUpEditElencoDateLibro.IsEnabled = (_ptrDlgWinCambioDtgRegistrazione.cmbBoxTipoLibro.SelectedIndex != 0);


            AggiornaControlliNumeroDataSchema(_ptrDlgWinCambioDtgRegistrazione.txtEdNumeroLibro, _ptrDlgWinCambioDtgRegistrazione.dtEdDataMisura,
                _ptrDlgWinCambioDtgRegistrazione.cmbBoxTipoLibro, _ptrDlgWinCambioDtgRegistrazione.lkUpEditElencoDateLibro);

        }


        public override void InizializzaDati() 
        {
            // The allocation combos are built first, then the book type with its number and date
            // controls, then the article table. The article table reads the book type and number
            // controls, so it comes last.
            ComponiComboBoxRipartizioni(_ptrDlgWinCambioDtgRegistrazione.cmbBoxRipa1, _ptrDlgWinCambioDtgRegistrazione.cmbBoxRipa2, _ptrDlgWinCambioDtgRegistrazione.cmbBoxRipa3);

            ComponiComboBoxTipoLibro(_ptrDlgWinCambioDtgRegistrazione.cmbBoxTipoLibro, _ptrDlgWinCambioDtgRegistrazione.txtEdNumeroLibro, 
                _ptrDlgWinCambioDtgRegistrazione.dtEdDataMisura, _ptrDlgWinCambioDtgRegistrazione.lkUpEditElencoDateLibro, null);

            // The article table is filled according to the chosen article/price type, the search
            // mode and text, and the current book and date.
            RiempiTabellaQueryArticoli(_ptrDlgWinCambioDtgRegistrazione.rdBtnTipoArticoliEPrezzi,
                    _ptrDlgWinCambioDtgRegistrazione.txtEdQryClsDescr, _ptrDlgWinCambioDtgRegistrazione.rdBtnTipoRicercaQryClasse,
                    _ptrDlgWinCambioDtgRegistrazione.cmbBoxTipoLibro, _ptrDlgWinCambioDtgRegistrazione.grdCtrlElencoArticoliIMisure,
                     _ptrDlgWinCambioDtgRegistrazione.treeListViewEArticoli, _ptrDlgWinCambioDtgRegistrazione.txtEdNumeroLibro,
                     _ptrDlgWinCambioDtgRegistrazione.dtEdDataMisura);

        }

          
        public void DisplayDatiRegistrazione(string clsCorta, int nSudd, string nSuddStr, int nl)
        {

            // Resets every field first, so values from an earlier call never carry over. When
            // allocations are not in use, the three codes stay "".
            Init();
            
            if (_ptrLavoro.UtilizzoRipartizioni)
            {
                _codRipa1 = CodiceRipartizioneComboBox(1);
                _codRipa2 = CodiceRipartizioneComboBox(2);
                _codRipa3 = CodiceRipartizioneComboBox(3);
            }
            
            // The book type is stored as the combo index, while the book number comes from the nl
            // argument and not from the text box.
            _tLibro = _ptrDlgWinCambioDtgRegistrazione.cmbBoxTipoLibro.SelectedIndex;
            _nLibro = nl;
            // Copies the date editor's current value into the date object created in Alloca.
            _data.Set(_ptrDlgWinCambioDtgRegistrazione.dtEdDataMisura.DateTime);
            _cls = clsCorta;
            _nSudd = nSudd;
        }

        public Boolean IsAvviaCambioDatiGeneraliRegistrazione()
        {
            bool ret = false;


            // Only the short class decides the result. An empty class, including the state right
            // after construction or after a call with an empty clsCorta, shows a warning and
            // returns false.
            if (!string.IsNullOrEmpty(_cls))
            {
                ret = true;
            }
            else
            {
                DXMessageBox.Show("NON avete selezionato alcun articolo dell'E.P.", "Avviso", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            return ret;
        }
    }

}
