/*
 * Edits a list of DatiFileElencoIncarichi records, each with five strings in Stringa, in a grid of
 * five text columns and at least twelve rows. SetDati maps the zero-based list onto buffer rows
 * starting at 1 and blanks any leftover visible rows before calling CaricaDati and Display.
 * GetDati calls LeggiDati, clears the list and rebuilds it from the rows whose first column is not
 * empty. Unlike lists that reserve index 0, this list has no placeholder entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;


using TsPvtDevExCSharp4.GestoreInput;
using TsPvtDevExCSharp4.Dati;

using ComWin2016.Calcoli.FilesComWin;

namespace ComWin2016.GestoriInput.DtgLavoro
{
    class GestoreInputElencoIncarichi : GestoreInputVettorialeMaschera
	{
        public GestoreInputElencoIncarichi(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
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

            AddColPvt(1, "Pvt", 128, 0);
            AddColPvt(2, "Pvt", 128, 0);
            AddColPvt(3, "Pvt", 128, 0);
            AddColPvt(4, "Pvt", 128, 0);
            AddColPvt(5, "Pvt", 128, 0);

            GenerateOrder(true);
        }

        public override void SetDati(object v)
        {
            List<DatiFileElencoIncarichi> ptrDati = (List<DatiFileElencoIncarichi>)v;

            ColonnaAttiva = 1;
            RigaIniziale = 1;
            // With no placeholder in the list, Count is the row count, and the buffer never has
            // fewer than twelve rows. For example, 3 records give nRighe 12 and 15 records give
            // 15.
            int nRighe = (ptrDati.Count < NumeroRighePvt ? NumeroRighePvt : ptrDati.Count);
            if (BufferCol != null)
                BufferCol.RedimBuffer(nRighe, NumeroColonnePvt);
            else
                BufferCol = new PvtStructVirtual(nRighe, NumeroColonnePvt);

            for (int i = 1; i <= ptrDati.Count; i++)
            {
                // Buffer row i holds record i - 1, and column j + 1 holds Stringa[j]. Each
                // record's Stringa must therefore have at least five elements.
                for (int j = 0; j < 5; j++)
                {                    
                    BufferCol.MatriceDati[i][j + 1].Assign(ptrDati[i - 1].Stringa[j]);
                }
            }

            // Rows after the last record, up to the twelfth, get empty strings in all five
            // columns.
            if (ptrDati.Count < NumeroRighePvt)
            {
                string s = "";
                for (int i = ptrDati.Count + 1; i <= NumeroRighePvt; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        BufferCol.MatriceDati[i][j + 1].Assign(s);
                    }
                }
            }

            CaricaDati();
            Display();
        }

        public override void GetDati(object v)
        {
            List<DatiFileElencoIncarichi> ptrDati = (List<DatiFileElencoIncarichi>)v;

            LeggiDati();

            ptrDati.Clear();

            for (int i = 1; i <= BufferCol.MatriceDati.Count - 1; i++)
            {
                // The first column alone decides whether a row is kept, so a row with text only in
                // columns 2 to 5 is dropped entirely.
                if (!string.IsNullOrEmpty(((string)BufferCol.GetBufferPointerDate(i, 1))))
                {
                    ptrDati.Add(new DatiFileElencoIncarichi());

                    for (int j = 0; j < 5; j++)
                    {
                        ptrDati[ptrDati.Count - 1].Stringa[j] = (string)BufferCol.GetBufferPointerDate(i, j + 1);
                    }
                }
            }
        }
   }
}
