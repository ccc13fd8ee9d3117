/*
 * Edits a list of DatiFileAccordoBonario rows (Importo, NumeroVerbale, DataVerbale) in a masked
 * grid of at least six rows. The constructor builds the grid through CreateEdit. SetDati copies
 * the list into the row buffer BufferCol and shows it. GetDati reads the edited buffer back and
 * rebuilds the list, keeping only rows with a nonzero Importo.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ElreDex.Date;
using TsPvtDevExCSharp4.GestoreInput;
using TsPvtDevExCSharp4.Dati;
using ComWin2016.Calcoli.FilesComWin;

namespace ComWin2016.GestoriInput.Modulistica
{
    class GestoreInputAccordoBonario : GestoreInputVettorialeMaschera
    {
        public GestoreInputAccordoBonario(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
         : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
        {
            // Moves the first row up by 19 units. The same value is used by every masked grid
            // of the program.
            TopPrimaRiga = -19;
            CreateEdit();
        }

        public override void CreateEdit()
        {
            // The grid shows six rows and three columns; SetDati enlarges the buffer beyond six
            // rows when the list is longer.
            NumeroRighePvt = 6;
            NumeroColonnePvt = 3;

            AllocaRigheColonnePvt();

            // Column numbers here must match the cell indexes used in SetDati and GetDati: 1
            // Importo, 2 NumeroVerbale, 3 DataVerbale.
            AddColPvt(1, Tipo_pvc.Pvr, 0, 0, 15, 2);
            AddColPvt(2, Tipo_pvc.Pvi, 0, 0, 10, 0);
            AddColPvt(3, Tipo_pvc.Pvd, 10);

            GenerateOrder(true);
        }

        public override void SetDati(object v)
        {
            List<DatiFileAccordoBonario> ptrRigheVerbali = (List<DatiFileAccordoBonario>)v;
            int i;
            int nrighe;

            ColonnaAttiva = 1;
            RigaIniziale = 1;

            // The buffer never has fewer rows than the grid: 2 entries give 6 rows, and 8 entries
            // give 8.
            nrighe = ptrRigheVerbali.Count < NumeroRighePvt ? NumeroRighePvt : ptrRigheVerbali.Count;
            
            if (BufferCol != null) BufferCol.RedimBuffer(nrighe, NumeroColonnePvt);
            else BufferCol = new PvtStructVirtual(nrighe, NumeroColonnePvt);

            for (i = 0; i <= ptrRigheVerbali.Count - 1; i++)
            {
                // List index i goes to buffer row i + 1 because buffer rows are numbered from 1.
                BufferCol.MatriceDati[i + 1][1].Assign(ptrRigheVerbali[i].Importo);
                BufferCol.MatriceDati[i + 1][2].Assign(ptrRigheVerbali[i].NumeroVerbale);
                BufferCol.MatriceDati[i + 1][3].Assign(ptrRigheVerbali[i].DataVerbale);
            }

            CaricaDati();
            Display();
        }

        public override void GetDati(object v)
        {
            List<DatiFileAccordoBonario> ptrRigheVerbali = (List<DatiFileAccordoBonario>)v;
            int i;
            double importo;

            LeggiDati();

            // The list is rebuilt from scratch, so rows whose Importo is 0 are dropped, including
            // blank padding rows.
            ptrRigheVerbali.Clear();
            for (i = 1; i <= BufferCol.MatriceDati.Count - 1; i++)
            {
                importo = (double)BufferCol.GetBufferPointerDate(i, 1);
                if (importo != 0)
                {
                    ptrRigheVerbali.Add(new DatiFileAccordoBonario());
                    ptrRigheVerbali[ptrRigheVerbali.Count - 1].Importo = importo;
                    ptrRigheVerbali[ptrRigheVerbali.Count - 1].NumeroVerbale = (int)BufferCol.GetBufferPointerDate(i, 2);
                    ptrRigheVerbali[ptrRigheVerbali.Count - 1].DataVerbale = (TsCsDate)BufferCol.GetBufferPointerDate(i, 3);
                }
            }

        }
    }
}
