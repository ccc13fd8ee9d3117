/*
 * Input page for a single measurement typed as a formula. The text is handed to a TsPvc evaluator,
 * errors appear in a message box, and valid input is reported to the book-editing manager through
 * OK or Enter. It also opens dialogs for a precomputed formula and for adding or listing image and
 * PDF attachments of the given CDES row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ElreDex.Arrotondamenti;
using ComWin2016.Calcoli.FilesComWin;

namespace ComWin2016.Dialoghi.Libri
{
    public partial class DlgPageInputSingolaMisura : UserControl
    {
        private ComWin2016.GestoreDialoghi.Libri.GestoreDialogoRedazioneLibro _ptrGstDialogoRedazioneLibro;
        private TsPvc                                                         pvc;
        private DatiFileCdes                                                  _ptrRigoCDES;
        private int                                                           _nCifreDecimali;

        #region Properties
        /// <summary>
        /// Evaluates nothing itself: it rounds the result of the text last assigned in
        /// VerificaMisuraInserita. It therefore reflects the box only after a check has run.
        /// </summary>
        public double Risultato
        {
            get
            {
                ValoreArrotondato valRis = new ValoreArrotondato();
                valRis.SetNumeroCifreDecimali(this._nCifreDecimali);
                valRis.Arrotonda(this.pvc.Risultato());

                return valRis.ValoreArrotondatoDouble;
            }
        }

        /// <summary>
        /// Digits used both for rounding Risultato and by the precomputed-formula dialog. The
        /// constructor defaults them to 2.
        /// </summary>
        public int CifreDecimaliCalcolatrice
        {
            set { this._nCifreDecimali = value;}
        }
        #endregion

        internal DlgPageInputSingolaMisura(ComWin2016.GestoreDialoghi.Libri.GestoreDialogoRedazioneLibro ptr, DatiFileCdes rCDES)
        {
            InitializeComponent();
            this._ptrGstDialogoRedazioneLibro = ptr;
            this._ptrRigoCDES                 = rCDES;
            this._nCifreDecimali              = 2;

            this.pvc = new TsPvc();
        }

        #region Dichiarazioni di eventi
        /// <summary>
        /// The current text must evaluate before the dialog opens. A formula returned from it
        /// replaces the text but is only checked at the next OK or Enter.
        /// </summary>
        private void btnFormula_Click(object sender, RoutedEventArgs e)
        {
            if (this.VerificaMisuraInserita())
            {
                DlgWinInputFormulaPrecalcolata dlg = new DlgWinInputFormulaPrecalcolata(this._nCifreDecimali);
                dlg.ShowDialog();
                if (!string.IsNullOrEmpty(dlg.Formula))
                {
                    this.txtEditMisura.Text = dlg.Formula;
                }
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (this.VerificaMisuraInserita())
            {
                this._ptrGstDialogoRedazioneLibro.InputMisureOK();
            }
        }

        private void btnAnnulla_Click(object sender, RoutedEventArgs e)
        {
            this._ptrGstDialogoRedazioneLibro.InputMisureCANCEL();
        }

        /// <summary>
        /// Loads the text into the evaluator on every call, which is also what updates the value
        /// behind Risultato.
        /// </summary>
        private bool VerificaMisuraInserita()
        {
            this.pvc.Assign(this.txtEditMisura.Text);
            if (this.pvc.IsError())
           {
                DevExpress.Xpf.Core.DXMessageBox.Show(this.pvc.GetLastError(), "Errore", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Enter confirms and asks the manager for a new row. Escape cancels only after the user
        /// answers Yes.
        /// </summary>
        private void txtEditMisura_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (this.VerificaMisuraInserita())
                {
                    this._ptrGstDialogoRedazioneLibro.InputMisureOKeNuovaRiga();
                }
            }

            if (e.Key == Key.Escape)
            {
                if (DevExpress.Xpf.Core.DXMessageBox.Show("Desiderate uscire dall'inserimento di questa misura ?", "Conferma", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    this._ptrGstDialogoRedazioneLibro.InputMisureCANCEL();
                }
            }
        }

        private void btnAddDocumento_Click(object sender, RoutedEventArgs e)
        {
            // Passes the manager's current book type, which selects the numbering counter the
            // attachment window uses.
            DlgWinAddImgPdf dlg = new DlgWinAddImgPdf(this._ptrGstDialogoRedazioneLibro.GetTipoLibroAttuale(), this._ptrGstDialogoRedazioneLibro.PtrLavoro, this._ptrRigoCDES);
            dlg.ShowDialog();
        }

        private void btnElencoDocumenti_Click(object sender, RoutedEventArgs e)
        {
            DlgWinModifyDeleteImgPdf dlg = new DlgWinModifyDeleteImgPdf(this._ptrGstDialogoRedazioneLibro.PtrLavoro, this._ptrRigoCDES);
            dlg.ShowDialog();
        }
        #endregion
    }
}
