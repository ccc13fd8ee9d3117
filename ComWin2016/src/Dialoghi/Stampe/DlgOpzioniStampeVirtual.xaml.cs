/*
 * Holds one Stimulsoft report for a print-options panel and shows it either in the report designer
 * or in the ribbon viewer. Callers create a fresh report with AllocaReport, fill it through
 * PtrReportStimulSw, then call Print. DisposeDati releases the report and also runs from the
 * finalizer. DatiDefault fills the price-column list from the job's data.
 */
namespace ComWin2016.Dialoghi.Stampe
{
    using System;
    using System.Collections.Generic;
    using Calcoli.Gestione;
    using Calcoli.Utility;
    using Stimulsoft.Report;
    using Stimulsoft.Report.Viewer;
    using Calcoli.Stampe.Virtuale;
    using System.Windows.Controls;
    using System.Windows;

    public partial class DlgOpzioniStampeVirtual : UserControl
    {
        Stimulsoft.Report.StiReport report = null;
        public Stimulsoft.Report.StiReport PtrReportStimulSw { get { return report; } set { report = value; } }
        public DlgOpzioniStampeVirtual()
        {
            InitializeComponent();
            // Both design checkboxes start unchecked and hidden, so Print opens the viewer unless
            // one is checked from code.
            chkBoxDesignReport.IsChecked = false;
            chkBoxDesignReport.Visibility = System.Windows.Visibility.Hidden;
            chkBoxDesignReportWPF.IsChecked = false;
            chkBoxDesignReportWPF.Visibility = System.Windows.Visibility.Hidden;
            report = null;
        }

        ~DlgOpzioniStampeVirtual()
        {
            DisposeDati();
        }

        public void AllocaReport()
        {
            // Any previous report is released first, so the panel holds at most one report
            // instance.
            DisposeDati();
            report = new Stimulsoft.Report.StiReport();
        }
        public void DisposeDati()
        {
            if (report != null)
            {
                report.Dispose();
                // Nulling the field makes a repeated call, such as the one from the finalizer,
                // skip the dispose.
                report = null;
                MainWindow.ForzaLiberaMemoria();

            }
        }

        public void DatiDefault(Lavoro ptr)
        {
            List<String> elenco = new List<String>();

            ptr.PtrMagazzino.PtrFileNrd.ElencoDescrizioniColonnePrezzi(elenco);

            lstBoxEditNPrzStampa.Items.Clear();
            foreach (String s in elenco)
            {
                lstBoxEditNPrzStampa.Items.Add(s);
            }
            lstBoxEditNPrzStampa.SelectedIndex = 0;
            elenco.Clear();
            elenco = null;
        }
        public void Print()
        {
            // A report must already exist through AllocaReport or PtrReportStimulSw, since both
            // branches call it directly.
            if (chkBoxDesignReport.IsChecked.Value == true)
            {
                report.Design();
            }
            else
            {
                StiViewerConfigService cnfg = StiConfig.Services.GetService(typeof(StiViewerConfigService)) as StiViewerConfigService;

                // The options are set on the viewer service taken from StiConfig.Services before
                // showing, so the viewer opens without its e-mail and open commands.
                cnfg.SendEMailEnabled = false;
                cnfg.OpenEnabled = false;

                report.ShowWithRibbonGUI();
            }
        }
    }
}
