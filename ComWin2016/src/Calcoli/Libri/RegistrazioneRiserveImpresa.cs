/*
 * Contractor claims entry: it reuses all of the invoice registration logic and only sets its own
 * book type.
 */
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Calcoli.Libri
{
  internal class RegistrazioneRiserveImpresa : RegistrazioneFatture
  {
    public RegistrazioneRiserveImpresa(Lavoro ptr)
      : base(ptr)
    {
      Init();
    }
    private void Init()
    {
      TipoLibretto = TipoLibro.RISERVEIMPRESA;
    }
  }
}
