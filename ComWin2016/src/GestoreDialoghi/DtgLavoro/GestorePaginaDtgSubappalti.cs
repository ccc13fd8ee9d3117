using System.Collections.Generic;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.DatiGenLavoro;

namespace ComWin2016.GestoreDialoghi.DtgLavoro
{
	/// <summary>
	/// Descrizione di GestorePaginaDtgSubappalti.
	/// </summary>
	internal class GestorePaginaDtgSubappalti
	{
		private DlgPageDtgSubappalti _ptrDlgPageDtgSubappalti;

		private Lavoro _ptrLavoroAttuale;
		private List<DatiFileElencoSubappalti> _vectSubappalti;

		public GestorePaginaDtgSubappalti(DlgPageDtgSubappalti ptr, Lavoro ptrLav)
		{
			// memorizzazione dati di input
			_ptrLavoroAttuale = ptrLav;
			_ptrDlgPageDtgSubappalti = ptr;
			_vectSubappalti = new List<DatiFileElencoSubappalti>();
		}

		/// <summary>
		/// caricamento dei subappalti dal file al form, con dieci righe vuote numerate per i nuovi
		/// </summary>
		public void FileToForm()
		{
			_ptrLavoroAttuale.PtrFileElencoSubappalti.ElencoDati(_vectSubappalti);

			int n = _vectSubappalti.Count;
			for (int i = 0; i < 10; i++)
			{
				n++;
				_vectSubappalti.Add(new DatiFileElencoSubappalti());
				_vectSubappalti[_vectSubappalti.Count - 1].NumeroSubappalto = n;
			}

			_ptrDlgPageDtgSubappalti.grdCtrlDati.ItemsSource = null;
			_ptrDlgPageDtgSubappalti.grdCtrlDati.ItemsSource = _vectSubappalti;
			_ptrDlgPageDtgSubappalti.grdCtrlDati.RefreshData();
		}

		/// <summary>
		/// scaricamento dei subappalti nel file: il file viene riscritto con le righe che hanno almeno un dato,
		/// numerate da 1
		/// </summary>
		public void FormToFile()
		{
			FileElencoSubappalti ptrFile = _ptrLavoroAttuale.PtrFileElencoSubappalti;
			int n = 0;

			ptrFile.Delete("");
			foreach (DatiFileElencoSubappalti sub in _vectSubappalti)
			{
				if (sub.Stringa.Exists(s => !string.IsNullOrEmpty(s)))
				{
					sub.NumeroSubappalto = ++n;
					ptrFile.ScriviRecordAppend(sub);
				}
			}
		}

		public void DisposeDati()
		{
			_ptrDlgPageDtgSubappalti.grdCtrlDati.ItemsSource = null;
			_vectSubappalti.Clear();
			_vectSubappalti = null;

			_ptrDlgPageDtgSubappalti = null;
			_ptrLavoroAttuale = null;
		}
	}
}
