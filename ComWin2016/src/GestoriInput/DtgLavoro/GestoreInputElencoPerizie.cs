/*
 * Edits a list of RigoImportiDatiPerizia rows, each holding a description and two amounts, and has
 * the owning page recompute its totals whenever the grid's action fires. SetDati skips the entry
 * at index 0 and pads leftover rows with empty text and zero amounts before calling CaricaDati and
 * Display. GetDati calls LeggiDati and writes each buffer row onto the existing list entry with
 * the same index instead of rebuilding the list. TsAction depends on PtrGestorePagina having been
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;


using TsPvtDevExCSharp4.GestoreInput;
using TsPvtDevExCSharp4.Dati;

using ComWin2016.Calcoli.Perizia;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.GestoreDialoghi.DtgLavoro;

namespace ComWin2016.GestoriInput.DtgLavoro
{
    class GestoreInputElencoPerizie : GestoreInputVettorialeMaschera
	{
        /// <summary>
        /// This is the page whose AggiornaValoriTotali is called from TsAction. It must be set
        /// before any action fires.
        /// </summary>
        private GestorePaginaDlgPageDtgImportiLavoro _ptrGstPagina;

        public GestorePaginaDlgPageDtgImportiLavoro PtrGestorePagina
        {
            get { return _ptrGstPagina; }
            set { _ptrGstPagina = value;}
        }

        public GestoreInputElencoPerizie(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
        : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
        {
            TopPrimaRiga = -19;

            CreateEdit();
        }

        public override void CreateEdit()
        {
            // The row count comes from NUMERO_MAX_PERIZIE. Column 1 is text of width 32, and the
            // two amount columns share the same numeric settings.
            NumeroRighePvt = DefinizioniGenerali.NUMERO_MAX_PERIZIE;
            NumeroColonnePvt = 3;

            AllocaRigheColonnePvt();

            AddColPvt(1, "Pvt", 32, 0);
            AddColPvt(2, "Pvr",0,0,20,2);
            AddColPvt(3, "Pvr",0,0, 20,2);

            GenerateOrder(false);
        }

        public override void SetDati(object v)
        {
            List<RigoImportiDatiPerizia> ptrDati = (List<RigoImportiDatiPerizia>)v;

            ColonnaAttiva = 1;
            RigaIniziale = 1;
            // Count - 1 leaves out the entry at index 0, and the buffer never has fewer rows than
            // NumeroRighePvt. For example, Count 4 gives 3 rows, padded up to NumeroRighePvt when
            // that is larger.
            int nRighe = (ptrDati.Count - 1 < NumeroRighePvt ? NumeroRighePvt : ptrDati.Count - 1);
            if (BufferCol != null)
                BufferCol.RedimBuffer(nRighe, 3);
            else
                BufferCol = new PvtStructVirtual(nRighe, 3);

            for (int i = 1; i <= ptrDati.Count - 1; i++)
            {
                BufferCol.MatriceDati[i][1].Assign(ptrDati[i].Descrizione);
                BufferCol.MatriceDati[i][2].Assign(ptrDati[i].ImportoAttoSottomissione);
                BufferCol.MatriceDati[i][3].Assign(ptrDati[i].ImportoNuovoStanziamento);
            }

            if (ptrDati.Count - 1 < NumeroRighePvt)
            {
                string s = "";
                for (int i = ptrDati.Count; i <= NumeroRighePvt; i++)
                {
                    BufferCol.MatriceDati[i][1].Assign(s);
                    BufferCol.MatriceDati[i][2].Assign(0.0);
                    BufferCol.MatriceDati[i][3].Assign(0.0);
                }
            }

            CaricaDati();
            Display();
        }

        public override void GetDati(object v)
        {
            List<RigoImportiDatiPerizia> ptrDati = (List<RigoImportiDatiPerizia>)v;

            LeggiDati();
            
            // Entries are updated in place, so ptrDati must already hold an object at every index
            // from 1 to the last buffer row; index 0 is never touched. Padded rows come back as an
            // empty description with 0.0 amounts.
            for (int i = 1; i <= BufferCol.MatriceDati.Count - 1; i++)
            {
                ptrDati[i].Descrizione = (string)BufferCol.GetBufferPointerDate(i, 1);
                ptrDati[i].ImportoAttoSottomissione = (double)BufferCol.GetBufferPointerDate(i, 2);
                ptrDati[i].ImportoNuovoStanziamento = (double)BufferCol.GetBufferPointerDate(i, 3);
            }
        }

        public override bool TsAction()
        {
            // After every grid action the page recomputes its totals from the values it holds.
            PtrGestorePagina.AggiornaValoriTotali();

            return true;
        }
    }
}
