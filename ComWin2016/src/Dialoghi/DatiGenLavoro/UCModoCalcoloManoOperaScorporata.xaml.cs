/*
 * Lets the user pick one of three calculation types for scorporated mano d'opera, reading the
 * current type from a FileDatiGeneraliLavoro. The constructor loads the stored type into both the
 * current and the original field, checks the matching button and runs its click handler. Each
 * click handler goes through DisplayEsempio, which records the type, unchecks the other two
 * buttons and shows a fixed worked example. Callers can compare TipoCalcolo with TipoCalcoloOLD to
 * see whether the choice changed.
 */
using System.Windows.Controls;
using ComWin2016.Calcoli.FilesComWin;

namespace ComWin2016.Dialoghi.DatiGenLavoro
{

    public partial class UCModoCalcoloManoOperaScorporata 
    {
        private FileDatiGeneraliLavoro _fDatiGeneraliLavoro;
        private int _tipoCalcolo;
        /// <summary>
        /// Holds the type read at construction; nothing in this control changes it afterwards.
        /// </summary>
        private int _tipoCalcoloOLD;

        internal int TipoCalcolo => _tipoCalcolo;
        internal int TipoCalcoloOLD => _tipoCalcoloOLD;

        #region Construttore e Load
        internal UCModoCalcoloManoOperaScorporata(FileDatiGeneraliLavoro ptr)
        {
            this.InitializeComponent();

            _fDatiGeneraliLavoro = ptr;
            // If the stored type is not 1, 2 or 3, no button is checked and the example fields are
            // not filled, but TipoCalcolo still holds that value.
            _tipoCalcoloOLD = _tipoCalcolo = ptr.GetTipoCalcoloManoOperaScorporata();

            if (_tipoCalcolo == 1)
            {
                this.btnTipo1.IsChecked = true;
                // The handlers ignore sender and arguments, so calling them with null only fills
                // the example.
                btnTipo1_Click(null, null);
            }
            else
                if (_tipoCalcolo == 2)
                {
                    this.btnTipo2.IsChecked = true;
                    btnTipo2_Click(null, null);
                }
                else
                    if (_tipoCalcolo == 3)
                    {
                        this.btnTipo3.IsChecked = true;
                        btnTipo3_Click(null, null);
                    }
        }
        #endregion Construttore e Load

        #region Eventi principali
        private void btnTipo1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DisplayEsempio(1);
        }

        private void btnTipo2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DisplayEsempio(2);
        }

        private void btnTipo3_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DisplayEsempio(3);
        }
        #endregion

        #region DisplayEsempio
        /// <summary>
        /// The type is stored before the switch, so a value other than 1 to 3 is recorded without
        /// changing the display. The examples add up: type 1 shows 80,00 plus 20,00 safety for
        /// 100,00, with mano d'opera 32,00 equal to 40% of 80,00; type 2 shows 44,50 plus 15,50
        /// plus 40,00, also 100,00.
        /// </summary>
        private void DisplayEsempio(int tipo)
        {
            _tipoCalcolo = tipo;
            switch (tipo)
            {
                case 1:
                    {
                        this.btnTipo2.IsChecked = false;
                        this.btnTipo3.IsChecked = false;

                        this.txtBlkPrzLavorazione.Text = "80,00";
                        this.txtBlkPercSicurezza.Text = "20,00%";
                        this.txtBlkPrezzoSicurezza.Text = "20,00";
                        this.txtBlkPerManoOpera.Text = "40,00%";
                        this.txtBlkPrzManoOpera.Text = "32,00";
                        this.txtBlkPrezzoTotale.Text = "100,00";
                        break;
                    }
                case 2:
                    {
                        this.btnTipo1.IsChecked = false;
                        this.btnTipo3.IsChecked = false;

                        this.txtBlkPrzLavorazione.Text = "44,50";
                        this.txtBlkPercSicurezza.Text = "15,50%";
                        this.txtBlkPrezzoSicurezza.Text = "15,50";
                        this.txtBlkPerManoOpera.Text = "40,00%";
                        this.txtBlkPrzManoOpera.Text = "40,00";
                        this.txtBlkPrezzoTotale.Text = "100,00";
                        break;
                    }
                case 3:
                    {
                        this.btnTipo1.IsChecked = false;
                        this.btnTipo2.IsChecked = false;

                        this.txtBlkPrzLavorazione.Text = "30,00";
                        this.txtBlkPercSicurezza.Text = "0,00%";
                        this.txtBlkPrezzoSicurezza.Text = "30,00";
                        this.txtBlkPerManoOpera.Text = "0,00%";
                        this.txtBlkPrzManoOpera.Text = "40,00";
                        this.txtBlkPrezzoTotale.Text = "100,00";
                        break;
                    }
            }
        }
        #endregion
    }
}
