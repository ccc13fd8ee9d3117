/*
 * Keeps the job's list of assignments in step with an input grid on the dialog page. FileToForm
 * loads the assignment file into a shared list and hands it to the grid. FormToFile reads the grid
 * back into that same list and rewrites the file from it. DisposeDati removes the grid's controls
 * and drops every reference, so no other method can run after it.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.DatiGenLavoro;
using ComWin2016.GestoriInput.DtgLavoro;

namespace ComWin2016.GestoreDialoghi.DtgLavoro
{
	/// <summary>
	/// Descrizione di GestorePaginaDtgElencoIncarichi.
	/// </summary>
	internal class GestorePaginaDtgElencoIncarichi
	{
		private DlgPageDtgElencoIncarichi _ptrDlgPageDtgElencoIncarichi;

		// gestione input
		private List<Border> vectStatic;
		private GestoreInputElencoIncarichi inputElencoIncarichi;
		/// <summary>
		/// Shared by FileToForm and FormToFile: records are loaded into it for display, and grid
		/// edits are read back into it before saving.
		/// </summary>
		private List<DatiFileElencoIncarichi> _vectIncarichi;

		private Lavoro _ptrLavoroAttuale;

		public GestorePaginaDtgElencoIncarichi(DlgPageDtgElencoIncarichi ptr, Lavoro ptrLav)
		{
			// memorizzo i dati di input
			_ptrLavoroAttuale = ptrLav;
			_ptrDlgPageDtgElencoIncarichi = ptr;
			_vectIncarichi = new List<DatiFileElencoIncarichi>();

			// altri dati
			AllocaGestoreInput();
		}

		private void AllocaGestoreInput()
		{
			vectStatic = new List<Border>();
			// Slot 0 is null, so the five header borders sit at indices 1 to 5. Keep this order,
			// because the list is passed by position.
			vectStatic.Add(null);
			vectStatic.Add(_ptrDlgPageDtgElencoIncarichi.brdStudioInc);
			vectStatic.Add(_ptrDlgPageDtgElencoIncarichi.brdTipoInc);
			vectStatic.Add(_ptrDlgPageDtgElencoIncarichi.brdAttoAmm);
			vectStatic.Add(_ptrDlgPageDtgElencoIncarichi.brdNProto);
			vectStatic.Add(_ptrDlgPageDtgElencoIncarichi.brdDataInc);

			inputElencoIncarichi = new GestoreInputElencoIncarichi(_ptrDlgPageDtgElencoIncarichi.grpBoxElencoIncarichi
			                                                       , _ptrDlgPageDtgElencoIncarichi.cnvElencoIncarichi
			                                                       , vectStatic);
		}

		/// <summary>
		/// caricamento degli incarichi dal file al form
		/// </summary>
		public void FileToForm()
		{
			_ptrLavoroAttuale.PtrFileElencoIncarichi.ElencoDati(_vectIncarichi);
			inputElencoIncarichi.SetDati(_vectIncarichi);
		}

		/// <summary>
		/// scaricamento degli incarichi nel file: il file viene riscritto con le righe compilate, numerate da 1
		/// </summary>
		public void FormToFile()
		{
			FileElencoIncarichi ptrFile = _ptrLavoroAttuale.PtrFileElencoIncarichi;

			inputElencoIncarichi.GetDati(_vectIncarichi);

			// The file is cleared and then rewritten from the list, so rows removed in the grid
			// are not kept.
			ptrFile.Delete("");
			for (int i = 0; i < _vectIncarichi.Count; i++)
			{
				// Numbers come from list position, so three rows are saved as 1, 2 and 3 whatever
				// numbers they had before.
				_vectIncarichi[i].NumeroProgressivo = i + 1;
				ptrFile.ScriviRecordAppend(_vectIncarichi[i]);
			}
		}

		public void DisposeDati()
		{
			vectStatic.Clear();
			vectStatic = null;
			inputElencoIncarichi.RemoveControlli();
			inputElencoIncarichi = null;
			_vectIncarichi.Clear();
			_vectIncarichi = null;

			_ptrDlgPageDtgElencoIncarichi = null;
			_ptrLavoroAttuale = null;
		}
	}
}
