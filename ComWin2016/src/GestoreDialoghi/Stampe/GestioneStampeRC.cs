/*
 * Drives two print jobs, the register print (StampaRegistroContabilita or its Sicurezza variant)
 * and the SAL print (StampaSal), from their option dialogs. DatiDefault fills the dialogs first:
 * it hides options these prints do not use, locks the price column and loads the dates or SAL
 * numbers from the SAL data file. AvviaStampaRC or AvviaStampaSAL then copies the dialog values
 * into the shared opz object and builds the print records inside a progress dialog. On success it
 * loads the matching Stimulsoft template, registers the records under the DatiStampa category and
 * prints. Which dialog is in use depends on whether the RC dialog reference is null.
 */
using System;
using System.Windows;
using System.Windows.Controls;


using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.Stampe;
using ComWin2016.Calcoli.Stampe.Libri;
using ComWin2016.Calcoli.Stampe.RC;



using ElreDex.ProgressDialog;
using Stimulsoft.Report;  // Per stampa con Stimulsoft
using DevExpress.Xpf.Editors;                   // Controlli di testo/numero
using DevExpress.Xpf.Core;


namespace ComWin2016.GestoreDialoghi.Stampe {
	class GestioneStampeRC {
		private Lavoro _ptrLav;
		private DlgOpzioniStampaRC _ptrDlgOpzioniStampaRC;
		private DlgOpzioniStampaSAL _ptrDlgOpzioniStampaSAL;
		private DlgOpzioniStampeVirtual _dOpzStampeVirtual;
		/// <summary>
		/// One options object for the whole lifetime of this class; every print run overwrites its
		/// fields through AssegnaDatiComuni and hands it to the print class, so values not
		/// rewritten by a later run keep their earlier setting.
		/// </summary>
		private ComWin2016.Calcoli.Stampe.Virtuale.DatiOpzioniStampa opz;
		/// <summary>
		/// Filled by ElencoDateSAL and read again by AggiornaDataStampaSal, so DatiDefault must run
		/// on the SAL dialog before the selected SAL can be mapped back to its date.
		/// </summary>
		private VettoreDatiSal _vectDatiSal;
		// ***********************  PROPERTY ************************
		public Lavoro PtrLavoro { get { return _ptrLav; } set { _ptrLav = value; } }
		public DlgOpzioniStampaRC PtrDlgOpzioniStampaRC { set { _ptrDlgOpzioniStampaRC = value; } }
		public DlgOpzioniStampaSAL PtrDlgOpzioniStampaSAL { set { _ptrDlgOpzioniStampaSAL = value; } }
		public DlgOpzioniStampeVirtual PtrDlgOpzioniStampeVirtual { get { return _dOpzStampeVirtual; } set { _dOpzStampeVirtual = value; } }
		//
		//  PUBLIC VOID
		//
		public GestioneStampeRC () {
			// Init sets opz to null, so the new options object has to be created after it, not
			// before.
			Init();
			opz = new ComWin2016.Calcoli.Stampe.Virtuale.DatiOpzioniStampa();
		}
		private void Init() {
			_ptrLav = null;
			_dOpzStampeVirtual = null;
			_ptrDlgOpzioniStampaRC = null;
			_ptrDlgOpzioniStampaSAL = null;
			opz = null;
			_vectDatiSal = new VettoreDatiSal(); // Init vect dati sal
		}
		// ***********************  METODI PRIVATI ************************
		private void ElencoDateRC(ComboBox cmb) {
			// Leggo i dati del file  dati sal
			VettoreDatiSal vSal = new VettoreDatiSal();
			vSal.PtrLavoro = _ptrLav;
			// Uses a local vector loaded fresh from file, so filling the register date lists
			// leaves _vectDatiSal untouched.
			vSal.CaricaSalDaFile();
			cmb.Items.Clear();
			cmb.Items.Add("");
            // Entry 0 of VettoreSal is skipped and a blank item was added first, so combo item k
            // shows VettoreSal[k]; with Count 4 the items are "", d1, d2, d3 and the last date
            // (index 3) is selected.
            for (int i = 1; i < vSal.VettoreSal.Count; i++) {
                cmb.Items.Add(vSal.VettoreSal[i].DataSal.ToStringa);
			}
			if (vSal.VettoreSal.Count > 1)
				cmb.SelectedIndex = vSal.VettoreSal.Count - 1;  // Posiziono sull'ultimo elemento
		}
		/// <summary>
		/// Lists each SAL as "Sal N. i - date", starting from entry 1 of the vector, and selects
		/// the last one while copying its emission date into the date editor.
		/// </summary>
		private void ElencoDateSAL(ComboBox cmb,bool primoValoreVuoto = true) {
			// Leggo i dati del file  dati sal
			_vectDatiSal.PtrLavoro = _ptrLav;
			_vectDatiSal.CaricaSalDaFile();
			cmb.Items.Clear();
			if (primoValoreVuoto)
				cmb.Items.Add("");
            for (int i = 1; i < _vectDatiSal.VettoreSal.Count; i++)
            {
                cmb.Items.Add("Sal N. " + i.ToString() + " - " + _vectDatiSal.VettoreSal[i].DataEmissioneSal.ToStringa);
			}
			if (cmb.Items.Count != 0) {
				cmb.SelectedIndex = cmb.Items.Count - 1;  // Posiziono sull'ultimo elemento
				// With primoValoreVuoto false, as DatiDefault calls it, the combo holds Count-1
				// items, so Items.Count is the last vector index; with 4 entries there are 3
				// items, index 2 is selected and VettoreSal[3] supplies the date.
				_ptrDlgOpzioniStampaSAL.dtEditDataStampaSal.DateTime = _vectDatiSal.VettoreSal[cmb.Items.Count].DataEmissioneSal.ToDateTime;
			}
		}
		/// <summary>
		/// Copies the shared dialog controls into opz; the register block runs only when the RC
		/// dialog is set, so a SAL print keeps the earlier dates there until AvviaStampaSAL sets
		/// DataIniziale.
		/// </summary>
		private void AssegnaDatiComuni() {

			// Convert.ToInt32 throws on text that is not a number; the same spin edit also feeds
			// NumeroPaginaInizioStampa below.
			opz.NumeroPaginaIniziale = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNPaginaInizioStampa.Text);

			// ------------------------------ ANTEPRIMA ARTICOLI -----------------------------------
			opz.StampaSoloDescrizioneBreve = PtrDlgOpzioniStampeVirtual.chkBoxSoloDescrBreve.IsChecked.Value;
			opz.StampaDescrizioneBreveCompleta = PtrDlgOpzioniStampeVirtual.chkBoxDescrBreveCompleta.IsChecked.Value;
			opz.NumeroRigheDescrizione = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNRigheArticolo.Text);
			opz.StampaPrezziSicurezza = PtrDlgOpzioniStampeVirtual.chkBoxPrzSicurezza.IsChecked.Value;
			opz.StampaPercentualeManoOpera = PtrDlgOpzioniStampeVirtual.chkBoxPercManoOpera.IsChecked.Value;
			// ----------------------------- PARAMETRI DI STAMPA ------------------------------
			opz.StampaSenzaPrezzi = PtrDlgOpzioniStampeVirtual.chkBoxSenzaPrz.IsChecked.Value;
			opz.StampaCompleta = PtrDlgOpzioniStampeVirtual.chkBoxStampaCompleta.IsChecked.Value;
			opz.NumeroPaginaInizioStampa = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNPaginaInizioStampa.Text); // Serve x mezz. legatorie
			// The list index is zero-based while the price column is one-based: selected index 0
			// gives column 1.
			opz.ColonnaPrezziStampa = (PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex) + 1;
			opz.TitoloStampa = PtrDlgOpzioniStampeVirtual.txtEditTitoloStampa.Text;
			opz.NomeFileLavoro = PtrLavoro.NomeLavoro;
			opz.NumeroLibroIniziale = 0;
			// Dati di definizione del registro
			if (_ptrDlgOpzioniStampaRC != null) {
				// An empty combo text falls back to Items[1], the first real date after the blank
				// item, which needs at least one SAL in the file; AvviaStampaRC checks both texts
				// first, so on that path the fallback is not reached.
				if (!String.IsNullOrEmpty(_ptrDlgOpzioniStampaRC.cmbBoxDtInizioStampa.Text)) {
					opz.DataIniziale.Set(_ptrDlgOpzioniStampaRC.cmbBoxDtInizioStampa.Text);
				} else {
					opz.DataIniziale.Set(_ptrDlgOpzioniStampaRC.cmbBoxDtInizioStampa.Items[1].ToString());
				}
				if (!String.IsNullOrEmpty(_ptrDlgOpzioniStampaRC.cmbBoxDtFineStampa.Text)) {
					opz.DataFinale.Set(_ptrDlgOpzioniStampaRC.cmbBoxDtFineStampa.Text);
				} else {
					opz.DataFinale.Set(_ptrDlgOpzioniStampaRC.cmbBoxDtFineStampa.Items[1].ToString());
				}
				opz.StampaDefinitiva = _ptrDlgOpzioniStampaRC.chBoxStampaRCBollato.IsChecked.Value;
				opz.StampaDelleFirme = _ptrDlgOpzioniStampaRC.chBoxStampaFirme.IsChecked.Value;
				opz.StampaSommarioLibro = _ptrDlgOpzioniStampaRC.chBoxStampaDicitCertPagam.IsChecked.Value;
			}
			
			// Ripartizione spese fisse
			opz.RipartizioneAttiva3 = true;
			opz.RipartizioneAttiva2 = true;
			opz.RipartizioneAttiva1 = true;
		}
		//
		//   METODI PUBBLICI
		//
		public void DatiDefault(string titolo) {  // Recupera i dati di default delle date di stampa
			// The three checkboxes are hidden on the options panel held by whichever dialog is
			// set; the RC dialog wins when it is not null.
			if (_ptrDlgOpzioniStampaRC != null) {
				_ptrDlgOpzioniStampaRC.dlgOpzStampeVirtuali.chkBoxSenzaPrz.Visibility = Visibility.Hidden;
				_ptrDlgOpzioniStampaRC.dlgOpzStampeVirtuali.chkBoxPercManoOpera.Visibility = Visibility.Hidden;
				_ptrDlgOpzioniStampaRC.dlgOpzStampeVirtuali.chkBoxStampaCompleta.Visibility = Visibility.Hidden;
			} else {
				_ptrDlgOpzioniStampaSAL.dlgOpzStampeVirtuali.chkBoxSenzaPrz.Visibility = Visibility.Hidden;
				_ptrDlgOpzioniStampaSAL.dlgOpzStampeVirtuali.chkBoxPercManoOpera.Visibility = Visibility.Hidden;
				_ptrDlgOpzioniStampaSAL.dlgOpzStampeVirtuali.chkBoxStampaCompleta.Visibility = Visibility.Hidden;
			}
			// ------------------------ Preimposta dati comuni ------------------------
			PtrDlgOpzioniStampeVirtual.DatiDefault(PtrLavoro);
			PtrDlgOpzioniStampeVirtual.txtEditTitoloStampa.Text = titolo;
			// Uses the column from the job's accounting settings and then disables the list, so
			// the user cannot print with another price column.
			PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex = PtrLavoro.ColonnaPrezziContabilita - 1;
			PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.IsEnabled = false;
			// Imposto Dati Default specifici
			if (_ptrDlgOpzioniStampaRC != null) {
				ElencoDateRC(_ptrDlgOpzioniStampaRC.cmbBoxDtInizioStampa);
				ElencoDateRC(_ptrDlgOpzioniStampaRC.cmbBoxDtFineStampa);
			} else {  // Bisogna markare l'ultimo elemento
				// No blank first item here, so combo index i stands for vector entry i+1, which
				// AggiornaDataStampaSal and AvviaStampaSAL rely on.
				ElencoDateSAL(_ptrDlgOpzioniStampaSAL.cmbBoxNSalStampa,false);
			}
		}
		public void AggiornaDataStampaSal() {
			// Adds 1 because the SAL combo has no blank item: selected index 2 maps to
			// VettoreSal[3].
			int nRiga = _ptrDlgOpzioniStampaSAL.cmbBoxNSalStampa.SelectedIndex + 1;
			// Rejects SelectedIndex -1 (nothing selected, nRiga 0) and any index past the last
			// loaded entry, leaving the date editor unchanged.
			if (nRiga > 0 && nRiga <= _vectDatiSal.VettoreSal.Count-1) {
				_ptrDlgOpzioniStampaSAL.dtEditDataStampaSal.DateTime = _vectDatiSal.VettoreSal[nRiga].DataEmissioneSal.ToDateTime;
			}
		}
		public void AvviaStampaRC() {
			// Verifico se l'utente ha valorizzato i campi delle date
			if (!string.IsNullOrEmpty(_ptrDlgOpzioniStampaRC.cmbBoxDtInizioStampa.Text.Trim()) && !string.IsNullOrEmpty(_ptrDlgOpzioniStampaRC.cmbBoxDtFineStampa.Text.Trim())){
				// Definisco il file su cui voglio stampare
				AssegnaDatiComuni();
				bool ret = false;
				// The checkbox is read before the progress dialog's worker runs, and the worker
				// only uses the captured value.
				bool sicurezza = PtrDlgOpzioniStampeVirtual.chkBoxPrzSicurezza.IsChecked.Value;
				StampaLibriVirtuale st = null;
				// The worker lambda builds the records and assigns st and ret, which are read once
				// Execute returns.
				ProgressDialog.Execute(null, "Preparazione dei dati per la stampa", (bw) => {
					if (!sicurezza) {
						st = new StampaRegistroContabilita();
					} else {
						st = new StampaRegistroContabilitaSicurezza();
					}
					st.PTRWorker = bw;
					st.PtrLavoro = this.PtrLavoro;
					st.OpzioniStampa = opz;
					ret = st.Stampa();
					st.DisposeDati();
				}, ProgressDialogSettings.WithSubLabel);

				if (ret) {
					// Releases the previous report before a new one is created for this print.
					DisposeDati();  // Elimina i dati esistenti
					// SI - Leggo i dati dal file e Avvio la stampa
					PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = new StiReport();  // Instanzio l'oggetto con i dati per la stampa
					PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + @"RcSalSom\RegistroContabilita.mrt");
					PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Libro", st.VectRecordsStampa);
					// Avvio la stampa
					PtrDlgOpzioniStampeVirtual.Print();
				} else {
					// Shown when the print class returns false, with no printing attempted.
					DXMessageBox.Show("Registrazioni con data superiore a quella richiesta, oppure, registrazioni all'interno di un S.A.L. provvisorio !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
				}
			} else {
                DXMessageBox.Show("NON avete definito correttamente le date di inizio/fine stampa !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
			}
		}
		public void AvviaStampaSAL() {
			AssegnaDatiComuni();
			bool ret = false;
			// Same +1 mapping as AggiornaDataStampaSal, giving the SAL number as a vector index.
			opz.NumeroSal = _ptrDlgOpzioniStampaSAL.cmbBoxNSalStampa.SelectedIndex + 1;
			opz.StatoFinale = _ptrDlgOpzioniStampaSAL.chBoxStampaSalFinale.IsChecked.Value;
			opz.UltimoSal = _ptrDlgOpzioniStampaSAL.chBoxStampaUltimoSal.IsChecked.Value;
			// The SAL print takes its start date from the date editor rather than the register
			// date combos.
			opz.DataIniziale.Set(_ptrDlgOpzioniStampaSAL.dtEditDataStampaSal.DateTime);
			opz.SommaQtaSal = _ptrDlgOpzioniStampaSAL.chBoxSommaQtaSal.IsChecked.Value;
			opz.StampaTuttiCertificati = _ptrDlgOpzioniStampaSAL.chBoxStampaTuttiCertificati.IsChecked.Value;
			opz.StampaUltimoSal = _ptrDlgOpzioniStampaSAL.chBoxStampaUltimoSal.IsChecked.Value;
			opz.EsclusioneFirmaImpresa = _ptrDlgOpzioniStampaSAL.chBoxEscludiFirmaImpresa.IsChecked.Value;
			opz.EsclusioneFirmaRUP = _ptrDlgOpzioniStampaSAL.chBoxEscludiFirmaRup.IsChecked.Value;
			opz.NoStampaVociQtaZero = _ptrDlgOpzioniStampaSAL.chBoxNoVociQtaZero.IsChecked.Value;
			// In atto le stampe Sal non hanno la possibilità di differenziare stampa provvisoria/bollata, quindi bisogna recuperare il numero di sal provvisori
			opz.NumeroSalProvvisori = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroSalProvvisori();
			// Overrides the title AssegnaDatiComuni took from the dialog.
			if (opz.StatoFinale) {
				opz.TitoloStampa = "Stato Finale dei Lavori";
			}

			// Avvio la stampa
			StampaLibriVirtuale st = null;
			ProgressDialog.Execute(null, "Preparazione dei dati per la stampa", (bw) => {
				st = new StampaSal();
				st.PTRWorker = bw;
				st.PtrLavoro = this.PtrLavoro;
				st.OpzioniStampa = opz;
				ret = st.Stampa();
				st.DisposeDati();
			}, ProgressDialogSettings.WithSubLabel);
			if (ret) {
				DisposeDati();  // Elimina i dati esistenti
				// SI - Leggo i dati dal file e Avvio la stampa
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = new StiReport();  // Instanzio l'oggetto con i dati per la stampa
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + @"RcSalSom\Sal.mrt");
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Libro", st.VectRecordsStampa);
				// The casts hold because st is always created as StampaSal above; the SAL template
				// takes four record sets, not just Libro.
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Copertina", ((StampaSal)st).VectRecordsStampaCopertina);
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Riepilogo", ((StampaSal)st).VectRecordsStampaRiepilogo);
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "UPagina", ((StampaSal)st).VectRecordsStampaUltimaPagina);
				// Avvio la stampa
				PtrDlgOpzioniStampeVirtual.Print();
			}
		}
		public void DisposeDati() {
			// Setting the field to null after Dispose makes a second call a no-op, so it is safe
			// to call before each new report.
			if (PtrDlgOpzioniStampeVirtual.PtrReportStimulSw != null) {
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Dispose();
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = null;
				MainWindow.ForzaLiberaMemoria();
			}
		}
	}
}
