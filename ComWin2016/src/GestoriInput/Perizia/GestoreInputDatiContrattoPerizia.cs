/*
 * Edits one DatiNuovoContrattoPerizia object in a fixed one-row grid of 16 columns. The
 * constructor builds the columns through CreateEdit. SetDati copies the object's fields into
 * buffer row 1 and displays them, and GetDati reads the grid and writes every field back into the
 * object passed in. Cell indexes in SetDati and GetDati follow the column numbers declared in
 * CreateEdit, so the three methods must change together.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ElreDex.Date;
using TsPvtDevExCSharp4.GestoreInput;
using TsPvtDevExCSharp4.Dati;

namespace ComWin2016.GestoriInput.Perizia
{
    class GestoreInputDatiContrattoPerizia : GestoreInputFisso
    {
        public GestoreInputDatiContrattoPerizia(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder) : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
        {
            CreateEdit();
        }

        public override void CreateEdit()
        {
            NumeroRighePvt = 1;
            // There are sixteen columns, one for each of the 16 properties of
            // DatiNuovoContrattoPerizia.
            NumeroColonnePvt = 16;

            AllocaRigheColonnePvt();

            // Columns 1, 2, 5, 6 and 13 receive TsCsDate values, column 14 receives the double
            // ImportoCauzione, and all other columns receive strings.
            AddColPvt(1, Tipo_pvc.Pvd, 10);
            AddColPvt(2, Tipo_pvc.Pvd, 10);
            AddColPvt(3, Tipo_pvc.Pvt, 32);
            AddColPvt(4, Tipo_pvc.Pvt, 64);
            AddColPvt(5, Tipo_pvc.Pvd, 10);
            AddColPvt(6, Tipo_pvc.Pvd, 10);
            AddColPvt(7, Tipo_pvc.Pvt, 64);
            AddColPvt(8, Tipo_pvc.Pvt, 64);
            AddColPvt(9, Tipo_pvc.Pvt, 64);
            AddColPvt(10, Tipo_pvc.Pvt, 64);
            AddColPvt(11, Tipo_pvc.Pvt, 64);
            AddColPvt(12, Tipo_pvc.Pvt, 64);
            AddColPvt(13, Tipo_pvc.Pvd, 10);
            AddColPvt(14, Tipo_pvc.Pvr, 0, 0, 15, 2);
            AddColPvt(15, Tipo_pvc.Pvt, 64);
            AddColPvt(16, Tipo_pvc.Pvt, 64);

            GenerateOrder(true);
        }

        public override void SetDati(object v)
        {
            DatiNuovoContrattoPerizia pDatiSetPerizia = (DatiNuovoContrattoPerizia)v;

            ColonnaAttiva = 1;
            RigaIniziale = 1;
            
            // An existing buffer is resized to one row of 16 cells; otherwise a new one is
            // created.
            if (BufferCol != null) BufferCol.RedimBuffer(1, NumeroColonnePvt);
            else BufferCol = new PvtStructVirtual(1, NumeroColonnePvt);

            BufferCol.MatriceDati[1][1].Assign(pDatiSetPerizia.DataOfferta);
            BufferCol.MatriceDati[1][2].Assign(pDatiSetPerizia.DataContratto);
            BufferCol.MatriceDati[1][3].Assign(pDatiSetPerizia.NumeroContratto);
            BufferCol.MatriceDati[1][4].Assign(pDatiSetPerizia.ResoEsecutivo);

            BufferCol.MatriceDati[1][5].Assign(pDatiSetPerizia.VistoInData);
            BufferCol.MatriceDati[1][6].Assign(pDatiSetPerizia.DataRegistrazioneContratto);
            BufferCol.MatriceDati[1][7].Assign(pDatiSetPerizia.LocalitaRegistrazione);
            BufferCol.MatriceDati[1][8].Assign(pDatiSetPerizia.Modello);
            BufferCol.MatriceDati[1][9].Assign(pDatiSetPerizia.Numero);
            BufferCol.MatriceDati[1][10].Assign(pDatiSetPerizia.Volume);

            // TipoAttoApprovazionePerizia, NumeroAttoApprovazionePerizia and
            // DataAttoApprovazionePerizia take columns 11 to 13, ahead of ImportoCauzione and the
            // other two fields at 14 to 16, which differs from the property order in
            // DatiNuovoContrattoPerizia.
            BufferCol.MatriceDati[1][11].Assign(pDatiSetPerizia.TipoAttoApprovazionePerizia);
            BufferCol.MatriceDati[1][12].Assign(pDatiSetPerizia.NumeroAttoApprovazionePerizia);
            BufferCol.MatriceDati[1][13].Assign(pDatiSetPerizia.DataAttoApprovazionePerizia);

            BufferCol.MatriceDati[1][14].Assign(pDatiSetPerizia.ImportoCauzione);
            BufferCol.MatriceDati[1][15].Assign(pDatiSetPerizia.TipoNumeroDataCauzione);
            BufferCol.MatriceDati[1][16].Assign(pDatiSetPerizia.NomeDittaStipulaPolizzaCauzione);

            CaricaDati();
            Display();
        }

        public override void GetDati(object v)
        {
            DatiNuovoContrattoPerizia pDatiGetPerizia = (DatiNuovoContrattoPerizia)v;

            // LeggiDati comes first so the buffer holds what was typed before the cells are read.
            LeggiDati();

            // Each cast assumes the cell still holds the type its column got in CreateEdit;
            // changing a column type there without changing the matching cast here breaks the
            // read.
            pDatiGetPerizia.DataOfferta = (TsCsDate)BufferCol.GetBufferPointerDate(1, 1);
            pDatiGetPerizia.DataContratto = (TsCsDate)BufferCol.GetBufferPointerDate(1, 2);
            pDatiGetPerizia.NumeroContratto = (string)BufferCol.GetBufferPointerDate(1, 3);
            pDatiGetPerizia.ResoEsecutivo = (string)BufferCol.GetBufferPointerDate(1, 4);
            pDatiGetPerizia.VistoInData = (TsCsDate)BufferCol.GetBufferPointerDate(1, 5);
            pDatiGetPerizia.DataRegistrazioneContratto = (TsCsDate)BufferCol.GetBufferPointerDate(1, 6);
            pDatiGetPerizia.LocalitaRegistrazione = (string)BufferCol.GetBufferPointerDate(1, 7);
            pDatiGetPerizia.Modello = (string)BufferCol.GetBufferPointerDate(1, 8);
            pDatiGetPerizia.Numero = (string)BufferCol.GetBufferPointerDate(1, 9);
            pDatiGetPerizia.Volume = (string)BufferCol.GetBufferPointerDate(1, 10);
            pDatiGetPerizia.TipoAttoApprovazionePerizia = (string)BufferCol.GetBufferPointerDate(1, 11);
            pDatiGetPerizia.NumeroAttoApprovazionePerizia = (string)BufferCol.GetBufferPointerDate(1, 12);
            pDatiGetPerizia.DataAttoApprovazionePerizia = (TsCsDate)BufferCol.GetBufferPointerDate(1, 13);
            pDatiGetPerizia.ImportoCauzione = (double)BufferCol.GetBufferPointerDate(1, 14);
            pDatiGetPerizia.TipoNumeroDataCauzione = (string)BufferCol.GetBufferPointerDate(1, 15);
            pDatiGetPerizia.NomeDittaStipulaPolizzaCauzione = (string)BufferCol.GetBufferPointerDate(1, 16);
        }
    }
}
