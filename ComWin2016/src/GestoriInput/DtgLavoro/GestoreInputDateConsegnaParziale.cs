/*
 * Shows a numbered list of DataSospensioneLavori dates in a two-column grid whose first column is
 * a read-only row number. SetDati sizes BufferCol to NUMERO_MAX_SOSPENSIONI_RIPRESE rows whatever
 * the list length, skips the entry at index 0, and fills the remaining rows with empty dates
 * before calling CaricaDati and Display. GetDati calls LeggiDati and returns only the rows whose
 * date is not empty, with a null at index 0.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using ElreDex.Date;

using TsPvtDevExCSharp4.GestoreInput;
using TsPvtDevExCSharp4.Dati;

using ComWin2016.Calcoli.SospRipreLavori;
using ComWin2016.Calcoli.Definizioni;

namespace ComWin2016.GestoriInput.DtgLavoro
{
    class GestoreInputDateConsegnaParziale : GestoreInputVettorialeMaschera
    {
        public GestoreInputDateConsegnaParziale(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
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

            AddColPvt(1, "Pvi", 10, 0);
            AddColPvt(2, "Pvd", 10, 0);

            GenerateOrder(true);

            // Column 1 only carries the row number written by SetDati, so its editor is disabled
            // in every visible row.
            for (int i = 1; i <= NumeroRighePvt; i++)
            {
                MatricePvt[i][1].TextEditor.IsEnabled = false;
            }
        }

        public override void SetDati(object v)
        {
            List<RigoDataSospensioneRipresaLavori> ptrDati = (List<RigoDataSospensioneRipresaLavori>)v;
            int nRighe = DefinizioniGenerali.NUMERO_MAX_SOSPENSIONI_RIPRESE;

            ColonnaAttiva = 1;
            RigaIniziale = 1;

            // The buffer gets three columns although the grid defines two; only columns 1 and 2
            // are written or read here.
            if (BufferCol != null)
                BufferCol.RedimBuffer(nRighe, 3);
            else
                BufferCol = new PvtStructVirtual(nRighe, 3);

            for (int i = 1; i <= ptrDati.Count - 1; i++)
            {
                BufferCol.MatriceDati[i][1].Assign(i);
                BufferCol.MatriceDati[i][2].Assign(ptrDati[i].DataSospensioneLavori);
            }

            // Rows after the last entry get their row number and a new TsCsDate, which GetDati
            // treats as empty and drops.
            if (ptrDati.Count - 1 < nRighe)
            {
                TsCsDate s = new TsCsDate();
                for (int i = ptrDati.Count; i <= nRighe; i++)
                {
                    BufferCol.MatriceDati[i][1].Assign(i);
                    BufferCol.MatriceDati[i][2].Assign(s);
                }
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

            // Empty dates are skipped, so blank rows close up: dates in rows 1 and 3 come back as
            // entries 1 and 2. Each kept date is passed to Set on the new row's
            // DataSospensioneLavori.
            for (int i = 1; i <= BufferCol.MatriceDati.Count - 1; i++)
            {
                if (!((TsCsDate)BufferCol.GetBufferPointerDate(i, 2)).IsEmpty())
                {
                    ptrDati.Add(new RigoDataSospensioneRipresaLavori());
                    ptrDati[ptrDati.Count - 1].DataSospensioneLavori.Set((TsCsDate)BufferCol.GetBufferPointerDate(i, 2));
                }
            }
        }
    }
}
