using System;
using System.Data;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.DatiGenLavoro;

namespace ComWin2016.GestoreDialoghi.DtgLavoro
{
	/// <summary>
	/// Descrizione di GestorePaginaDtgAuRibAsta.
	/// </summary>
	internal class GestorePaginaDtgAuRibAsta
	{
		private DlgPageDtgAuRibAsta _ptrDlgPageDtgAuRibAsta;
		
		private Lavoro _ptrLavoroAttuale;
		private DataTable _table;

		public GestorePaginaDtgAuRibAsta(DlgPageDtgAuRibAsta ptr, Lavoro ptrLav)
		{
			// memorizzazione dati di input
			_table = null;
			
			_ptrLavoroAttuale = ptrLav;
			_ptrDlgPageDtgAuRibAsta = ptr;
		}

		/// <summary>
		/// caricamento dati generali dal file al form
		/// </summary>
		public void FileToForm()
		{
			// disalloco tabella dati
			DisposeTable();
			_table = new DataTable();
			
			_ptrLavoroAttuale.PtrFileCreg.ElencoRegistrazioniPerAumentoRibassoAsta(_table);
			
			_ptrDlgPageDtgAuRibAsta.grdCtrlAuRiAsta.ItemsSource = _table;
			_ptrDlgPageDtgAuRibAsta.grdCtrlAuRiAsta.RefreshData();

			_ptrDlgPageDtgAuRibAsta.grdCtrlAuRiAsta.ClearGrouping();
			// Groups by the TIPOLIBRO column. That column must exist in the table that the
			// register fills.
			_ptrDlgPageDtgAuRibAsta.grdCtrlAuRiAsta.GroupBy("TIPOLIBRO", false);

		}

		/// <summary>
		/// scaricamento dei dati input dei controlli nel file ed elaborazione
		/// </summary>
		public void FormToFile()
		{
			string sql;
			
			// esame registrazioni
			foreach (DataRow row in _table.Rows)
			{
				// Builds a filter string such as "NRegistrazione=42" that selects the single
				// registration this row belongs to.
				sql = "NRegistrazione=" + Convert.ToInt32(row["NREGISTRAZIONE"]).ToString();
				_ptrLavoroAttuale.PtrFileCreg.UpDateAuRibassoAsta(row, sql);
			}
		}

		/// <summary>
		/// disalloco tabella originaria
		/// </summary>
		public void DisposeTable()
		{
			// Safe to call more than once: after the first call the table is null and the body is
			// skipped.
			if (_table != null)
			{
				_table.Dispose();
				_table = null;
			}
		}
		
		public void DisposeDati()
		{
			DisposeTable();
			
			_ptrLavoroAttuale = null;
			_ptrDlgPageDtgAuRibAsta = null;
		}
	}
}
