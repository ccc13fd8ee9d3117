/*
 * Computes a unit price with a safety surcharge added on top. The net price comes from the price
 * list, and the surcharge percentage comes from the highest-numbered non-empty apportionment code,
 * falling back to lower levels when that yields zero. The labour amount is derived from the net
 * price. Results leave through PrezzoTotale and the ref parameters przNetto, przSicu,
 * percManoOpera and przManoOpera.
 */
using System;

namespace ComWin2016.Calcoli.Prezzi
{
    class CalcolaPrezzoSommaSicurezza : CalcolaPrezzo
    {
        /// <summary>
        /// prezzo unitario con ripartizioni: usato soprattutto dal calcolo per il prezzo della singola voce del capitolato
        /// </summary>
        public override void PrezzoUnitarioConRipartizioni(string classe, int sudd, int colPrz, string ripa1, string ripa2, string ripa3, 
                                                            ref decimal przTot, ref decimal przNetto, ref decimal przSicu, ref decimal przManoOpera, ref decimal percManoOpera, double percMagg)
        {
            // The item is built with the job's labour calculation type and handed to
            // PrezzoUnitarioConElencoPrezzi; its PrezzoTotale is read afterwards as the net price.
            ElencoPrezzi.PrezzoArticolo itemPrz = new ElencoPrezzi.PrezzoArticolo(PtrLavoro.TipoCalcoloManoOperaScorporata);

            PrezzoUnitarioConElencoPrezzi(classe, sudd, colPrz, itemPrz);

            ElreDex.Arrotondamenti.ValoreArrotondato valoreArrot = new ElreDex.Arrotondamenti.ValoreArrotondato();

            // Surcharge and labour amounts are both rounded to the decimals configured for the
            // bill-of-quantities price column.
            valoreArrot.SetNumeroCifreDecimali(PtrLavoro.DecimaliValutaColonnaPrezziComputoMetrico);

            PrezzoTotale = (decimal)itemPrz.PrezzoTotale;

            przNetto = PrezzoTotale;

            //*********************************
            //  ripartizioni in forma decimale
            //*********************************
            bool flgUltimaRipa = false;
            int kk;
            decimal przRipartito;
            // Passed by ref to every PercentualeRipartizione retry, so whatever an earlier retry
            // leaves here is still seen by the labour check below.
            decimal ripaPercMan = 0.0M;
            string ripartiz = "";

            flgUltimaRipa = false;

            {
                // Walks ripa3 down to ripa1, and flgUltimaRipa blocks every code after the first
                // non-empty one, so with ripa1 and ripa3 both set only ripa3 is used; if all three
                // are empty, PrezzoTotale stays the net price.
                for (kk = 3; kk >= 1; kk--)
                {
                    if (kk == 1)
                        ripartiz = ripa1;
                    else if (kk == 2)
                        ripartiz = ripa2;
                    else if (kk == 3)
                        ripartiz = ripa3;

                    if (!String.IsNullOrEmpty(ripartiz) && !flgUltimaRipa)
                    {
                        //*********************************
                        //    percentuale x sicurezza
                        //*********************************
                        przRipartito = PercentualeRipartizione(kk, ripartiz, ref ripaPercMan);

                        // se il prezzo è zero si prova con la ripartizione precedente
                        if (przRipartito == 0.0M && kk > 1)
                            przRipartito = PercentualeRipartizione(kk - 1, ripartiz, ref ripaPercMan);

                        // se è ancora zero partendo dalla terza si prova con la prima
                        if (przRipartito == 0.0M && kk == 3)
                            przRipartito = PercentualeRipartizione(kk - 2, ripartiz, ref ripaPercMan);

                        // si usa la perc di mano d'opera contenuta nella ripartizione
                        if (ripaPercMan != 0.0M)
                            percManoOpera = ripaPercMan;

                        //****************************************
                        // prezzo ripartito
                        //****************************************
                        if (przRipartito != 0.0M)
                        {
                            // For example, a net price of 200.00 at 3 percent gives 6.00, and a
                            // total of 206.00.
                            przSicu = przNetto * (przRipartito / 100.0M);

                            valoreArrot.Arrotonda(przSicu);

                            przSicu = valoreArrot.ValoreArrotondatoDecimal;

                            PrezzoTotale = przNetto + przSicu;
                        }
                        else
                        {
                            // No level gave a percentage, so no surcharge is added.
                            PrezzoTotale = przNetto;
                            przSicu = 0.0M;
                        }

                        flgUltimaRipa = true;

                    }
                }
            }

            // Labour is a share of the net price, not of the surcharged total: 200.00 at 25
            // percent gives 50.00, and with no percentage it is zero.
            if (percManoOpera != 0.0M)
            {
                valoreArrot.Arrotonda(przNetto * (percManoOpera / 100.0M));

                przManoOpera = valoreArrot.ValoreArrotondatoDecimal;
            }
            else
                przManoOpera = 0.0M;
        }

    }
}
