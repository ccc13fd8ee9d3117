/*
 * Edits a list of RigoDataSospensioneRipresaLavori, with index 0 as a placeholder, in a masked
 * grid of at least six rows: column 1 NumeroProgressivo, 2 DataSospensioneLavori, 3
 * DataRipresaLavori, 4 NumeroGiorniSospesi. SetDati and GetDati move entries 1 onward between the
 * list and buffer rows of the same number, and GetDati keeps only rows with a suspension date.
 * TsAction fills the active row's day count from its two dates, then asks PtrForm to recompute the
 * presumed end date.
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
    class GestoreInputDateSospensioneRipresaLavori : GestoreInputVettorialeMaschera
    {
        /// <summary>
        /// This must be set before TsAction finds both dates filled in, because it is called there.
        /// </summary>
        public GestoreDialogoDateSospensioniRipreseLavori PtrForm
        {
            get; set;
        }

        public GestoreInputDateSospensioneRipresaLavori(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
            : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
        {
            TopPrimaRiga = -19;
            CreateEdit();
        }

        public override void CreateEdit()
        {
            NumeroRighePvt = 6;
            NumeroColonnePvt = 4;

            AllocaRigheColonnePvt();

            AddColPvt(1, Tipo_pvc.Pvi, 0, 0, 10, 0);
            AddColPvt(2, Tipo_pvc.Pvd, 10);
            AddColPvt(3, Tipo_pvc.Pvd, 10);
            AddColPvt(4, Tipo_pvc.Pvi, 0, 0, 10, 0);
            GenerateOrder(true);

            // Columns 1 and 4 are display-only: the progressive number comes from the data and the
            // day count from TsAction.
            for (int i = 1; i <= NumeroRighePvt; i++)
            {
                MatricePvt[i][1].TextEditor.IsEnabled = false;
                MatricePvt[i][4].TextEditor.IsEnabled = false;
            }
        }

        public override void SetDati(object v)
        {
            List<RigoDataSospensioneRipresaLavori> ptrDateSospRipr = (List<RigoDataSospensioneRipresaLavori>)v;
            int nrighe;
            int i;

            ColonnaAttiva = 1;
            RigaIniziale = 1;

            // List entry 0 is skipped, so the row count is the larger of Count - 1 and 6; a list
            // of 3 gives 6 rows.
            nrighe = ptrDateSospRipr.Count - 1 < NumeroRighePvt ? NumeroRighePvt : ptrDateSospRipr.Count - 1;

            if (BufferCol != null) BufferCol.RedimBuffer(nrighe, NumeroColonnePvt);
            else BufferCol = new PvtStructVirtual(nrighe, NumeroColonnePvt);

            for (i = 1; i <= ptrDateSospRipr.Count - 1; i++)
            {
                BufferCol.MatriceDati[i][1].Assign(ptrDateSospRipr[i].NumeroProgressivo);
                BufferCol.MatriceDati[i][2].Assign(ptrDateSospRipr[i].DataSospensioneLavori);
                BufferCol.MatriceDati[i][3].Assign(ptrDateSospRipr[i].DataRipresaLavori);
                BufferCol.MatriceDati[i][4].Assign(ptrDateSospRipr[i].NumeroGiorniSospesi);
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
            // This restores the placeholder at index 0 that SetDati expects; NumeroProgressivo is
            // not read back.
            ptrDateSospRipr.Add(null);
            for (i = 1; i <= BufferCol.MatriceDati.Count - 1; i++)
            {
                dtb.Set((TsCsDate)BufferCol.GetBufferPointerDate(i, 2));
                if (!dtb.IsEmpty())
                {
                    ptrDateSospRipr.Add(new RigoDataSospensioneRipresaLavori());
                    ptrDateSospRipr[ptrDateSospRipr.Count - 1].DataSospensioneLavori = (TsCsDate)BufferCol.GetBufferPointerDate(i, 2);
                    ptrDateSospRipr[ptrDateSospRipr.Count - 1].DataRipresaLavori = (TsCsDate)BufferCol.GetBufferPointerDate(i, 3);
                    ptrDateSospRipr[ptrDateSospRipr.Count - 1].NumeroGiorniSospesi = (int)BufferCol.GetBufferPointerDate(i, 4);
                }
            }

        }

        public override bool TsAction()
        {
            LeggiDati();

            TsCsDate dtInizio = (TsCsDate)BufferCol.GetBufferPointerDate(RigaAttiva, 2);
            TsCsDate dtFine = (TsCsDate)BufferCol.GetBufferPointerDate(RigaAttiva, 3);

            // Nothing is computed until both dates of the active row are filled.
            if ((!dtInizio.IsEmpty()) && (!dtFine.IsEmpty()))
            {
                // TimeSpan.Days counts whole days: a suspension on the 10th and a resumption on
                // the 25th of the same month give 15, and a resumption five days before the
                // suspension gives -5.
                var diff = dtFine.ToDateTime - dtInizio.ToDateTime;

                int NumeroGiorni = diff.Days;

                BufferCol.MatriceDati[RigaAttiva][4].Assign(NumeroGiorni);
                // The buffer is reloaded into the grid so the new count shows before the form
                // recalculates.
                CaricaDati();
                Display();

                PtrForm.CalcoloDataPresuntaFineLavori();

            }

            return true;
        }


    }
}
