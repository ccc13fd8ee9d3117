using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;

namespace ElreDex.ProgressDialog
{
    /// <summary>
    /// Finestra di avanzamento: un titolo, una barra e una sotto-etichetta.
    /// Aperta con Show/Close attende un lavoro fatto dal chiamante; con Execute esegue il lavoro su
    /// un BackgroundWorker, resta modale fino alla sua fine e mostra i testi inviati con Report.
    /// </summary>
    public class ProgressDialog : Window
    {
        #region Dichiarazioni Variabili

        private TextBlock _etichetta;
        private TextBlock _sottoEtichetta;
        private ProgressBar _barra;

        #endregion

        #region Accesso Membri

        /// <summary>
        /// Barra di avanzamento, per chi ne imposta Maximum e Value (es. TsFTP)
        /// </summary>
        public ProgressBar PTRProgressBar
        {
            get { return _barra; }
        }

        #endregion

        #region Costruttori & Distruttori

        /// <summary>
        /// Finestra di attesa con il testo indicato e la barra, che il chiamante può far avanzare
        /// </summary>
        public ProgressDialog(string testo) : this(new ProgressDialogSettings(true, false, false, false))
        {
            this._etichetta.Text = testo;
        }

        /// <summary>
        /// Finestra secondo le impostazioni indicate
        /// </summary>
        public ProgressDialog(ProgressDialogSettings settings)
        {
            this._etichetta = new TextBlock { Margin = new Thickness(0, 0, 0, 8), TextWrapping = TextWrapping.Wrap };
            this._barra = new ProgressBar { Height = 18, IsIndeterminate = settings.BarraIndeterminata,
                                            Visibility = settings.MostraBarra ? Visibility.Visible : Visibility.Collapsed };
            this._sottoEtichetta = new TextBlock { Margin = new Thickness(0, 8, 0, 0), TextWrapping = TextWrapping.Wrap,
                                                   Visibility = settings.MostraSottoEtichetta ? Visibility.Visible : Visibility.Collapsed };

            StackPanel pannello = new StackPanel { Margin = new Thickness(16) };
            pannello.Children.Add(this._etichetta);
            pannello.Children.Add(this._barra);
            pannello.Children.Add(this._sottoEtichetta);

            this.Content = pannello;
            this.Width = 420;
            this.SizeToContent = SizeToContent.Height;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStyle = WindowStyle.ToolWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.ShowInTaskbar = false;
            this.Topmost = settings.PrimoPiano;
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Esegue lavoro su un BackgroundWorker mostrando la finestra modale fino alla sua fine;
        /// un'eccezione del lavoro viene rilanciata al chiamante dopo la chiusura della finestra.
        /// </summary>
        public static void Execute(Window owner, string titolo, Action<BackgroundWorker> lavoro, ProgressDialogSettings settings)
        {
            ProgressDialog dlg = new ProgressDialog(settings);
            dlg._etichetta.Text = titolo;
            dlg.Title = titolo;
            if (owner != null)
            {
                dlg.Owner = owner;
                dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            Exception errore = null;
            BackgroundWorker bw = new BackgroundWorker { WorkerReportsProgress = true };
            bw.DoWork += (s, e) => lavoro(bw);
            bw.ProgressChanged += (s, e) => dlg._sottoEtichetta.Text = e.UserState as string;
            bw.RunWorkerCompleted += (s, e) => { errore = e.Error; dlg.Close(); };
            // la finestra non si chiude finché il lavoro è in corso
            dlg.Closing += (s, e) => e.Cancel = bw.IsBusy;
            dlg.Loaded += (s, e) => bw.RunWorkerAsync();

            dlg.ShowDialog();

            if (errore != null)
                ExceptionDispatchInfo.Capture(errore).Throw();
        }

        /// <summary>
        /// Invia il testo alla sotto-etichetta della finestra che esegue il worker
        /// </summary>
        public static void Report(BackgroundWorker worker, string testo)
        {
            worker.ReportProgress(0, testo);
        }

        #endregion
    }
}
