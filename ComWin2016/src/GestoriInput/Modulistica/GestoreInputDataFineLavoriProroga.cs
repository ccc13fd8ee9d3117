/*
 * Edits a single RigoDataSospensioneRipresaLavori in a fixed one-row grid with a date column
 * (DataSospensioneLavori) and an integer column (NumeroGiorniSospesi). SetDati writes both fields
 * into buffer row 1 and shows them. GetDati reads the grid and writes both values back into the
 * same object passed in.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ElreDex.Date;
using TsPvtDevExCSharp4.GestoreInput;
using TsPvtDevExCSharp4.Dati;
using ComWin2016.Calcoli.SospRipreLavori;

namespace ComWin2016.GestoriInput.Modulistica
{
    class GestoreInputDataFineLavoriProroga : GestoreInputFisso
    {
        public GestoreInputDataFineLavoriProroga(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
            : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
        {
            CreateEdit();
        }

        public override void CreateEdit()
        {
            NumeroRighePvt = 1;
            NumeroColonnePvt = 2;

            AllocaRigheColonnePvt();

            AddColPvt(1, Tipo_pvc.Pvd, 10);
            AddColPvt(2, Tipo_pvc.Pvi, 0, 0, 6, 0);

            GenerateOrder(true);
        }

        public override void SetDati(object v)
        {
            RigoDataSospensioneRipresaLavori ptrProroga = (RigoDataSospensioneRipresaLavori)v;

            ColonnaAttiva = 1;
            RigaIniziale = 1;

            // The buffer is sized to exactly one row, whether it is created or resized.
            if (BufferCol != null) BufferCol.RedimBuffer(1, NumeroColonnePvt);
            else BufferCol = new PvtStructVirtual(1, NumeroColonnePvt);

            BufferCol.MatriceDati[1][1].Assign(ptrProroga.DataSospensioneLavori);
            BufferCol.MatriceDati[1][2].Assign(ptrProroga.NumeroGiorniSospesi); 

            CaricaDati();
            Display();
        }
        
        public override void GetDati(object v)
        {
            RigoDataSospensioneRipresaLavori ptrProroga = (RigoDataSospensioneRipresaLavori)v;

            LeggiDati();

            // The casts assume column 1 still holds a date and column 2 an integer, as declared in
            // CreateEdit.
            ptrProroga.DataSospensioneLavori = (TsCsDate)BufferCol.GetBufferPointerDate(1, 1);
            ptrProroga.NumeroGiorniSospesi = (int)BufferCol.GetBufferPointerDate(1, 2);

        }
    }
}
