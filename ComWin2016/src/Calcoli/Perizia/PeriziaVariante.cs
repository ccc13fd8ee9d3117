/*
 * Variant perizia that uses the base generation and copy steps unchanged.
 */
using ElreDex.Date;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.FilesComWin;
namespace ComWin2016.Calcoli.Perizia
{
    class PeriziaVariante : PeriziaGenerica
    {
        public PeriziaVariante()
        {
            Init();
        }

        private void Init() { }
    }
}
