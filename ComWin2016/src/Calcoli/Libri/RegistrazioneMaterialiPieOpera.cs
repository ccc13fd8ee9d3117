/*
 * Computes the totals of an entry for materials on site using half the measured quantity. It then
 * applies the entry's increase or discount percentage to the net amount. When safety costs are not
 * summed, it moves any rounding gap into the safety amount.
 */
using System;
using ComWin2016.Calcoli.Gestione;
using ElreDex.Arrotondamenti;

namespace ComWin2016.Calcoli.Libri
{
  internal class RegistrazioneMaterialiPieOpera : RegistrazioneLibrettoMisure
  {
    public RegistrazioneMaterialiPieOpera(Lavoro ptr)
      : base(ptr)
    {
      Init();
    }
    private void Init()
    {
      TipoLibretto = TipoLibro.MATERIALIPIEOPERA;
    }
    public override void CalcolaImportoTotaleRegistrazione()
    {
      ImportoTotaleVoce.MakeZero();
      if (!PtrDatiGenRegistrazione.VoceCongelata)
      {
        // This is a floating-point halving, so an odd quantity such as 7 becomes 3.5 rather than
        // 3.
        double quantitaRidotta = PtrDatiGenRegistrazione.QuantitaCalcolata / 2;
        ImportoTotaleVoce.ImportoLordo.Arrotonda(quantitaRidotta * PtrDatiGenRegistrazione.PrezzoVoce);
        if (PtrDatiGenRegistrazione.PrezzoSicurezza != 0)
          ImportoTotaleVoce.ImportoLordoSicurezza.Arrotonda(PtrDatiGenRegistrazione.PrezzoSicurezza * quantitaRidotta);
        if (PtrDatiGenRegistrazione.PrezzoManoOpera != 0)
          ImportoTotaleVoce.ImportoLordoManoOpera.Arrotonda(PtrDatiGenRegistrazione.PrezzoManoOpera * quantitaRidotta);
        ImportoTotaleVoce.ImportoNetto.Arrotonda((PtrDatiGenRegistrazione.PrezzoVoce
          - PtrDatiGenRegistrazione.PrezzoSicurezza) * quantitaRidotta);
        // The increase or discount is taken on the rounded net amount.
        if (PtrDatiGenRegistrazione.AuRibVoce != 0)
          ImportoTotaleVoce.ImportoAuRibAsta.Arrotonda(ImportoTotaleVoce.ImportoNetto.ValoreArrotondatoDouble * PtrDatiGenRegistrazione.AuRibVoce / 100);
        // Gross, net and safety are each rounded separately, so they can differ by a rounding
        // unit. For example, a gross of 100.01 against net 90.00 plus safety 10.00 gives a gap of
        // 0.01, and safety becomes 10.01, so that net plus safety equals gross.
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
