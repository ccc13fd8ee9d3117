/*
 * Top level of a three-level tree of form names: a title plus SottoElencoModuli groups, which hold
 * SottoElencoModuli2 groups of DatiNomeModuloMatrice names.
 */
using System.Collections.Generic;

namespace ComWin2016.Calcoli.Modulistica
{
    class ElencoModuliMatrice
    {
        // Private
        private DatiNomeModuloMatrice _titolo;
        private List<SottoElencoModuli> _elenco;

        // Public
        public DatiNomeModuloMatrice Titolo { get => _titolo; set => _titolo = value; }
        /// <summary>
        /// No setter and created in Init, so callers fill this one list.
        /// </summary>
        public List<SottoElencoModuli> ElencoModuli { get => _elenco; }

        // Metodi
        public ElencoModuliMatrice()
        {
            Init();
        }

        // Private
        private void Init()
        {
            Titolo = new DatiNomeModuloMatrice();
            _elenco = new List<SottoElencoModuli>();
        }
    }
}
