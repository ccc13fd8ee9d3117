/*
 * Prints the Somme a disposizione book from its option dialog. The caller sets PtrLavoro and then
 * the virtual options dialog, whose setter preselects the job's metric-computation price column.
 * AvviaStampa copies the dialog values into opz and runs StampaSommeDisposizione in a progress
 * dialog. On success it loads the Stimulsoft template and prints its records under the "Somme"
 * name.
 */
using System.Windows;

using System;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Stampe;
using ComWin2016.Dialoghi.Stampe;
using ComWin2016.Calcoli.Stampe.Libri;


using Stimulsoft.Report;  // Per stampa con Stimulsoft
using System.Runtime;

namespace ComWin2016.GestoreDialoghi.Stampe {
	class GestioneStampeSommeDisposizione {
		private Lavoro _ptrLav;
		private DlgOpzioniStampaSommeDisposizione _ptrDlgOpzStSomme;
		private DlgOpzioniStampeVirtual _dOpzStampeVirtual;
		/// <summary>
		/// Reused across prints and rewritten by AssegnaDatiComuni before each run.
		/// </summary>
		private ComWin2016.Calcoli.Stampe.Virtuale.DatiOpzioniStampa opz;
		// ***********************  PROPERTY ************************
		public Lavoro PtrLavoro { get { return _ptrLav; } set { _ptrLav = value; } }
		public DlgOpzioniStampaSommeDisposizione PtrDlgOpzioniStampa { set { _ptrDlgOpzStSomme = value; } }
		public DlgOpzioniStampeVirtual PtrDlgOpzioniStampeVirtual {
			get { return _dOpzStampeVirtual; }
			set {
				_dOpzStampeVirtual = value;
				// Reads PtrLavoro, so the job must be assigned before this dialog or the setter
				// throws; column N in the job selects list index N-1.
				_dOpzStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex = (PtrLavoro.ColonnaPrezziComputoMetrico) - 1;
			}
		}
		//
		//  PUBLIC VOID
		//
		public GestioneStampeSommeDisposizione () {
			Init();
			opz = new ComWin2016.Calcoli.Stampe.Virtuale.DatiOpzioniStampa();
		}
		private void Init() {
			_ptrLav = null;
			_ptrDlgOpzStSomme = null;
			_dOpzStampeVirtual = null;
			opz = null;
		}
		// ***********************  METODI PRIVATI ************************
		private void AssegnaDatiComuni() {
			// The book type is fixed to COMPUTO whatever the dialog shows.
			opz.TipoLibroStampa = TipoLibro.COMPUTO;
			opz.NumeroPaginaIniziale= Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNPaginaInizioStampa.Text);
			opz.StampaPercentualeManoOpera = PtrDlgOpzioniStampeVirtual.chkBoxPercManoOpera.IsChecked.Value;
			opz.StampaSenzaPrezzi = PtrDlgOpzioniStampeVirtual.chkBoxSenzaPrz.IsChecked.Value;
			opz.NumeroPaginaInizioStampa = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNPaginaInizioStampa.Text); // Serve x mezz. legatorie
			// Zero-based list index turned into a one-based price column: index 2 gives column 3.
			opz.ColonnaPrezziStampa = (PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex)+1;
			opz.TitoloStampa = PtrDlgOpzioniStampeVirtual.txtEditTitoloStampa.Text;
			opz.NomeFileLavoro = PtrLavoro.NomeLavoro;
		}
		//
		//   METODI PUBBLICI
		//
		public void AvviaStampa() {
			AssegnaDatiComuni();
			bool ret = false;
			StampaLibriVirtuale st = null;
			// The worker builds the records and sets st and ret, which are read once Execute
			// returns.
			ElreDex.ProgressDialog.ProgressDialog.Execute(null, "Preparazione dei dati per la stampa", (bw) => {
				st = new StampaSommeDisposizione();
				st.PTRWorker = bw;
				st.PtrLavoro = this.PtrLavoro;
				st.OpzioniStampa = opz;
				ret = st.Stampa();
				st.DisposeDati();
			}, ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);
			if (ret) {
				// When the build fails nothing is printed and no message is shown; on success the
				// old report is released first.
				DisposeDati();  // Elimina i dati esistenti
				// Tutto OK - Leggo i dati dal file e Avvio la stampa
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = new StiReport();  // Instanzio l'oggetto con i dati per la stampa
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + @"Libri\SommeDisposizione.mrt");
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Somme", st.VectRecordsStampa);
				// Avvio la stampa
				PtrDlgOpzioniStampeVirtual.Print();
			}
		}
		public void DisposeDati() {
			// Nulling the field after Dispose keeps repeated calls harmless.
			if (PtrDlgOpzioniStampeVirtual.PtrReportStimulSw != null) {
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Dispose();
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = null;
				MainWindow.ForzaLiberaMemoria();
			}
		}
	}
}
