/*
 * Keeps saving and quantity from RegistrazioneComputoMetrico but splits the amount into gross,
 * safety, labour, net and auction adjustment, using prices stored in the general data. A frozen
 * item leaves the amounts as MakeZero set them.
 */
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Calcoli.Libri
{
    class RegistrazioneLibrettoMisure : RegistrazioneComputoMetrico
    {
        public RegistrazioneLibrettoMisure(Lavoro ptr) : base(ptr)
        {
            Init();
        }

        private void Init()
        {
            TipoLibretto = TipoLibro.LIBRETTOMISURE;
        }

        public override void CalcolaImportoTotaleRegistrazione()
        {
            ImportoTotaleVoce.MakeZero();
            if (!PtrDatiGenRegistrazione.VoceCongelata)
            {
                ImportoTotaleVoce.ImportoLordo.Arrotonda(PtrDatiGenRegistrazione.QuantitaCalcolata * PtrDatiGenRegistrazione.PrezzoVoce);
                
                // A zero price skips its rounding and leaves the value MakeZero set.
                if (PtrDatiGenRegistrazione.PrezzoSicurezza != 0)
                {
                    ImportoTotaleVoce.ImportoLordoSicurezza.Arrotonda(PtrDatiGenRegistrazione.PrezzoSicurezza * PtrDatiGenRegistrazione.QuantitaCalcolata);
                }
                if (PtrDatiGenRegistrazione.PrezzoManoOpera != 0)
                {
                    ImportoTotaleVoce.ImportoLordoManoOpera.Arrotonda(PtrDatiGenRegistrazione.PrezzoManoOpera * PtrDatiGenRegistrazione.QuantitaCalcolata);
                }

                // Example with quantity 10, PrezzoVoce 100, PrezzoSicurezza 5 and PrezzoManoOpera
                // 20: with AumentoRibassoAstaMOperaScorporata set the net is 950, without it 750.
                if (PtrLavoro.AumentoRibassoAstaMOperaScorporata)
                {
                    ImportoTotaleVoce.ImportoNetto.Arrotonda((PtrDatiGenRegistrazione.PrezzoVoce - PtrDatiGenRegistrazione.PrezzoSicurezza) * PtrDatiGenRegistrazione.QuantitaCalcolata);
                }
                else 
                {
                    ImportoTotaleVoce.ImportoNetto.Arrotonda((PtrDatiGenRegistrazione.PrezzoVoce - PtrDatiGenRegistrazione.PrezzoSicurezza - PtrDatiGenRegistrazione.PrezzoManoOpera) * PtrDatiGenRegistrazione.QuantitaCalcolata);
                }

                // The percentage applies to the net before safety is added, so safety is not
                // adjusted: 750 with AuRibVoce −10 gives −75 and a net of 675, then safety 50
                // makes 725.
                if (PtrDatiGenRegistrazione.AuRibVoce != 0)
                {
                    ImportoTotaleVoce.ImportoAuRibAsta.Arrotonda(ImportoTotaleVoce.ImportoNetto.ValoreArrotondatoDouble * PtrDatiGenRegistrazione.AuRibVoce/100);
                    ImportoTotaleVoce.ImportoNetto.Arrotonda(ImportoTotaleVoce.ImportoNetto.ValoreArrotondatoDouble + ImportoTotaleVoce.ImportoAuRibAsta.ValoreArrotondatoDouble);
                }

                ImportoTotaleVoce.ImportoNetto.Arrotonda(ImportoTotaleVoce.ImportoNetto.ValoreArrotondatoDouble + ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDouble);
            }
        }
    }
}
