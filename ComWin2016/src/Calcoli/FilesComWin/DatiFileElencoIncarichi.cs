using System;
using ElreDex.Date;
using System.Collections.Generic;

namespace ComWin2016.Calcoli.FilesComWin
{
	/// <summary>
	/// Rappresenta un record dell'xml con le informazioni sui progettisti
	/// a vario titolo utilizzate nella compilazione del registro di contabilità.
	/// </summary>
	internal class DatiFileElencoIncarichi
	{
		#region Variabili

		/// <summary>
		/// Numero progressivo del record all'interno del file.
		/// </summary>
		private int _nProg;

		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		private List<String> _str;

		#endregion //Variabili

		#region Proprietà

		/// <summary>
		/// Numero progressivo del record all'interno del file.
		/// </summary>
		public int NumeroProgressivo
		{
			get
			{
				return _nProg;
			}
			set
			{
				_nProg = value;
			}
		}

		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public List<String> Stringa
		{
			get
			{
				// There is no setter, so the list instance lasts as long as the record; MakeZero
				// empties and refills this same list.
				return _str;
			}
		}

		#endregion //Proprietà

		#region Costruttori e distruttori

		/// <summary>
		/// Imposta a zero le variabili all'avvio.
		/// </summary>
		public DatiFileElencoIncarichi()
		{
			Init();
			
		} //DatiFileElencoIncarichi

		/// <summary>
		/// Imposta a zero le variabili di classe.
		/// </summary>
		private void Init()
		{
			// The list must exist before MakeZero runs, because MakeZero starts by clearing it.
			_str = new List<string>();
			MakeZero();
 
		} //Init

		/// <summary>
		/// Imposta a zero le variabili di classe.
		/// </summary>
		public void MakeZero()
		{
			NumeroProgressivo = 0;
			_str.Clear();
			// The bound is inclusive, giving 11 empty entries at indexes 0 to 10. Callers fill the
			// record by index, so the count has to stay fixed.
			for (int i = 0; i <= 10; i++)
			{
				_str.Add("");
			}

		} //MakeZero

		#endregion ///Costruttori e distruttori

	} //DatiFileElencoIncarichi

} //ComWin2016.Calcoli.FilesComWin
