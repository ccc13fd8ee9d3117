using System;

namespace ComWin2016.Calcoli.FilesComWin
{
	/// <summary>
	/// Rappresenta un record dell'xml con le informazioni dei Verbali di Concordamento
	/// dei Nuovi Prezzi utilizzate nella compilazione del registro di contabilità.
	/// </summary>
	internal class DatiFileDatiVerbaliNewPrezzi
	{
		#region Variabili

		/// <summary>
		/// Numero ordine.
		/// </summary>
		private Int32 _nOrd;

		/// <summary>
		/// Data verbale.
		/// </summary>
		private String _dtVerb;

		/// <summary>
		/// Numero repertorio verbale.
		/// </summary>
		private String _nRep;

		/// <summary>
		/// Approvato da.
		/// </summary>
		private String _appr;

		/// <summary>
		/// Numero della perizia di riferimento.
		/// </summary>
		private Int32 _nPeri;

		#endregion //Variabili

		#region Proprietà

		/// <summary>
		/// Numero ordine.
		/// </summary>
		public int NumeroOrdine
		{
			get
			{
				return _nOrd;
			}
			set
			{
				_nOrd = value;
			}
		}

		/// <summary>
		/// Data verbale.
		/// </summary>
		public String DataVerbale
		{
			get
			{
				return _dtVerb;
			}
			set
			{
				_dtVerb = value;
			}
		}
		
		/// <summary>
		/// Numero repertorio verbale.
		/// </summary>
	 	public String NumeroRepertorio
		{
			get
			{
				return _nRep;
			}
			set
			{
				_nRep = value;
			}
		}
		
		/// <summary>
		/// Approvato da.
		/// </summary>		
 		public String ApprovatoCon
		{
			get
			{
				return _appr;
			}
			set
			{
				_appr = value;
			}
		}

		/// <summary>
		/// Numero della perizia di riferimento.
		/// </summary>
		public int NumeroPeriziaRiferimento
		{
			get
			{
				return _nPeri;
			}
			set
			{
				_nPeri = value;
			}
		}


		#endregion //Proprietà

		#region Costruttori e distruttori

		/// <summary>
		/// Imposta a zero le variabili all'avvio.
		/// </summary>
		public DatiFileDatiVerbaliNewPrezzi()
		{
			// Both the constructor and MakeZero go through Init, so a reset record matches a
			// freshly built one.
			Init();
			
		} //DatiFileDatiVerbaliNewPrezzi

		/// <summary>
		/// Imposta a zero le variabili.
		/// </summary>
		private void Init()
		{
			// The order number and the reference perizia number start at 0, and the three text
			// fields start empty rather than null.
			NumeroOrdine			= 0;
			DataVerbale	  			= "";
			NumeroRepertorio		= "";
			ApprovatoCon			= "";
			NumeroPeriziaRiferimento= 0;

		} //Init

		/// <summary>
		/// Rimette tutti i parametri a zero.
		/// </summary>
		public void MakeZero()
		{
			// Lets one instance be reused for the next verbale: every field goes back to its
			// constructed value, so nothing is carried over from the previous record.
			Init();

		} //MakeZero

		#endregion //Costruttori e distruttori

	} //DatiFileDatiVerbaliNewPrezzi

} //ComWin2016.Calcoli.FilesComWin
