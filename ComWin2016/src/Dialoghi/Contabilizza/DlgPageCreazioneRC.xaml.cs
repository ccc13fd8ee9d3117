/*
 * Page that accounts the items of a work up to a chosen date and reports the outcome in message
 * boxes. Alloca builds nine rows in VettoreDate, one per book type. The click handler checks the
 * chosen accounting date against each row's OldDataMisura, then calls ContabilizzazioniVoci on the
 * work object with that date and an optional transfer date. The rows' dates are not set here;
 * other code in the assembly reaches them through VettoreDate.
 */
using DevExpress.Xpf.Core;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ComWin2016.Dialoghi.Contabilizza
{
    /// <summary>
    /// Logica di interazione per DlgPageCreazioneRC.xaml
    /// </summary>
    public partial class DlgPageCreazioneRC : System.Windows.Controls.Page
    {
        private ComWin2016.Calcoli.Gestione.Lavoro _ptrLavoro;
        private System.Collections.Generic.List<ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni> _vectDate;
        internal System.Collections.Generic.List<ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni> VettoreDate
        {
            get { return _vectDate; }
        }
        /// <summary>
        /// The work reference is assigned after Init, which sets it to null, and after Alloca,
        /// which builds the rows.
        /// </summary>
        public DlgPageCreazioneRC(ComWin2016.Calcoli.Gestione.Lavoro ptr)
        {
            InitializeComponent();
            this.Init();
            this.Alloca();
            this._ptrLavoro = ptr;
        }
        ~DlgPageCreazioneRC()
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
            // Each row is appended and then labelled through index Count - 1, which is the row
            // just added. The nine rows start from an empty list and are created in this fixed
            // order.
            this._vectDate = new System.Collections.Generic.List<ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni>();
            this._vectDate.Add(new ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni());
            this._vectDate[this._vectDate.Count - 1].TipoLibroStringa =
                ComWin2016.Calcoli.Gestione.DefinizioneTipoLibro.D_LIBRETTOMISURE;
            this._vectDate.Add(new ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni());
            this._vectDate[this._vectDate.Count - 1].TipoLibroStringa =
                ComWin2016.Calcoli.Gestione.DefinizioneTipoLibro.D_MANOOPERA;
            this._vectDate.Add(new ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni());
            this._vectDate[this._vectDate.Count - 1].TipoLibroStringa =
                ComWin2016.Calcoli.Gestione.DefinizioneTipoLibro.D_MEZZIOPERA;
            this._vectDate.Add(new ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni());
            this._vectDate[this._vectDate.Count - 1].TipoLibroStringa =
                ComWin2016.Calcoli.Gestione.DefinizioneTipoLibro.D_MATERIALI;
            this._vectDate.Add(new ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni());
            this._vectDate[this._vectDate.Count - 1].TipoLibroStringa =
                ComWin2016.Calcoli.Gestione.DefinizioneTipoLibro.D_LISTADEIFERRI;
            this._vectDate.Add(new ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni());
            this._vectDate[this._vectDate.Count - 1].TipoLibroStringa =
                ComWin2016.Calcoli.Gestione.DefinizioneTipoLibro.D_LISTAFATTURE;
            this._vectDate.Add(new ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni());
            this._vectDate[this._vectDate.Count - 1].TipoLibroStringa =
                ComWin2016.Calcoli.Gestione.DefinizioneTipoLibro.D_MATERIALIPIEOPERA;
            this._vectDate.Add(new ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni());
            this._vectDate[this._vectDate.Count - 1].TipoLibroStringa =
                ComWin2016.Calcoli.Gestione.DefinizioneTipoLibro.D_RISERVEIMPRESA;
            this._vectDate.Add(new ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni());
            this._vectDate[this._vectDate.Count - 1].TipoLibroStringa =
                ComWin2016.Calcoli.Gestione.DefinizioneTipoLibro.D_OPERECORPO;
        }
        private void btnCreaRC_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Both dates start as new TsCsDate objects; the transfer date keeps that default when
            // its field is left blank.
            ElreDex.Date.TsCsDate dtDataContabVoci = new ElreDex.Date.TsCsDate();
            ElreDex.Date.TsCsDate dtDataTraferimento = new ElreDex.Date.TsCsDate();

            // An empty accounting date field skips all the work and shows the warning in the else
            // branch.
            if (String.IsNullOrEmpty(this.dtEditDataContabVoci.Text) == false)
            {
                dtDataContabVoci.Set(this.dtEditDataContabVoci.DateTime);

                // Accounting is allowed only if at least one row has a non-empty OldDataMisura on
                // or after the chosen date; rows with an empty OldDataMisura are ignored. For
                // example, with one row at 10 March and the rest empty, 5 March or 10 March passes
                // and 15 March is refused. If every row is empty, any date is refused.
                bool boolInserire = false;
                foreach (ComWin2016.Calcoli.Appoggio.RigoDatiModificaCodiceRipartizioni dtTmp in this.VettoreDate)
                {
                    if (dtTmp.OldDataMisura.IsEmpty() == false && dtDataContabVoci <= dtTmp.OldDataMisura)
                    {
                        boolInserire = true;
                        break;
                    }
                }

                if (boolInserire == false)
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show("Non è possibile contabilizzare le voci in quanto la data di contabilizzazione \r\n è maggiore di quella della stampa definitiva !",
                        "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // Trim makes a field holding only spaces count as blank, unlike the check on the
                // accounting date field.
                if (String.IsNullOrEmpty(this.dtEditTrasfRc.Text.Trim()) == false)
                {
                    dtDataTraferimento.Set(this.dtEditTrasfRc.DateTime);
                }

                this._ptrLavoro.ContabilizzazioniVoci(dtDataContabVoci, dtDataTraferimento);

                DXMessageBox.Show("Contabilizzazione voci terminata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                DXMessageBox.Show("Dovete definire la data di trasferimento delle voci !", "Avviso",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
        }
    }
}
