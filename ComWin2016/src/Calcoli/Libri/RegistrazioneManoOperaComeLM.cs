/*
 * Registration that LibroManoOpera creates when ManoOperaComeLibrettoMisure is set; it changes
 * only TipoLibretto, to MANOOPERA.
 */
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Calcoli.Libri
{
    class RegistrazioneManoOperaComeLM : RegistrazioneLibrettoMisure
    {
        public RegistrazioneManoOperaComeLM(Lavoro ptr) : base(ptr)
        {
            Init();
        }

        private void Init()
        {
            TipoLibretto = TipoLibro.MANOOPERA;
        }
    }
}
