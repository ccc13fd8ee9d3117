/*
 * Loads and saves the partial-delivery date entries held in the inherited DatiSospRipre list. Both
 * methods read or write them one numbered slot at a time through PtrFileDatiGeneraliLavoro,
 * matching file slots 1 to NUMERO_MAX_SOSPENSIONI_RIPRESE to list indices 1 upward.
 */
namespace ComWin2016.Calcoli.SospRipreLavori
{
    using Definizioni;

    class VettoreDataInizioLavoriParziale : VettoreDataSospensioneRipresaLavori
    {
        public VettoreDataInizioLavoriParziale()
        {
        }

        public override void CaricaDateSospensioneRipresaLavori()
        {
            int i;
            string appStr = "";
            DatiSospRipre.Clear();
            // Index 0 is an empty placeholder so that file slot i lands at DatiSospRipre[i].
            DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
            for (i = 1; i <= DefinizioniGenerali.NUMERO_MAX_SOSPENSIONI_RIPRESE; i++)
            {
                PtrFileDatiGeneraliLavoro.GetDataConsegnaLavoriParziale(i, ref appStr);
                // Reading stops at the first empty or "0" slot, and any later slots are not read.
                if (string.IsNullOrEmpty(appStr) || (string.Compare(appStr, "0") == 0))
                    break;
                DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
                DatiSospRipre[i].AssegnaDati(appStr);
            }
        }

        public override void MemorizzaDateSospensioneRipresaLavori()
        {
            int i;
            string appStr = "";
            for (i = 1; i <= DefinizioniGenerali.NUMERO_MAX_SOSPENSIONI_RIPRESE; i++)
            {
                // Count - 1 leaves out the placeholder. For example, with Count 3, slots 1 and 2
                // are written and every later slot is cleared to an empty string.
                if (i <= DatiSospRipre.Count - 1)
                {
                    DatiSospRipre[i].CreaStringaPerFile(ref appStr);
                    PtrFileDatiGeneraliLavoro.SetDataConsegnaLavoriParziale(i, appStr);
                }
                else
                {
                    appStr = "";
                    PtrFileDatiGeneraliLavoro.SetDataConsegnaLavoriParziale(i, appStr);
                }
            }
        }
    }
}
