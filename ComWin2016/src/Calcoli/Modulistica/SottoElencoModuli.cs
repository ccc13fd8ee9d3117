/*
 * Middle level of the form-name tree: a title and a list of SottoElencoModuli2 groups. Both are
 * created in the constructor, and the list has no setter, so callers add to that instance.
 */
using System.Collections.Generic;

namespace ComWin2016.Calcoli.Modulistica
{
    class SottoElencoModuli
    {
        // Private
        private DatiNomeModuloMatrice _titolo;
        private List<SottoElencoModuli2> _elenco;

        // Public
        public DatiNomeModuloMatrice Titolo { get => _titolo; set => _titolo = value; }
        public List<SottoElencoModuli2> ElencoSottoModuli { get => _elenco; }

        // Metodi
        public SottoElencoModuli()
        {
            Init();
        }

        // Private
        private void Init()
        {
            Titolo = new DatiNomeModuloMatrice();
            _elenco = new List<SottoElencoModuli2>();
        }
    }
}
