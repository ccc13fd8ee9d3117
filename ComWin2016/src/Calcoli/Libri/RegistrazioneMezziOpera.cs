/*
 * Equipment book entry: it inherits all of its calculation and only sets its own book type.
 */
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Calcoli.Libri
{
  internal class RegistrazioneMezziOpera : RegistrazioneLibrettoMisure
  {
    public RegistrazioneMezziOpera(Lavoro ptr)
      : base(ptr)
    {
      Init();
    }
    private void Init()
    {
      TipoLibretto = TipoLibro.MEZZIOPERA;
    }
  }
}
