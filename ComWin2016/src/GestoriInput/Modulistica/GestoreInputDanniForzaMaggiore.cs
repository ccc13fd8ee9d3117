/*
 * Edits a list of DatiFileDanniForzaMaggiore rows, each with two dates (DataDenuncia and
 * DataVerbale), in a masked grid of at least six rows. SetDati copies list entry i into buffer row
 * i + 1 and displays it. GetDati reads the grid back, clears the list and re-adds only rows whose
 * column-1 date is not empty.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ElreDex.Date;
using TsPvtDevExCSharp4.GestoreInput;
using TsPvtDevExCSharp4.Dati;
using ComWin2016.Calcoli.FilesComWin;

namespace ComWin2016.GestoriInput.Modulistica
{
    class GestoreInputDanniForzaMaggiore : GestoreInputVettorialeMaschera
    {
        public GestoreInputDanniForzaMaggiore(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
         : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
        {
            TopPrimaRiga = -19;
            CreateEdit();
        }

        public override void CreateEdit()
        {
            NumeroRighePvt = 6;
            NumeroColonnePvt = 2;

            AllocaRigheColonnePvt();

            AddColPvt(1, Tipo_pvc.Pvd, 10);
            AddColPvt(2, Tipo_pvc.Pvd, 10);

            GenerateOrder(true);
        }

        public override void SetDati(object v)
        {
            List<DatiFileDanniForzaMaggiore> ptrRigheDanni = (List<DatiFileDanniForzaMaggiore>)v;
            int i;
            int nrighe;
             
            ColonnaAttiva = 1;
            RigaIniziale = 1;

            // The buffer gets at least six rows; a longer list gets one row per entry.
            nrighe = ptrRigheDanni.Count < NumeroRighePvt ? NumeroRighePvt : ptrRigheDanni.Count;

            if (BufferCol != null) BufferCol.RedimBuffer(nrighe, NumeroColonnePvt);
            else BufferCol = new PvtStructVirtual(nrighe, NumeroColonnePvt);

            for (i = 0; i <= ptrRigheDanni.Count - 1; i++)
            {
                BufferCol.MatriceDati[i + 1][1].Assign(ptrRigheDanni[i].DataDenuncia);
                BufferCol.MatriceDati[i + 1][2].Assign(ptrRigheDanni[i].DataVerbale);
            }

            CaricaDati();
            Display();
        }

        public override void GetDati(object v)
        {
            List<DatiFileDanniForzaMaggiore> ptrRigheDanni = (List<DatiFileDanniForzaMaggiore>)v;
            int i;
            TsCsDate dtb = new TsCsDate();
            
            LeggiDati();

            ptrRigheDanni.Clear();
            // Rows are read from 1 to Count - 1, matching the 1-based rows written by SetDati.
            for (i = 1; i <= BufferCol.MatriceDati.Count - 1; i++)
            {
                // dtb is a single instance reused for every row, and its IsEmpty test decides
                // whether the row is kept, so blank padding rows are skipped.
                dtb.Set((TsCsDate)BufferCol.GetBufferPointerDate(i, 1));
                if (!dtb.IsEmpty())
                {
                    ptrRigheDanni.Add(new DatiFileDanniForzaMaggiore());
                    ptrRigheDanni[ptrRigheDanni.Count - 1].DataDenuncia = dtb;
                    ptrRigheDanni[ptrRigheDanni.Count - 1].DataVerbale = (TsCsDate)BufferCol.GetBufferPointerDate(i, 2);
                }
            }

        }
    }
}
