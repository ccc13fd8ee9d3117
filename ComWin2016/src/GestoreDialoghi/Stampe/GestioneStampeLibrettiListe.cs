/*
 * Drives a paginated print options dialog. It builds a start ("DA") page and an end ("A") page for
 * the registration range inside the outer dialog's two frames, and keeps their book numbers and
 * date lists in step as the user spins or types. When printing, it copies every control value into
 * one shared DatiOpzioniStampa, runs one of four report builders on a background worker, then
 * loads a Stimulsoft report, binds the builder's records to it and prints. The job and both
 * dialogs must be assigned through the properties before Alloca runs. Alloca must create the pages
 * before the enabling, range, event and print methods run, since each of them dereferences the
 * pages.
 */
namespace ComWin2016.GestoreDialoghi.Stampe
{
	using System;
	using System.ComponentModel;
	using System.Windows.Controls;
	using ComWin2016.Calcoli.Gestione;
	using ComWin2016.Dialoghi.Stampe;
	using ComWin2016.Calcoli.Stampe.Virtuale;
	using Stimulsoft.Report;

	/// <summary>
	/// classe per per gestire la dialoghi paginati
	/// </summary>
	class GestioneStampeLibrettiListe
	{
		/// <summary>
		/// Job that every builder reads. DatiDefault and AssegnaDatiComuni dereference it, so it
		/// must be set first.
		/// </summary>
		private Lavoro _ptrLav;

		/// <summary>
		/// Outer dialog: it supplies the two frames, the book-type list and the booklet-specific
		/// checkboxes. It can only be set, never read back, through its property.
		/// </summary>
		private DlgOpzioniStampaLibrettiListe _ptrDlgOpzioniStampaLibrettiListe;

		/// <summary>
		/// Dialog holding page numbering, description, price and title controls, plus the
		/// Stimulsoft report currently being printed.
		/// </summary>
		private DlgOpzioniStampeVirtual _dOpzStampeVirtual;

		/// <summary>
		/// Start-of-range page, created in Alloca.
		/// </summary>
		private DlgPageOpzioniStampaRegistrazioni _dPgOpzStampaRegistrazioniDA;

		/// <summary>
		/// End-of-range page, created in Alloca.
		/// </summary>
		private DlgPageOpzioniStampaRegistrazioni _dPgOpzStampaRegistrazioniA;

		/// <summary>
		/// Holds references to the end page's controls and is handed to the start page so it can
		/// reach them.
		/// </summary>
		private PuntatoriControlliDialogoStampe _ptrCtrlDlgStampe;

		/// <summary>
		/// One option set, refilled by AssegnaDatiComuni and passed as the same instance to
		/// whichever builder runs.
		/// </summary>
		private DatiOpzioniStampa opz;



		public Lavoro PtrLavoro { get { return _ptrLav; } set { _ptrLav = value; } }

		public DlgOpzioniStampaLibrettiListe PtrDlgOpzioniStampaLibrettiListe { set { _ptrDlgOpzioniStampaLibrettiListe = value; } }

		public DlgOpzioniStampeVirtual PtrDlgOpzioniStampeVirtual { get { return _dOpzStampeVirtual; } set { _dOpzStampeVirtual = value; } }

		/// <summary>
		/// Null while no outer dialog is set; Alloca uses that null as its signal to skip building
		/// the range pages.
		/// </summary>
		public Frame PtrFrameDA 
		{
			get
			{
				if (_ptrDlgOpzioniStampaLibrettiListe != null)
					return _ptrDlgOpzioniStampaLibrettiListe.frameDA;
				return null;
			}
		}

		public Frame PtrFrameA 
		{
			get
			{
				if(_ptrDlgOpzioniStampaLibrettiListe != null)
					return _ptrDlgOpzioniStampaLibrettiListe.frameA;
				return null;
			}
		}



		/// <summary>
		/// costruttore
		/// </summary>
		public GestioneStampeLibrettiListe()
		{
			// Init clears opz, so the allocation must come after it. In the reverse order opz
			// would stay null and AssegnaDatiComuni would throw.
			Init();
			opz = new DatiOpzioniStampa();
		}



		/// <summary>
		/// inizializzazioni di default
		/// </summary>
		void Init()
		{
			_ptrLav = null;
			_ptrDlgOpzioniStampaLibrettiListe = null;
			opz = null;
		}



		/// <summary>
		/// assegna i dati comuni
		/// </summary>
		void AssegnaDatiComuni()
		{
			// The list index is zero-based but the converter takes a one-based number: the first
			// entry, index 0, is passed as 1.
			opz.TipoLibroStampa = Calcoli.Utility.UtilityDialoghiVari.IntToTipoLibro(_ptrDlgOpzioniStampaLibrettiListe.lbtBoxTipoLibro.SelectedIndex + 1);
			// The same editor text also fills NumeroPaginaInizioStampa below, so both start-page
			// fields always match. Convert.ToInt32 throws FormatException on empty or non-numeric
			// text here, unlike the guarded book numbers below.
			opz.NumeroPaginaIniziale = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNPaginaInizioStampa.Text);
			// IsChecked is a nullable bool, so .Value throws InvalidOperationException if a
			// checkbox is ever left indeterminate; the same holds for every checkbox read here.
			opz.StampaSoloDescrizioneBreve = PtrDlgOpzioniStampeVirtual.chkBoxSoloDescrBreve.IsChecked.Value;
			opz.StampaDescrizioneBreveCompleta = PtrDlgOpzioniStampeVirtual.chkBoxDescrBreveCompleta.IsChecked.Value;
			opz.NumeroRigheDescrizione = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNRigheArticolo.Text);
			opz.StampaPrezziSicurezza = PtrDlgOpzioniStampeVirtual.chkBoxPrzSicurezza.IsChecked.Value;
			opz.StampaPercentualeManoOpera = PtrDlgOpzioniStampeVirtual.chkBoxPercManoOpera.IsChecked.Value;
			opz.StampaSenzaPrezzi = PtrDlgOpzioniStampeVirtual.chkBoxSenzaPrz.IsChecked.Value;
			opz.StampaCompleta = PtrDlgOpzioniStampeVirtual.chkBoxStampaCompleta.IsChecked.Value;
			opz.NumeroPaginaInizioStampa = Convert.ToInt32(PtrDlgOpzioniStampeVirtual.spinEditNPaginaInizioStampa.Text);
			// Stored one-based: with DatiDefault selecting index ColonnaPrezziContabilita - 1, a
			// column of 3 gives index 2 and is read back as 3.
			opz.ColonnaPrezziStampa = PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex + 1;
			opz.TitoloStampa = PtrDlgOpzioniStampeVirtual.txtEditTitoloStampa.Text;
			opz.NomeFileLavoro = PtrLavoro.NomeLavoro;

			// definizione estremi contabilita'
			opz.NumeroLibroIniziale = 0;
			// The date is zeroed first, so an empty date box yields a zero date rather than one
			// left over from an earlier print using the same opz.
			opz.DataIniziale.MakeZero();
			// An empty book number falls back to book 1; text "4" gives 4.
			if (!string.IsNullOrEmpty(_dPgOpzStampaRegistrazioniDA.spEDNumeroLibro.Text))
			{
				opz.NumeroLibroIniziale = Convert.ToInt32(_dPgOpzStampaRegistrazioniDA.spEDNumeroLibro.Text);
			}
			else
			{
				opz.NumeroLibroIniziale = 1;
			}
			opz.CodiceInizialeRipartizione1 = _dPgOpzStampaRegistrazioniDA.CodiceRipartizione1;
			opz.CodiceInizialeRipartizione2 = _dPgOpzStampaRegistrazioniDA.CodiceRipartizione2;
			opz.CodiceInizialeRipartizione3 = _dPgOpzStampaRegistrazioniDA.CodiceRipartizione3;
			if (!string.IsNullOrEmpty(_dPgOpzStampaRegistrazioniDA.lkEditDataLibro.Text))
			{
				opz.DataIniziale.Set(_dPgOpzStampaRegistrazioniDA.lkEditDataLibro.Text);
			}
			opz.ClasseArticoloIniziale.Assign(_dPgOpzStampaRegistrazioniDA.txtEditClasseRegistrazione.Text, 0, 0);


			// Same rules as the start: zero date when empty, book 1 when the number is empty.
			opz.DataFinale.MakeZero();
			if (!string.IsNullOrEmpty(_dPgOpzStampaRegistrazioniA.spEDNumeroLibro.Text))
			{
				opz.NumeroLibroFinale = Convert.ToInt32(_dPgOpzStampaRegistrazioniA.spEDNumeroLibro.Text);
			}
			else
			{
				opz.NumeroLibroFinale = 1;
			}
			opz.CodiceFinaleRipartizione1 = _dPgOpzStampaRegistrazioniA.CodiceRipartizione1;
			opz.CodiceFinaleRipartizione2 = _dPgOpzStampaRegistrazioniA.CodiceRipartizione2;
			opz.CodiceFinaleRipartizione3 = _dPgOpzStampaRegistrazioniA.CodiceRipartizione3;
			if (!string.IsNullOrEmpty(_dPgOpzStampaRegistrazioniA.lkEditDataLibro.Text))
			{
				opz.DataFinale.Set(_dPgOpzStampaRegistrazioniA.lkEditDataLibro.Text);
			}
			opz.ClasseArticoloFinale.Assign(_dPgOpzStampaRegistrazioniA.txtEditClasseRegistrazione.Text, 0, 0);

			// altre opzioni
			opz.StampaDefinitiva = _ptrDlgOpzioniStampaLibrettiListe.chBoxStampaDefinitiva.IsChecked.Value;
			opz.StampaVociCongelate = _ptrDlgOpzioniStampaLibrettiListe.chBoxStampaVociCongelate.IsChecked.Value;
			opz.StampaSommarioLibro = _ptrDlgOpzioniStampaLibrettiListe.chkBoxStampaSommario.IsChecked.Value;
			opz.StampaSoloRegSal = _ptrDlgOpzioniStampaLibrettiListe.chkBoxSomSoloVociLibro.IsChecked.Value;
			opz.StampaDettaglioMisure = _ptrDlgOpzioniStampaLibrettiListe.chkBoxSomDettaglioMisure.IsChecked.Value;
			opz.StampaRiepilogoOpere = _ptrDlgOpzioniStampaLibrettiListe.chkBoxStRiepOpere.IsChecked.Value;
			opz.StampaRiepilogoVociSal = _ptrDlgOpzioniStampaLibrettiListe.chkBoxRiepSoloVociSal.IsChecked.Value;
			opz.SaltoPaginaTraVoci = _ptrDlgOpzioniStampaLibrettiListe.chkBoxSaltoPaginaTraVoci.IsChecked.Value;
			// All three distribution levels are marked active whatever the user chose in the combo
			// boxes.
			opz.RipartizioneAttiva3 = true;
			opz.RipartizioneAttiva2 = true;
			opz.RipartizioneAttiva1 = true;

		}



		/// <summary>
		/// Computes the value the spin moves to from the editor's current Value: 3 spun up gives 4,
		/// and 0 spun down gives -1, clamped to 0. Only the end page is refreshed.
		/// </summary>
		void spEDNumeroLibro_Spin_A(object sender, DevExpress.Xpf.Editors.SpinEventArgs e)
		{
			var v = (int)((DevExpress.Xpf.Editors.SpinEdit)e.Source).Value;
			if (e.IsSpinUp)
				v++;
			else
				v--;
			if (v < 0)
				v = 0;
			_dPgOpzStampaRegistrazioniA.AggiornaElencoDateDisponibili(v);
			_dPgOpzStampaRegistrazioniA.UltimaRegistrazione(_ptrDlgOpzioniStampaLibrettiListe.lbtBoxTipoLibro.SelectedIndex + 1, v);
		}



		/// <summary>
		/// Changing the start book refreshes the date lists of both pages and moves the start to
		/// that book's first registration and the end to its last. The range therefore collapses to
		/// a single book until the end is edited.
		/// </summary>
		void spEDNumeroLibro_Spin_DA(object sender, DevExpress.Xpf.Editors.SpinEventArgs e)
		{
			var v = (int)((DevExpress.Xpf.Editors.SpinEdit)e.Source).Value;
			if (e.IsSpinUp)
				v++;
			else
				v--;
			if (v < 0)
				v = 0;
			_dPgOpzStampaRegistrazioniDA.AggiornaElencoDateDisponibili(v);
			_dPgOpzStampaRegistrazioniA.AggiornaElencoDateDisponibili(v);
			_dPgOpzStampaRegistrazioniDA.PrimaRegistrazione(_ptrDlgOpzioniStampaLibrettiListe.lbtBoxTipoLibro.SelectedIndex + 1, v);
			_dPgOpzStampaRegistrazioniA.UltimaRegistrazione(_ptrDlgOpzioniStampaLibrettiListe.lbtBoxTipoLibro.SelectedIndex + 1, v);
		}



		/// <summary>
		/// Typed-in counterpart of the start spin handler. Empty text is ignored, while non-numeric
		/// text throws FormatException.
		/// </summary>
		void spEDNumeroLibro_LostFocus_DA(object sender, System.Windows.RoutedEventArgs e)
		{
			if (!string.IsNullOrEmpty(((DevExpress.Xpf.Editors.SpinEdit)sender).Text))
			{
				var v = Convert.ToInt32(((DevExpress.Xpf.Editors.SpinEdit)sender).Text);
				_dPgOpzStampaRegistrazioniDA.AggiornaElencoDateDisponibili(v);
				_dPgOpzStampaRegistrazioniA.AggiornaElencoDateDisponibili(v);
				_dPgOpzStampaRegistrazioniDA.PrimaRegistrazione(_ptrDlgOpzioniStampaLibrettiListe.lbtBoxTipoLibro.SelectedIndex + 1, v);
				_dPgOpzStampaRegistrazioniA.UltimaRegistrazione(_ptrDlgOpzioniStampaLibrettiListe.lbtBoxTipoLibro.SelectedIndex + 1, v);
			}
		}



		/// <summary>
		/// Typed-in counterpart of the end spin handler; it touches only the end page.
		/// </summary>
		void spEDNumeroLibro_LostFocus_A(object sender, System.Windows.RoutedEventArgs e)
		{
			if (!string.IsNullOrEmpty(((DevExpress.Xpf.Editors.SpinEdit)sender).Text))
			{
				var v = Convert.ToInt32(((DevExpress.Xpf.Editors.SpinEdit)sender).Text);
				_dPgOpzStampaRegistrazioniA.AggiornaElencoDateDisponibili(v);
				_dPgOpzStampaRegistrazioniA.UltimaRegistrazione(_ptrDlgOpzioniStampaLibrettiListe.lbtBoxTipoLibro.SelectedIndex + 1, v);
			}
		}



		void AvviaStampaSommario()
		{
			var ret = false;
			Calcoli.Stampe.Libri.StampaLibriVirtuale st = null;

			// The lambda receives the worker and sets st and ret through closure capture; both are
			// read once Execute returns.
			ElreDex.ProgressDialog.ProgressDialog.Execute(null, "Preparazione dei dati per la stampa",
				(BackgroundWorker bw) =>
				{
					st = new Calcoli.Stampe.Libri.StampaSommarioLibro();
					st.PTRWorker = bw;
					st.PtrLavoro = PtrLavoro;
					st.OpzioniStampa = opz;
					ret = st.Stampa();
					st.DisposeDati();
				}, ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);

			// When Stampa returns false, no report is loaded or printed.
			if (ret)
			{
				// Disposes any earlier report before a new one replaces it.
				DisposeDati();
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = new StiReport();
				// PathReport is concatenated directly with the relative name, so it must end with
				// a path separator.
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + @"Libri\SommarioComputo.mrt");
				// Registers the records under category "DatiStampa" and name "Libro"; the .mrt
				// must use these names to bind its data.
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Libro", st.VectRecordsStampa);
				PtrDlgOpzioniStampeVirtual.Print();
			}
		}



		/// <summary>
		/// Same flow as the summary, with the notes builder and the incidence report.
		/// </summary>
		void AvviaStampaRiepilogoOpere()
		{
			var ret = false;
			Calcoli.Stampe.Libri.StampaLibriVirtuale st = null;

			ElreDex.ProgressDialog.ProgressDialog.Execute(null, "Preparazione dei dati per la stampa",
				(BackgroundWorker bw) =>
				{
					st = new Calcoli.Stampe.Libri.StampaNoteRiassuntive();
					st.PTRWorker = bw;
					st.PtrLavoro = PtrLavoro;
					st.OpzioniStampa = opz;
					ret = st.Stampa();
					st.DisposeDati();
				}, ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);

			if (ret)
			{
				DisposeDati();
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = new StiReport();
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + @"Libri\RiepilogoOpereIncidenza.mrt");
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Libro", st.VectRecordsStampa);
				PtrDlgOpzioniStampeVirtual.Print();
			}
		}



		void AvviaStampaLibretto()
		{
			var ret = false;
			// Read once, before the worker starts, so the builder, the frozen-data read and the
			// report file all follow the same choice.
			bool stDefinitiva = _ptrDlgOpzioniStampaLibrettiListe.chBoxStampaDefinitiva.IsChecked.Value;
			// Unlike the other list boxes, this index is stored zero-based.
			opz.TipoStampaAllegati = _ptrDlgOpzioniStampaLibrettiListe.dlgOpzStampeVirtuali.lstBoxTipoStampaAllegati.SelectedIndex;
			if (!stDefinitiva)
			{
				// salto pagina tra voci
				if (_ptrDlgOpzioniStampaLibrettiListe.chkBoxSaltoPaginaTraVoci.IsChecked.Value == true)
					opz.SaltoPaginaTraVoci = true;
			}
			Calcoli.Stampe.Libri.StampaLibriVirtuale st = null;

			// Provisional and definitive builders share the StampaLibriVirtuale base, so the code
			// after the choice treats them alike.
			ElreDex.ProgressDialog.ProgressDialog.Execute(null, "Preparazione dei dati per la stampa",
        		(BackgroundWorker bw) =>
        		{
        			if (!stDefinitiva)
        			{
        				st = new Calcoli.Stampe.Libri.StampaLibroProvvisorio();
        			}
        			else
        			{
        				st = new Calcoli.Stampe.Libri.StampaLibroDefinitivo();
        			}
        			st.PTRWorker = bw;
        			st.PtrLavoro = PtrLavoro;
        			st.OpzioniStampa = opz;
        			ret = st.Stampa();
        			st.DisposeDati();
        		}, ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);
			
			if (ret)
			{
				// disalloca
				DisposeDati();

				// leggi dati libretto congelati
				if (stDefinitiva)
				{
					// Definitive print only: it reads the frozen booklet data into
					// st.VectRecordsStampa, the same collection registered with the report below.
					// The book type is converted back to its number.
					new Calcoli.Stampe.Libri.LetturaDatiLibrettoDefinitivo()
					{
						SettaTipoLibro = Calcoli.Utility.UtilityDialoghiVari.TipoLibroToInt(opz.TipoLibroStampa),
						PtrVectRecordsStampa = st.VectRecordsStampa,
						PtrLavoro = _ptrLav
					}.Leggi();
				}

				// prepara path report
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = new StiReport();

				// usa altro report
				if (!stDefinitiva)
				{
					PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + @"Libri\LibrettoListaProvvisoria.mrt");
				}
				else
				{
					PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Load(MainWindow.GlobalSettaggi.PathReport + @"Libri\LibrettoListaDefinitiva.mrt");
				}

				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Libro", st.VectRecordsStampa);
				// Booklet reports also get an "Allegati" source, filled by the builder alongside
				// the records.
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.RegBusinessObject("DatiStampa", "Allegati", st.VectElencoAllegati);
				PtrDlgOpzioniStampeVirtual.Print();
			}
		}



		public void Alloca()
		{
			//setto i controlli che mi servono in DlgOpzioniStampe della Pagina Pagina1
			_ptrCtrlDlgStampe = new PuntatoriControlliDialogoStampe();
			if(PtrFrameDA != null)
			{
				// Only the start page receives the holder; the end page gets null. The holder is
				// filled after both pages exist, so its references are present only once the start
				// page's constructor has finished.
				PtrFrameDA.Navigate(_dPgOpzStampaRegistrazioniDA = new DlgPageOpzioniStampaRegistrazioni(PtrLavoro, _ptrCtrlDlgStampe));
				PtrFrameA.Navigate(_dPgOpzStampaRegistrazioniA = new DlgPageOpzioniStampaRegistrazioni(PtrLavoro, null));
				_ptrCtrlDlgStampe.PtrSpEDNumeroLibro = _dPgOpzStampaRegistrazioniA.spEDNumeroLibro;
				_ptrCtrlDlgStampe.PtrComboBoxRipa1 = _dPgOpzStampaRegistrazioniA.cmbBoxRipa1;
				_ptrCtrlDlgStampe.PtrComboBoxRipa2 = _dPgOpzStampaRegistrazioniA.cmbBoxRipa2;
				_ptrCtrlDlgStampe.PtrComboBoxRipa3 = _dPgOpzStampaRegistrazioniA.cmbBoxRipa3;
				_ptrCtrlDlgStampe.PtrLkEditDataLibro = _dPgOpzStampaRegistrazioniA.lkEditDataLibro;
				_ptrCtrlDlgStampe.PtrTextBlockClasse = _dPgOpzStampaRegistrazioniA.txtEditClasseRegistrazione;
				_dPgOpzStampaRegistrazioniDA.grpBoxTitolo.Header = "DA";
				_dPgOpzStampaRegistrazioniA.grpBoxTitolo.Header = "A";
				_dPgOpzStampaRegistrazioniDA.RiempiComboBoxRipartizioni();
				_dPgOpzStampaRegistrazioniA.RiempiComboBoxRipartizioni();
				// Range boxes start disabled; this call also pushes the current book type to both
				// pages.
				EnabledOpzioniEstremiRegistrazioni(false);
			}
			// Hidden keeps the checkboxes' space in the layout, unlike Collapsed.
			_ptrDlgOpzioniStampaLibrettiListe.dlgOpzStampeVirtuali.chkBoxPercManoOpera.Visibility = System.Windows.Visibility.Hidden;
			_ptrDlgOpzioniStampaLibrettiListe.dlgOpzStampeVirtuali.chkBoxSenzaPrz.Visibility = System.Windows.Visibility.Hidden;
		}



		public void DatiDefault(string tStampa)
		{
			PtrDlgOpzioniStampeVirtual.DatiDefault(PtrLavoro);
			PtrDlgOpzioniStampeVirtual.txtEditTitoloStampa.Text = tStampa;
			// Fixes the price column to the job's accounting column, so column 1 selects index 0.
			// Disabling the list keeps the user from changing it.
			PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.SelectedIndex = PtrLavoro.ColonnaPrezziContabilita - 1;
			PtrDlgOpzioniStampeVirtual.lstBoxEditNPrzStampa.IsEnabled = false;
		}



		/// <summary>
		/// The book type is pushed to both pages whatever enable is, so a call with false still
		/// syncs the type.
		/// </summary>
		public void EnabledOpzioniEstremiRegistrazioni(bool enable)
		{
			_dPgOpzStampaRegistrazioniDA.grpBoxTitolo.IsEnabled = enable;
			_dPgOpzStampaRegistrazioniA.grpBoxTitolo.IsEnabled = enable;
			_dPgOpzStampaRegistrazioniDA.SettaTipoLibro = Calcoli.Utility.UtilityDialoghiVari.IntToTipoLibro(_ptrDlgOpzioniStampaLibrettiListe.lbtBoxTipoLibro.SelectedIndex + 1);
			_dPgOpzStampaRegistrazioniA.SettaTipoLibro = Calcoli.Utility.UtilityDialoghiVari.IntToTipoLibro(_ptrDlgOpzioniStampaLibrettiListe.lbtBoxTipoLibro.SelectedIndex + 1);
		}



		public void DefinizioneEstremiLibroData()
		{
			// The last book number for the selected type becomes the upper bound of both spin
			// editors. The handlers themselves clamp only at 0.
			int ultimo = PtrLavoro.PtrFileCreg.NumeroUltimoLibro(_ptrDlgOpzioniStampaLibrettiListe.lbtBoxTipoLibro.SelectedIndex + 1);
			_dPgOpzStampaRegistrazioniDA.spEDNumeroLibro.MaxValue = ultimo;
			_dPgOpzStampaRegistrazioniA.spEDNumeroLibro.MaxValue = ultimo;
		}



		/// <summary>
		/// Each call adds another subscription, so calling it twice runs every handler twice per
		/// event.
		/// </summary>
		public void AbilitaEventiSpinEdit()
		{
            _dPgOpzStampaRegistrazioniDA.spEDNumeroLibro.Spin += new DevExpress.Xpf.Editors.SpinEventHandler(spEDNumeroLibro_Spin_DA);
            _dPgOpzStampaRegistrazioniA.spEDNumeroLibro.Spin += new DevExpress.Xpf.Editors.SpinEventHandler(spEDNumeroLibro_Spin_A);
            _dPgOpzStampaRegistrazioniDA.spEDNumeroLibro.LostFocus += new System.Windows.RoutedEventHandler(spEDNumeroLibro_LostFocus_DA);
            _dPgOpzStampaRegistrazioniA.spEDNumeroLibro.LostFocus += new System.Windows.RoutedEventHandler(spEDNumeroLibro_LostFocus_A);
		}



		/// <summary>
		/// Options are refreshed from the controls first. The summary takes precedence over the
		/// works recap, which takes precedence over the booklet, so each call prints exactly one
		/// report.
		/// </summary>
		public void AvviaStampa()
		{
			// leggi opzioni stampa
			AssegnaDatiComuni();

			// stampa sommario
			if (opz.StampaSommarioLibro == true)
			{
				AvviaStampaSommario();
				return;
			}

			// stampa note riepilogative
			if (opz.StampaRiepilogoOpere == true)
			{
				AvviaStampaRiepilogoOpere();
				return;
			}

			AvviaStampaLibretto();
		}



		/// <summary>
		/// Disposes and clears the current report, then forces memory release; it does nothing when
		/// no report is loaded.
		/// </summary>
		public void DisposeDati()
		{
			if(PtrDlgOpzioniStampeVirtual.PtrReportStimulSw != null)
			{
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw.Dispose();
				PtrDlgOpzioniStampeVirtual.PtrReportStimulSw = null;
				MainWindow.ForzaLiberaMemoria();
			}
		}
	}
}
