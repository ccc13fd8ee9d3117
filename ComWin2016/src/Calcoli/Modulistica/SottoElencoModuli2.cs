/*
 * Lowest group of the form-name tree: a title and a flat list of DatiNomeModuloMatrice names. Both
 * are created in the constructor, and the list has no setter, so callers add to that instance.
 */
using System.Collections.Generic;

namespace ComWin2016.Calcoli.Modulistica
{
    class SottoElencoModuli2
    {
        // Private
        private DatiNomeModuloMatrice _titolo;
        private List<DatiNomeModuloMatrice> _elenco;

        // Public
        public DatiNomeModuloMatrice Titolo { get => _titolo; set => _titolo = value; }
        public List<DatiNomeModuloMatrice> ElencoSottoModuli { get => _elenco; }

        // Metodi
        public SottoElencoModuli2()
        {
            Init();
        }

        // Private
        private void Init()
        {
            Titolo = new DatiNomeModuloMatrice();
            _elenco = new List<DatiNomeModuloMatrice>();
        }
    }
}
