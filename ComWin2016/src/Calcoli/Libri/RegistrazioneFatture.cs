/*
 * Registration for LISTAFATTURE, whose price is fixed at 1, so each amount equals the calculated
 * quantity and has no safety or labour share. Loading reads the record with
 * LeggiRecordFatturaRiserva into the general data. It fetches that registration's measures only
 * when the read succeeds.
 */
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.GestoreDialoghi.Libri;

namespace ComWin2016.Calcoli.Libri
{
    class RegistrazioneFatture : RegistrazioneLibrettoMisure
    {        
        public RegistrazioneFatture(Lavoro ptr) : base(ptr)
        {
            Init();
        }

        private void Init()
        {
            TipoLibretto = TipoLibro.LISTAFATTURE;
        }

        public override bool CaricaRegistrazione(DatiRicercaRegistrazione dtQryReg)
        {
            // Measures are cleared first, so a failed read returns false with an empty list.
            PtrElencoMisureRegistrazione.ClearMisure();

            bool ris = PtrLavoro.PtrFileCreg.LeggiRecordFatturaRiserva(dtQryReg, PtrDatiGenRegistrazione);
            if ( ris )
            {
                PtrElencoMisureRegistrazione.CaricaMisure(PtrDatiGenRegistrazione.NumeroRegistrazione);
            }
            return ris;
        }
        public override void SetPrezzoArticolo(PrezzoArticolo ptr)
        {
            // The currency decimals are saved before MakeZero and restored after it, so only the
            // prices are reset; the article then gets PrezzoTotale and PrezzoNetto of 1.
            int old_dec = ptr.DecimaliValuta;

            ptr.MakeZero();

            ptr.PrezzoTotale = ptr.PrezzoNetto = 1;
            ptr.DecimaliValuta = old_dec;
            PtrPrezzoArticolo.Assign(ptr);
        }
        public override void CalcolaImportoTotaleRegistrazione()
        {
            ImportoTotaleVoce.MakeZero();
            // la congelatura
            if (!PtrDatiGenRegistrazione.VoceCongelata)
            {
                ImportoTotaleVoce.ImportoLordo.Arrotonda(PtrDatiGenRegistrazione.QuantitaCalcolata * PtrDatiGenRegistrazione.PrezzoVoce);
            }
        }
        
        /// <summary>
        /// Safety and labour amounts are set to 0 here; quantity 120 with PrezzoVoce 1 gives a
        /// gross of 120.
        /// </summary>
        public override void CalcolaImportoTotaleRegistrazioneFile()
        {
            ImportoTotaleVoce.ImportoLordo.Arrotonda(PtrDatiGenRegistrazione.QuantitaCalcolata * PtrDatiGenRegistrazione.PrezzoVoce);
            ImportoTotaleVoce.ImportoLordoSicurezza.Arrotonda(0.0);
            ImportoTotaleVoce.ImportoLordoManoOpera.Arrotonda(0.0);
        }

        public override double QuantitaTotale()
        {
            PtrDatiGenRegistrazione.QuantitaCalcolata = PtrElencoMisureRegistrazione.QuantitaTotale();
            return PtrDatiGenRegistrazione.QuantitaCalcolata;
        }
    }
}
