using System;
using ElreDex.Date;
using System.Collections.Generic;

namespace ComWin2016.Calcoli.FilesComWin
{
	/// <summary>
	/// Rappresenta un record dell'xml con le informazioni sulle imprese ausiliarie
	/// utilizzate nella compilazione del registro di contabilità.
	/// La classe si occupa anche della conversione dei valori all'interno delle
	/// variabili string della classe.
	/// </summary>
	internal class DatiFileElencoSubappalti
	{
		#region Variabili

		/// <summary>
		/// Numero progressivo del record all'interno del file xml.
		/// </summary>
		private int _nSub;

		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		private List<String> _str;

		#endregion //Variabili

		#region Proprietà

		/// <summary>
		/// Numero progressivo del record all'interno del file xml.
		/// </summary>
		public int NumeroSubappalto
		{
			get
			{
				return _nSub;
			}
			set
			{
				_nSub = value;
			}
		}

		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public List<String> Stringa
		{
			get
			{
				// Returns the live list, so writing Stringa[9] has the same effect as setting
				// Stringa9 or Data9.
				return _str;
			}
		}

		// 0 - tipo del sub
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa0
		{
			get
			{
				return _str[0];
			}
			set
			{
				_str[0] = value;
			}
		} //RecordTipoSubappaltoStringa

		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public DateTime Data0
		{
			get
			{
				// The date is parsed from the text in slot 0 on every read. Nothing is cached, so
				// a later change through Stringa0 shows up here.
				TsCsDate d = new TsCsDate(_str[0]);
				return d.ToDateTimeNew;
			}
			set
			{
				// Setting a DateTime overwrites slot 0 with the TsCsDate text form, and Stringa0
				// then returns that text instead of its previous value.
				TsCsDate d = new TsCsDate();
				d.Set(value);
				_str[0] = d.ToStringa;
			}
		} //RecordTipoSubappaltoDataLavoriDaData0

		// 1 - posiz iscr
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa1
		{
			get
			{
				return _str[1];
			}
			set
			{
				_str[1] = value;
			}
		} //RecordTipoSubappaltoStringa1

		// 2 - id fisc
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa2
		{
			get
			{
				return _str[2];
			}
			set
			{
				_str[2] = value;
			}
		} //RecordTipoSubappaltoStringa2

		// 3 - rag soc
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa3
		{
			get
			{
				return _str[3];
			}
			set
			{
				_str[3] = value;
			}
		} //RecordTipoSubappaltoStringa3

		// 4 - prov iscr
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa4
		{
			get
			{
				return _str[4];
			}
			set
			{
				_str[4] = value;
			}
		} //RecordTipoSubappaltoStringa4

		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public DateTime Data4
		{
			get
			{
				// Shares slot 4 with Stringa4 and parses that text on each read.
				TsCsDate d = new TsCsDate(_str[4]);
				return d.ToDateTimeNew;
			}
			set
			{
				// Writes into slot 4, replacing whatever Stringa4 held.
				TsCsDate d = new TsCsDate();
				d.Set(value);
				_str[4] = d.ToStringa;
			}
		} //RecordTipoSubappaltoDataLavoriDaData4

		// 5 - tipo qual
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa5
		{
			get
			{
				return _str[5];
			}
			set
			{
				_str[5] = value;
			}
		} //RecordTipoSubappaltoStringa5

		// 6 - prov Iscr Cassa
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa6
		{
			get
			{
				return _str[6];
			}
			set
			{
				_str[6] = value;
			}
		} //RecordTipoSubappaltoStringa6

		// 7 - pos cassa
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa7
		{
			get
			{
				return _str[7];
			}
			set
			{
				_str[7] = value;
			}
		} //RecordTipoSubappaltoStringa7

		// 8 - stringa vuota
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa8
		{
			get
			{
				return _str[8];
			}
			set
			{
				_str[8] = value;
			}
		} //RecordTipoSubappaltoStringa8

		// 9 - data dal
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa9
		{
			get
			{
				return _str[9];
			}
			set
			{
				_str[9] = value;
			}
		} //RecordTipoSubappaltoStringa9

		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public DateTime Data9
		{
			get
			{
				// Shares slot 9 with Stringa9; the date is stored only as text.
				TsCsDate d = new TsCsDate(_str[9]);
				return d.ToDateTimeNew;
			}
			set
			{
				TsCsDate d = new TsCsDate();
				d.Set(value);
				_str[9] = d.ToStringa;
			}
		} //RecordTipoSubappaltoDataLavoriDaData9

		// 10 - stringa vuota
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa10
		{
			get
			{
				return _str[10];
			}
			set
			{
				_str[10] = value;
			}
		} //RecordTipoSubappaltoStringa10

		// 11 - data al
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa11
		{
			get
			{
				return _str[11];
			}
			set
			{
				_str[11] = value;
			}
		} //RecordTipoSubappaltoStringa11

		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public DateTime Data11
		{
			get
			{
				// Shares slot 11 with Stringa11 and is parsed again on every read.
				TsCsDate d = new TsCsDate(_str[11]);
				return d.ToDateTimeNew;
			}
			set
			{
				TsCsDate d = new TsCsDate();
				d.Set(value);
				_str[11] = d.ToStringa;
			}
		} //RecordTipoSubappaltoDataLavoriDaData11

		// 12 - stringa vuota
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa12
		{
			get
			{
				return _str[12];
			}
			set
			{
				_str[12] = value;
			}
		} //RecordTipoSubappaltoStringa12

		// 13 - categoria
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa13
		{
			get
			{
				return _str[13];
			}
			set
			{
				_str[13] = value;
			}
		} //RecordTipoSubappaltoStringa13

		// 14 - classifica
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa14
		{
			get
			{
				return _str[14];
			}
			set
			{
				_str[14] = value;
			}
		} //RecordTipoSubappaltoStringa14

		// 15 - stringa vuota
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa15
		{
			get
			{
				return _str[15];
			}
			set
			{
				_str[15] = value;
			}
		} //RecordTipoSubappaltoStringa15

		// 16 - importo
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa16
		{
			get
			{
				return _str[16];
			}
			set
			{
				_str[16] = value;
			}
		} //RecordTipoSubappaltoStringa16

		// 17 - ribasso
		/// <summary>
		/// Stringa dove vengono salvate le informazioni del record.
		/// </summary>
		public String Stringa17
		{
			get
			{
				return _str[17];
			}
			set
			{
				_str[17] = value;
			}
		} //RecordTipoSubappaltoStringa17

		#endregion //Proprietà

		#region Costruttori e distruttori

		/// <summary>
		/// Imposta a zero le variabili all'avvio.
		/// </summary>
		public DatiFileElencoSubappalti()
		{
			Init();
			
		} //DatiFileElencoSubappalti

		/// <summary>
		/// Imposta a zero le variabili.
		/// </summary>
		private void Init()
		{
			// The list is created before MakeZero because MakeZero starts by clearing it.
			_str = new List<string>();
			MakeZero();
 
		} //Init

		/// <summary>
		/// Imposta a zero le variabili.
		/// </summary>
		public void MakeZero()
		{
			NumeroSubappalto = 0;
			// Clearing and refilling keeps the same list instance, so a reference already taken
			// through Stringa also sees the reset.
			_str.Clear();
			// The bound is inclusive, giving 19 empty entries at indexes 0 to 18. Every named
			// accessor indexes into this list, so a shorter list would make them throw
			// ArgumentOutOfRangeException.
			for (int i = 0; i <= 18; i++)
			{
				_str.Add("");
			}

		} //MakeZero

		#endregion //Costruttori e distruttori

	} //DatiFileElencoSubappalti

} //ComWin2016.Calcoli.FilesComWin
