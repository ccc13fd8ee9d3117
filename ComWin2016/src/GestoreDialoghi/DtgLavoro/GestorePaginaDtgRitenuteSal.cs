using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.DatiGenLavoro;
using ElreDex.ProgressDialog;

namespace ComWin2016.GestoreDialoghi.DtgLavoro
{
	/// <summary>
	/// Descrizione di GestorePaginaDtgRitenuteSal.
	/// </summary>
	internal class GestorePaginaDtgRitenuteSal
	{
		private DlgPageDtgRitenuteSal _ptrDlgPageDtgRitenuteSal;

		private Lavoro _ptrLavoroAttuale;
		private VettoreDatiRitenute _vectRitenute;

		public GestorePaginaDtgRitenuteSal(DlgPageDtgRitenuteSal ptr, Lavoro ptrLav)
		{
			// memorizzazione dati di input
			_ptrLavoroAttuale = ptrLav;
			_ptrDlgPageDtgRitenuteSal = ptr;

			_vectRitenute = new VettoreDatiRitenute();
			_vectRitenute.PtrLavoro = _ptrLavoroAttuale;
		}

		/// <summary>
		/// caricamento delle ritenute dei S.a.l. dal file al form (una riga per S.a.l., a base 0)
		/// </summary>
		public void FileToForm()
		{
			_vectRitenute.CaricaRitenuteDaFile(true, DefinizioniGenerali.NUMERO_MAX_SAL);

			_ptrDlgPageDtgRitenuteSal.grdCtrlRitenute.ItemsSource = null;
			_ptrDlgPageDtgRitenuteSal.grdCtrlRitenute.ItemsSource = _vectRitenute.VettoreRitenute;
			_ptrDlgPageDtgRitenuteSal.grdCtrlRitenute.RefreshData();
		}

		/// <summary>
		/// scaricamento delle ritenute modificate nella griglia nel file (un record per S.a.l.)
		/// </summary>
		public void FormToFile()
		{
			ProgressDialog.Execute(null, "Attendere: Memorizzazione ritenute S.a.l.", (bw) =>
				{
					_vectRitenute.MemorizzaRitenute(true);
				}, ProgressDialogSettings.WithSubLabel);
		}

		public void DisposeDati()
		{
			_ptrDlgPageDtgRitenuteSal.grdCtrlRitenute.ItemsSource = null;
			_vectRitenute.DisposeDati();
			_vectRitenute = null;

			_ptrDlgPageDtgRitenuteSal = null;
			_ptrLavoroAttuale = null;
		}
	}
}
