/*
 * Computes the totals of a labour book entry from quantity and unit prices, adding a workers'
 * surcharge and, depending on a flag of the job, leaving labour cost in the net amount or taking
 * it out.
 */
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Calcoli.Libri
{
  internal class RegistrazioneManoOperaStandard : RegistrazioneLibrettoMisure
  {
    public RegistrazioneManoOperaStandard(Lavoro ptr)
      : base(ptr)
    {
      Init();
    }
    private void Init()
    {
      TipoLibretto = TipoLibro.MANOOPERA;
    }
    public override void CalcolaImportoTotaleRegistrazione()
    {
      ImportoTotaleVoce.MakeZero();
      // A frozen entry keeps every total at the zero just set.
      if (!PtrDatiGenRegistrazione.VoceCongelata)
      {
        ImportoTotaleVoce.ImportoLordo.Arrotonda(PtrDatiGenRegistrazione.QuantitaCalcolata * PtrDatiGenRegistrazione.PrezzoVoce);
        if (PtrDatiGenRegistrazione.PrezzoSicurezza != 0)
          ImportoTotaleVoce.ImportoLordoSicurezza.Arrotonda(PtrDatiGenRegistrazione.PrezzoSicurezza * PtrDatiGenRegistrazione.QuantitaCalcolata);
        // The surcharge percentage applies to the already rounded gross amount.
        if (PtrDatiGenRegistrazione.MaggiorazioneOperai != 0)
          ImportoTotaleVoce.ImportoLordoMaggiorazione.Arrotonda(ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble * PtrDatiGenRegistrazione.MaggiorazioneOperai / 100);
        if (PtrDatiGenRegistrazione.PrezzoManoOpera != 0)
          ImportoTotaleVoce.ImportoLordoManoOpera.Arrotonda(PtrDatiGenRegistrazione.PrezzoManoOpera * PtrDatiGenRegistrazione.QuantitaCalcolata);
        // With quantity 10, price 50, safety 5 and labour 20, the net is 450 when the flag is set
        // and 250 otherwise.
        if (PtrLavoro.AumentoRibassoAstaMOperaScorporata)
          ImportoTotaleVoce.ImportoNetto.Arrotonda((PtrDatiGenRegistrazione.PrezzoVoce
            - PtrDatiGenRegistrazione.PrezzoSicurezza) * PtrDatiGenRegistrazione.QuantitaCalcolata);
        else
          ImportoTotaleVoce.ImportoNetto.Arrotonda((PtrDatiGenRegistrazione.PrezzoVoce
            - PtrDatiGenRegistrazione.PrezzoSicurezza 
            - PtrDatiGenRegistrazione.PrezzoManoOpera) * PtrDatiGenRegistrazione.QuantitaCalcolata);
      }
    }
  }
}
