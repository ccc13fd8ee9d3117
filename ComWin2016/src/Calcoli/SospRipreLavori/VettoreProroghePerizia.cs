/*
 * Loads the perizia proroghe from general-data file slots 1 to NUMERO_MAX_PROROGHE_PERIZIA into
 * the shared row list and saves them back. Index 0 is a placeholder, so slot i maps to row i.
 * PtrFileDatiGeneraliLavoro must be set before either call.
 */
using ComWin2016.Calcoli.Definizioni;

namespace ComWin2016.Calcoli.SospRipreLavori
{
    class VettoreProroghePerizia : VettoreDataSospensioneRipresaLavori
    {
        /// <summary>
        /// Costruttore standard dell'oggetto.
        /// </summary>
        public VettoreProroghePerizia()
            : base()
        {
        }



        /// <summary>
        /// Carica le proroghe
        /// </summary>
        public void CaricaProroghePerizia()
        {
            int i;
            string dta = "";

            DatiSospRipre.Clear();

            DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());

            for (i = 1; i <= DefinizioniGenerali.NUMERO_MAX_PROROGHE_PERIZIA; i++)
            {
                PtrFileDatiGeneraliLavoro.GetProroghePerizia(i, ref dta);

                // Loading stops at the first empty or "0" slot, so entries after a gap are not
                // read.
                if (string.IsNullOrEmpty(dta) || string.Compare(dta, "0") == 0)
                    break;

                DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
                DatiSospRipre[i].AssegnaDati(dta);
            }

        }


        /// <summary>
        /// Memorizza le date in un file
        /// </summary>
        public void MemorizzaProroghePerizia()
        {
            int i;
            string dta = "";

            for (i = 1; i <= DefinizioniGenerali.NUMERO_MAX_PROROGHE_PERIZIA; i++)
            {
                // Cleared on each pass so unused slots are written as empty strings.
                dta = "";

                if (i <= DatiSospRipre.Count - 1)
                {
                    DatiSospRipre[i].CreaStringaPerFile(ref dta);
                }

                // Called for every slot up to the maximum, so a shorter list overwrites leftover
                // entries in the file.
                PtrFileDatiGeneraliLavoro.SetProroghePerizia(i, dta);
            }
        }



    }
}
