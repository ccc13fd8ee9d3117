/*
 * Materials book entry: all calculation comes from the base class, and only the book type is set.
 */
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Calcoli.Libri
{
  internal class RegistrazioneMateriali : RegistrazioneLibrettoMisure
  {
    public RegistrazioneMateriali(Lavoro ptr)
      : base(ptr)
    {
      Init();
    }
    private void Init()
    {
      TipoLibretto = TipoLibro.MATERIALI;
    }
  }
}
