/*
 * Registration for LISTADEIFERRI that matches RegistrazioneLibrettoMisure except that its
 * constructor sets that book type.
 */
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Calcoli.Libri
{
    class RegistrazioneFerri : RegistrazioneLibrettoMisure
    {
        public RegistrazioneFerri(Lavoro ptr) : base(ptr)
        {
            Init();
        }

        private void Init()
        {
            TipoLibretto = TipoLibro.LISTADEIFERRI;
        }
    }
}
