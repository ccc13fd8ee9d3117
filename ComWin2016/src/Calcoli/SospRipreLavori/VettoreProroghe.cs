/*
 * Loads the job's proroghe from general-data file slots 1 to NUMERO_MAX_PROROGHE into the shared
 * row list and writes them back. Row 0 stays a placeholder so list index matches slot number.
 * Loading stops at the first empty or "0" slot.
 */
using ComWin2016.Calcoli.Definizioni;

namespace ComWin2016.Calcoli.SospRipreLavori
{
    class VettoreProroghe : VettoreDataSospensioneRipresaLavori
    {
        /// <summary>
        /// Costruttore standard dell'oggetto.
        /// </summary>
        public VettoreProroghe()
            : base()
        {
        }



        /// <summary>
        /// Carica le proroghe
        /// </summary>
        public void CaricaProroghe()
        {
            int i;
            string dta = "";

            DatiSospRipre.Clear();

            DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());

            for (i = 1; i <= DefinizioniGenerali.NUMERO_MAX_PROROGHE; i++)
            {
                PtrFileDatiGeneraliLavoro.GetProroghe(i, ref dta);

                if (string.IsNullOrEmpty(dta) || string.Compare(dta, "0") == 0)
                    break;

                DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
                // The list held i rows before the add, so this is index i.
                DatiSospRipre[i].AssegnaDati(dta);
            }

        }


        /// <summary>
        /// Memorizza le date in un file
        /// </summary>
        public void MemorizzaProroghe()
        {
            int i;
            string dta = "";

            for (i = 1; i <= DefinizioniGenerali.NUMERO_MAX_PROROGHE; i++)
            {
                // Reset on each pass so a slot past the loaded rows is written empty, not with the
                // previous row's text.
                dta = "";

                if (i <= DatiSospRipre.Count - 1)
                {
                    DatiSospRipre[i].CreaStringaPerFile(ref dta);
                }

                PtrFileDatiGeneraliLavoro.SetProroghe(i, dta);
            }
        }



    }
}
