/*
 * Sets up the lump-sum merge: the default prefix is ZCRP, ripartizioni of subdivision type 2 are
 * merged, and the job is first copied to tables with the lump-sum extension.
 */
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Calcoli.ComputoDefinitivo
{
  class CreaComputoDefinitivoOpereACorpo:CreaComputoDefinitivo {
    public CreaComputoDefinitivoOpereACorpo() {
    }
    protected override void VerificaPrefissoClasse()
    {
      if (string.IsNullOrEmpty(this.PrefissoClasse))
      {
        this.PrefissoClasse = "ZCRP";
      }
    }
    protected override bool IsMisurePresenti()
    {
      return this.IsMisurePresenti(2);
    }
    protected override void CopiaLavoroIntegrale()
    {
      this.CopiaLavoroIntegrale(EstensioneNomeTabella.EXT_1COMPUTOLAVORICORPO);
    }
  }
}
