/*
 * Collects the price-list print options and runs the print. Two lookups bound a range of article
 * classes. The start list is loaded with an empty filter. The end list is queried from the start
 * class's text, so leaving the start lookup clears and reloads the end. On print, the shared
 * options control and local checkboxes are copied into a DatiOpzioniStampa. StampaElencoPrezzi
 * then builds the records inside a progress dialog. A report template is chosen from the safety
 * and labour flags, given those records, and printed. DisposeDati releases the print object, both
 * tables and the shared control's data.
 */
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Stampe.ElencoPrezzi;
using ComWin2016.Calcoli.Stampe.Virtuale;
using static ComWin2016.MainWindow;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using ElreDex;
using System.Windows;
using System.Windows.Forms;
using DevExpress.Xpf.Grid.LookUp;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.Xpf.Core;
using ComWin2016.Dialoghi.Appoggio;

namespace ComWin2016.Dialoghi.Stampe
{
    /// <summary>
    /// Logica di interazione per DlgOpzioniStampeElencoPrezzi.xaml
    /// </summary>
    public partial class DlgOpzioniStampeElencoPrezzi 
    {
        Lavoro ptrLavoro;
        
        
        
        /// <summary>
        /// These two tables live as long as the dialog. They are cleared and refilled in place, and
        /// their DefaultView is the lookups' ItemsSource.
        /// </summary>
        DataTable elencoArticoliInizio = new DataTable();
        DataTable elencoArticoliFine = new DataTable();
        StampaElencoPrezzi st;
        public DlgOpzioniStampeElencoPrezzi(Lavoro ptr)
        {
            this.InitializeComponent();

            myCtrlEditRitchText1.btnEDIT.Width = this.Width;
            

            dlgOpzStampeVirtuali.chkBoxPrzMOpera.Visibility = Visibility.Visible;

            ptrLavoro = ptr;
            st = null;
            DatiDefault();
            dlgOpzStampeVirtuali.DatiDefault(ptr);

            SettaEventi();
        }
        
        private void DatiDefault()
        {
            dlgOpzStampeVirtuali.DatiDefault(ptrLavoro);
            dlgOpzStampeVirtuali.txtEditTitoloStampa.Text = "Elenco Prezzi";
            textBlockDescrDaArticolo.Text = "";
            textBlockDescrAArticolo.Text = "";



        }

        private void SettaEventi()
        {
            dlgOpzStampeVirtuali.chkBoxStampaCompleta.Click += new RoutedEventHandler(chkBoxStampaCompleta_Click);
        }
        private void chkBoxStampaCompleta_Click(object sender, RoutedEventArgs e)
        {
            // Both range lookups are usable only while the complete print is unchecked. The lists
            // are reloaded on every click, in either state.
            lookUpEdDaArticolo.IsEnabled = !dlgOpzStampeVirtuali.chkBoxStampaCompleta.IsChecked.Value;
            lookUpEdAArticolo.IsEnabled = !dlgOpzStampeVirtuali.chkBoxStampaCompleta.IsChecked.Value;
            AggiornaElencoArticoliInizio();
            AggiornaElencoArticoliFine();
        }
        private void AggiornaElencoArticoliInizio()
        {
            // Clear drops the rows but keeps the columns, so the refill adds fresh rows to the
            // same table.
            elencoArticoliInizio.Clear();
            ptrLavoro.PtrMagazzino.PtrFileDt5Cla.GetDataAdapterConnect(ptrLavoro.PtrMagazzino.PtrFileDt5Cla.QueryFromOpzioniStampaElencoPrezzi(""), elencoArticoliInizio);
            lookUpEdDaArticolo.ItemsSource = elencoArticoliInizio.DefaultView;
            lookUpEdDaArticolo.DisplayMember="CLASSEBREVE";
            lookUpEdDaArticolo.ValueMember = "CLASSEBREVE";
        }
        private void AggiornaElencoArticoliFine()
        {
            elencoArticoliFine.Clear();
            ClasseArticolo classeArticolo = new ClasseArticolo();

            // The filter is the start lookup's current text, so this list depends on which start
            // class is chosen.
            ptrLavoro.PtrMagazzino.PtrFileDt5Cla.GetDataAdapterConnect(ptrLavoro.PtrMagazzino.PtrFileDt5Cla.QueryFromOpzioniStampaElencoPrezzi(lookUpEdDaArticolo.Text), elencoArticoliFine);
            lookUpEdAArticolo.ItemsSource = elencoArticoliFine.DefaultView;
            lookUpEdAArticolo.DisplayMember = "CLASSEBREVE";
            lookUpEdAArticolo.ValueMember = "CLASSEBREVE";
        }

        private void lookUpEdDaArticolo_LostFocus(object sender, RoutedEventArgs e)
        {
            DisplayArticolo(lookUpEdDaArticolo, textBlockDescrDaArticolo, elencoArticoliInizio);

            // A change of start class invalidates the end choice, so the end and its description
            // are cleared before the end list is reloaded.
            lookUpEdAArticolo.Text = "";
            textBlockDescrAArticolo.Text = "";
            AggiornaElencoArticoliFine();
        }
        private void lookUpEdAArticolo_LostFocus(object sender, RoutedEventArgs e)
        {
            DisplayArticolo(lookUpEdAArticolo, textBlockDescrAArticolo, elencoArticoliFine);
        }
        /// <summary>
        /// Clears the description and, if the lookup holds text, looks for rows whose ClasseBreve
        /// equals it. The second column of the first match is shown, so with two rows for class
        /// "A01" only the first one's value appears. DataTable column names match
        /// case-insensitively, so "ClasseBreve" finds the CLASSEBREVE column.
        /// </summary>
        private void DisplayArticolo(LookUpEdit ptrLook, System.Windows.Controls.TextBlock ptrTxtBlock, DataTable elencoArticoli)
        {
            ptrTxtBlock.Text = "";
            if (!String.IsNullOrEmpty(ptrLook.Text))
            {
                var result = from myRow in elencoArticoli.AsEnumerable()
                             where myRow.Field<string>("ClasseBreve") == ptrLook.Text
                             select myRow;
                if (result != null && result.Any())
                {
                    DataView dv = result.AsDataView();
                    ptrTxtBlock.Text = dv[0][1].ToString();
                }
            }
        }

        private void btnAvviaStampa_Click(object sender, RoutedEventArgs e)
        {
            ComWin2016.Calcoli.Stampe.Virtuale.DatiOpzioniStampa opz = new DatiOpzioniStampa();
            // Convert.ToInt32 throws FormatException if the spin edit text is not a whole number.
            // The same field also feeds NumeroPaginaInizioStampa below.
            opz.NumeroPaginaIniziale = Convert.ToInt32(dlgOpzStampeVirtuali.spinEditNPaginaInizioStampa.Text);
            opz.StampaSoloDescrizioneBreve = dlgOpzStampeVirtuali.chkBoxSoloDescrBreve.IsChecked.Value;
            opz.StampaDescrizioneBreveCompleta = dlgOpzStampeVirtuali.chkBoxDescrBreveCompleta.IsChecked.Value;
            opz.NumeroRigheDescrizione = Convert.ToInt32(dlgOpzStampeVirtuali.spinEditNRigheArticolo.Text);
            opz.StampaPrezziSicurezza = dlgOpzStampeVirtuali.chkBoxPrzSicurezza.IsChecked.Value;
            opz.StampaPercentualeManoOpera = dlgOpzStampeVirtuali.chkBoxPercManoOpera.IsChecked.Value;
            opz.StampaSenzaPrezzi = dlgOpzStampeVirtuali.chkBoxSenzaPrz.IsChecked.Value;
            opz.StampaCompleta = dlgOpzStampeVirtuali.chkBoxStampaCompleta.IsChecked.Value;
            opz.NumeroPaginaInizioStampa = Convert.ToInt32(dlgOpzStampeVirtuali.spinEditNPaginaInizioStampa.Text);
            // The column is 1-based: list index 0 gives column 1, and no selection (-1) gives 0.
            opz.ColonnaPrezziStampa = dlgOpzStampeVirtuali.lstBoxEditNPrzStampa.SelectedIndex + 1;
            opz.TitoloStampa = dlgOpzStampeVirtuali.txtEditTitoloStampa.Text;
           
            // The header is set only when the rich-text box has text, so an empty box leaves
            // Intestazione as DatiOpzioniStampa sets it.
            if (!String.IsNullOrEmpty(myCtrlEditRitchText1.redCtrl.Text))
            {
                opz.Intestazione = myCtrlEditRitchText1.redCtrl.RtfText;
            }
            opz.NomeFileLavoro = ptrLavoro.NomeLavoro;
            opz.StampaPrezziInLettere = chkBoxPrezziInLettere.IsChecked.Value;

            opz.ClasseArticoloIniziale.Assign(lookUpEdDaArticolo.Text);
            opz.ClasseArticoloFinale.Assign(lookUpEdAArticolo.Text);
            
            st = null;
            // The checkbox is read here, on the UI thread, and only the copied bool is captured.
            // The lambda is handed a BackgroundWorker, and WPF controls cannot be read from a
            // worker thread.
            bool vociElem = chkBoxStampaVociElementari.IsChecked.Value;
            ElreDex.ProgressDialog.ProgressDialog.Execute(null, "Preparazione dei dati per la stampa", (System.ComponentModel.BackgroundWorker bw) =>
            {
                // A new StampaElencoPrezzi is built for each print and given the worker, the work
                // and the options before Stampa runs.
                st = new StampaElencoPrezzi(vociElem);
                st.PTRWorker = bw;
                st.PtrLavoro = ptrLavoro;
                st.OpzioniStampa = opz;
                st.Stampa();
            }, ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);
            
            // The report is allocated before one of the templates below is loaded into
            // PtrReportStimulSw.
            dlgOpzStampeVirtuali.AllocaReport();

            // The order of the checks matters. Safety prices with labour prices must be tested
            // before safety alone, or EPSicurezza would be chosen. With no safety, no labour
            // percentage and no labour prices, the plain template is used; labour prices alone
            // take the labour template.
            if ((!opz.StampaPrezziSicurezza && !opz.StampaPercentualeManoOpera) && (!dlgOpzStampeVirtuali.chkBoxPrzMOpera.IsChecked.Value))
            {
                dlgOpzStampeVirtuali.PtrReportStimulSw.Load(GlobalSettaggi.PathReport + "ElencoPrezzi\\EPNormale.mrt");
 
            }
            else
                if ((opz.StampaPrezziSicurezza && !opz.StampaPercentualeManoOpera) && (dlgOpzStampeVirtuali.chkBoxPrzMOpera.IsChecked.Value))
                {
                    dlgOpzStampeVirtuali.PtrReportStimulSw.Load(GlobalSettaggi.PathReport + "ElencoPrezzi\\EPSicurezzaMOpera.mrt");
                }
                else
                    if (opz.StampaPrezziSicurezza && !opz.StampaPercentualeManoOpera)
                    {
                        dlgOpzStampeVirtuali.PtrReportStimulSw.Load(GlobalSettaggi.PathReport + "ElencoPrezzi\\EPSicurezza.mrt");
                    }
                    else
                        if (opz.StampaPercentualeManoOpera || dlgOpzStampeVirtuali.chkBoxPrzMOpera.IsChecked.Value)
                        {
                            dlgOpzStampeVirtuali.PtrReportStimulSw.Load(GlobalSettaggi.PathReport + "ElencoPrezzi\\EPManoOpera.mrt");
                        }


            // st is the object the worker lambda built, and its records are registered as
            // "ElencoPrezzi" in the "DatiStampa" category before printing.
            dlgOpzStampeVirtuali.PtrReportStimulSw.RegBusinessObject("DatiStampa", "ElencoPrezzi", st.VectRecordsStampa);
            dlgOpzStampeVirtuali.Print();
            opz = null;
        }
        public void DisposeDati()
        {
            // Each member is released only if still non-null and then cleared, so a second call
            // skips them. The shared control's DisposeDati is still called every time.
            if (st != null)
            {
                st.DisposeDati();
                st = null;
            }

            if (elencoArticoliInizio != null)
            {
                elencoArticoliInizio.Dispose();
                elencoArticoliInizio = null;
            }

            if (elencoArticoliFine != null)
            {
                elencoArticoliFine.Dispose();
                elencoArticoliFine = null;
            }
            dlgOpzStampeVirtuali.DisposeDati();
        }
    }
}
