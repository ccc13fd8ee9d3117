/*
 * Reads and writes the partial suspension and resumption dates in the general-data file instead of
 * the full ones, reusing the base row list. Loading rebuilds the list from file slots 1 to
 * NUMERO_MAX_SOSPENSIONI_RIPRESE and stops at the first empty or "0" slot. Saving writes every
 * slot, blanking those past the loaded rows. PtrFileDatiGeneraliLavoro must be set first.
 */
using ComWin2016.Calcoli.Definizioni;

namespace ComWin2016.Calcoli.SospRipreLavori
{
    class VettoreDataSospensioneRipresaLavoriParziali : VettoreDataSospensioneRipresaLavori
    {
        /// <summary>
        /// Costruttore standard dell'oggetto.
        /// </summary>
        public VettoreDataSospensioneRipresaLavoriParziali() 
            : base()
        {
        }


       
        /// <summary>
        /// Carica le date di sospensione e ripresa parziale dei lavori
        /// </summary>
        public override void CaricaDateSospensioneRipresaLavori()
        {
            int i;
            string dta = "";

            DatiSospRipre.Clear();

            // Row 0 is a placeholder so that list index i matches file slot i.
            DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());

            for (i = 1; i <= DefinizioniGenerali.NUMERO_MAX_SOSPENSIONI_RIPRESE; i++)
            {
                PtrFileDatiGeneraliLavoro.GetDateSospensioneRipresaLavoriParziali(i, ref dta);

                // A gap ends loading, so dates after it are never read.
                if (string.IsNullOrEmpty(dta) || string.Compare(dta, "0") == 0)
                    break;

                DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
                // The list held i rows before the add, so the new row lands at index i.
                DatiSospRipre[i].AssegnaDati(dta);
            }            
        }


        /// <summary>
        /// Memorizza le date in un file
        /// </summary>
        public override void MemorizzaDateSospensioneRipresaLavori()
        {
            int i;
            string dta = "";

            for (i = 1; i <= DefinizioniGenerali.NUMERO_MAX_SOSPENSIONI_RIPRESE; i++)
            {
                if (i <= DatiSospRipre.Count-1)
                {
                    DatiSospRipre[i].CreaStringaPerFile(ref dta);

                    PtrFileDatiGeneraliLavoro.SetDateSospensioneRipresaLavoriParziali(i, dta);
                } 
                else
                {
                    // Slots past the loaded rows get an empty string.
                    dta = "";

                    PtrFileDatiGeneraliLavoro.SetDateSospensioneRipresaLavoriParziali(i, dta);
                }
            }
        }


    }
}
