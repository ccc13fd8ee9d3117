/*
 * Edits partial work suspensions. Each row holds a progressive number, a reduction coefficient,
 * suspension and resumption dates, and the resulting count of suspended days; the first and last
 * columns are read-only. SetDati copies list entries from index 1 onward into BufferCol and shows
 * them. GetDati calls LeggiDati and rebuilds the list, with a null at index 0, from the rows that
 * have a suspension date. TsAction recalculates the suspended days of the active row once both of
 * its dates are filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using ComWin2016.Calcoli.SospRipreLavori;

using ElreDex.Date;

using TsPvtDevExCSharp4.Dati;
using TsPvtDevExCSharp4.GestoreInput;

namespace ComWin2016.GestoriInput.Modulistica
{
    class GestoreInputDateSospensioneRipresaLavoriParziale : GestoreInputVettorialeMaschera
    {
        public GestoreInputDateSospensioneRipresaLavoriParziale(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
        : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
        {
            TopPrimaRiga = -19;

            CreateEdit();
        }

        public override void CreateEdit()
        {
            NumeroRighePvt = 6;
            NumeroColonnePvt = 5;

            AllocaRigheColonnePvt();

            AddColPvt(1, "Pvi", 0, 0, 10, 0);
            AddColPvt(2, "Pvr", 0, 0, 7, 2);
            AddColPvt(3, "Pvd", 10, 0);
            AddColPvt(4, "Pvd", 10, 0);
            AddColPvt(5, "Pvi", 0, 0, 10, 0);

            GenerateOrder(true);

            // The progressive number and the day count are disabled, so the day count only changes
            // through TsAction.
            for (int i = 1; i <= NumeroRighePvt; i++)
            {
                MatricePvt[i][1].TextEditor.IsEnabled = false;
                MatricePvt[i][5].TextEditor.IsEnabled = false;
            }
        }

        public override void SetDati(object v)
        {
            List<RigoDataSospensioneRipresaLavori> ptrDati = (List<RigoDataSospensioneRipresaLavori>)v;

            ColonnaAttiva = 1;
            RigaIniziale = 1;
            // Entry 0 is not data, so Count - 1 rows are copied. The buffer never has fewer than
            // six rows.
            int nRighe = (ptrDati.Count - 1 < NumeroRighePvt ? NumeroRighePvt : ptrDati.Count - 1);
            if (BufferCol != null)
                BufferCol.RedimBuffer(nRighe, NumeroColonnePvt);
            else
                BufferCol = new PvtStructVirtual(nRighe, NumeroColonnePvt);

            // Rows beyond the last entry are not written here.
            for (int i = 1; i <= ptrDati.Count - 1; i++)
            {
                BufferCol.MatriceDati[i][1].Assign(ptrDati[i].NumeroProgressivo);
                BufferCol.MatriceDati[i][2].Assign(ptrDati[i].CoefficienteRiduttivo);
                BufferCol.MatriceDati[i][3].Assign(ptrDati[i].DataSospensioneLavori);
                BufferCol.MatriceDati[i][4].Assign(ptrDati[i].DataRipresaLavori);
                BufferCol.MatriceDati[i][5].Assign(ptrDati[i].NumeroGiorniSospesi);
            }

            CaricaDati();
            Display();
        }

        public override void GetDati(object v)
        {
            TsCsDate d = new TsCsDate();
            List<RigoDataSospensioneRipresaLavori> ptrDati = (List<RigoDataSospensioneRipresaLavori>)v;

            LeggiDati();

            ptrDati.Clear();
            ptrDati.Add(null);

            for (int i = 1; i <= BufferCol.MatriceDati.Count - 1; i++)
            {
                // Only rows with a suspension date are kept. The progressive number in column 1 is
                // not read back into the new entries.
                d.Set((TsCsDate)BufferCol.GetBufferPointerDate(i, 3));
                if(!d.IsEmpty())
                {
                    ptrDati.Add(new RigoDataSospensioneRipresaLavori());
                    ptrDati[ptrDati.Count - 1].CoefficienteRiduttivo = (double)BufferCol.GetBufferPointerDate(i, 2);
                    ptrDati[ptrDati.Count - 1].DataSospensioneLavori = (TsCsDate)BufferCol.GetBufferPointerDate(i, 3);
                    ptrDati[ptrDati.Count - 1].DataRipresaLavori = (TsCsDate)BufferCol.GetBufferPointerDate(i, 4);
                    // The day count is cast to int, which matches the int that TsAction stores in
                    // column 5.
                    ptrDati[ptrDati.Count - 1].NumeroGiorniSospesi = (int)BufferCol.GetBufferPointerDate(i, 5);
                }
            }
        }

        public override bool TsAction()
        {
            LeggiDati();

            // Both dates come from the active row RigaAttiva. Nothing is recomputed unless both
            // are filled.
            TsCsDate d1 = (TsCsDate)BufferCol.GetBufferPointerDate(RigaAttiva, 3);
            TsCsDate d2 = (TsCsDate)BufferCol.GetBufferPointerDate(RigaAttiva, 4);

            if (!d1.IsEmpty() && !d2.IsEmpty())
            {
                // dif.Days counts whole days, and a resumption date earlier than the suspension
                // date gives a negative count.
                TimeSpan dif = d2.ToDateTime - d1.ToDateTime;

                double Ridu = (double)BufferCol.GetBufferPointerDate(RigaAttiva, 2);
                double nGiorni = dif.Days;

                // The span is reduced by Ridu percent: 20 days with Ridu 25 gives 20 * 0.75 = 15.
                // A coefficient of 0 sets the count to 0, not to the full span.
                if (Ridu != 0)
                    nGiorni *= (1.0 + ((-Ridu) / 100));
                else
                    nGiorni = 0;

                // The cast truncates the result: 7 days with Ridu 10 gives 6.3, which is stored as
                // 6.
                BufferCol.MatriceDati[RigaAttiva][5].Assign((int)nGiorni);

                CaricaDati();
                Display();
            }

            return true;
        }
    }
}
