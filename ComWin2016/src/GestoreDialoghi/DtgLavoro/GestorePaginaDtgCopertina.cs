/*
 * Links the cover page of the job's general-data dialog to the general-data file. A
 * GestoreInputDtgCopertina manager fills and reads the bordered fields directly against the file,
 * while the description, CIG, CUP and RagSocStudio text boxes are copied one by one. The work
 * description is kept in four file fields: they are joined on load and split into 64-character
 * chunks on save. DisposeDati nulls every field, so it must come last.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.DatiGenLavoro;
using ComWin2016.GestoriInput.DtgLavoro;

namespace ComWin2016.GestoreDialoghi.DtgLavoro
{
	/// <summary>
	/// Descrizione di GestorePaginaDtgCopertina.
	/// </summary>
	internal class GestorePaginaDtgCopertina
	{
		private DlgPageDtgCopertina ptrDlgPageDtgCopertina;
		
		// gestione input
		private List<Border> vectStatic;
		private GestoreInputDtgCopertina inputDtgCopertina;
		
		private Lavoro _ptrLavoroAttuale;
		private Lavoro  PtrLavoroAttuale { get { return _ptrLavoroAttuale; } }

		public GestorePaginaDtgCopertina(DlgPageDtgCopertina ptr, Lavoro ptrLav)
		{
			// memorizzo i dati di input
			_ptrLavoroAttuale = ptrLav;
			ptrDlgPageDtgCopertina = ptr;
			
			// altri dati
			AllocaGestoreInput();
		}
		
		private void AllocaGestoreInput()
		{
			vectStatic = new List<Border>();
			// Index 0 is left null and the seven field borders follow from index 1.
			vectStatic.Add(null);
			vectStatic.Add(ptrDlgPageDtgCopertina.borderCommittente);
			vectStatic.Add(ptrDlgPageDtgCopertina.borderEnteApp);
			vectStatic.Add(ptrDlgPageDtgCopertina.borderComuneEnteApp);
			vectStatic.Add(ptrDlgPageDtgCopertina.borderProvincia);
			vectStatic.Add(ptrDlgPageDtgCopertina.borderLocLavoro);
			vectStatic.Add(ptrDlgPageDtgCopertina.borderTipoOpera);
			vectStatic.Add(ptrDlgPageDtgCopertina.borderLegge);

			// The manager is built in the constructor, so FileToForm and FormToFile can use it
			// right away.
			inputDtgCopertina = new GestoreInputDtgCopertina(ptrDlgPageDtgCopertina.grpBoxLavoro
			                                                 , ptrDlgPageDtgCopertina.canvasLavoro
			                                                 , vectStatic);
		}

		/// <summary>
		/// caricamento dati generali dal file al form
		/// </summary>
		public void FileToForm()
		{
			Calcoli.FilesComWin.FileDatiGeneraliLavoro ptrFileDatiGeneraliLavoro = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;
			
			inputDtgCopertina.SetDati(ptrFileDatiGeneraliLavoro);

			// The four parts are joined with no separator, so the text box shows them as one
			// continuous string.
			string nomeOpera = ptrFileDatiGeneraliLavoro.GetNomeOpera1();
			nomeOpera += ptrFileDatiGeneraliLavoro.GetNomeOpera2();
			nomeOpera += ptrFileDatiGeneraliLavoro.GetNomeOpera3();
			nomeOpera += ptrFileDatiGeneraliLavoro.GetNomeOpera4();
			ptrDlgPageDtgCopertina.textBoxDescrLavori.Text = nomeOpera;

			ptrDlgPageDtgCopertina.textBoxCodiceCIG.Text = ptrFileDatiGeneraliLavoro.GetCodiceCIG();
			ptrDlgPageDtgCopertina.textBoxCodiceCUP.Text = ptrFileDatiGeneraliLavoro.GetCodiceCUP();
			ptrDlgPageDtgCopertina.textBoxRagSocStudio.Text = ptrFileDatiGeneraliLavoro.GetRagSocStudio1();
		}

		/// <summary>
		/// scaricamento dei dati input dei controlli nel file ed elaborazione
		/// </summary>
		public void FormToFile()
		{
			Calcoli.FilesComWin.FileDatiGeneraliLavoro ptrFileDatiGeneraliLavoro = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;
			
			inputDtgCopertina.GetDati(ptrFileDatiGeneraliLavoro);
			
			string nomeOpera = ptrDlgPageDtgCopertina.textBoxDescrLavori.Text;
			
			// All four parts are cleared first, so a shorter description leaves no text from the
			// previous save.
			ptrFileDatiGeneraliLavoro.SetNomeOpera1("");
			ptrFileDatiGeneraliLavoro.SetNomeOpera2("");
			ptrFileDatiGeneraliLavoro.SetNomeOpera3("");
			ptrFileDatiGeneraliLavoro.SetNomeOpera4("");
			int contaLinee = 0;
			// Example: 150 characters give part 1 with characters 0–63, part 2 with 64–127 and
			// part 3 with the last 22. Chunks after the fourth match no branch, so text past 256
			// characters is dropped; an empty box leaves all four parts empty.
			while (nomeOpera.Length != 0)
			{
				contaLinee++;
				// A text of exactly 64 characters takes the else branch and fills a single part.
				if (nomeOpera.Length > 64)
				{
					if (contaLinee == 1)
						ptrFileDatiGeneraliLavoro.SetNomeOpera1(nomeOpera.Substring(0, 64));
					else if (contaLinee == 2)
						ptrFileDatiGeneraliLavoro.SetNomeOpera2(nomeOpera.Substring(0, 64));
					else if (contaLinee == 3)
						ptrFileDatiGeneraliLavoro.SetNomeOpera3(nomeOpera.Substring(0, 64));
					else if (contaLinee == 4)
						ptrFileDatiGeneraliLavoro.SetNomeOpera4(nomeOpera.Substring(0, 64));
					nomeOpera = nomeOpera.Substring(64);
				}
				else
				{
					if (contaLinee == 1)
						ptrFileDatiGeneraliLavoro.SetNomeOpera1(nomeOpera);
					else if (contaLinee == 2)
						ptrFileDatiGeneraliLavoro.SetNomeOpera2(nomeOpera);
					else if (contaLinee == 3)
						ptrFileDatiGeneraliLavoro.SetNomeOpera3(nomeOpera);
					else if (contaLinee == 4)
						ptrFileDatiGeneraliLavoro.SetNomeOpera4(nomeOpera);
					nomeOpera = "";
				}
			}

			ptrFileDatiGeneraliLavoro.SetCodiceCIG(ptrDlgPageDtgCopertina.textBoxCodiceCIG.Text);
			ptrFileDatiGeneraliLavoro.SetCodiceCUP(ptrDlgPageDtgCopertina.textBoxCodiceCUP.Text);
			ptrFileDatiGeneraliLavoro.SetRagSocStudio1(ptrDlgPageDtgCopertina.textBoxRagSocStudio.Text);
		}
		
		/// <summary>
		/// Removes the manager's controls and drops the page and job references.
		/// </summary>
		public void DisposeDati()
		{
			vectStatic.Clear();
			vectStatic = null;
			inputDtgCopertina.RemoveControlli();
			inputDtgCopertina = null;
			
			ptrDlgPageDtgCopertina = null;
			_ptrLavoroAttuale = null;
		}
	}
}
