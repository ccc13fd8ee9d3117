/*
 * Drives the contract-amounts page of the job's general-data dialog. Groups of the page's bordered
 * fields are wrapped in input managers, filled from the job's general-data file, written back, and
 * kept in step with derived totals. FileToForm loads each manager and then repositions the labour
 * group, which also runs AggiornaValoriTotali; FormToFile reads each manager back and stores both
 * raw and derived amounts. AggiornaImportiLavoro recomputes the works, labour and safety amounts
 * from the estimate, and the flag set by AggiornaPosizioneImportiManoOpera decides whether labour
 * enters the AuRibAsta base. DisposeDati nulls every field, so it must be the last call.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Perizia;
using ComWin2016.Dialoghi.DatiGenLavoro;
using ComWin2016.GestoriInput.DtgLavoro;
using ElreDex.Arrotondamenti;

namespace ComWin2016.GestoreDialoghi.DtgLavoro
{
	/// <summary>
	/// Descrizione di GestorePaginaDlgPageDtgImportiLavoro.
	/// </summary>
	internal class GestorePaginaDlgPageDtgImportiLavoro
	{
		/// <summary>
		/// The page whose group boxes, canvases, borders and display boxes are handed to the
		/// managers and written directly by AggiornaValoriTotali; nulled by DisposeDati.
		/// </summary>
		private DlgPageDtgImportiLavoro ptrDlgPageDtgImportiLavoro;
		
		// gestione input importi lavoro
		private List<Border> vectStaticIContrLavoro;
		/// <summary>
		/// The Lavoro, ManoOpera and Sicurezza groups share this manager type, each exposing
		/// ImportoLavoro, ImportoCorpo, ImportoEconomia and ImportoTotale.
		/// </summary>
		private GestoriInput.DtgLavoro.GestoreInputImpoContraLavoro inputImpoContraLavoro;

		// gestione input importi mano d'opera
		private List<Border> vectStaticIContrManoOpera;
		private GestoriInput.DtgLavoro.GestoreInputImpoContraLavoro inputImpoContraManoOpera;
		
		// gestione input au rib.asta
		private List<Border> vectStaticIContrAuRibAsta;
		private GestoriInput.DtgLavoro.GestoreInputImpoContraAuRibAsta inputImpoContraAuRibAsta;

		// gestione input sicurezza
		private List<Border> vectStaticIContrSicurezza;
		private GestoriInput.DtgLavoro.GestoreInputImpoContraLavoro inputImpoContraSicurezza;
		
		// gestione input impo contratto
		private List<Border> vectStaticIContrImpoContratto;
		private GestoriInput.DtgLavoro.GestoreInputImpoContraImpoContratto inputImpoContraImpoContratto;

		// gestione input elenco perizie
		private List<Border> vectStaticElencoPer;
		private GestoriInput.DtgLavoro.GestoreInputElencoPerizie inputElencoPerizie;
		/// <summary>
		/// When true, labour amounts are added to the base on which the AuRibAsta percentage is
		/// applied. It starts as true and is overwritten by AggiornaPosizioneImportiManoOpera.
		/// </summary>
		private bool aumRibAstaManoOperaScorporata;
		
		/// <summary>
		/// Holds the perizie rows read from the file and computes ImportoTotalePerizie from them
		/// with Ricalcola.
		/// </summary>
		private VectImportiGeneraliPerizia datiPerizie;
		
		private Lavoro _ptrLavoroAttuale;
		private Lavoro  PtrLavoroAttuale { get { return _ptrLavoroAttuale; } }

		/// <summary>
		/// Only builds the managers; no values appear until FileToForm is called.
		/// </summary>
		public GestorePaginaDlgPageDtgImportiLavoro(DlgPageDtgImportiLavoro ptr, Lavoro ptrLav)
		{
			// memorizzo i dati di input
			_ptrLavoroAttuale = ptrLav;
			ptrDlgPageDtgImportiLavoro = ptr;
			
			aumRibAstaManoOperaScorporata = true;
			// Must run after ptrDlgPageDtgImportiLavoro is assigned, because every Alloca method
			// reads controls from the page.
			AllocaGestoreInput();
			
			// allocazione dati
			datiPerizie = new VectImportiGeneraliPerizia();
		}
		
		private void AllocaGestoreInput()
		{
			AllocaImportiContrattoLavoro();
			AllocaImportiContrattoManoOpera();
			AllocaImportiContrattoAuRibAsta();
			AllocaImportiContrattoSicurezza();
			AllocaImportiContrattoImportiContratto();
			AllocaElencoPerizie();
		}

		private void AllocaImportiContrattoLavoro()
		{
			vectStaticIContrLavoro = new List<Border>();
			// Index 0 is left null, so the first field border sits at index 1; all six border
			// lists use this layout.
			vectStaticIContrLavoro.Add(null);
			vectStaticIContrLavoro.Add(ptrDlgPageDtgImportiLavoro.borderImpoLavoriAMisura);
			vectStaticIContrLavoro.Add(ptrDlgPageDtgImportiLavoro.borderImpoLavoriACorpo);
			vectStaticIContrLavoro.Add(ptrDlgPageDtgImportiLavoro.borderImpoLavoriInEconomia);
			vectStaticIContrLavoro.Add(ptrDlgPageDtgImportiLavoro.borderImpoTotLordo);
			
			// The manager receives the group box, its canvas and the border list. Setting
			// PtrGestorePagina next lets the manager call back into this object.
			inputImpoContraLavoro = new GestoreInputImpoContraLavoro(ptrDlgPageDtgImportiLavoro.grpBoxImportiLavoro
			                                                         , ptrDlgPageDtgImportiLavoro.canvasImportiLavoro
			                                                         , vectStaticIContrLavoro);
			inputImpoContraLavoro.PtrGestorePagina = this;
		}

		private void AllocaImportiContrattoManoOpera()
		{
			vectStaticIContrManoOpera = new List<Border>();
			vectStaticIContrManoOpera.Add(null);
			vectStaticIContrManoOpera.Add(ptrDlgPageDtgImportiLavoro.borderImpoManoOperaAMisura);
			vectStaticIContrManoOpera.Add(ptrDlgPageDtgImportiLavoro.borderImpoManoOperaACorpo);
			vectStaticIContrManoOpera.Add(ptrDlgPageDtgImportiLavoro.borderImpoManoOperaEconomia);
			vectStaticIContrManoOpera.Add(ptrDlgPageDtgImportiLavoro.borderImpoTotManoOpera);
			
			inputImpoContraManoOpera = new GestoreInputImpoContraLavoro(ptrDlgPageDtgImportiLavoro.grpBoxImportiManoOpera
			                                                            , ptrDlgPageDtgImportiLavoro.canvasImportiManoOpera
			                                                            , vectStaticIContrManoOpera);
			inputImpoContraManoOpera.PtrGestorePagina = this;
		}

		private void AllocaImportiContrattoAuRibAsta()
		{
			vectStaticIContrAuRibAsta = new List<Border>();
			vectStaticIContrAuRibAsta.Add(null);
			// Order after the null slot: percentage, amount, then two net-amount borders.
			vectStaticIContrAuRibAsta.Add(ptrDlgPageDtgImportiLavoro.borderPercAuRibAsta);
			vectStaticIContrAuRibAsta.Add(ptrDlgPageDtgImportiLavoro.borderImpoAuRibAsta);
			vectStaticIContrAuRibAsta.Add(ptrDlgPageDtgImportiLavoro.borderImpoNettoLavori1);
			vectStaticIContrAuRibAsta.Add(ptrDlgPageDtgImportiLavoro.borderImpoNettoLavori2);
			
			inputImpoContraAuRibAsta = new GestoreInputImpoContraAuRibAsta(ptrDlgPageDtgImportiLavoro.groupBoxAuRibAsta
			                                                               , ptrDlgPageDtgImportiLavoro.canvasAuRibAsta
			                                                               , vectStaticIContrAuRibAsta);
			inputImpoContraAuRibAsta.PtrGestorePagina = this;
		}
		
		private void AllocaImportiContrattoSicurezza()
		{
			vectStaticIContrSicurezza = new List<Border>();
			vectStaticIContrSicurezza.Add(null);
			vectStaticIContrSicurezza.Add(ptrDlgPageDtgImportiLavoro.borderImpoSicurezzaLavori);
			vectStaticIContrSicurezza.Add(ptrDlgPageDtgImportiLavoro.borderImpoSicurezzaACorpo);
			vectStaticIContrSicurezza.Add(ptrDlgPageDtgImportiLavoro.borderImpoSicurezzaInEconomia);
			vectStaticIContrSicurezza.Add(ptrDlgPageDtgImportiLavoro.borderImpoSicurezzaTotaleSicurezza);
			
			inputImpoContraSicurezza = new GestoreInputImpoContraLavoro(ptrDlgPageDtgImportiLavoro.grpBoxSicurezza
			                                                            , ptrDlgPageDtgImportiLavoro.canvasSicurezza
			                                                            , vectStaticIContrSicurezza);
			inputImpoContraSicurezza.PtrGestorePagina = this;
		}
		
		private void AllocaImportiContrattoImportiContratto()
		{
			vectStaticIContrImpoContratto = new List<Border>();
			vectStaticIContrImpoContratto.Add(null);
			// Three borders follow the null slot: two computed values and one input value.
			vectStaticIContrImpoContratto.Add(ptrDlgPageDtgImportiLavoro.borderImpoContrCalco1);
			vectStaticIContrImpoContratto.Add(ptrDlgPageDtgImportiLavoro.borderImpoContrCalco2);
			vectStaticIContrImpoContratto.Add(ptrDlgPageDtgImportiLavoro.borderImpoContrInput);
			
			inputImpoContraImpoContratto = new GestoreInputImpoContraImpoContratto(ptrDlgPageDtgImportiLavoro.groupBoxImpoContratto
			                                                                       , ptrDlgPageDtgImportiLavoro.canvasImpoContratto
			                                                                       , vectStaticIContrImpoContratto);
			inputImpoContraImpoContratto.PtrGestorePagina = this;
		}
		
		private void AllocaElencoPerizie()
		{
			vectStaticElencoPer = new List<Border>();
			vectStaticElencoPer.Add(null);
			vectStaticElencoPer.Add(ptrDlgPageDtgImportiLavoro.borderDescrPerizia);
			vectStaticElencoPer.Add(ptrDlgPageDtgImportiLavoro.borderImpoAttoSott);
			vectStaticElencoPer.Add(ptrDlgPageDtgImportiLavoro.borderImpoNuovoStanz);
			
			inputElencoPerizie = new GestoreInputElencoPerizie(ptrDlgPageDtgImportiLavoro.groupBoxElencoPerizie
			                                                   , ptrDlgPageDtgImportiLavoro.canvasElencoPerizie
			                                                   , vectStaticElencoPer);
			inputElencoPerizie.PtrGestorePagina = this;
		}


		/// <summary>
		/// caricamento dati generali dal file al form
		/// </summary>
		public void FileToForm()
		{
			// The same general-data file object is the source for every group loaded below.
			Calcoli.FilesComWin.FileDatiGeneraliLavoro ptrFileDatiGeneraliLavoro = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;
			
			// imporati contratto lavoro
			inputImpoContraLavoro.ImportoLavoro = ptrFileDatiGeneraliLavoro.GetImportoLavoriAMisura();
			inputImpoContraLavoro.ImportoCorpo = ptrFileDatiGeneraliLavoro.GetImportoLavoriACorpo();
			inputImpoContraLavoro.ImportoEconomia = ptrFileDatiGeneraliLavoro.GetImportoLavoriInEconomia();
			// The total is derived here rather than read from the file; for example, 1000 + 200 +
			// 50 gives 1250.
			inputImpoContraLavoro.ImportoTotale = inputImpoContraLavoro.ImportoLavoro + inputImpoContraLavoro.ImportoCorpo + inputImpoContraLavoro.ImportoEconomia;
			// The values are set on the manager first, so SetDati is called with null and only
			// pushes the manager's own fields to its controls.
			inputImpoContraLavoro.SetDati(null);
			
			// imporati contratto manodopera
			inputImpoContraManoOpera.ImportoLavoro = ptrFileDatiGeneraliLavoro.GetImportoManoOperaLordoLavoriAMisura();
			inputImpoContraManoOpera.ImportoCorpo = ptrFileDatiGeneraliLavoro.GetImportoManoOperaLordoLavoriACorpo();
			inputImpoContraManoOpera.ImportoEconomia = ptrFileDatiGeneraliLavoro.GetImportoManoOperaLordoLavoriInEconomia();
			inputImpoContraManoOpera.ImportoTotale = inputImpoContraManoOpera.ImportoLavoro + inputImpoContraManoOpera.ImportoCorpo + inputImpoContraManoOpera.ImportoEconomia;
			inputImpoContraManoOpera.SetDati(null);
			
			// imporati contratto oneri sicurezza
			inputImpoContraSicurezza.ImportoLavoro = ptrFileDatiGeneraliLavoro.GetImportoOneriSicurezzaLavoriAMisura();
			inputImpoContraSicurezza.ImportoCorpo = ptrFileDatiGeneraliLavoro.GetImportoOneriSicurezzaLavoriACorpo();
			inputImpoContraSicurezza.ImportoEconomia = ptrFileDatiGeneraliLavoro.GetImportoOneriSicurezzaLavoriInEconomia();
			inputImpoContraSicurezza.ImportoTotale = inputImpoContraSicurezza.ImportoLavoro + inputImpoContraSicurezza.ImportoCorpo + inputImpoContraSicurezza.ImportoEconomia;
			inputImpoContraSicurezza.SetDati(null);

			// importi contratto au rib asta
			inputImpoContraAuRibAsta.Percentuale = ptrFileDatiGeneraliLavoro.GetPercAuRibAsta();
			inputImpoContraAuRibAsta.ImportoAuRibAsta = ptrFileDatiGeneraliLavoro.GetImportoAuRibAsta();
			inputImpoContraAuRibAsta.SetDati(null);

			// impori contratto impo contratto
			inputImpoContraImpoContratto.ImportoContratto = ptrFileDatiGeneraliLavoro.GetImportoContratto();
			inputImpoContraImpoContratto.SetDati(null);
			
			// elenco perizie
			datiPerizie.PtrFileDatiGeneraliLavoro = ptrFileDatiGeneraliLavoro;
			// PtrFileDatiGeneraliLavoro must be set before CaricaDatiDaFile runs.
			datiPerizie.CaricaDatiDaFile();
			// The grid is filled before the final repositioning call, because that call runs
			// AggiornaValoriTotali, which reads the grid back to total the perizie.
			inputElencoPerizie.SetDati(datiPerizie.DatiPerizia);
			
			// aggiorno la posizione dei gruppi per gli importi della mano d'opera
			AggiornaPosizioneImportiManoOpera(ptrFileDatiGeneraliLavoro.GetAuRibAstaManoOperaScorporata());
		}

		/// <summary>
		/// scaricamento dei dati input dei controlli nel file ed elaborazione
		/// </summary>
		public void FormToFile()
		{
			// Each group below calls GetDati(null) first, so the manager's fields hold the control
			// values before they are copied into the file.
			Calcoli.FilesComWin.FileDatiGeneraliLavoro ptrFileDatiGeneraliLavoro = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;
			
			// imporati contratto lavoro
			inputImpoContraLavoro.GetDati(null);
			ptrFileDatiGeneraliLavoro.SetImportoLavoriAMisura(inputImpoContraLavoro.ImportoLavoro);
			ptrFileDatiGeneraliLavoro.SetImportoLavoriACorpo(inputImpoContraLavoro.ImportoCorpo);
			ptrFileDatiGeneraliLavoro.SetImportoLavoriInEconomia(inputImpoContraLavoro.ImportoEconomia);

			// imporati contratto manodopera
			inputImpoContraManoOpera.GetDati(null);
			ptrFileDatiGeneraliLavoro.SetImportoManoOperaLordoLavoriAMisura(inputImpoContraManoOpera.ImportoLavoro);
			ptrFileDatiGeneraliLavoro.SetImportoManoOperaLordoLavoriACorpo(inputImpoContraManoOpera.ImportoCorpo);
			ptrFileDatiGeneraliLavoro.SetImportoManoOperaLordoLavoriInEconomia(inputImpoContraManoOpera.ImportoEconomia);

			// imporati contratto oneri sicurezza
			inputImpoContraSicurezza.GetDati(null);
			ptrFileDatiGeneraliLavoro.SetImportoOneriSicurezzaLavoriAMisura(inputImpoContraSicurezza.ImportoLavoro);
			ptrFileDatiGeneraliLavoro.SetImportoOneriSicurezzaLavoriACorpo(inputImpoContraSicurezza.ImportoCorpo);
			ptrFileDatiGeneraliLavoro.SetImportoOneriSicurezzaLavoriInEconomia(inputImpoContraSicurezza.ImportoEconomia);

			// imporati contratto oneri sicurezza
			inputImpoContraSicurezza.GetDati(null);
			ptrFileDatiGeneraliLavoro.SetImportoOneriSicurezzaLavoriAMisura(inputImpoContraSicurezza.ImportoLavoro);
			ptrFileDatiGeneraliLavoro.SetImportoOneriSicurezzaLavoriACorpo(inputImpoContraSicurezza.ImportoCorpo);
			ptrFileDatiGeneraliLavoro.SetImportoOneriSicurezzaLavoriInEconomia(inputImpoContraSicurezza.ImportoEconomia);

			// importi contratto au rib asta
			inputImpoContraAuRibAsta.GetDati(null);
			ptrFileDatiGeneraliLavoro.SetPercAuRibAsta(inputImpoContraAuRibAsta.Percentuale);
			ptrFileDatiGeneraliLavoro.SetImportoAuRibAsta(inputImpoContraAuRibAsta.ImportoAuRibAsta);

			// importii contratto impo contratto
			inputImpoContraImpoContratto.GetDati(null);
			ptrFileDatiGeneraliLavoro.SetImportoContratto(inputImpoContraImpoContratto.ImportoContratto);
			
			// calcolo dell'importo base asta dei lavori
			double impoBaseAstaLavori = inputImpoContraLavoro.ImportoLavoro + inputImpoContraLavoro.ImportoCorpo + inputImpoContraLavoro.ImportoEconomia;
			ptrFileDatiGeneraliLavoro.SetImportoLavoriBaseAsta(impoBaseAstaLavori);
			
			//calcolo dell'importo netto lavori
			double impoNettoLavori = impoBaseAstaLavori + inputImpoContraAuRibAsta.ImportoAuRibAsta;
			ptrFileDatiGeneraliLavoro.SetImportoNettoLavori(impoNettoLavori);
			
			// elenco perizie
			inputElencoPerizie.GetDati(datiPerizie.DatiPerizia);
			datiPerizie.MemorizzaDati();
			datiPerizie.Ricalcola();
			ptrFileDatiGeneraliLavoro.SetImportoTotalePerizie(datiPerizie.ImportoTotalePerizie);
			// Adds the entered contract amount, not the computed appalto total, to the perizie
			// total.
			ptrFileDatiGeneraliLavoro.SetLavoriPiuAttoSottomissione(inputImpoContraImpoContratto.ImportoContratto + datiPerizie.ImportoTotalePerizie);
		}

		/// <summary>
		/// allineamento gruppo importi mano d'opera
		/// </summary>
		/// <param name="flgAuRibAstaManoOperaScorporata"></param>
		public void AggiornaPosizioneImportiManoOpera(bool flgAuRibAstaManoOperaScorporata)
		{
			Calcoli.FilesComWin.FileDatiGeneraliLavoro ptrFileDatiGeneraliLavoro = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;

			// Stored so that AggiornaValoriTotali, called at the end, applies the same choice to
			// the AuRibAsta base.
			aumRibAstaManoOperaScorporata = flgAuRibAstaManoOperaScorporata;
			
			// Canvas.SetTop sets each group's vertical offset in its parent canvas. When the flag
			// is true, the labour group sits at 121 and the AuRibAsta group at 238; otherwise the
			// AuRibAsta group moves up to 121 and the labour group to 195.
			if(flgAuRibAstaManoOperaScorporata)
			{
				// sotto i lavori
				Canvas.SetTop(ptrDlgPageDtgImportiLavoro.grpBoxImportiManoOpera, 121);
				Canvas.SetTop(ptrDlgPageDtgImportiLavoro.groupBoxAuRibAsta,      238);
			}
			else
			{
				// sotto il rib asta
				Canvas.SetTop(ptrDlgPageDtgImportiLavoro.grpBoxImportiManoOpera, 195);
				Canvas.SetTop(ptrDlgPageDtgImportiLavoro.groupBoxAuRibAsta,      121);
			}
			AggiornaValoriTotali();
		}
		/// <summary>
		/// aggiornamento valori totali
		/// </summary>
		public void AggiornaValoriTotali()
		{
			// impToLordo is the base for the AuRibAsta percentage. impoTotaleAppalto collects
			// works, labour, the AuRibAsta amount and safety.
			double impToLordo = 0, impoTotaleAppalto = 0;
			
			// importo lavori ( input + a corpo + economia) + au rib ?asta
			// importi a misura, a corpo e in economia dei lavori comprennuti anche l'importo delle U.d.M. per la manodopera sprovviste di % per la sicurezza
			// questi ultimi VANNO SEMPRE conteggiati		
			ValoreArrotondato impoAuRibAsta = new ValoreArrotondato();
			// The computed AuRibAsta amount is rounded to two decimal places.
			impoAuRibAsta.SetNumeroCifreDecimali(2);
			impToLordo = inputImpoContraLavoro.ImportoTotale;
			// Labour always counts in the appalto total, whatever the flag says.
			impoTotaleAppalto = inputImpoContraLavoro.ImportoTotale + inputImpoContraManoOpera.ImportoTotale;
			
			// The flag only decides whether labour also enters the base for the percentage.
			if(aumRibAstaManoOperaScorporata)
			{
				impToLordo += inputImpoContraManoOpera.ImportoTotale;
			}
			
			// Resetting first means that a zero percentage leaves the amount at 0 and the total
			// equal to the base.
			inputImpoContraAuRibAsta.ImportoAuRibAsta = 0;
			inputImpoContraAuRibAsta.ImportoTotale = impToLordo;
			// Example: a base of 1250 at -10 percent gives 1250 * -10 / 100 = -125.00, a total of
			// 1125, and -125 added to the appalto total.
			if (inputImpoContraAuRibAsta.Percentuale != 0)
			{
				// controllo arrotondamento
				impoAuRibAsta.Arrotonda(impToLordo * inputImpoContraAuRibAsta.Percentuale / 100);
				
				inputImpoContraAuRibAsta.ImportoAuRibAsta = impoAuRibAsta.ValoreArrotondatoDouble;
				inputImpoContraAuRibAsta.ImportoTotale = impToLordo + inputImpoContraAuRibAsta.ImportoAuRibAsta;
				impoTotaleAppalto += inputImpoContraAuRibAsta.ImportoAuRibAsta;
			}
			inputImpoContraAuRibAsta.SetDati(null);
			
			// importo sicurezze
			impoTotaleAppalto += inputImpoContraSicurezza.ImportoTotale;
			
			//aggiornamento impoContratto
			inputImpoContraImpoContratto.ImportoTotale = impoTotaleAppalto;
			// Only ImportoTotale is replaced; ImportoContratto keeps the value the user entered.
			inputImpoContraImpoContratto.SetDati(null);
			
			// elenco perizie
			inputElencoPerizie.GetDati(datiPerizie.DatiPerizia);
			datiPerizie.Ricalcola();
			// Uses the default ToString with no format, so the display does not fix the number of
			// decimals.
			ptrDlgPageDtgImportiLavoro.displayEditImpoTotPerizie.Text = datiPerizie.ImportoTotalePerizie.ToString();
			// The total of appalto works is the perizie total plus the entered contract amount.
			string str = (datiPerizie.ImportoTotalePerizie + inputImpoContraImpoContratto.ImportoContratto).ToString();
			ptrDlgPageDtgImportiLavoro.txtEDDisplayEditImpTotaleLavAppaltati.Text = str;
			ptrDlgPageDtgImportiLavoro.txtEDDisplayEditImpTotaleLavAppaltati.Refresh();
		}

		/// <summary>
		/// aggiornamento dei valori di input del contratto
		/// </summary>
		public void AggiornaImportiLavoro()
		{
			Calcoli.Prezzi.CalcoloImportiComputoSicurezza calcolo = null;

			// The estimate calculation runs inside the progress dialog's work delegate. The totals
			// are read from the general-data file after Execute returns.
			ElreDex.ProgressDialog.ProgressDialog.Execute(null, "Attendere: Elaborazione degli Importi",
			                                                          (bw) => {
			                                                          	calcolo = new Calcoli.Prezzi.CalcoloImportiComputoSicurezza();
			                                                          	calcolo.PtrLavoro = this.PtrLavoroAttuale;
			                                                          	calcolo.Elabora(true, false, false);
			                                                          	// Releases the calculation's data inside the same
			                                                          	// delegate, right after Elabora.
			                                                          	calcolo.DisposeDati();
			                                                          }
			                                                          , ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);
			
			// Zero-initialised because each is passed by ref below.
			double impoLavoriAMisura = 0, impoLavoriACorpo = 0, impoLavoriInEconomia = 0;
			double impoSicurezzaAMisura = 0, impoSicurezzaACorpo = 0, impoSicurezzaInEconomia = 0;
			double impoManoOperaAMisura = 0, impoManoOperaACorpo = 0, impoManoOperaInEconomia = 0;
			
			// Each call fills the works, safety and labour amounts for one code. The results for
			// 121, 122 and 123 go into the AMisura, ACorpo and InEconomia variables.
			PtrLavoroAttuale.PtrFileDatiGeneraliLavoro.GetTotaliComputoNettoSicurezza(121
			                                                                          , ref impoLavoriAMisura
			                                                                          , ref impoSicurezzaAMisura
			                                                                          , ref impoManoOperaAMisura);
			PtrLavoroAttuale.PtrFileDatiGeneraliLavoro.GetTotaliComputoNettoSicurezza(122
			                                                                          , ref impoLavoriACorpo
			                                                                          , ref impoSicurezzaACorpo
			                                                                          , ref impoManoOperaACorpo);
			PtrLavoroAttuale.PtrFileDatiGeneraliLavoro.GetTotaliComputoNettoSicurezza(123
			                                                                          , ref impoLavoriInEconomia
			                                                                          , ref impoSicurezzaInEconomia
			                                                                          , ref impoManoOperaInEconomia);
			
			// The new amounts reach only the managers and their controls; the file changes only
			// when FormToFile runs.
			inputImpoContraLavoro.ImportoLavoro = impoLavoriAMisura;
			inputImpoContraLavoro.ImportoCorpo  = impoLavoriACorpo;
			inputImpoContraLavoro.ImportoEconomia = impoLavoriInEconomia;
			inputImpoContraLavoro.ImportoTotale = inputImpoContraLavoro.ImportoLavoro + inputImpoContraLavoro.ImportoCorpo + inputImpoContraLavoro.ImportoEconomia;
			inputImpoContraLavoro.SetDati(null);
			
			inputImpoContraManoOpera.ImportoLavoro= impoManoOperaAMisura;
			inputImpoContraManoOpera.ImportoCorpo = impoManoOperaACorpo;
			inputImpoContraManoOpera.ImportoEconomia = impoManoOperaInEconomia;
			inputImpoContraManoOpera.ImportoTotale = inputImpoContraManoOpera.ImportoLavoro + inputImpoContraManoOpera.ImportoCorpo + inputImpoContraManoOpera.ImportoEconomia;
			inputImpoContraManoOpera.SetDati(null);
			
			inputImpoContraSicurezza.ImportoLavoro = impoSicurezzaAMisura;
			inputImpoContraSicurezza.ImportoCorpo = impoSicurezzaACorpo;
			inputImpoContraSicurezza.ImportoEconomia = impoSicurezzaInEconomia;
			inputImpoContraSicurezza.ImportoTotale = inputImpoContraSicurezza.ImportoLavoro + inputImpoContraSicurezza.ImportoCorpo + inputImpoContraSicurezza.ImportoEconomia;
			inputImpoContraSicurezza.SetDati(null);
			
			// Recomputes the AuRibAsta, appalto and perizie totals from the refreshed amounts.
			AggiornaValoriTotali();
		}
		
		public void DisposeDati()
		{
			// Releases the perizie data and the page and job references. Each border list is then
			// cleared and its manager's controls removed, so any later call on this object throws
			// a NullReferenceException.
			datiPerizie.DisposeDati();
			datiPerizie = null;
			_ptrLavoroAttuale = null;
			ptrDlgPageDtgImportiLavoro = null;
			
			vectStaticIContrLavoro.Clear();
			vectStaticIContrLavoro = null;
			inputImpoContraLavoro.RemoveControlli();
			inputImpoContraLavoro = null;
			
			vectStaticIContrManoOpera.Clear();
			vectStaticIContrManoOpera = null;
			inputImpoContraManoOpera.RemoveControlli();
			inputImpoContraManoOpera = null;
			
			vectStaticIContrAuRibAsta.Clear();
			vectStaticIContrAuRibAsta = null;
			inputImpoContraAuRibAsta.RemoveControlli();
			inputImpoContraAuRibAsta = null;
			
			vectStaticIContrSicurezza.Clear();
			vectStaticIContrSicurezza = null;
			inputImpoContraSicurezza.RemoveControlli();
			inputImpoContraSicurezza = null;
			
			vectStaticIContrImpoContratto.Clear();
			vectStaticIContrImpoContratto = null;
			inputImpoContraImpoContratto.RemoveControlli();
			inputImpoContraImpoContratto = null;

			vectStaticElencoPer.Clear();
			vectStaticElencoPer = null;
			inputElencoPerizie.RemoveControlli();
			inputElencoPerizie = null;
		}
		
		public void SalvaComputoAppalto()
		{
			// Delegates saving of the appalto estimate to the current job.
			_ptrLavoroAttuale.SalvataggioComputoAppalto();
		}
	}
}
