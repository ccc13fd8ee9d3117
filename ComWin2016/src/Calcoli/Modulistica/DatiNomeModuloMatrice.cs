/*
 * Holds one entry of a module list as plain get/set properties: a progressive number, a title, a
 * module name and a WPF BitmapImage.
 */
using System.Windows.Media.Imaging;

namespace ComWin2016.Calcoli.Modulistica
{
    class DatiNomeModuloMatrice
    {
        private int _progr;
        private string _titolo;
        private string _nModulo;
        private BitmapImage _img;

        public int Progressivo
        {
            get { return _progr; }
            set { _progr = value; }
        }

        public string Titolo
        {
            get { return _titolo; }
            set { _titolo = value; }
        }

        public string NomeModulo
        {
            get { return _nModulo; }
            set { _nModulo = value; }
        }

        public BitmapImage Image
        {
            get { return _img; }
            set { _img = value; }
        }

        public DatiNomeModuloMatrice()
        {
            Init();
        }

        /// <summary>
        /// The strings start empty rather than null, but Image starts null, so code that shows the
        /// entry must allow for a missing picture.
        /// </summary>
        void Init()
        {
            Progressivo = 0;
            Titolo = "";
            NomeModulo = "";
            Image = null;
        }
    }
}
