/*
 * Edits one row of four numeric cells: an editable percentage and three read-only amounts, backed
 * by the Percentuale, ImportoAuRibAsta and ImportoTotale properties. The caller sets those
 * properties and calls SetDati, which writes them into BufferCol and displays them. GetDati reads
 * columns 1 to 3 back into the properties and ignores its argument. TsAction runs GetDati, copies
 * ImportoTotale into column 4, redisplays the row and has PtrGestorePagina recompute the page
 * totals, so PtrGestorePagina must be assigned first.
 */
using System.Collections.Generic;
using System.Windows.Controls;


using TsPvtDevExCSharp4.GestoreInput;
using TsPvtDevExCSharp4.Dati;

using ComWin2016.GestoreDialoghi.DtgLavoro;

namespace ComWin2016.GestoriInput.DtgLavoro
{
    class GestoreInputImpoContraAuRibAsta : GestoreInputFisso
	{
        #region STRUTTURE DATI DI COMODO

        /// <summary>
        /// These values are exchanged with the page through the accessors below; nothing in this
        /// class computes them.
        /// </summary>
        private double _perc;
        private double _iAuRibAsta;
        private double _iTotale;

        private GestorePaginaDlgPageDtgImportiLavoro _ptrGstPagina;

        #endregion

        #region ACCESSOR

        public double Percentuale
        {
            get { return _perc; }
            set { _perc = value; }
        }

        public double ImportoAuRibAsta
        {
            get { return _iAuRibAsta; }
            set { _iAuRibAsta = value; }
        }

        public double ImportoTotale
        {
            get { return _iTotale; }
            set { _iTotale = value; }
        }

        public GestorePaginaDlgPageDtgImportiLavoro PtrGestorePagina
        {
            get { return _ptrGstPagina; }
            set { _ptrGstPagina = value; }
        }

        #endregion
 
        public GestoreInputImpoContraAuRibAsta(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
        : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
        {
            CreateEdit();
        }

        public override void CreateEdit()
        {
            NumeroRighePvt = 1;
            NumeroColonnePvt = 4;

            AllocaRigheColonnePvt();

            // Column 1 differs from the three amount columns only in its last argument.
            AddColPvt(1, "Pvr", 0,0,20, 6);
            AddColPvt(2, "Pvr", 0,0,20,2);
            AddColPvt(3, "Pvr", 0,0,20,2);
            AddColPvt(4, "Pvr", 0,0,20,2);


            GenerateOrder(true);

            // Only the percentage is editable. Columns 2 to 4 show values supplied through the
            // properties.
            MatricePvt[1][2].TextEditor.IsEnabled = false;
            MatricePvt[1][3].TextEditor.IsEnabled = false;
            MatricePvt[1][4].TextEditor.IsEnabled = false;
        }

        public override void SetDati(object v)
        {
            ColonnaAttiva = 1;
            RigaIniziale = 1;

            if (BufferCol != null)
                BufferCol.RedimBuffer(1, NumeroColonnePvt);
            else
                BufferCol = new PvtStructVirtual(1, NumeroColonnePvt);

            BufferCol.MatriceDati[1][1].Assign(Percentuale);
            BufferCol.MatriceDati[1][2].Assign(ImportoAuRibAsta);
            BufferCol.MatriceDati[1][3].Assign(ImportoTotale);
            // ImportoTotale fills both column 3 and column 4. GetDati reads only column 3, so
            // column 4 is display only.
            BufferCol.MatriceDati[1][4].Assign(ImportoTotale);

            CaricaDati();
            Display();
        }

        public override void GetDati(object v)
        {
            LeggiDati();

            Percentuale = (double)(BufferCol.GetBufferPointerDate(1, 1));
            ImportoAuRibAsta = (double)(BufferCol.GetBufferPointerDate(1, 2));
            ImportoTotale = (double)(BufferCol.GetBufferPointerDate(1, 3));
        }

        public override bool TsAction()
	    {
            // Passing null is harmless because GetDati never uses its argument. Afterwards
            // ImportoTotale holds column 3, which is mirrored into column 4.
            GetDati(null);
            BufferCol.MatriceDati[1][4].Assign(ImportoTotale);

            CaricaDati();
            Display();

            PtrGestorePagina.AggiornaValoriTotali();

            return true;
	    }
   }
}
