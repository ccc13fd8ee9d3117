/*
 * Loads and saves records for a verbali-nuovi-prezzi dialog through an input manager that fills
 * the dialog's group box and canvas. The constructor registers the dialog's border controls with
 * that manager. FileToForm reads the table over SQLite connection 0, renumbers the rows and pads
 * them with blank entries before display. FormToFile reads the rows back and calls Delete on the
 * table, then appends only rows that carry a DataVerbale. Both methods open connection 0 with
 * VerifyOpen before table work and close it with VerifyClose before disposing the table object.
 */
using ComWin2016.Dialoghi.Modulistica;
using ComWin2016.Calcoli.Gestione;
using TsPvtDevExCSharp4.GestoreInput;
using System.Collections.Generic;
using System.Windows.Controls;
using ComWin2016.GestoreDialoghi.Modulistica;

namespace ComWin2016.GestoreDialoghi.Modulistica
{
    class GestoreDialogoDatiVerbaliNewPrezzi
    {
        private DlgWinDatiVerbaliNuoviPrezzi _ptrDlgWinDatiVerbaliNewPrezzi;
        private Lavoro _ptrLavoro;
        /// <summary>
        /// Border controls handed to the input manager; index 0 holds null, so the five borders
        /// fill indices 1 to 5.
        /// </summary>
        private List<Border> vectStDtSospRiprLavori;
        private ComWin2016.GestoriInput.Modulistica.GestoreInputDatiVerbaliNuoviPrezzi inputDatiVerbaliNuoviPrezzi;

        public GestoreDialogoDatiVerbaliNewPrezzi(DlgWinDatiVerbaliNuoviPrezzi ptr, Lavoro _ptrL)
        {
            _ptrDlgWinDatiVerbaliNewPrezzi = ptr;
            _ptrLavoro = _ptrL;
            InitGestoriInput();
        }

        private void InitGestoriInput()
        {
            vectStDtSospRiprLavori = new List<Border>();
            
            // The null entry shifts the real borders to start at index 1.
            vectStDtSospRiprLavori.Add(null);

            vectStDtSospRiprLavori.Add(_ptrDlgWinDatiVerbaliNewPrezzi.brdNProgr);
            vectStDtSospRiprLavori.Add(_ptrDlgWinDatiVerbaliNewPrezzi.brdDataVerbale);
            vectStDtSospRiprLavori.Add(_ptrDlgWinDatiVerbaliNewPrezzi.brdNRepertorio);
            vectStDtSospRiprLavori.Add(_ptrDlgWinDatiVerbaliNewPrezzi.brdApprCon);
            vectStDtSospRiprLavori.Add(_ptrDlgWinDatiVerbaliNewPrezzi.brdPeriziaRif);
 
            inputDatiVerbaliNuoviPrezzi = new GestoriInput.Modulistica.GestoreInputDatiVerbaliNuoviPrezzi(_ptrDlgWinDatiVerbaliNewPrezzi.grpBoxDatiVerbNewPrezzi, _ptrDlgWinDatiVerbaliNewPrezzi.cnvBoxDatiVerbNewPrezzi, vectStDtSospRiprLavori);
        }


        public void FileToForm()
        {
            
            List<ComWin2016.Calcoli.FilesComWin.DatiFileDatiVerbaliNewPrezzi> vectDati = new List<ComWin2016.Calcoli.FilesComWin.DatiFileDatiVerbaliNewPrezzi>();
            ComWin2016.Calcoli.FilesComWin.FileDatiVerbaliNewPrezzi fileTab = new ComWin2016.Calcoli.FilesComWin.FileDatiVerbaliNewPrezzi();
            fileTab.PtrConnessioneSQLiteNet4CSharp = _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            fileTab.QueryDefault();
            // VerifyOpen runs before GeneraTabella and again before ElencoDati.
            _ptrLavoro.VerifyOpen(0);
            fileTab.GeneraTabella();
            _ptrLavoro.VerifyOpen(0);
            fileTab.ElencoDati(vectDati);
            
            // aggiunge 99 riquadri di input vuoti dopo quelli letti
            int conteggioNumerooPrgressivo = 0;
            int i;
            // Stored order numbers are replaced by list position plus one, so three records read
            // get 1, 2 and 3.
            for (i = 0; i < vectDati.Count; i++)
            {
                conteggioNumerooPrgressivo++;
                vectDati[i].NumeroOrdine = conteggioNumerooPrgressivo;  // ricontrollo il numero d'ordine nel canvas di input
            }
            
            // Adds 99 blank rows numbered after the read ones, so three records give blanks
            // numbered 4 to 102.
            for (i = 1; i <= 99; i++)
            {
                conteggioNumerooPrgressivo++;
                vectDati.Add(new ComWin2016.Calcoli.FilesComWin.DatiFileDatiVerbaliNewPrezzi());
                vectDati[vectDati.Count - 1].NumeroOrdine = conteggioNumerooPrgressivo;
            }

            // The manager receives the records and the 99 blank rows together.
            inputDatiVerbaliNuoviPrezzi.SetDati(vectDati);

            // libero la memoria del vettore che non mi serve più
            _ptrLavoro.VerifyClose(0);
            fileTab.DisposeDati();
            fileTab = null;
        }

        public void FormToFile()
        {
            List<ComWin2016.Calcoli.FilesComWin.DatiFileDatiVerbaliNewPrezzi> vect = new List<ComWin2016.Calcoli.FilesComWin.DatiFileDatiVerbaliNewPrezzi>();
            
            inputDatiVerbaliNuoviPrezzi.GetDati(vect);
            
            ComWin2016.Calcoli.FilesComWin.FileDatiVerbaliNewPrezzi fileTab = new ComWin2016.Calcoli.FilesComWin.FileDatiVerbaliNewPrezzi();
            fileTab.PtrConnessioneSQLiteNet4CSharp = _ptrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
            fileTab.QueryDefault();

            _ptrLavoro.VerifyOpen(0);
            // Delete is called after the connection is opened and before any record is appended.
            fileTab.Delete("");

            // ricontrollo il numero d'ordine nel canvas di input
            int conteggioNumerooPrgressivo = 0;
            for (int i = 0; i < vect.Count; i++)
            {
                // Rows without a DataVerbale are skipped, including unused blank rows. The counter
                // only counts kept rows, so rows with dates at positions 0 and 2 are saved as 1
                // and 2.
                if (!string.IsNullOrEmpty(vect[i].DataVerbale))
                {
                    conteggioNumerooPrgressivo++;
                    vect[i].NumeroOrdine = conteggioNumerooPrgressivo; 
                    fileTab.ScriviRecordAppend(vect[i]);
                }
            }

            // libero la memoria del vettore che non mi serve più
            _ptrLavoro.VerifyClose(0);
            fileTab.DisposeDati();
            fileTab = null;
        }

    }
}
