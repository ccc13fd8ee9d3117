/*
 * Computes the totals of a lump-sum works entry, where the quantity counts as a percentage of each
 * price. It then applies the entry's increase or discount to the net amount. When safety costs are
 * not summed, it reconciles rounding so that net plus safety equals gross.
 */
using System;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Calcoli.Libri
{
  internal class RegistrazioneOpereCorpo : RegistrazioneLibrettoMisure
  {
    public RegistrazioneOpereCorpo(Lavoro ptr)
      : base(ptr)
    {
      Init();
    }
    private void Init()
    {
      TipoLibretto = TipoLibro.OPERECORPO;
    }
    public override void CalcolaImportoTotaleRegistrazione()
    {
      ImportoTotaleVoce.MakeZero();
      // A frozen entry keeps all totals at zero.
      if (!PtrDatiGenRegistrazione.VoceCongelata)
      {
        // Dividing by 100 treats the quantity as a percentage: a quantity of 25 on a price of
        // 80000 gives 20000.
        ImportoTotaleVoce.ImportoLordo.Arrotonda(PtrDatiGenRegistrazione.QuantitaCalcolata * PtrDatiGenRegistrazione.PrezzoVoce / 100);
        if (PtrDatiGenRegistrazione.PrezzoSicurezza != 0)
          ImportoTotaleVoce.ImportoLordoSicurezza.Arrotonda(PtrDatiGenRegistrazione.PrezzoSicurezza * PtrDatiGenRegistrazione.QuantitaCalcolata / 100);
        if (PtrDatiGenRegistrazione.PrezzoManoOpera != 0)
          ImportoTotaleVoce.ImportoLordoManoOpera.Arrotonda(PtrDatiGenRegistrazione.PrezzoManoOpera * PtrDatiGenRegistrazione.QuantitaCalcolata / 100);
        ImportoTotaleVoce.ImportoNetto.Arrotonda((PtrDatiGenRegistrazione.PrezzoVoce
          - PtrDatiGenRegistrazione.PrezzoSicurezza) * PtrDatiGenRegistrazione.QuantitaCalcolata / 100);
        // The percentage is applied to the net amount after it has been rounded.
        if (PtrDatiGenRegistrazione.AuRibVoce != 0)
          ImportoTotaleVoce.ImportoAuRibAsta.Arrotonda(ImportoTotaleVoce.ImportoNetto.ValoreArrotondatoDouble * PtrDatiGenRegistrazione.AuRibVoce / 100);
        // Any difference left by rounding the three amounts separately is added to safety. A gross
        // of 50.00 against net 45.01 plus safety 5.00 gives a gap of -0.01, so safety becomes
        // 4.99.
        if ((PtrDatiGenRegistrazione.PrezzoSicurezza != 0) && (!PtrLavoro.SommaOneriSicurezza) &&
            (ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDecimal != ImportoTotaleVoce.ImportoNetto.ValoreArrotondatoDecimal + ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDecimal))
        {
          Decimal appo = ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDecimal - (ImportoTotaleVoce.ImportoNetto.ValoreArrotondatoDecimal + ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDecimal);
          ImportoTotaleVoce.ImportoLordoSicurezza.Arrotonda(ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDecimal + appo);
        }
      }
    }
  }
}
