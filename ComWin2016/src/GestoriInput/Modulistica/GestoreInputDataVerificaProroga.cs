/*
 * Edits only the DataSospensioneLavori of a RigoDataSospensioneRipresaLavori in a fixed one-row,
 * one-column date grid. SetDati puts the date in buffer cell (1, 1) and displays it. GetDati reads
 * the grid and writes the date back into the object passed in, leaving its other fields untouched.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ElreDex.Date;
using TsPvtDevExCSharp4.GestoreInput;
using TsPvtDevExCSharp4.Dati;
using ComWin2016.Calcoli.SospRipreLavori;

namespace ComWin2016.GestoriInput.Modulistica
{
    class GestoreInputDataVerificaProroga : GestoreInputFisso
    {
        public GestoreInputDataVerificaProroga(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
            : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
        {
            CreateEdit();
        }

        public override void CreateEdit()
        {
            NumeroRighePvt = 1;
            NumeroColonnePvt = 1;

            AllocaRigheColonnePvt();

            AddColPvt(1, Tipo_pvc.Pvd, 10);

            GenerateOrder(true);
        }

        public override void SetDati(object v)
        {
            RigoDataSospensioneRipresaLavori ptrProroga = (RigoDataSospensioneRipresaLavori)v;

            ColonnaAttiva = 1;
            RigaIniziale = 1;

            // A buffer left from an earlier call is resized to one row and one column instead of
            // being recreated.
            if (BufferCol != null) BufferCol.RedimBuffer(1, NumeroColonnePvt);
            else BufferCol = new PvtStructVirtual(1, NumeroColonnePvt);

            BufferCol.MatriceDati[1][1].Assign(ptrProroga.DataSospensioneLavori);
            
            CaricaDati();
            Display();
        }
        
        public override void GetDati(object v)
        {
            RigoDataSospensioneRipresaLavori ptrProroga = (RigoDataSospensioneRipresaLavori)v;

            LeggiDati();
            ptrProroga.DataSospensioneLavori = (TsCsDate)BufferCol.GetBufferPointerDate(1, 1);
        }
    }
}
