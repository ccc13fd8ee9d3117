/*
 * Moves the job's settings between the general-data file and the settings page: partitions, form
 * folder, available-sums code, calculation options, price columns and safety-cost method.
 * FileToForm fills the controls and places a new UCModoCalcoloManoOperaScorporata control in the
 * page. FormToFile reads the controls back and depends on that control, so FileToForm must run
 * first. FormToFile also records whether the control's calculation type changed.
 */
using System.Collections.Generic;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.DatiGenLavoro;

namespace ComWin2016.GestoreDialoghi.DtgLavoro
{
	/// <summary>
	/// Descrizione di GestorePaginaDtgImpostazioniLavoro.
	/// </summary>
	internal class GestorePaginaDtgImpostazioniLavoro
	{
		private DlgPageDtgImpostazioniLavoro _ptrDlgPageDtgImpostazioniLavoro;
		/// <summary>
		/// Created by FileToForm and read by FormToFile. It is null before the first load and after
		/// DisposeDati.
		/// </summary>
		private UCModoCalcoloManoOperaScorporata _ptrUCModoCalcoloManoOpera;

		private Lavoro _ptrLavoroAttuale;
		/// <summary>
		/// Written only by FormToFile, so it stays false until the first save.
		/// </summary>
		private bool _modifyTipoCalcoloManoOperaScorporata;

		/// <summary>
		/// Vero se l'ultimo FormToFile ha cambiato il tipo di calcolo della mano d'opera scorporata
		/// </summary>
		internal bool ModifyTipoCalcoloManoOperaScorporata
		{
			get { return _modifyTipoCalcoloManoOperaScorporata; }
		}

		public GestorePaginaDtgImpostazioniLavoro(DlgPageDtgImpostazioniLavoro ptr, Lavoro ptrLav)
		{
			// memorizzo i dati di input
			_ptrLavoroAttuale = ptrLav;
			_ptrDlgPageDtgImpostazioniLavoro = ptr;
			_modifyTipoCalcoloManoOperaScorporata = false;
		}

		/// <summary>
		/// caricamento dati generali dal file al form
		/// </summary>
		public void FileToForm()
		{
			FileDatiGeneraliLavoro ptrFile = _ptrLavoroAttuale.PtrFileDatiGeneraliLavoro;
			DlgPageDtgImpostazioniLavoro p = _ptrDlgPageDtgImpostazioniLavoro;

			// Ripartizioni
			p.checkBoxUtilizzoRipartizioni.IsChecked = ptrFile.UtilizzoRipartizioni();
			// Each button matches one value from 0 to 3. Any other value leaves all four
			// unchecked, and FormToFile then saves 0.
			int cambioPagina = ptrFile.GetCambioPagina();
			p.rdBtnRipaNessunCambioPagina.IsChecked = cambioPagina == 0;
			p.rdBtnRipaCambioPagina1Livello.IsChecked = cambioPagina == 1;
			p.rdBtnRipaCambioPagina12Livello.IsChecked = cambioPagina == 2;
			p.rdBtnRipaCambioPagina123Livello.IsChecked = cambioPagina == 3;
			p.checkBoxRipa1LivIveDiverse.IsChecked = ptrFile.GetPrimoLivelloRipaIveDiverse();
			// Out-of-range counts are clamped: 0 or less checks the first button, and 4 or more
			// checks the third.
			int nLivelli = ptrFile.NumeroLivelliRipartizioni();
			p.rdBtnNumLivDaUt1.IsChecked = nLivelli <= 1;
			p.rdBtnNumLivDaUt2.IsChecked = nLivelli == 2;
			p.rdBtnNumLivDaUt3.IsChecked = nLivelli >= 3;
			// The partition groups are enabled only when partitions are in use, following the
			// check box set above.
			p.grpBoxCambioPagina.IsEnabled = p.checkBoxUtilizzoRipartizioni.IsChecked.Value;
			p.checkBoxRipa1LivIveDiverse.IsEnabled = p.checkBoxUtilizzoRipartizioni.IsChecked.Value;
			p.grpBoxNLivelliUtilizzare.IsEnabled = p.checkBoxUtilizzoRipartizioni.IsChecked.Value;

			// Matrice moduli: le cartelle sotto PathModulistica
			p.cmbBoxNomeMatriceModuli.Items.Clear();
			// Each subfolder of the forms path becomes one entry named by its last path segment,
			// so C:\M\Base gives Base. If the folder is missing, the combo stays empty.
			if (System.IO.Directory.Exists(MainWindow.GlobalSettaggi.PathModulistica))
			{
				foreach (string nome in System.IO.Directory.GetDirectories(MainWindow.GlobalSettaggi.PathModulistica))
				{
					string[] arr = nome.Split('\\', '/');
					p.cmbBoxNomeMatriceModuli.Items.Add(arr[arr.Length - 1]);
				}
			}
			// If the trimmed stored name matches no folder, nothing is selected.
			p.cmbBoxNomeMatriceModuli.SelectedItem = ptrFile.GetNomeTipoModulo().Trim();

			// Somme a disposizione dell'archivio di base
			List<string> elenco = new List<string>();
			_ptrLavoroAttuale.ElencoArchivioSommeDisposizione(ref elenco);
			p.cmbBoxNomeSommeDisp.Items.Clear();
			foreach (string s in elenco)
				p.cmbBoxNomeSommeDisp.Items.Add(s);
			p.cmbBoxNomeSommeDisp.SelectedItem = ptrFile.GetCodiceSommeDisposizione();

			// Opzioni di calcolo
			p.textBoxDescrArrotondamento.Text = ptrFile.GetDescrQtaCalcolate();
			p.chkBoxAuRibAstaManoOpera.IsChecked = ptrFile.GetAuRibSuManoOpera();
			p.chkBoxContaPrzUnit.IsChecked = ptrFile.GetContabilitaPrezziUnitari();
			p.chkBoxAccorpaListe.IsChecked = ptrFile.GetAccorpamentoListe();
			p.chkBoxAuRibAstaPerizia.IsChecked = ptrFile.RibassoComputoOriginalePerizia();
			p.chkBoxAuRibAstaManoOperaScorporata.IsChecked = ptrFile.GetAuRibAstaManoOperaScorporata();

			// Colonne prezzi: la colonna n e' la voce n - 1
			elenco.Clear();
			_ptrLavoroAttuale.ElencoDescrizioniColonnePrezzi(ref elenco);
			p.cmbBoxColPrzComputo.Items.Clear();
			p.cmbBoxColPrzContabilita.Items.Clear();
			foreach (string s in elenco)
			{
				p.cmbBoxColPrzComputo.Items.Add(s);
				p.cmbBoxColPrzContabilita.Items.Add(s);
			}
			// Stored columns count from 1 and combo indices from 0, so column 3 selects index 2,
			// and a stored 0 gives -1, which selects nothing.
			p.cmbBoxColPrzComputo.SelectedIndex = ptrFile.GetColonnaPrezziComputoMetrico() - 1;
			p.cmbBoxColPrzContabilita.SelectedIndex = ptrFile.GetColonnaPrezziContabilita() - 1;

			// Sicurezza
			int tipoSicurezza = ptrFile.GetDeterminazioneCostiSicurezza();
			// Values 0 to 2 each check one button. Any other value checks none, and FormToFile
			// then saves 0.
			p.rdBtnSicuEP.IsChecked = tipoSicurezza == 0;
			p.rdBtnSicuRipa.IsChecked = tipoSicurezza == 1;
			p.rdBtnSicuAttivita.IsChecked = tipoSicurezza == 2;
			p.checkBoxSommaSicu.IsChecked = ptrFile.GetSommaOneriSicurezza();

			// Esempio del calcolo della mano d'opera scorporata
			p.brdExampleManoOpera.Child = _ptrUCModoCalcoloManoOpera = new UCModoCalcoloManoOperaScorporata(ptrFile);
		}

		/// <summary>
		/// scaricamento dei dati input dei controlli nel file ed elaborazione
		/// </summary>
		public void FormToFile()
		{
			FileDatiGeneraliLavoro ptrFile = _ptrLavoroAttuale.PtrFileDatiGeneraliLavoro;
			DlgPageDtgImpostazioniLavoro p = _ptrDlgPageDtgImpostazioniLavoro;

			// Ripartizioni
			ptrFile.SetUtilizzoRipartizioni(p.checkBoxUtilizzoRipartizioni.IsChecked == true);
			// The first checked button in this order is saved. With none checked, 0 is saved.
			if (p.rdBtnRipaCambioPagina1Livello.IsChecked == true)
				ptrFile.SetCambioPagina(1);
			else if (p.rdBtnRipaCambioPagina12Livello.IsChecked == true)
				ptrFile.SetCambioPagina(2);
			else if (p.rdBtnRipaCambioPagina123Livello.IsChecked == true)
				ptrFile.SetCambioPagina(3);
			else
				ptrFile.SetCambioPagina(0);
			ptrFile.SetPrimoLivelloRipaIveDiverse(p.checkBoxRipa1LivIveDiverse.IsChecked == true);
			// Tested from 3 downward. With none checked, 1 is saved.
			if (p.rdBtnNumLivDaUt3.IsChecked == true)
				ptrFile.SetNumeroLivelliRipartizioni(3);
			else if (p.rdBtnNumLivDaUt2.IsChecked == true)
				ptrFile.SetNumeroLivelliRipartizioni(2);
			else
				ptrFile.SetNumeroLivelliRipartizioni(1);

			// The combo text is saved, not the selected item.
			ptrFile.SetNomeTipoModulo(p.cmbBoxNomeMatriceModuli.Text);
			ptrFile.SetCodiceSommeDisposizione(p.cmbBoxNomeSommeDisp.Text);

			// Opzioni di calcolo
			ptrFile.SetDescrQtaCalcolate(p.textBoxDescrArrotondamento.Text);
			ptrFile.SetAuRibSuManoOpera(p.chkBoxAuRibAstaManoOpera.IsChecked == true);
			ptrFile.SetContabilitaPrezziUnitari(p.chkBoxContaPrzUnit.IsChecked == true);
			ptrFile.SetAccorpamentoListe(p.chkBoxAccorpaListe.IsChecked == true);
			ptrFile.RegistraRibassoComputoOriginalePerizia(p.chkBoxAuRibAstaPerizia.IsChecked == true);
			ptrFile.SetAuRibAstaManoOperaScorporata(p.chkBoxAuRibAstaManoOperaScorporata.IsChecked == true);
			// With no selection the stored column is left unchanged; otherwise index 2 saves
			// column 3.
			if (p.cmbBoxColPrzComputo.SelectedIndex >= 0)
				ptrFile.SetColonnaPrezziComputoMetrico(p.cmbBoxColPrzComputo.SelectedIndex + 1);
			if (p.cmbBoxColPrzContabilita.SelectedIndex >= 0)
				ptrFile.SetColonnaPrezziContabilita(p.cmbBoxColPrzContabilita.SelectedIndex + 1);

			// Sicurezza
			if (p.rdBtnSicuRipa.IsChecked == true)
				ptrFile.SetDeterminazioneCostiSicurezza(1);
			else if (p.rdBtnSicuAttivita.IsChecked == true)
				ptrFile.SetDeterminazioneCostiSicurezza(2);
			else
				ptrFile.SetDeterminazioneCostiSicurezza(0);
			ptrFile.SetSommaOneriSicurezza(p.checkBoxSommaSicu.IsChecked == true);

			// Mano d'opera scorporata
			ptrFile.SetTipoCalcoloManoOperaScorporata(_ptrUCModoCalcoloManoOpera.TipoCalcolo);
			// Compared with the control's TipoCalcoloOLD, so the flag reflects the choice made in
			// the control built by the last FileToForm.
			_modifyTipoCalcoloManoOperaScorporata = _ptrUCModoCalcoloManoOpera.TipoCalcolo != _ptrUCModoCalcoloManoOpera.TipoCalcoloOLD;
		}

		public void DisposeDati()
		{
			// This line uses the page, so it must come before the page reference is cleared below.
			_ptrDlgPageDtgImpostazioniLavoro.brdExampleManoOpera.Child = null;
			_ptrUCModoCalcoloManoOpera = null;
			_ptrDlgPageDtgImpostazioniLavoro = null;
			_ptrLavoroAttuale = null;
		}
	}
}
