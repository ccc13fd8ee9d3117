/*
 * Lets the user pick another job folder under a base path, browse the articles of its price list
 * by short class, and copy the articles returned by a query built from a chosen start and end
 * class into the job passed to the constructor. The dialog's handlers drive the flow:
 * InitCampiEdit fills the job list, AggiornaElencoArticoliEpSource opens the chosen source job and
 * loads the start lookup, and DisplayArticolo shows an article's description. AvviaImportazione
 * runs ImportArticoli on a separate STA thread and pumps the UI dispatcher until a shared flag is
 * set, then refreshes any open registrations view of the selected job. The source job stays open
 * between selections and is released by DeAllocaLavoroSource or DisposeDati.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using DevExpress.Xpf.Ribbon;
using ComWin2016.Dialoghi.EpElaborazioni;
using ComWin2016.Dialoghi.Generici;
using ComWin2016.Dialoghi.Libri;
using ComWin2016.Dialoghi.Registrazioni;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Utility;

namespace ComWin2016.GestoreDialoghi.EpElaborazioni
{
	internal class GestioneDlgWinImportaArticoliAltroEP
	{
		#region Variabili
		private DlgWinImportaArticoliAltroEP _ptrDlgWinImportaArticoliAltroEP;
		/// <summary>
		/// The target job comes from the constructor; the source job is null until a job is chosen
		/// in the list, and it is replaced on each new choice.
		/// </summary>
		private Lavoro _ptrLavoroTarget;
		private Lavoro _ptrLavoroSource;
		private DatiCreazioneNuovoLavoro _dtLavoroSource;

		/// <summary>
		/// An empty condition refills and binds the start table, and a non-empty one the end table;
		/// both are disposed and set to null in DisposeDati.
		/// </summary>
		private DataTable _elencoArticoliInizio;
		private DataTable _elencoArticoliFine;

		/// <summary>
		/// Set in AvviaImportazione before the worker starts and read by ImportArticoli on the
		/// worker thread.
		/// </summary>
		private ClasseArticolo clsIniziale;
		private ClasseArticolo clsFinale;
		
		/// <summary>
		/// Reset to false before each import, set by the worker as its last step, and polled by the
		/// UI thread's wait loop.
		/// </summary>
		private bool flagThreadFinito=false;
		/// <summary>
		/// Written by the worker for each row and read on the UI thread by UpdateTextElaborazione.
		/// </summary>
		private string classeElaborata;
		#endregion

		#region Delegate
		/// <summary>
		/// Bound to UpdateTextElaborazione in Alloca so the worker thread can marshal label updates
		/// through Dispatcher.Invoke.
		/// </summary>
		private delegate void updateText();
		private updateText uText;
		#endregion
		
		#region Proprietà
		public Lavoro PtrLavoroSource {
			get { return _ptrLavoroSource; }
		}

		public DataTable ElencoArticoliInizio {
			get { return _elencoArticoliInizio; }
		}
		
		public DataTable ElencoArticoliFine {
			get { return _elencoArticoliFine; }
		}

		protected Lavoro PtrLavoro {
			get { return _ptrLavoroTarget; }
			set { _ptrLavoroTarget = value; }
		}
		#endregion
		
		#region Costruttori
		public GestioneDlgWinImportaArticoliAltroEP(DlgWinImportaArticoliAltroEP _ptrDlg,Lavoro ptr)
		{
			this._ptrDlgWinImportaArticoliAltroEP = _ptrDlg;
			this._ptrLavoroSource=null;
			this._ptrLavoroTarget=ptr;
			// Alloca must run here because later methods use the tables and uText without checking
			// for null.
			Alloca();
		}
		#endregion
		
		#region Metodi
		private void Alloca()
		{
			this._dtLavoroSource = new DatiCreazioneNuovoLavoro();
			this._elencoArticoliInizio=new System.Data.DataTable();
			this._elencoArticoliFine=new System.Data.DataTable();
			uText=new updateText(UpdateTextElaborazione);
		}

		private void InitListBoxElencoLavori()
		{
			_ptrDlgWinImportaArticoliAltroEP.lstBoxElencoLavoriSource.Items.Clear();

			// The base path is used both as the folder to list and as the split separator, so each
			// full subfolder path splits into an empty prefix and the job name at index 1. For
			// example, "C:\Lavori\" and "C:\Lavori\Ponte" give "" and "Ponte".
			string[] separatore={this._ptrDlgWinImportaArticoliAltroEP.txtEDPathLavoroSource.Text};
			string[] direttori=Directory.GetDirectories(separatore[0]);
			string[] nomiLavori=null;

			foreach(string curDir in direttori){
				nomiLavori=curDir.Split(separatore,StringSplitOptions.None);
				_ptrDlgWinImportaArticoliAltroEP.lstBoxElencoLavoriSource.Items.Add(nomiLavori[1]);
			}
		}
		
		/// <summary>
		/// Closes the database and releases the data of the current source job, if any, and always
		/// leaves the reference null.
		/// </summary>
		private void DeAllocaLavoroSource()
		{
			if (this._ptrLavoroSource!=null){
				this._ptrLavoroSource.CloseDataBase();
				this._ptrLavoroSource.DisposeDati();
			}

			this._ptrLavoroSource=null;
		}

		/// <summary>
		/// Runs on the worker thread. It loads the selected rows from the source into a fresh
		/// invariant-culture table. A short class already in the target opens a modal prompt, and
		/// the article is copied under NewClasseCorta only if the user chose OK or OverWrite. Any
		/// other class is copied with an empty new class.
		/// </summary>
		private void ImportArticoli()
		{
			string clsIn;
			DataTable _tabellaArticoli=new DataTable();
			
			_tabellaArticoli.Locale=CultureInfo.InvariantCulture;

			string query=this._ptrLavoroSource.PtrMagazzino.PtrFileDt5Cla.QueryFromStampaElencoPrezzi(clsIniziale.ClasseLunga, clsFinale.ClasseLunga);

			this._ptrLavoroSource.OpenDataBase();

			this._ptrLavoroSource.PtrMagazzino.PtrFileDt5Cla.GetAddTransazione(query, _tabellaArticoli, false);
			foreach (DataRow dRow in _tabellaArticoli.Rows){
				classeElaborata=clsIn=dRow["ClasseBreve"].ToString();
				// Invoke is synchronous, so the worker waits until the label shows this class
				// before copying it.
				Application.Current.Dispatcher.Invoke(uText, null);

				if (this.PtrLavoro.PtrMagazzino.IsEsisteClasse(clsIn, false)){
					// The dialog is created on this worker thread, which is why the thread is
					// started as STA.
					DlgWinArticoloEpPresente _ptrDlgWinArticoloEpPresente=new ComWin2016.Dialoghi.Generici.DlgWinArticoloEpPresente();
					_ptrDlgWinArticoloEpPresente.ClassePresente=clsIn;
					_ptrDlgWinArticoloEpPresente.PtrLavoro=this.PtrLavoro;
					_ptrDlgWinArticoloEpPresente.ShowDialog();

					if ((_ptrDlgWinArticoloEpPresente.OK)||(_ptrDlgWinArticoloEpPresente.OverWrite))
						PtrLavoro.PtrMagazzino.CopiaArticolo(clsIn, -1, _ptrDlgWinArticoloEpPresente.NewClasseCorta, this._ptrLavoroSource.PtrMagazzino, false);

					_ptrDlgWinArticoloEpPresente=null;
				}
				else
					PtrLavoro.PtrMagazzino.CopiaArticolo(clsIn, -1,"", this._ptrLavoroSource.PtrMagazzino, false);
			}

			this._ptrLavoroSource.CloseDataBase();
			_tabellaArticoli.Dispose();
			_tabellaArticoli=null;
			// The flag is set only after the database is closed and the table disposed, so the UI
			// loop cannot return while the cleanup is still running.
			this.flagThreadFinito=true;
		}

		private void UpdateTextElaborazione()
		{
			this._ptrDlgWinImportaArticoliAltroEP.txtElaborazione.Text="Importazione Articolo [ "+this.classeElaborata+" ]";
		}

		public virtual void InitCampiEdit()
		{
			// Resets the path to the global jobs folder and rebuilds the job list.
			AggiornaPathLavoriSource(null);
		}
		
		/// <summary>
		/// Afterwards both article tables are null, so AggiornaElencoArticoli and DisplayArticolo
		/// cannot be used again on this instance.
		/// </summary>
		public void DisposeDati()
		{
			DeAllocaLavoroSource();
			
			this._elencoArticoliInizio.Dispose();
			this._elencoArticoliFine.Dispose();
			this._elencoArticoliInizio=null;
			this._elencoArticoliFine=null;
		}

		private void AzzeraCampiEdit()
		{
			_ptrDlgWinImportaArticoliAltroEP.lkUpEDDaArticolo.Text="";
			_ptrDlgWinImportaArticoliAltroEP.txtBlkDescrizDaArticolo.Text="";
			_ptrDlgWinImportaArticoliAltroEP.lkUpEdAArticolo.Text="";
			_ptrDlgWinImportaArticoliAltroEP.txtBlkDescrizAArticolo.Text="";
		}

		/// <summary>
		/// The sender is ignored. This enables the browse button, puts the global jobs path in the
		/// path box and rebuilds the list.
		/// </summary>
		public void AggiornaPathLavoriSource(object sender)
		{
			this._ptrDlgWinImportaArticoliAltroEP.btnSfoglia.IsEnabled=true;
			this._ptrDlgWinImportaArticoliAltroEP.txtEDPathLavoroSource.Text=MainWindow.GlobalSettaggi.PathLavori;
			this.InitListBoxElencoLavori();
		}
		
		/// <summary>
		/// Keeps whatever path is currently in the path box and only rebuilds the job list.
		/// </summary>
		public void AggiornaPathLavoriSource()
		{
			this.InitListBoxElencoLavori();
		}

		public void AggiornaElencoArticoliEpSource()
		{
			// The range group and the start button are disabled first, so they stay disabled when
			// no job is selected and the method returns early.
			this._ptrDlgWinImportaArticoliAltroEP.lyGrpDaAArticolo.IsEnabled=false;
			this._ptrDlgWinImportaArticoliAltroEP.btnAvviaImportazione.IsEnabled=false;

			AzzeraCampiEdit();
			if (this._ptrDlgWinImportaArticoliAltroEP.lstBoxElencoLavoriSource.SelectedIndex==-1){
				DevExpress.Xpf.Core.DXMessageBox.Show("NON Avete selezionato alcun lavoro !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}

			this._dtLavoroSource.PathLavoro=this._ptrDlgWinImportaArticoliAltroEP.txtEDPathLavoroSource.Text;
			this._dtLavoroSource.NomeLavoro=this._ptrDlgWinImportaArticoliAltroEP.lstBoxElencoLavoriSource.Items[this._ptrDlgWinImportaArticoliAltroEP.lstBoxElencoLavoriSource.SelectedIndex].ToString();

			// The previous source job is released before a new one is allocated from the typed
			// path and the selected job name.
			DeAllocaLavoroSource();
			this._ptrLavoroSource=new Lavoro();
			this._ptrLavoroSource.DatiPathLavoro=this._dtLavoroSource;
			this._ptrLavoroSource.AllocaLavoro(false);

			// An empty condition routes the start lookup to the start table. The end lookup is
			// filled through the same method with a non-empty condition.
			this.AggiornaElencoArticoli(this._ptrLavoroSource.PtrMagazzino.PtrFileDt5Cla, this._ptrDlgWinImportaArticoliAltroEP.lkUpEDDaArticolo, "");

			this._ptrDlgWinImportaArticoliAltroEP.lyGrpDaAArticolo.IsEnabled=true;
			this._ptrDlgWinImportaArticoliAltroEP.btnAvviaImportazione.IsEnabled=true;
		}
		
		/// <summary>
		/// The condition decides both which table is cleared and refilled and which one becomes the
		/// lookup's source: empty means the start table, anything else the end table. Both the
		/// display and value members are the short class column.
		/// </summary>
		public void AggiornaElencoArticoli(FileDt5Cla fDt5Cla, LookUpEdit ptrLkUp,string cond)
		{
			if (string.IsNullOrEmpty(cond))
			{
				this._elencoArticoliInizio.Clear();
				fDt5Cla.GetDataAdapterConnect(fDt5Cla.QueryFromOpzioniStampaElencoPrezzi(cond),this._elencoArticoliInizio);
			}
			else{
				this._elencoArticoliFine.Clear();
				fDt5Cla.GetDataAdapterConnect(fDt5Cla.QueryFromOpzioniStampaElencoPrezzi(cond),this._elencoArticoliFine);
			}

			if (string.IsNullOrEmpty(cond)){
				ptrLkUp.ItemsSource=this._elencoArticoliInizio;
			}
			else{
				ptrLkUp.ItemsSource=this._elencoArticoliFine;
			}

			ptrLkUp.DisplayMember = "CLASSEBREVE";
			ptrLkUp.ValueMember = "CLASSEBREVE";
		}
		
		/// <summary>
		/// Clears the text block, then shows column 1 of the first row whose ClasseBreve equals the
		/// lookup text exactly. Empty text or no match leaves the block blank.
		/// </summary>
		public void DisplayArticolo(LookUpEdit ptrLook,TextBlock ptrTxtBlock,DataTable elencoArticoli)
		{
			ptrTxtBlock.Text="";
			if(!string.IsNullOrEmpty(ptrLook.Text))
			{
				EnumerableRowCollection<DataRow> query = from myRow in elencoArticoli.AsEnumerable()
                                             where myRow.Field<string>("ClasseBreve")==ptrLook.Text
                                             select myRow;

				if(query!=null && query.Any())
				{
					DataView view = query.AsDataView();
					ptrTxtBlock.Text=view[0][1].ToString();
				}
			}
		}

		public void AvviaImportazione()
		{
			// Both ends of the range must be non-blank after trimming before anything starts.
			if (string.IsNullOrEmpty(this._ptrDlgWinImportaArticoliAltroEP.lkUpEDDaArticolo.Text.Trim())
			    || string.IsNullOrEmpty(this._ptrDlgWinImportaArticoliAltroEP.lkUpEdAArticolo.Text.Trim()))
			{
				DevExpress.Xpf.Core.DXMessageBox.Show("NON avete definito correttamente l'articolo iniziale e/o finale dell'E.P. !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}
			
			this.flagThreadFinito=false;
			
			this.clsIniziale=new ClasseArticolo(this._ptrDlgWinImportaArticoliAltroEP.lkUpEDDaArticolo.Text.Trim());
			this.clsFinale=new ClasseArticolo(this._ptrDlgWinImportaArticoliAltroEP.lkUpEdAArticolo.Text.Trim());
			
			this._ptrDlgWinImportaArticoliAltroEP.txtElaborazione.Visibility=Visibility.Visible;
			
			Thread threadImportArticoli=new Thread(new ThreadStart(ImportArticoli));
            threadImportArticoli.SetApartmentState(ApartmentState.STA);
            threadImportArticoli.Start();
			
			// The UI thread stays in this method. Each pass runs an empty delegate at Background
			// priority, so queued higher-priority work runs first, such as the worker's label
			// updates. A worker blocked in Invoke or in its modal dialog is not in the Running
			// state, so the flag keeps the loop alive until ImportArticoli ends.
			while (threadImportArticoli.ThreadState==System.Threading.ThreadState.Running || !this.flagThreadFinito)
			{
				Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,new System.Threading.ThreadStart(delegate { }));
			}

			this._ptrDlgWinImportaArticoliAltroEP.txtElaborazione.Visibility=Visibility.Hidden;

			// For every open registrations view of the selected job, reloads the article list,
			// then re-queries and redisplays the registration for the class currently shown.
			foreach(Calcoli.Gestione.DatiFormAperta curDatiFormAperta in MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].VettoreFormAperte)
			{
				if (string.Compare(curDatiFormAperta.NomeForm, "UCtrlMainRegistrazioni")==0)
				{
					((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.AggiornaElencoArticoloDaScegliere("", ((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.PtrGstDlgElencoPrezzi.FlagVociElementari);

					string classeArticolo=((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtBlockClasseArticolo.Text.Trim();
					if (!string.IsNullOrEmpty(classeArticolo))
					{
						string descrSuddivisione=((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtBlockDescrSuddArticolo.Text.Trim();
						if (!string.IsNullOrEmpty(descrSuddivisione))
						{
							// Keeps only the text before the first " - ", so "Suddivisione 2 -
							// Solai" becomes "Suddivisione 2".
							int pos=descrSuddivisione.IndexOf(" - ");
							descrSuddivisione = descrSuddivisione.Substring(0, pos).Trim();
						}

						int numSuddivisione=UtilityDialoghiVari.NumeroSuddivisione(descrSuddivisione);
						
						// An empty number box gives 0; otherwise its text is parsed as an integer.
						int numPartita= (string.IsNullOrEmpty(((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtEdNumeroLibro.Text)?0:Convert.ToInt32(((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtEdNumeroLibro.Text));

						((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.PtrGestioneDialogoRedazLibro.RiempiTabellaQueryArticoli(((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.rdBtnTipoArticoliEPrezzi, ((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtEdQryClsDescr, ((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.rdBtnTipoRicercaQryClasse, ((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.cmbBoxTipoLibro, ((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.grdCtrlElencoArticoliIMisure, ((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.treeListViewEArticoli, ((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtEdNumeroLibro, ((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.dtEdDataMisura);

						((UCtrlMainRegistrazioni)curDatiFormAperta.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.PtrGestioneDialogoRedazLibro.DisplayDatiRegistrazione(classeArticolo, numSuddivisione, descrSuddivisione, numPartita, true);
					}
				}
			}
			
			// Shown only after the open views have been refreshed.
			DevExpress.Xpf.Core.DXMessageBox.Show("Importazione terminata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Information);
		}
		#endregion
	}
}
