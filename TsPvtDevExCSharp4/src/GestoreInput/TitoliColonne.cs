/*
 * Holds a column title and a WPF brush for its fill, both read and written without any checks; a
 * new instance starts with an empty title and a null brush.
 */
using System.Windows.Media;

namespace TsPvtDevExCSharp4.GestoreInput
{
    public class TitoliColonne
    {
        private string tito;
        public string Titolo
        {
            get
            {
                return tito;
            }
            set
            {
                tito = value;
            }
        }
        private Brush riempi;
        public Brush Riempimento
        {
            get
            {
                return riempi;
            }
            set
            {
                riempi = value;
            }
        }

        public TitoliColonne()
        {
            Init();
        }
        /// <summary>
        /// The title starts as an empty string rather than null, so reading it right after
        /// construction gives no null.
        /// </summary>
        private void Init()
        {
            tito = "";
            riempi = null;
        }
    }
}
