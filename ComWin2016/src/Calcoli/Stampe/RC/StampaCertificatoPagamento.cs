/*
 * Builds the data for a payment certificate printout from a job's SAL records. The output is one
 * body row and a list of previously issued certificates. The body row holds header text, contract
 * and certifying sentences, and a fixed grid of amounts. Stampa drives the work: it loads currency
 * display data, the SAL records and the signatures, then fills the previous-certificates list,
 * which also sums their amounts, and then composes the body. The header step stores the
 * VAT-inclusive certificate amount and the VAT rate in fields that the later text and amount steps
 * read, so the steps must run in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using ElreDex.Arrotondamenti;
using ElreDex.Stringhe;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ElreDex.NumeriLettere;
using ComWin2016.Calcoli.Utility;

namespace ComWin2016.Calcoli.Stampe.RC
{
	/// <summary>
	/// Callers set PtrLavoro and OpzioniStampa, and optionally PTRWorker, call Stampa, then read
	/// VectElencoCertificatiEmessi and VectRecordsDatiStampa.
	/// </summary>
	internal class StampaCertificatoPagamento
	{
		#region Variabili di istanza

		private Gestione.Lavoro _ptrLavoro;

		private DatiOpzioniStampa _opz;

		/// <summary>
		/// Rows of the previous-certificates table; after ComponiVettoreCertificatiPrecedenti it
		/// holds exactly 31 rows.
		/// </summary>
		private List<RigoDatiCertificatiPrecedentiStimulsoft> _vectCertPrece;

		/// <summary>
		/// Holds a single element, created in Init, reached through PtrCorpo and exposed as
		/// VectRecordsDatiStampa.
		/// </summary>
		private List<RigoCorpoCertificatoPagamentoStimulsoft> _vectRigaCorpo;

		/// <summary>
		/// Loaded in Stampa; VettoreSal is indexed by SAL number, so entries from 1 up to NumeroSal
		/// are read.
		/// </summary>
		private Gestione.VettoreDatiSal _vectDatiSal;

		private Calcoli.Perizia.VectImportiGeneraliPerizia _vectPerizie;

		private Gestione.VettoreDatiRitenute _vectRitenute;

		/// <summary>
		/// Sum of the amounts of all certificates before the current one, set by
		/// ComponiVettoreCertificatiPrecedenti and used for the running totals in
		/// ComponiImportiCorpo.
		/// </summary>
		private double _totaleCertificatiPrecedenti;

		/// <summary>
		/// Currency display data filled in Stampa; every step indexes it with
		/// OpzioniStampa.ColonnaPrezziStampa for the symbol and the decimal count.
		/// </summary>
		private List<Files.ABase.DatiFileValute> _vSglValute;

		/// <summary>
		/// Signatures record; keeps the values from Init when the query returns no row.
		/// </summary>
		private Files.ABase.DatiFileFirmeStampe _ptrFFirme;

		/// <summary>
		/// Amount of the current certificate, VAT included when a SAL VAT rate is set, rounded to
		/// the currency decimals; set in ComponiTestata.
		/// </summary>
		private double _impoCertificato;

		/// <summary>
		/// SAL VAT percentage read in ComponiTestata; zero means the VAT and total slots stay
		/// blank.
		/// </summary>
		private double _percIvaSal;


		#endregion

		#region Properties

		/// <summary>
		/// Optional; when null, progress messages are dropped.
		/// </summary>
		public BackgroundWorker  PTRWorker;

		public Gestione.Lavoro PtrLavoro
		{
			set
			{
				_ptrLavoro = value;
			}
			get
			{
				return _ptrLavoro;
			}
		}

		public DatiOpzioniStampa OpzioniStampa
		{
			set
			{
				_opz = value; 
			}
			get
			{
				return _opz; 
			}
		}

		public List<RigoDatiCertificatiPrecedentiStimulsoft> VectElencoCertificatiEmessi
		{
			get
			{
				return _vectCertPrece;
			}
		}


		public List<RigoCorpoCertificatoPagamentoStimulsoft> VectRecordsDatiStampa
		{
			get
			{
				return _vectRigaCorpo;
			}
		}

		#endregion

		#region Metodi costruttore, distruttore, inizializzazione

		public StampaCertificatoPagamento()
		{
			Init();
		}

		private void Init()
		{
			PTRWorker = null;
			PtrLavoro = null;
			OpzioniStampa = null;
			_totaleCertificatiPrecedenti = 0;
			_impoCertificato = 0;
			_percIvaSal = 0;

			_vectCertPrece = new List<RigoDatiCertificatiPrecedentiStimulsoft>();
			_vectRigaCorpo = new List<RigoCorpoCertificatoPagamentoStimulsoft>();
			// The single body row is created here, so PtrCorpo is valid as soon as the object
			// exists.
			_vectRigaCorpo.Add(new RigoCorpoCertificatoPagamentoStimulsoft());
			_vSglValute = new List<Files.ABase.DatiFileValute>();


			_vectPerizie = new Calcoli.Perizia.VectImportiGeneraliPerizia();
			_vectRitenute = new Gestione.VettoreDatiRitenute();
			_ptrFFirme = new Files.ABase.DatiFileFirmeStampe();
		}

		private void MessaggioElaborazione(string s)
		{
			// ReportProgress throws if the worker was not created with WorkerReportsProgress
			// enabled; the percent is always 0 and only the text changes.
			if( PTRWorker != null )
				PTRWorker.ReportProgress(0, s);
		}

		
		#endregion

		#region Metodi per la stampa

		/// <summary>
		/// Fills the previous-certificates table and its total, keeping the table at 31 rows. Up to
		/// SAL 32, each earlier certificate gets its own row; beyond that, the oldest are merged
		/// into one undated row so that 30 single rows follow. Example: NumeroSal 40 gives iNumSal
		/// 9, a row "1-9" with the sum of certificates 1 to 9, then rows 10 to 39, 31 rows in all.
		/// </summary>
		private void ComponiVettoreCertificatiPrecedenti()
		{
			MessaggioElaborazione("Elenco dei certificati precedenti");
			_totaleCertificatiPrecedenti = 0;
			VectElencoCertificatiEmessi.Clear();

			//---- Legge la lista dei certificati precedenti ----
			string sNumCert;
			int iNumSal;
			int j;
			int i;
			// For the first SAL there is no earlier certificate and the table is only padded.
			if( OpzioniStampa.NumeroSal > 1 )
			{
				if( OpzioniStampa.NumeroSal <= 32 )
					iNumSal = 0;
				else
				{
					iNumSal = OpzioniStampa.NumeroSal - 31;
					for( i = 1; i <= iNumSal; i++ )
						_totaleCertificatiPrecedenti += _vectDatiSal.VettoreSal[i].ImportoCertificato;
					VectElencoCertificatiEmessi.Add(new RigoDatiCertificatiPrecedentiStimulsoft());
					j = VectElencoCertificatiEmessi.Count - 1;
					sNumCert = "1-" + iNumSal.ToString();
					VectElencoCertificatiEmessi[j].NumeroCertificato = sNumCert;
					VectElencoCertificatiEmessi[j].DataCertificato = "";
					VectElencoCertificatiEmessi[j].ImportoCertificato = _totaleCertificatiPrecedenti;
					VectElencoCertificatiEmessi[j].DecimaliValuta = _vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
				}

				// Each previous certificate not merged is listed with its own date and amount and
				// added to the total.
				for(  i = (iNumSal + 1); i <= (OpzioniStampa.NumeroSal - 1); i++ )
				{
					VectElencoCertificatiEmessi.Add(new RigoDatiCertificatiPrecedentiStimulsoft());
					j = VectElencoCertificatiEmessi.Count - 1;
					VectElencoCertificatiEmessi[j].NumeroCertificato = i.ToString();
					VectElencoCertificatiEmessi[j].DataCertificato = _vectDatiSal.VettoreSal[i].DataCertificato.ToStringa;
					VectElencoCertificatiEmessi[j].ImportoCertificato = _vectDatiSal.VettoreSal[i].ImportoCertificato;
					VectElencoCertificatiEmessi[j].DecimaliValuta = _vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
					_totaleCertificatiPrecedenti += _vectDatiSal.VettoreSal[i].ImportoCertificato;
				}
			}

			// Pads with empty rows that carry only the currency decimals; e.g. SAL 5 gives 4 real
			// rows and 27 blanks.
			if( VectElencoCertificatiEmessi.Count < (31) )
			{
				for(  i = (VectElencoCertificatiEmessi.Count + 1); i <= (31); i++ )
				{
					VectElencoCertificatiEmessi.Add(new RigoDatiCertificatiPrecedentiStimulsoft());
					j = VectElencoCertificatiEmessi.Count - 1;
					VectElencoCertificatiEmessi[j].DecimaliValuta = _vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
				}
			}
		}

		/// <summary>
		/// Shortcut to the only body row.
		/// </summary>
		private RigoCorpoCertificatoPagamentoStimulsoft PtrCorpo
		{
			get
			{
				return _vectRigaCorpo[0];
			}
		}

		/// <summary>
		/// ComponiTestata must run first, since it sets _impoCertificato and _percIvaSal, which the
		/// certifying text and the amounts grid use.
		/// </summary>
		private void ComponiCorpoCertificato()
		{
			ComponiTestata();
			DatiContratto();
			ComponiStringaCertifica();
			ComponiImportiCorpo();
		}

		private void ComponiTestata()
		{
			MessaggioElaborazione("Dati Testata");

			string sTmp;
			ValoreArrotondato VAArrot = new ValoreArrotondato();
			VAArrot.SetNumeroCifreDecimali(_vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
			NumToString NTS = new NumToString();

			FilesComWin.FileDatiGeneraliLavoro PTRDLav = _ptrLavoro.PtrFileDatiGeneraliLavoro;

			// Each of the three header lines uses the custom SAL line when present, else a
			// prefixed value from the job data; if both are empty the property is not assigned.
			sTmp = PTRDLav.GetRigo1Sal().Trim();
			if( string.IsNullOrEmpty(sTmp) )
			{
				sTmp = PTRDLav.GetComuneEnteApp().Trim();
				if( !string.IsNullOrEmpty(sTmp) )
					PtrCorpo.Comune = "COMUNE DI " + sTmp;
			}
			else
				PtrCorpo.Comune = sTmp;

			sTmp = PTRDLav.GetRigo2Sal().Trim();
			if( string.IsNullOrEmpty(sTmp) )
			{
				sTmp = PTRDLav.GetProvincia().Trim();
				if( !string.IsNullOrEmpty(sTmp) )
					PtrCorpo.Provincia = "PROVINCIA DI " + sTmp;
			}
			else
				PtrCorpo.Provincia = sTmp;

			sTmp = PTRDLav.GetRigo3Sal().Trim();
			if( string.IsNullOrEmpty(sTmp) )
			{
				sTmp = PTRDLav.GetEnteAppaltante();
				if( !string.IsNullOrEmpty(sTmp) )
					PtrCorpo.EnteAppaltante = "ENTE APPALTANTE " + sTmp;
			}
			else
				PtrCorpo.EnteAppaltante = sTmp;

			// The four title parts are joined with no separator; only the ends of the result are
			// trimmed.
			sTmp = PTRDLav.GetNomeOpera1();
			sTmp += PTRDLav.GetNomeOpera2();
			sTmp += PTRDLav.GetNomeOpera3();
			sTmp += PTRDLav.GetNomeOpera4();
			PtrCorpo.DescrLavori = sTmp.Trim();

			PtrCorpo.Impresa = PTRDLav.GetRagSocImpresa().Trim();

			// Example: a certificate of 1000 with VAT 22 gives 1000 × 1.22 = 1220, rounded to the
			// currency decimals.
			_impoCertificato = _vectDatiSal.VettoreSal[OpzioniStampa.NumeroSal].ImportoCertificato;
			_percIvaSal = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetPercIvaSal();
			if( _percIvaSal != 0 )
				VAArrot.Arrotonda(_impoCertificato * (1.0 + _percIvaSal / 100.0));
			else
				VAArrot.Arrotonda(_impoCertificato);
			_impoCertificato = VAArrot.ValoreArrotondatoDouble;

			// Builds e.g. "CERTIFICATO N.O 3 DI PAGAMENTO IN ACCONTO", then after a carriage
			// return the VAT-inclusive amount with the currency symbol.
			sTmp = "CERTIFICATO N.O " + OpzioniStampa.NumeroSal.ToString();
			sTmp += " DI PAGAMENTO ";
			if( OpzioniStampa.StatoFinale )
				sTmp += "A SALDO";
			else
				sTmp += "IN ACCONTO";
			sTmp += "\r";
			sTmp += "DI ";
			sTmp += _vSglValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
			sTmp += " ";
			sTmp += NTS.NumeroToStringa(21, _impoCertificato, UtilityDialoghiVari.DecimaliValute("|###############", _vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali));
			PtrCorpo.Certificato =  sTmp;
		}

		/// <summary>
		/// Writes the contract paragraph: the contract amount, plus any submission acts dated on or
		/// before OpzioniStampa.DataIniziale, and the net amount of the current SAL.
		/// </summary>
		private void DatiContratto()
		{
			MessaggioElaborazione("Dati Contratto");

			double dImponetto;
			double dImpoTotaleSuppl = 0.0;
			int i;
			FilesComWin.FileDatiGeneraliLavoro PTRDLav;

			NumToString NTS = new NumToString();

			PTRDLav = _ptrLavoro.PtrFileDatiGeneraliLavoro;
			dImponetto = PTRDLav.GetImportoContratto();

			//---- Calcolo importo atti di sottomissione ----
			_vectPerizie.PtrFileDatiGeneraliLavoro = PTRDLav;
			_vectPerizie.CaricaDatiDaFile();
			// Index 0 is skipped; only entries dated no later than DataIniziale count, and undated
			// ones never do.
			for( i = 1; i <= _vectPerizie.DatiPerizia.Count - 1; i++ )
			{
				if( !_vectPerizie.DatiPerizia[i].GetDataPerizia().IsEmpty() && _vectPerizie.DatiPerizia[i].GetDataPerizia() <= OpzioniStampa.DataIniziale )
					dImpoTotaleSuppl += _vectPerizie.DatiPerizia[i].ImportoAttoSottomissione;
			}

			//---- Costruisco la stringa relativa al Contratto ----
			PtrCorpo.Contratto = "Visto il Contratto " ;
			PtrCorpo.Contratto += CostruisciStringaContratto(PTRDLav);
			PtrCorpo.Contratto += " con il quale fu affidato alla predetta Impresa l'esecuzione";
			PtrCorpo.Contratto += " dei suindicati lavori per l'aggiudicata somma di ";
			PtrCorpo.Contratto +=  _vSglValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
			PtrCorpo.Contratto += " ";
			PtrCorpo.Contratto += NTS.NumeroToStringa(21, dImponetto, UtilityDialoghiVari.DecimaliValute("|###############", _vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali));
			// With supplements, e.g. contract 100000 and acts 5000, the text adds "più 5000 ...
			// per un tot. di 105000".
			if( dImpoTotaleSuppl != 0 )
			{
				PtrCorpo.Contratto += " più ";
				PtrCorpo.Contratto +=  _vSglValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
				PtrCorpo.Contratto += " ";
				PtrCorpo.Contratto += NTS.NumeroToStringa(21, dImpoTotaleSuppl, UtilityDialoghiVari.DecimaliValute("|###############", _vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali));
				PtrCorpo.Contratto += " per Atti di Sott. per un tot. di ";
				PtrCorpo.Contratto +=  _vSglValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
				PtrCorpo.Contratto += " ";
				PtrCorpo.Contratto += NTS.NumeroToStringa(21, dImponetto + dImpoTotaleSuppl, UtilityDialoghiVari.DecimaliValute("|###############", _vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali));
			}
			PtrCorpo.Contratto += "\rRisultano dalla contabilità sino ad oggi che l'ammontare dei lavori";
			PtrCorpo.Contratto += " eseguiti e delle spese fatte ascende a ";
			PtrCorpo.Contratto +=  _vSglValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
			PtrCorpo.Contratto += " ";
			// Net amount of the current SAL, without VAT.
			PtrCorpo.Contratto += NTS.NumeroToStringa(21, _vectDatiSal.VettoreSal[OpzioniStampa.NumeroSal].ImportoNettoSal, UtilityDialoghiVari.DecimaliValute("|###############", _vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali));
			PtrCorpo.Contratto += " cioè :";
		}

		/// <summary>
		/// Joins the filled-in fields of contract 0, each after its own label; empty fields and
		/// their labels are left out, so an all-empty contract gives an empty string.
		/// </summary>
		private string CostruisciStringaContratto(FilesComWin.FileDatiGeneraliLavoro ptr)
		{
			string sTmp = "";
			if( !ptr.GetDataContratto(0).IsEmpty() )
			{
				sTmp += "IN DATA ";
				sTmp += ptr.GetDataContratto(0).ToStringa;
			}
			if( !string.IsNullOrEmpty(ptr.GetNumeroContratto(0)) )
			{
				sTmp += " N.O ";
				sTmp += ptr.GetNumeroContratto(0).Trim();
			}
			if( !string.IsNullOrEmpty(ptr.GetLocRegistrContr(0)) )
			{
				sTmp += " REGISTRATO A ";
				sTmp += ptr.GetLocRegistrContr(0).Trim();
			}
			if( !ptr.GetDataRegistrContr(0).IsEmpty() )
			{
				sTmp += " IL ";
				sTmp += ptr.GetDataRegistrContr(0).ToStringa;
			}
			if( !string.IsNullOrEmpty(ptr.GetResoEsecutivo(0)) )
			{
				sTmp += " RESO ESECUTIVO DA ";
				sTmp += ptr.GetResoEsecutivo(0).Trim();
			}
			if( !string.IsNullOrEmpty(ptr.GetSerie(0)) )
			{
				sTmp += " SERIE ";
				sTmp += ptr.GetSerie(0).Trim();
			}
			if( !string.IsNullOrEmpty(ptr.GetNumero(0)) )
			{
				sTmp += " NUMERO ";
				sTmp += ptr.GetNumero(0).Trim();
			}
			if( !string.IsNullOrEmpty(ptr.GetVolume(0)) )
			{
				sTmp += " VOLUME ";
				sTmp += ptr.GetVolume(0).Trim();
			}
			return sTmp;
		}

		/// <summary>
		/// Writes the certifying sentence: the article of the specifications, the VAT-inclusive
		/// amount in figures and in words, and, for a full print, the INAIL and policy data.
		/// </summary>
		private void ComponiStringaCertifica()
		{
			MessaggioElaborazione("Stringa Certifica");

			string sTmp;
			string sPeriodoSal;
			NumToString NTS = new NumToString();
			TsLetnri TsL = new TsLetnri();
			TsLetnriEuro TsLEuro = new TsLetnriEuro();
			FilesComWin.FileDatiGeneraliLavoro PTRDLav = _ptrLavoro.PtrFileDatiGeneraliLavoro;


			if( OpzioniStampa.StatoFinale )
				sPeriodoSal = "il saldo";
			else
				sPeriodoSal = "l'acconto";
			PtrCorpo.Certifica = "che, a termine dell'art. ";
			sTmp = PTRDLav.GetArtCertifPagamento();
			PtrCorpo.Certifica += sTmp + " del Capitolato speciale di";
			PtrCorpo.Certifica += " Appalto, all'Impresa può essere pagato " + sPeriodoSal;
			PtrCorpo.Certifica += " di ";
			PtrCorpo.Certifica += _vSglValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
			PtrCorpo.Certifica += " ";
			PtrCorpo.Certifica += NTS.NumeroToStringa(21, _impoCertificato, UtilityDialoghiVari.DecimaliValute("|###############", _vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali));
			sTmp = _vSglValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
			// Symbols recognized as euro use the euro word converter; any other symbol uses the
			// generic one.
			if( sTmp != "€" && sTmp != "e" && sTmp != "E" && sTmp != "Euro" && sTmp != "EURO" )
				sTmp = TsL.Converti(_impoCertificato,false);
			else
				sTmp = ((TsLetnri)TsLEuro).Converti(_impoCertificato,false);

			// A space is inserted after the 70th character of the amount in words, which is
			// otherwise one long token.
			if( sTmp.Length > 70 )
				sTmp = sTmp.Substring(0, 70) + " " + sTmp.Substring(70);
			PtrCorpo.Certifica += "\r( diconsi " + sTmp;
			PtrCorpo.Certifica += " )\r\r";
			if( OpzioniStampa.StampaCompleta )
			{
				PtrCorpo.Certifica += "L'Impresa ha assicurato i propri operai contro gli infortuni";
				PtrCorpo.Certifica += " sul lavoro presso l'I.N.A.I.L. di ";
				PtrCorpo.Certifica += AddStringa(PTRDLav.GetSedeInail());
				PtrCorpo.Certifica += " con posizione assicurativa n.o ";
				PtrCorpo.Certifica += AddStringa(PTRDLav.GetPosInailImpresa());
				PtrCorpo.Certifica += " tipo di posizione ";
				PtrCorpo.Certifica += AddStringa(PTRDLav.GetTipoPosInailImpresa());
				// Policy details appear only when a policy number exists; missing parts show as
				// dotted placeholders.
				if( !string.IsNullOrEmpty(PTRDLav.GetNPolizza()) )
				{
					PtrCorpo.Certifica += " con polizza N.o ";
					PtrCorpo.Certifica += AddStringa(PTRDLav.GetNPolizza());
					PtrCorpo.Certifica += " in data ";
					PtrCorpo.Certifica += AddStringa(PTRDLav.GetDataPolizza().ToStringa);
					PtrCorpo.Certifica += " con decorrenza ";
					PtrCorpo.Certifica += AddStringa(PTRDLav.GetDecorrPolizza());
					PtrCorpo.Certifica += " e scadenza in data ";
					PtrCorpo.Certifica += AddStringa(PTRDLav.GetDataScadPolizza().ToStringa);
				}
			}
		}

		/// <summary>
		/// Returns a dotted placeholder for null or empty input, else the trimmed text;
		/// whitespace-only input becomes an empty string.
		/// </summary>
		private string AddStringa(string s)
		{
			if( string.IsNullOrEmpty(s) )
				return "....................";
			return s.Trim();
		}



		/// <summary>
		/// Fills the amounts grid of the body row in fixed slots 0 to 15. A blank slot is written
		/// rather than skipped, so every amount keeps its position: work, labor, materials,
		/// invoices, net, three withholdings, advance, guarantee, previous certificates, previous
		/// plus deductions, remainder, this certificate, VAT and total.
		/// </summary>
		private void ComponiImportiCorpo()
		{
			MessaggioElaborazione("Importi Corpo");

			string sTmp;
			string sValuta;
			int iNumCasella;
			int i;
			int iNumSal;
			double dImponetto;
			double dPercTratt;
			double dImpoForf;
			double dTotAgg;
			double dImpoMat;
			double dImpoFatt;
			double dImpoMdO;
			double dImpoTotaleCasella = 0.0;
			double dTotaleRitenute = 0.0;
			double dTotaleCertificati;
			NumToString NTS = new NumToString();
			FilesComWin.FileDatiGeneraliLavoro PTRDLav;
			ValoreArrotondato VAArrot = new ValoreArrotondato();

			VAArrot.SetNumeroCifreDecimali(_vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);

			PTRDLav = _ptrLavoro.PtrFileDatiGeneraliLavoro;
			_vectRitenute.PtrLavoro = _ptrLavoro;
			// Withholdings are loaded up to NumeroSal + 1 and indexed by SAL number below; only an
			// empty list is treated as having no withholdings.
			_vectRitenute.CaricaRitenuteDaFile(false, (OpzioniStampa.NumeroSal + 1));
			sValuta = _vSglValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
			//---- Calcolo le casselle dei certificati importi ----
			iNumSal = OpzioniStampa.NumeroSal;
			dTotAgg = PTRDLav.GetTotaleLavoriAggiudicati();
			dImponetto = _vectDatiSal.VettoreSal[iNumSal].ImportoNettoSal;
			dImpoMdO = _vectDatiSal.VettoreSal[iNumSal].ImportoManoOpera;
			dImpoFatt = _vectDatiSal.VettoreSal[iNumSal].ImportoFatture;
			dImpoMat = _vectDatiSal.VettoreSal[iNumSal].ImportoMaterialiPieOpera;
			PtrCorpo.DecimaliValuta = _vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;

			i = -1;
			// The work amount is the net minus labor, invoices and materials; e.g. 10000 - 2000 -
			// 1000 - 500 = 6500.
			dImpoTotaleCasella = dImponetto - dImpoMdO - dImpoFatt - dImpoMat;
			NewElementoCorpoCertificato(++i,"Per lavori e somministrazioni", sValuta, dImpoTotaleCasella);

			if( dImpoMdO != 0 )
				NewElementoCorpoCertificato(++i,"Per mano d'opera", sValuta, dImpoMdO);
			else
				NewElementoCorpoCertificato(++i,"", "", 0.0);

			if( dImpoMat != 0 )
				NewElementoCorpoCertificato(++i,"Per materiale giacente in cantiere", sValuta, dImpoMat);
			else
				NewElementoCorpoCertificato(++i,"", "", 0.0);

			if( dImpoFatt != 0 )
				NewElementoCorpoCertificato(++i,"Per anticipazioni su fatture", sValuta, dImpoFatt);
			else
				NewElementoCorpoCertificato(++i,"", "", 0.0);

			NewElementoCorpoCertificato(++i,"", sValuta, dImponetto);

			// Three withholding slots, in order: legal, accident and deposit percentages.
			for( iNumCasella = 1; iNumCasella <= 3; iNumCasella++ )
			{
				if( _vectRitenute.VettoreRitenute.Count != 0 )
				{
					if( iNumCasella == 1 )
						dPercTratt = _vectRitenute.VettoreRitenute[iNumSal].TrattenutaLeggex100;
					else if( iNumCasella == 2 )
						dPercTratt = _vectRitenute.VettoreRitenute[iNumSal].TrattenutaInfortuniox100;
					else
					{
						if( iNumCasella == 3 )
							dPercTratt = _vectRitenute.VettoreRitenute[iNumSal].TrattenutaCauzionex100;
						else
							dPercTratt = 0.0;
					}
				}
				else
					dPercTratt = 0.0;
				// Each withholding is a percent of the net less invoices, rounded; net 10000,
				// invoices 1000 and 0.5% give 45. The amount is added to dTotaleRitenute.
				if( dPercTratt != 0 )
				{
					sTmp = NTS.NumeroToStringa(7, dPercTratt, "###.###", true);
					sTmp = sTmp + " % su " + sValuta + " ";
					sTmp += NTS.NumeroToStringa(21, dImponetto - dImpoFatt, UtilityDialoghiVari.DecimaliValute("|###############", _vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali));
					VAArrot.Arrotonda(((dImponetto - dImpoFatt) / 100.0) * dPercTratt);
					NewElementoCorpoCertificato(++i, sTmp, sValuta, VAArrot.ValoreArrotondatoDouble);
					dTotaleRitenute += VAArrot.ValoreArrotondatoDouble;
				}
				else
					NewElementoCorpoCertificato(++i,"", "", 0.0);
			}

			//---- Anticipazione ----
			if( _vectRitenute.VettoreRitenute.Count != 0 )
			{
				dPercTratt = _vectRitenute.VettoreRitenute[iNumSal].AnticipazioneSuiLavorix100;
				dImpoForf = _vectRitenute.VettoreRitenute[iNumSal].ImportoForfetarioAnticipazione;
			}
			else
			{
				dPercTratt = 0.0;
				dImpoForf = 0.0;
			}
			// The advance is a percent of the net less invoices while that base does not exceed
			// the total awarded and the SAL is not final; otherwise the percent applies to the
			// total awarded. E.g. base 9000, awarded 8000 and 10% give 800.
			if( dPercTratt != 0 )
			{
				sTmp = NTS.NumeroToStringa(7, dPercTratt, "###.###", true);
				sTmp = sTmp + " % su " + sValuta + " ";
				if( (dImponetto - dImpoFatt) <= dTotAgg && OpzioniStampa.StatoFinale == false )
				{
					VAArrot.Arrotonda(((dImponetto - dImpoFatt) / 100.0) * dPercTratt);
					sTmp += NTS.NumeroToStringa(21, dImponetto - dImpoFatt, UtilityDialoghiVari.DecimaliValute("|###############", _vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali));
				}
				else
				{
					VAArrot.Arrotonda((dTotAgg / 100.0) * dPercTratt);
					sTmp += NTS.NumeroToStringa(21, dTotAgg, UtilityDialoghiVari.DecimaliValute("|###############", _vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali));
				}
				NewElementoCorpoCertificato(++i,sTmp, sValuta, VAArrot.ValoreArrotondatoDouble);
				dTotaleRitenute += VAArrot.ValoreArrotondatoDouble;
			}
			else if( dPercTratt == 0 && dImpoForf != 0 )
			{
				// Without a percent, a flat advance amount is used as it is.
				NewElementoCorpoCertificato(++i,"Anticipazione", sValuta, dImpoForf);
				dTotaleRitenute += dImpoForf;
			}
			else if( dPercTratt == 0 && dImpoForf == 0 )
				NewElementoCorpoCertificato(++i,"", "", 0.0);


			//---- Polizza Fidejussoria ----
			dPercTratt = 0.0; 
			if( dPercTratt != 0 )
			{
				NewElementoCorpoCertificato(++i,"Polizza Fidejussoria", sValuta, dPercTratt);
				dTotaleRitenute -= dPercTratt;
			}
			else
				NewElementoCorpoCertificato(++i,"", "", 0.0);

			// Slot 10 holds the total of previous certificates, slot 11 that total plus this SAL's
			// deductions, and slot 12 the net minus slot 11.
			dTotaleCertificati = _totaleCertificatiPrecedenti;
			NewElementoCorpoCertificato(++i,"", sValuta, dTotaleCertificati);
			dTotaleCertificati += dTotaleRitenute;
			NewElementoCorpoCertificato(++i,"", sValuta, dTotaleCertificati);

			// E.g. net 10000, previous 6000 and deductions 845 give 10000 - 6845 = 3155.
			dTotaleCertificati = dImponetto - dTotaleCertificati;
			NewElementoCorpoCertificato(++i,"", sValuta, dTotaleCertificati);

			// Slot 13 uses the stored certificate amount of this SAL, not the figure just
			// computed.
			NewElementoCorpoCertificato(++i,"", sValuta,  _vectDatiSal.VettoreSal[iNumSal].ImportoCertificato);

			if( _percIvaSal != 0 )
			{
				sTmp = "I.V.A. del ";
				sTmp += NTS.NumeroToStringa(7, _percIvaSal, "###.###");
				sTmp = sTmp + " % su " + sValuta + " ";
				sTmp += NTS.NumeroToStringa(21, _vectDatiSal.VettoreSal[iNumSal].ImportoCertificato, UtilityDialoghiVari.DecimaliValute("|###############", _vSglValute[OpzioniStampa.ColonnaPrezziStampa].Decimali));
				// VAT is computed on the stored certificate amount; 1000 at 22% gives 220.
				VAArrot.Arrotonda((_vectDatiSal.VettoreSal[iNumSal].ImportoCertificato / 100.0) * _percIvaSal);
				NewElementoCorpoCertificato(++i,sTmp, sValuta, VAArrot.ValoreArrotondatoDouble);
			}
			else
				NewElementoCorpoCertificato(++i,"", "", 0.0);

			//---- Totale dei certificati compreso IVA ----
			if( _percIvaSal != 0 )
			{
				// The total is rounded from amount × (1 + rate/100) as a whole, as in
				// ComponiTestata, so it matches _impoCertificato.
				VAArrot.Arrotonda(_vectDatiSal.VettoreSal[iNumSal].ImportoCertificato * (1.0 + _percIvaSal / 100.0));
				NewElementoCorpoCertificato(++i,"Totale", sValuta, VAArrot.ValoreArrotondatoDouble);
			}
			else
				NewElementoCorpoCertificato(++i,"", "", 0.0);
		}

		/// <summary>
		/// Slot j of the body's Importi must already exist; the currency symbol goes into Codice.
		/// </summary>
		private void NewElementoCorpoCertificato(int j, string descr, string valuta1, double importo)
		{
			PtrCorpo.Importi[j].Descrizione = descr;
			PtrCorpo.Importi[j].Codice = valuta1;
			PtrCorpo.Importi[j].Importo = importo;
		}		
		

		/// <summary>
		/// Reads only the first row of the default signatures query into _ptrFFirme; with no row,
		/// the values from Init stay. The command at index 0 must be added before the reader at the
		/// same index.
		/// </summary>
		public void LeggiFirmeStampe()
		{
			Files.ABase.FileFirmeStampe ptr = PtrLavoro.PtrFileFirmeStampe;
			ptr.PtrConnessioneSQLiteNet4CSharp.VerifyOpen();
			ptr.AddTransazione(ptr.PtrConnessioneSQLiteNet4CSharp.StartTransazione());
			ptr.AddCommand(0, ptr.StringaQueryDefault);
			ptr.AddSQLiteDataReader(0);
			if(ptr.VectSQLiteDataReader[0].Read() )
				ptr.LeggiRecord(_ptrFFirme, 0);
			ptr.PtrConnessioneSQLiteNet4CSharp.Close();
			ptr.DisposeQuery(0, true, true, true, true);
		}

		/// <summary>
		/// Drops the references to the worker, job and options, while the built lists stay
		/// readable; Stampa needs PtrLavoro and OpzioniStampa set again before another run.
		/// </summary>
		public void DisposeDati()
		{
			PTRWorker = null;
			PtrLavoro = null;
			OpzioniStampa = null;
		}

		/// <summary>
		/// Order matters: currencies and SAL data must be loaded before the previous-certificates
		/// list, which sets the total the body uses. Returns true whenever it completes.
		/// </summary>
		public bool Stampa()
		{
			_ptrLavoro.PtrMagazzino.SigleDisplayValute(_vSglValute);

			_vectDatiSal = new Gestione.VettoreDatiSal();
			_vectDatiSal.PtrLavoro = _ptrLavoro;
			_vectDatiSal.CaricaSalDaFile();

			LeggiFirmeStampe();

			ComponiVettoreCertificatiPrecedenti();
			ComponiCorpoCertificato();
			
			// Place line: the print title, ", lì " and the starting date.
			PtrCorpo.Citta = OpzioniStampa.TitoloStampa + ", lì " + OpzioniStampa.DataIniziale.ToStringa;
			PtrCorpo.Firma1 = _ptrFFirme.Firma1Certificato;
			PtrCorpo.Firma2 = _ptrFFirme.Firma2Certificato;

			return true;
		}



		#endregion
	}
}
