/*
 * Edits a list of RigoArrotondaPrezzoCalcolatoAP rows, each a FinoA amount paired with a
 * CodiceTabArrotonda code, in a grid of at least six rows. SetDataSourceLookUpEdit binds the code
 * column's lookup editors to a list of DatiFileArrotonda01 items. SetDati copies the list, whose
 * element 0 is not data, into BufferCol and then calls CaricaDati and Display. GetDati calls
 * LeggiDati and rebuilds the list from every buffer row, again with a null at index 0. Rows are
 * numbered from 1 in both MatricePvt and BufferCol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using ElreDex;

using TsPvtDevExCSharp4.GestoreInput;
using TsPvtDevExCSharp4.Dati;

using ComWin2016.Files.ABase;
using ComWin2016.Calcoli.Appoggio;

namespace ComWin2016.GestoriInput.DtgLavoro
{
    class GestoreInputArrotondaPrezziAP : GestoreInputVettorialeMaschera
	{
        public GestoreInputArrotondaPrezziAP(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
        : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
        {
            TopPrimaRiga = -19;

            CreateEdit();
        }

        public override void CreateEdit()
        {
            // The grid has six visible rows and two columns: column 1 is numeric, and column 2 is
            // a lookup editor whose items are supplied later by SetDataSourceLookUpEdit.
            NumeroRighePvt = 6;
            NumeroColonnePvt = 2;

            AllocaRigheColonnePvt();

            AddColPvt(1, "Pvr", 0, 0, 20, 2);
            AddColPvt(2, "PvtLookUpEdit", 8, 0);

            GenerateOrder(true);
        }

        public override void SetDataSourceLookUpEdit(object obj)
        {
            List<DatiFileArrotonda01> ptrDati = (List<DatiFileArrotonda01>)obj;
            int nColonna = 2;

            // Only the NumeroRighePvt visible rows are configured, and every row shares the same
            // item list. Codice is both shown and used as the value, so column 2 reads back as a
            // code string.
            for (int i = 1; i <= NumeroRighePvt; i++)
            {
                MatricePvt[i][nColonna].TextEditorLookUpEdit.IsPopupAutoWidth = false;
                MatricePvt[i][nColonna].TextEditorLookUpEdit.AutoPopulateColumns = true;
                MatricePvt[i][nColonna].TextEditorLookUpEdit.AutoComplete = true;

                MatricePvt[i][nColonna].TextEditorLookUpEdit.ItemsSource = ptrDati;
                MatricePvt[i][nColonna].TextEditorLookUpEdit.DisplayMember = "Codice";
                MatricePvt[i][nColonna].TextEditorLookUpEdit.ValueMember = "Codice";
            }
        }

        public override void SetDati(object v)
        {
            List<RigoArrotondaPrezzoCalcolatoAP> ptrDati = (List<RigoArrotondaPrezzoCalcolatoAP>)v;

            ColonnaAttiva = 1;
            RigaIniziale = 1;
            // Entry 0 of ptrDati is not data, so Count - 1 is the number of rows. The buffer is
            // never smaller than the visible grid: Count 5 gives 4 rows and nRighe 6, while Count
            // 9 gives nRighe 8.
            int nRighe = (ptrDati.Count - 1 < NumeroRighePvt ? NumeroRighePvt : ptrDati.Count - 1);
            if (BufferCol != null)
                BufferCol.RedimBuffer(nRighe, 2);
            else
                BufferCol = new PvtStructVirtual(nRighe,2 );

            for (int i = 1; i <= ptrDati.Count - 1; i++)
            {
                BufferCol.MatriceDati[i][1].Assign(ptrDati[i].FinoA);
                BufferCol.MatriceDati[i][2].Assign(ptrDati[i].CodiceTabArrotonda);
            }

            // Rows after the data are padded with 0.0 and an empty code. With Count 5, the loop
            // fills rows 5 and 6.
            if (ptrDati.Count - 1 < NumeroRighePvt)
            {
                string s = "";
                for (int i = ptrDati.Count; i <= NumeroRighePvt; i++)
                {
                    BufferCol.MatriceDati[i][1].Assign(0.0);
                    BufferCol.MatriceDati[i][2].Assign(s);
                }
            }

            CaricaDati();
            Display();            
        }

        public override void GetDati(object v)
        {
            List<RigoArrotondaPrezzoCalcolatoAP> ptrDati = (List<RigoArrotondaPrezzoCalcolatoAP>)v;

            LeggiDati();

            // The list is rebuilt from scratch, with a null at index 0 to keep the 1-based
            // indexing that SetDati expects. Padding rows also come back, as 0.0 with an empty
            // code.
            ptrDati.Clear();
            ptrDati.Add(null);

            for (int i = 1; i <= BufferCol.MatriceDati.Count - 1; i++)
            {
                ptrDati.Add(new RigoArrotondaPrezzoCalcolatoAP());
                ptrDati[ptrDati.Count - 1].FinoA = (double)BufferCol.GetBufferPointerDate(i, 1);
                ptrDati[ptrDati.Count - 1].CodiceTabArrotonda = (string)BufferCol.GetBufferPointerDate(i, 2);
            }
        }
	}
}
