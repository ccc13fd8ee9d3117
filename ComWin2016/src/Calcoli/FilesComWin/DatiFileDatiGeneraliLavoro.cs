using System;

namespace ComWin2016.Calcoli.FilesComWin
{
	/// <summary>
	/// Rappresenta un record del tipo # all'interno delle
	/// variabili pvi del programma Comwin.
	/// Esse contengono dei valori utilizzati per la corretta
	/// compilazione dello schema registro contabilità xml.
	/// </summary>  
	internal class DatiFileDatiGeneraliLavoro
	{
		#region Variabili

		/// <summary>
		/// Numero progressivo del record all'interno del file pvi.
		/// </summary>
		private String _nRec;

		/// <summary>
		/// Codice numerico della sezione.
		/// </summary>
		private String _cod;

		/// <summary>
		/// Valore della variabile a cui si riferisce il record.
		/// </summary>
		private String _val;

		#endregion //Variabili

		#region Proprietà

		/// <summary>
		/// Numero progressivo del record all'interno del file pvi.
		/// </summary>
		public String NumeroRecord
		{
			get
			{
				return _nRec;
			}
			set
			{
				_nRec = value;
			}
		}

		/// <summary>
		/// Codice numerico della sezione.
		/// </summary>
		public String Codice
		{
			get
			{
				return _cod;
			}
			set
			{
				_cod = value;
			}
		}

		/// <summary>
		/// Valore della variabile a cui si riferisce il record.
		/// </summary>
		public String Valore
		{
			get
			{
				return _val;
			}
			set
			{
				_val = value;
			}
		}

		#endregion //Proprietà

		#region Costruttori e distruttori

		/// <summary>
		/// Imposta a zero le variabili di classe all'avvio.
		/// </summary>
		public DatiFileDatiGeneraliLavoro()
		{
			// The fields start out null; running Init here means a new record exposes empty
			// strings until a caller assigns values.
			Init();

		} //DatiFileDatiGeneraliLavoro

		/// <summary>
		/// Imposta a zero le variabili di classe.
		/// </summary>
		private void Init()
		{
			// All three values start as empty text, so a record not yet filled from the pvi file
			// reads as blank rather than null.
			NumeroRecord = "";
			Codice		 = "";
			Valore		 = "";

		} //Init

		#endregion //Costruttori e distruttori

	} //DatiFileDatiGeneraliLavoro    

} //ComWin2016.Calcoli.FilesComWin
