/*
 * Edits a list of RigoDataSospensioneRipresaLavori whose index 0 is a placeholder, showing
 * NumeroProgressivo, DataSospensioneLavori and NumeroGiorniSospesi in a masked grid of at least
 * six rows. SetDati copies list entries 1 onward into buffer rows of the same number. GetDati
 * rebuilds the list with a null at index 0 followed by the rows that have a date. TsAction asks
 * the owning dialog, PtrForm, to recompute the presumed end date when the active row has a nonzero
 * day count.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using ElreDex.Date;
using TsPvtDevExCSharp4.GestoreInput;
using TsPvtDevExCSharp4.Dati;
using ComWin2016.Calcoli.SospRipreLavori;
using ComWin2016.GestoreDialoghi.Modulistica;

namespace ComWin2016.GestoriInput.Modulistica
{
    class GestoreInputDateProroghe : GestoreInputVettorialeMaschera
    {
        /// <summary>
        /// This must be set before TsAction runs on a row with a nonzero day count, since it is
        /// dereferenced there.
        /// </summary>
        public GestoreDialogoDateSospensioniRipreseLavori PtrForm
        {
            get; set;
        }

        public GestoreInputDateProroghe(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
            : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
        {
            TopPrimaRiga = -19;
            CreateEdit();
        }

        public override void CreateEdit()
        {
            NumeroRighePvt = 6;
            NumeroColonnePvt = 3;

            AllocaRigheColonnePvt();

            AddColPvt(1, Tipo_pvc.Pvi, 0, 0, 10, 0);
            AddColPvt(2, Tipo_pvc.Pvd, 10);
            AddColPvt(3, Tipo_pvc.Pvi, 0, 0, 10, 0);

            GenerateOrder(true);

            // Column 1 is display-only, so NumeroProgressivo can't be typed in, and GetDati
            // doesn't read it back.
            for (int i = 1; i <= NumeroRighePvt; i++)
            {
                MatricePvt[i][1].TextEditor.IsEnabled = false;
               }
        }

        public override void SetDati(object v)
        {
            List<RigoDataSospensioneRipresaLavori> ptrDateSospRipr = (List<RigoDataSospensioneRipresaLavori>)v;
            int nrighe;
            int i;

            ColonnaAttiva = 1;
            RigaIniziale = 1;

            // Entry 0 is not shown, so the row count is Count - 1 but at least six: a list of 4
            // gives 6 rows, and a list of 9 gives 8.
            nrighe = ptrDateSospRipr.Count - 1 < NumeroRighePvt ? NumeroRighePvt : ptrDateSospRipr.Count - 1;

            if (BufferCol != null) BufferCol.RedimBuffer(nrighe, NumeroColonnePvt);
            else BufferCol = new PvtStructVirtual(nrighe, NumeroColonnePvt);

            for (i = 1; i <= ptrDateSospRipr.Count - 1; i++)
            {
                BufferCol.MatriceDati[i][1].Assign(ptrDateSospRipr[i].NumeroProgressivo);
                BufferCol.MatriceDati[i][2].Assign(ptrDateSospRipr[i].DataSospensioneLavori);
                BufferCol.MatriceDati[i][3].Assign(ptrDateSospRipr[i].NumeroGiorniSospesi);
            }

            CaricaDati();
            Display();
        }

        public override void GetDati(object v)
        {
            List<RigoDataSospensioneRipresaLavori> ptrDateSospRipr = (List<RigoDataSospensioneRipresaLavori>)v;
            int i;
            TsCsDate dtb = new TsCsDate();

            LeggiDati();

            ptrDateSospRipr.Clear();
            // This keeps the placeholder at index 0 that SetDati skips, so real entries again
            // start at index 1.
            ptrDateSospRipr.Add(null);
            for (i = 1; i <= BufferCol.MatriceDati.Count - 1; i++)
            {
                dtb.Set((TsCsDate)BufferCol.GetBufferPointerDate(i, 2));
                if (!dtb.IsEmpty())
                {
                    ptrDateSospRipr.Add(new RigoDataSospensioneRipresaLavori());
                    ptrDateSospRipr[ptrDateSospRipr.Count - 1].DataSospensioneLavori = (TsCsDate)BufferCol.GetBufferPointerDate(i, 2);
                    ptrDateSospRipr[ptrDateSospRipr.Count - 1].NumeroGiorniSospesi = (int)BufferCol.GetBufferPointerDate(i, 3);
                }
            }

        }

        public override bool TsAction()
        {
            LeggiDati();
            // LeggiDati runs first, so the day count just typed in the active row is the one
            // tested.
            if ((int)BufferCol.GetBufferPointerDate(RigaAttiva, 3) != 0)
            {
                PtrForm.CalcoloDataPresuntaFineLavori();
            }

            return true;
        }
    }
}
