/*
 * Lets the user round a quantity for a book entry, either by typing a target quantity or a target
 * amount. It then shows the calculated quantity, the rounded quantity and the deduced amount. The
 * host supplies the starting quantity, unit price, decimal digits and dialog manager through
 * write-only properties. Each input box's LostFocus parses its text and calls Elabora, which
 * recomputes and then refreshes all five boxes through DisplayValori. The host reads the result
 * from QtaArrotondata, and OK or Cancel is passed to the manager.
 */
namespace ComWin2016.Dialoghi.Libri
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using ComWin2016.Calcoli.Gestione;
    using ElreDex.Arrotondamenti;

    public partial class DlgPageArrotondamentoQuantita : UserControl
    {
        /// <summary>
        /// Last parsed values of the two input boxes. They persist between recomputations, so a
        /// non-zero quantity keeps precedence over an amount typed later.
        /// </summary>
        private double _qtaInput;
        private double _impoInput;
        private int _nCifreDecMisure;

        private double _qtaArr;
        private double _importoFinale;
        private double _qtaCalcolata;
        private double _qtaArrotondata;
        /// <summary>
        /// Starting quantity set through QuantitaDaArrotondare. Elabora works on the difference
        /// from it.
        /// </summary>
        private double _oldQuantita;
        private double _importoDesunto;
        private double _prezzoUnitario;

        /// <summary>
        /// Null after Init, so it must be assigned through PtrGstDialogoRedazioneLibro before OK or
        /// Cancel is pressed.
        /// </summary>
        private ComWin2016.GestoreDialoghi.Libri.GestoreDialogoRedazioneLibro _ptrGstDialogoRedazioneLibro;

        #region Properties
        public double QuantitaDaArrotondare
        {
            // The same value becomes the baseline for both calculation paths, so it has to be set
            // before the user edits anything.
            set
            {
                txtEDQtaDaArrotondare.Text = value.ToString();

                this._qtaCalcolata = value;
                this._qtaArr = value;
                this._oldQuantita = value;
            }
        }

        public double PrezzoUnitario
        {
            set
            {
                this._prezzoUnitario = value;
            }
        }

        /// <summary>
        /// Holds the rounded difference from the starting quantity, not the total. It stays 0 until
        /// Elabora has run.
        /// </summary>
        public double QtaArrotondata
        {
            get{return this._qtaArrotondata;}
        }

        public int NumeroCifreDecimaliMisure
        {
            set{this._nCifreDecMisure = value;}
        }

        internal ComWin2016.GestoreDialoghi.Libri.GestoreDialogoRedazioneLibro PtrGstDialogoRedazioneLibro
        {
            set{this._ptrGstDialogoRedazioneLibro = value;}
        }
        #endregion

        #region Costruttori e distruttori
        public DlgPageArrotondamentoQuantita()
        {
            InitializeComponent();

            this.Init();
        }

        private void Init()
        {
            this._qtaInput          = 0;
            this._impoInput         = 0;
            this._nCifreDecMisure   = 0;

            this._qtaArr            = 0;
            this._importoFinale     = 0;
            this._qtaCalcolata      = 0;
            this._qtaArrotondata    = 0;
            this._oldQuantita       = 0;
            this._importoDesunto    = 0;

            this._ptrGstDialogoRedazioneLibro = null;
        }
        #endregion

        #region Eventi
        /// <summary>
        /// Empty, unparsable or zero text leaves the stored quantity unchanged and skips
        /// recomputation. TryParse reads the text using the current culture.
        /// </summary>
        private void txtEDQtaDaArrotondare_LostFocus(object sender, EventArgs e)
        {
            if (this.txtEDQtaDaArrotondare.Text.Trim().Length != 0)
            {
                double qta;
                if (!double.TryParse(this.txtEDQtaDaArrotondare.Text, out qta))
                {
                    return;
                }
                this._qtaInput = qta;
                if (this._qtaInput != 0)
                {
                    this.Elabora();
                }
            }
        }

        private void txtEdImpoDaRaggiungere_LostFocus(object sender, EventArgs e)
        {
            if (this.txtEdImpoDaRaggiungere.Text.Trim().Length != 0)
            {
                double impo;
                if (!double.TryParse(this.txtEdImpoDaRaggiungere.Text, out impo))
                {
                    return;
                }
                this._impoInput = impo;
                if (this._impoInput != 0)
                {
                    this.Elabora();
                }
            }
        }

        /// <summary>
        /// Quantities are rounded with _nCifreDecMisure digits and amounts always with 2. A
        /// non-zero typed quantity is used first, otherwise a non-zero amount; with neither, only
        /// the display is refreshed.
        /// </summary>
        private void Elabora()
        {
            ValoreArrotondato quantitaArrotondata = new ValoreArrotondato();
            quantitaArrotondata.SetNumeroCifreDecimali(this._nCifreDecMisure);

            ValoreArrotondato importoArrotondato = new ValoreArrotondato();
            importoArrotondato.SetNumeroCifreDecimali(2);

            this._qtaArr        = this._qtaInput;
            this._importoFinale = this._impoInput;

            if (this._qtaArr != 0)
            {
                // Example: starting 10, typed 12.5 and price 4, with no rounding needed. The
                // difference is 2.5, rounded to 2.5, and the deduced amount is 4 × (2.5 + 10) =
                // 50.
                this._qtaCalcolata  = this._qtaArr - this._oldQuantita;
                quantitaArrotondata.Arrotonda(this._qtaCalcolata);
                this._qtaArrotondata = quantitaArrotondata.ValoreArrotondatoDouble;

                importoArrotondato.Arrotonda(this._prezzoUnitario * (this._qtaArrotondata + this._oldQuantita));
                this._importoDesunto = importoArrotondato.ValoreArrotondatoDouble;
            }
            else if (this._importoFinale != 0)
            {
                // With a zero price the amount itself is taken as the quantity, which avoids
                // dividing by zero.
                if (this._prezzoUnitario != 0) 
                {
                    this._qtaCalcolata = this._importoFinale / this._prezzoUnitario;
                }
                else
                {
                    this._qtaCalcolata = this._importoFinale;
                }

                // The calculated quantity stored here is the total, while the rounded value is the
                // difference from the starting quantity. The deduced amount below is the price
                // times that difference.
                quantitaArrotondata.Arrotonda(this._qtaCalcolata - this._oldQuantita);
                this._qtaArrotondata = quantitaArrotondata.ValoreArrotondatoDouble;

                importoArrotondato.Arrotonda(this._prezzoUnitario * this._qtaArrotondata);
                this._importoDesunto = importoArrotondato.ValoreArrotondatoDouble;
            }

            // Also rewrites both input boxes, so typed text is replaced by the double's default
            // formatting.
            this.DisplayValori();
	    }
        #endregion

        #region Funzioni d'evento
        private void DisplayValori()
        {
            this.txtEDQtaDaArrotondare.Text = this._qtaArr.ToString();
            this.txtEdImpoDaRaggiungere.Text = this._importoFinale.ToString();
            this.txtEdQtaCalcolata.Text = this._qtaCalcolata.ToString();
            this.txtEdQtaArrotondata.Text = this._qtaArrotondata.ToString();
            this.txtEdImportoDesunto.Text = this._importoDesunto.ToString();
        }
        #endregion

        #region Dichiarazioni di eventi
        /// <summary>
        /// Only notifies the manager; the caller reads QtaArrotondata itself.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this._ptrGstDialogoRedazioneLibro.InputArrotondaQtaOK();
        }

        private void btnAnnulla_Click(object sender, RoutedEventArgs e)
        {
            this._ptrGstDialogoRedazioneLibro.InputMisureCANCEL();
        }
        #endregion
    }
}
