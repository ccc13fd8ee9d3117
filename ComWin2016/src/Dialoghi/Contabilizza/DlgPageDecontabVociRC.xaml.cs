/*
 * Page that removes the accounting of items back to a chosen date. Alloca creates three labelled
 * rows in VettoreDate, whose dates are filled by other code through that property; only the first
 * row, holding the date up to which items are accounted, is read here. The click handler rejects a
 * date later than that row's DataMisura and runs DeContabilizzazioniVoci on the work object inside
 * a progress dialog. It then asks the GestioneDialogoCreazioneRCCalcoloSAL manager to refresh the
 * dialog.
 */
using DevExpress.Xpf.Core;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ComWin2016.Dialoghi.Contabilizza
{
    /// <summary>
    /// Logica di interazione per DlgPageDecontabVociRC.xaml
    /// </summary>
    public partial class DlgPageDecontabVociRC : System.Windows.Controls.Page
    {
        private ComWin2016.Calcoli.Gestione.Lavoro _ptrLavoro;
        private ComWin2016.GestoreDialoghi.Contabilizza.GestioneDialogoCreazioneRCCalcoloSAL _ptrGstDlgCreazioneRCCalcoloSAL;
        private System.Collections.Generic.List<ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni> _vectDate;
        internal System.Collections.Generic.List<ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni> VettoreDate
        {
            get { return _vectDate; }
        }
        /// <summary>
        /// Unlike the sibling pages, this constructor takes the manager first and the work object
        /// second. Both are assigned after Init so they are not reset to null.
        /// </summary>
        public DlgPageDecontabVociRC(ComWin2016.GestoreDialoghi.Contabilizza.GestioneDialogoCreazioneRCCalcoloSAL ptr1,
            ComWin2016.Calcoli.Gestione.Lavoro ptr)
        {
            InitializeComponent();
            this.Init();
            this.Alloca();
            this._ptrLavoro = ptr;
            this._ptrGstDlgCreazioneRCCalcoloSAL = ptr1;
        }
        ~DlgPageDecontabVociRC()
        {
            this._vectDate.Clear();
            this._vectDate = null;
        }
        private void Init()
        {
            this._ptrLavoro = null;
            this._vectDate = null;
        }
        private void Alloca()
        {
            // Row order matters: btnEliminaRC_Click reads index 0, so a row inserted ahead of the
            // first would change which date limits the operation.
            this._vectDate = new System.Collections.Generic.List<ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni>();
            this._vectDate.Add(new ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni());
            this._vectDate[this._vectDate.Count - 1].TipoLibroStringa = "Voci Contabilizzate Fino Alla Data";
            this._vectDate.Add(new ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni());
            this._vectDate[this._vectDate.Count - 1].TipoLibroStringa = 
                "Numero Stati Avanzamento Lavori Calcolati";
            this._vectDate.Add(new ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni());
            this._vectDate[this._vectDate.Count - 1].TipoLibroStringa =
                "Data Ultimo Stato Avanzamento Lavori";
        }
        private void btnEliminaRC_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ElreDex.Date.TsCsDate dtDeContabVoci = new ElreDex.Date.TsCsDate();
            if (String.IsNullOrEmpty(this.dtEditDecontabVoci.Text) == false)
            {
                dtDeContabVoci.Set(this.dtEditDecontabVoci.DateTime);
                // A date equal to the row 0 date is accepted. For example, with items accounted up
                // to 30 June, 30 June or 15 June go ahead and 1 July is refused.
                if (dtDeContabVoci > this._vectDate[0].DataMisura)
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show("Data inserita maggiore della data voci contabilizzate !", "Avviso",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // The removal runs in the lambda handed to ProgressDialog.Execute, whose
                // BackgroundWorker argument the lambda does not touch.
                ElreDex.ProgressDialog.ProgressDialog.Execute(
                        null,
                        "Decontabilizzazione delle voci",
                        (BackgroundWorker bw) =>
                        {
                            this._ptrLavoro.DeContabilizzazioniVoci(dtDeContabVoci);
                            return;
                        },
                        ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);
                // The refresh and the closing message come only after Execute returns.
                this._ptrGstDlgCreazioneRCCalcoloSAL.AggiornaDialogoDecontabilizzazioneVoci();
                DXMessageBox.Show("Decontabilizzazione voci terminata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                DXMessageBox.Show("Dovete definire la data di decontabilizzazione delle voci !", "Avviso",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
        }
    }
}
