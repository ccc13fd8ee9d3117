/*
 * Modal dialog shown when an article's class already exists in the price list. The caller sets
 * PtrLavoro and ClassePresente, shows the window, then reads the result: either OK is true with
 * NewClasseCorta holding a validated new class, or OverWrite is true with NewClasseCorta empty. If
 * the window is closed any other way, both flags stay false. Verifica checks the typed class first
 * for format with VerificaInputClasse, then for existence through
 * PtrLavoro.PtrMagazzino.IsEsisteClasse. The constructor flag chooses which article set that
 * existence check uses.
 */
using DevExpress;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;

namespace ComWin2016.Dialoghi.Generici
{
    public partial class DlgWinArticoloEpPresente : DXWindow
    {
        private string clsPres;
        private Calcoli.Gestione.Lavoro _pLav;
        private string nCls;
        private bool _ok;
        private bool _overw;
        private bool _flagArticoliAP;

        public string ClassePresente
        {
            get { return clsPres; }
            set
            {
                clsPres = value;
                // The setter also rewrites the warning text, so it needs txtBlockMsg to exist,
                // meaning after InitializeComponent.
                txtBlockMsg.Text = " ATTENZIONE : L'articolo con classe [ " + clsPres + " ] è già presente nell'elenco prezzi ! ";
            }
        }

        public Calcoli.Gestione.Lavoro PtrLavoro
        {
            get { return _pLav; }
            set { _pLav = value; }
        }

        public string NewClasseCorta
        {
            get { return nCls; }
            set { nCls = value; }
        }

        public bool OK
        {
            get { return _ok; }
            set { _ok = value; }
        }

        public bool OverWrite
        {
            get { return _overw; }
            set { _overw = value; }
        }

        /// <summary>
        /// Init runs after InitializeComponent because setting ClassePresente writes to a control.
        /// </summary>
        public DlgWinArticoloEpPresente()
        {
            InitializeComponent();
            this.Init();
            _flagArticoliAP = false;
        }
        public DlgWinArticoloEpPresente(bool flagAp)
        {
            InitializeComponent();
            this.Init();
            _flagArticoliAP = flagAp;
        }

        private void Init()
        {
            ClassePresente = "";
            PtrLavoro = null;
            NewClasseCorta = "";
            OK = false;
            OverWrite = false;
        }

        /// <summary>
        /// The format check comes first, so the magazzino lookup runs only on syntactically correct
        /// input. PtrLavoro must be set before this runs, or the lookup dereferences null. Each
        /// failure shows its own warning and returns false.
        /// </summary>
        private bool Verifica()
        {
            bool flag = false;
            ComWin2016.GestoreDialoghi.Utility.VerificaInputClasse vCls = new ComWin2016.GestoreDialoghi.Utility.VerificaInputClasse();

            if (!vCls.IsClasseCorretta(txtEditNewClasse.Text))
            {
                DXMessageBox.Show("La classe inserita non è corretta !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }
            else if (PtrLavoro.PtrMagazzino.IsEsisteClasse(txtEditNewClasse.Text, _flagArticoliAP))
            {
                DXMessageBox.Show("La nuova classe [ " + txtEditNewClasse.Text + " ] è già presente nell'elenco prezzi !", "Avviso", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }
            else
            {
                flag = true;
            }

            return flag;
        }

        private void txtEditNewClasse_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only the warning matters here; the result is discarded, and leaving the field is not
            // blocked.
            this.Verifica();
            return;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (this.Verifica())
            {
                OK = true;
                NewClasseCorta = txtEditNewClasse.Text;
                this.Close();
            }
            else
            {
                // On failure the dialog stays open and focus returns to the class field.
                txtEditNewClasse.Focus();
            }
        }

        private void btnSovrascrivi_Click(object sender, RoutedEventArgs e)
        {
            OverWrite = true;
            // Overwrite means the existing class is kept, so no new class is returned.
            NewClasseCorta = "";
            this.Close();
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Activate();
        }
    }
}
