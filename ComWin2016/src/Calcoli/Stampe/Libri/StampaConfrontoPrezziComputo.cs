/*
 * Computes, for one estimate item, its unit price and amount in each selected price column, and
 * records which column gives the lowest amount. StampaTotaliVoce overrides the StampaStimaLavori
 * hook and writes quantity, per-column prices and amounts into the last row of VectRecordsStampa.
 * It also collects column index and amount pairs in _vect. QuickSort orders _vect by amount
 * ascending, so its first entry names the cheapest column, stored in the row's Prezzo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ElreDex.Arrotondamenti;

namespace ComWin2016.Calcoli.Stampe.Libri
{
    class StampaConfrontoPrezziComputo : StampaStimaLavori
    {
        /// <summary>
        /// Scratch list reused per item: Suddivisione1 holds a price column index and QtaComputo
        /// that column's rounded amount, not a quantity.
        /// </summary>
        List<DatiFileQtaRipartizioni> _vect;


        public StampaConfrontoPrezziComputo()
            : base()
        {
            _vect = new List<DatiFileQtaRipartizioni>();
        }

        /// <summary>
        /// Reads ClasseBreve, Suddivisione1, QtaCalcolata, ClasseLunga and Ripartizione1–3 from the
        /// row; flagTotale is not read.
        /// </summary>
        protected override void StampaTotaliVoce(DataRow row, bool flagTotale)
        {
            string classeBreve;
            int divisione;
            decimal prezzo, prezzoNetto, prezzoMO, percMO, prezzoSic;
            ValoreArrotondato arrValImporto = new ValoreArrotondato();
            arrValImporto.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
            List<DatiFileDt5Cla> vectArticoloDt5 = new List<DatiFileDt5Cla>();

            classeBreve = row["ClasseBreve"].ToString();
            divisione = Convert.ToInt32(row["Suddivisione1"]);
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(classeBreve, divisione, OpzioniStampa.ColonnaPrezziStampa, vectArticoloDt5,
                PtrLavoro.TipoCalcoloManoOperaScorporata);

            // Both indexes point at the same last row, so totals and per-column detail share one
            // record.
            int idxTotale = VectRecordsStampa.Count - 1;
            int idxDettaglioValuta = VectRecordsStampa.Count - 1;

            VectRecordsStampa[idxTotale].RigoTotale.QtaTotale = Convert.ToDouble(row["QtaCalcolata"]);

            _vect.Clear();
            // Columns run from 1 to NUMEROPREZZI; only those with CheckPrezzo set are priced and
            // added to _vect.
            for (int i = 1; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
            {
                if (OpzioniStampa.CheckPrezzo[i] == true)
                {
                    prezzoNetto = prezzoSic = prezzoMO = percMO = prezzo = 0.0M;
                    PtrCalcolaPrezzo.PtrTabellaArrotondamento = OpzioniStampa.PtrTabellaArrotondamentoPrezzi;
                    PtrCalcolaPrezzo.PrezzoUnitarioConSicurezza(row["ClasseLunga"].ToString(), Convert.ToInt32(row["Suddivisione1"]), i,
                        row["Ripartizione1"].ToString(),
                        row["Ripartizione2"].ToString(), row["Ripartizione3"].ToString(), ref prezzo, ref prezzoNetto, ref prezzoSic, ref prezzoMO, ref percMO,
                        OpzioniStampa.PercentualeVariazionePrezzi);

                    // Every column's amount uses the item quantity and is rounded with the print
                    // column's currency decimals.
                    arrValImporto.Arrotonda(prezzo * (decimal)VectRecordsStampa[idxTotale].RigoTotale.QtaTotale);

                    _vect.Add(new DatiFileQtaRipartizioni());
                    _vect[_vect.Count - 1].Suddivisione1 = i;
                    _vect[_vect.Count - 1].QtaComputo = arrValImporto.ValoreArrotondatoDouble;

                    // Columns 1–6 store the unit price in a Lordo or Netto field and the amount in
                    // an MOpera or Sicurezza field; higher columns only reach _vect. Example:
                    // column 5 puts its price in ImportoNettoRipartizione2 and its amount in
                    // ImportoSicurezzaRipartizione2.
                    switch (i)
                    {
                        case 1:
                            VectRecordsStampa[idxTotale].RigoTotale.ImportoLordoRipartizione1 = (double) prezzo;
                            VectRecordsStampa[idxDettaglioValuta].RigoTotale.ImportoMOperaRipartizione1 = arrValImporto.ValoreArrotondatoDouble;
                            break;
                        case 2:
                            VectRecordsStampa[idxTotale].RigoTotale.ImportoLordoRipartizione2 = (double) prezzo;
                            VectRecordsStampa[idxDettaglioValuta].RigoTotale.ImportoMOperaRipartizione2 = arrValImporto.ValoreArrotondatoDouble;
                            break;
                        case 3:
                            VectRecordsStampa[idxTotale].RigoTotale.ImportoLordoRipartizione3 = (double) prezzo;
                            VectRecordsStampa[idxDettaglioValuta].RigoTotale.ImportoMOperaRipartizione3 = arrValImporto.ValoreArrotondatoDouble;
                            break;
                        case 4:
                            VectRecordsStampa[idxTotale].RigoTotale.ImportoNettoRipartizione1 = (double) prezzo;
                            VectRecordsStampa[idxDettaglioValuta].RigoTotale.ImportoSicurezzaRipartizione1 = arrValImporto.ValoreArrotondatoDouble;
                            break;
                        case 5:
                            VectRecordsStampa[idxTotale].RigoTotale.ImportoNettoRipartizione2 = (double) prezzo;
                            VectRecordsStampa[idxDettaglioValuta].RigoTotale.ImportoSicurezzaRipartizione2 = arrValImporto.ValoreArrotondatoDouble;
                            break;
                        case 6:
                            VectRecordsStampa[idxTotale].RigoTotale.ImportoNettoRipartizione3 = (double) prezzo;
                            VectRecordsStampa[idxDettaglioValuta].RigoTotale.ImportoSicurezzaRipartizione3 = arrValImporto.ValoreArrotondatoDouble;
                            break;
                    }

                    // Decimals and currency symbol come from the print column, not from column i.
                    VectRecordsStampa[idxTotale].RigoTotale.DecimaliPrezzo = VectRecordsStampa[idxTotale].DecimaliPrezzo = vectArticoloDt5[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
                    VectRecordsStampa[idxTotale].RigoTotale.SiglaValuta = VectRecordsStampa[idxTotale].SiglaValuta = 
                        VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
                    VectRecordsStampa[idxTotale].RigoTotale.DecimaliValuta = VectRecordsStampa[idxTotale].DecimaliValuta =
                        VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;

                    VectRecordsStampa[idxDettaglioValuta].RigoTotale.DecimaliPrezzo = VectRecordsStampa[idxDettaglioValuta].DecimaliPrezzo = vectArticoloDt5[0].Prezzo[OpzioniStampa.ColonnaPrezziStampa].DecimaliValuta;
                    VectRecordsStampa[idxDettaglioValuta].RigoTotale.SiglaValuta = VectRecordsStampa[idxDettaglioValuta].SiglaValuta = 
                        VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
                    VectRecordsStampa[idxDettaglioValuta].RigoTotale.DecimaliValuta = VectRecordsStampa[idxDettaglioValuta].DecimaliValuta =
                        VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;
                }

                // This check sits inside the column loop, so sorting repeats as entries are added
                // and the value kept is from the last pass. Example: columns 1 and 3 with amounts
                // 150.00 and 120.00 sort to 3 then 1, so Prezzo becomes 3. With a single selected
                // column Prezzo is not set here.
                if (_vect.Count > 1)
                {
                    QuickSort(0, _vect.Count - 1);
                    VectRecordsStampa[idxTotale].RigoTotale.Prezzo = _vect[0].Suddivisione1;
                }
            }
        }

        /// <summary>
        /// Sorts _vect[s..d] ascending by QtaComputo, swapping the two fields between entries
        /// rather than the entries themselves. The pivot is the first element; i moves right past
        /// smaller amounts and j left past larger ones, and out-of-place pairs are swapped.
        /// Example: 150, 120 ends with one pivot swap to 120, 150 and no recursion.
        /// </summary>
        private void QuickSort(int s, int d)
        {
            int i = s + 1, j = d;
            int t1;
            double t2;
            double pivot = _vect[s].QtaComputo;

            do
            {
                while (i <= d && _vect[i].QtaComputo < pivot)
                    i++;
                // The j > 0 test keeps j inside the list while scanning left.
                while (_vect[j].QtaComputo > pivot && j > 0)
                    j--;
                if (i <= j)
                {
                    t1 = _vect[i].Suddivisione1;
                    t2 = _vect[i].QtaComputo;
                    _vect[i].Suddivisione1 = _vect[j].Suddivisione1;
                    _vect[i].QtaComputo = _vect[j].QtaComputo;
                    _vect[j].Suddivisione1 = t1;
                    _vect[j].QtaComputo = t2;
                    i++;
                    j--;
                }
            } while (i <= j);
            // Moves the pivot to position j, with smaller amounts before it, before recursing on
            // each side.
            if (j > s)
            {
                t1 = _vect[j].Suddivisione1;
                t2 = _vect[j].QtaComputo;
                _vect[j].Suddivisione1 = _vect[s].Suddivisione1;
                _vect[j].QtaComputo = _vect[s].QtaComputo;
                _vect[s].Suddivisione1 = t1;
                _vect[s].QtaComputo = t2;
            }
            if (s < j - 1)
                QuickSort(s, j - 1);
            if (j + 1 < d)
                QuickSort(j + 1, d);
        }


    }
}
