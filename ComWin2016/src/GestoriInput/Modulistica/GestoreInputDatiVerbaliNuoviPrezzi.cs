/*
 * Edits a list of DatiFileDatiVerbaliNewPrezzi records in a five-column grid of at least twelve
 * rows: a read-only order number, a date kept as text, two text fields and a number referring to a
 * perizia. SetDati maps the zero-based list onto buffer rows starting at 1, then calls CaricaDati
 * and Display. GetDati calls LeggiDati, clears the list and rebuilds it from the rows whose date
 * cell is not empty. The list has no placeholder at index 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;


using TsPvtDevExCSharp4.GestoreInput;
using TsPvtDevExCSharp4.Dati;

using ComWin2016.Calcoli.FilesComWin;

namespace ComWin2016.GestoriInput.Modulistica
{
    class GestoreInputDatiVerbaliNuoviPrezzi : GestoreInputVettorialeMaschera
	{
        public GestoreInputDatiVerbaliNuoviPrezzi(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
        : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
        {
            TopPrimaRiga = -19;

            CreateEdit();
        }

        public override void CreateEdit()
        {
            NumeroRighePvt = 12;
            NumeroColonnePvt = 5;

            AllocaRigheColonnePvt();

            // The date in column 2 is a plain text column, so it is handled as a string in both
            // directions.
            AddColPvt(1, "Pvi", 0, 0, 10, 0);
            AddColPvt(2, "Pvt", 10, 0);
            AddColPvt(3, "Pvt", 32, 0);
            AddColPvt(4, "Pvt", 64, 0);
            AddColPvt(5, "Pvi", 0, 0, 5, 0);

            GenerateOrder(true);

            // The order number only displays what SetDati writes, so its editor is disabled in
            // every visible row.
            for (int i = 1; i <= NumeroRighePvt; i++)
            {
                MatricePvt[i][1].TextEditor.IsEnabled = false;
            }
        }

        public override void SetDati(object v)
        {
            List<DatiFileDatiVerbaliNewPrezzi> ptrDati = (List<DatiFileDatiVerbaliNewPrezzi>)v;

            ColonnaAttiva = 1;
            RigaIniziale = 1;
            // Count is the record count, and the buffer keeps at least twelve rows: 4 records give
            // 12 rows, while 20 give 20.
            int nRighe = (ptrDati.Count < NumeroRighePvt ? NumeroRighePvt : ptrDati.Count);
            if (BufferCol != null)
                BufferCol.RedimBuffer(nRighe, NumeroColonnePvt);
            else
                BufferCol = new PvtStructVirtual(nRighe, NumeroColonnePvt);

            // Record i goes into buffer row i + 1. Rows past the last record are not written here.
            for (int i = 0; i < ptrDati.Count; i++)
            {
                if (i + 1 <= ptrDati.Count)
                {
                    BufferCol.MatriceDati[i + 1][1].Assign(ptrDati[i].NumeroOrdine);
                    BufferCol.MatriceDati[i + 1][2].Assign(ptrDati[i].DataVerbale);
                    BufferCol.MatriceDati[i + 1][3].Assign(ptrDati[i].NumeroRepertorio);
                    BufferCol.MatriceDati[i + 1][4].Assign(ptrDati[i].ApprovatoCon);
                    BufferCol.MatriceDati[i + 1][5].Assign(ptrDati[i].NumeroPeriziaRiferimento);
                }
            }

            CaricaDati();
            Display();
        }

        public override void GetDati(object v)
        {
            List<DatiFileDatiVerbaliNewPrezzi> ptrDati = (List<DatiFileDatiVerbaliNewPrezzi>)v;

            LeggiDati();

            ptrDati.Clear();

            for (int i = 1; i <= BufferCol.MatriceDati.Count - 1; i++)
            {
                // Column 2, the date text, decides whether a row is kept. The order number in
                // column 1 is not copied back, so new entries keep whatever NumeroOrdine their
                // constructor gives them.
                if (!string.IsNullOrEmpty(((string)BufferCol.GetBufferPointerDate(i, 2))))
                {
                    ptrDati.Add(new DatiFileDatiVerbaliNewPrezzi());

                    ptrDati[ptrDati.Count - 1].DataVerbale = ((string)BufferCol.GetBufferPointerDate(i, 2));
                    ptrDati[ptrDati.Count - 1].NumeroRepertorio = ((string)BufferCol.GetBufferPointerDate(i, 3));
                    ptrDati[ptrDati.Count - 1].ApprovatoCon = ((string)BufferCol.GetBufferPointerDate(i, 4));
                    // Column 5 is cast to int, so the buffer must hold an int in that cell.
                    ptrDati[ptrDati.Count - 1].NumeroPeriziaRiferimento = ((int)BufferCol.GetBufferPointerDate(i, 5));
                }
            }
        }
   }
}
