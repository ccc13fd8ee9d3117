using System;

namespace ComWin2016.Calcoli.FilesComWin
{
	/// <summary>
	/// Rappresenta un record del tipo RQ del file pvi di Comwin
	/// utilizzato per compilare la contabilità in genio civile.
	/// Contiene al suo interno le variabili utilizzate per funzioni
	/// di conversione di alcuni valori delle variabili.
	/// In pratica rappresenta una riga del file pvi.
	/// </summary>
	internal class DatiFileQtaRipartizioni
	{
		#region Variabili

		/// <summary>
		/// Serve a memorizzare la classe in formato lungo.
		/// </summary>
		private String _clsLunga;

		/// <summary>
		/// Serve a memorizzare il valore del campo suddivisione1.
		/// </summary>
		private int _sudd1;

		/// <summary>
		/// Serve a memorizzare il valore del campo suddivisione2.
		/// </summary>
		private int _sudd2;

		/// <summary>
		/// Serve a memorizzare il valore del codice articolato della ripartizione 1.
		/// </summary>
		private String _codRipa1;

		/// <summary>
		/// Serve a memorizzare il valore del codice articolato della ripartizione 2.
		/// </summary>
		private String _codRipa2;

		/// <summary>
		/// Serve a memorizzare il valore del codice articolato della ripartizione 3.
		/// </summary>
		private String _codRipa3;

		/// <summary>
		/// Serve a memorizzare la quantità del computo.
		/// </summary>
		private Double _qtaComputo;

		/// <summary>
		/// Serve a memorizzare la quantità dalla contabilità.
		/// </summary>
		private Double _qtaContab;

		/// <summary>
		/// Serve a memorizzare la quantità dalla contabilità dal SAL.
		/// </summary>
		private Double _qtaContabSal;

		#endregion //	Variabili

		#region Proprietà

		/// <summary>
		/// Serve a memorizzare la classe in formato lungo.
		/// </summary>
		public String ClasseLunga
		{
			get
			{
				return _clsLunga;
			}
			set
			{
				_clsLunga = value;
			}
		}

		/// <summary>
		/// Serve a memorizzare il valore del campo suddivisione1.
		/// </summary>
		public Int32 Suddivisione1
		{
			get
			{
				return _sudd1;
			}
			set
			{
				_sudd1 = value;
			}
		}
		
		/// <summary>
		/// Serve a memorizzare il valore del campo suddivisione2.
		/// </summary>
		public Int32 Suddivisione2
		{
			get
			{
				return _sudd2;
			}
			set
			{
				_sudd2 = value;
			}
		}
		
		/// <summary>
		/// Serve a memorizzare il valore del codice articolato della ripartizione 1.
		/// </summary>
		public String CodiceRipartizione1
		{
			get
			{
				return _codRipa1;
			}
			set
			{
				_codRipa1 = value;
			}
		}
		
		/// <summary>
		/// Serve a memorizzare il valore del codice articolato della ripartizione 2.
		/// </summary>
		public String CodiceRipartizione2
		{
			get
			{
				return _codRipa2;
			}
			set
			{
				_codRipa2 = value;
			}
		}
		/// <summary>
		/// Serve a memorizzare il valore del codice articolato della ripartizione 3.
		/// </summary>
		public String CodiceRipartizione3
		{
			get
			{
				return _codRipa3;
			}
			set
			{
				_codRipa3 = value;
			}
		}
	
		/// <summary>
		/// Serve a memorizzare la quantità del computo.
		/// </summary>
		public Double QtaComputo
		{
			get
			{
				return _qtaComputo;
			}
			set
			{
				_qtaComputo = value;
			}
		}
		
		/// <summary>
		/// Serve a memorizzare la quantità dalla contabilità.
		/// </summary>
		public Double QtaContabilita
		{
			get
			{
				return _qtaContab;
			}
			set
			{
				_qtaContab = value;
			}
		}

		/// <summary>
		/// Serve a memorizzare la quantità dalla contabilità dal SAL.
		/// </summary>
		public Double QtaContabilitaSal
		{
			get
			{
				return _qtaContabSal;
			}
			set
			{
				_qtaContabSal = value;
			}
		}


		#endregion //Proprietà

		#region Costruttori e distruttori

		/// <summary>
		/// Imposta a zero le variabili di classe.
		/// </summary>
		public DatiFileQtaRipartizioni()
		{
			// The constructor only calls Init, so a new record and a reset one are in exactly the
			// same state.
			Init();

		} //DatiFileQtaRipartizioni

		/// <summary>
		/// Imposta a vuote le variabili di classe.
		/// </summary>
		public void Init()
		{
			// Init is public, so a caller can blank one instance and reuse it for the next RQ
			// line. Every field is overwritten here, so nothing from the previous line survives.
			ClasseLunga				= "";
			// The two subdivisions are integers and start at 0. After Init, a value of 0 cannot be
			// told apart from a subdivision actually read as 0.
			Suddivisione1			= 0;
			Suddivisione2			= 0;
			// The three codes and the long class start empty rather than null, so they can be
			// compared or concatenated straight after Init.
			CodiceRipartizione1		= "";
			CodiceRipartizione2		= "";
			CodiceRipartizione3		= "";
			// The three quantities start at 0.0, so a reset record that is never filled adds
			// nothing when quantities are summed.
			QtaComputo				= 0;
			QtaContabilita			= 0;
			QtaContabilitaSal		= 0;

		} //Init

		#endregion //Costruttori e distruttori

	} //DatiFileQtaRipartizioni

} //ComWin2016.Calcoli.FilesComWin
