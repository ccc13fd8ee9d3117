/*
 * Plain record of a breakdown entry: a level, a code, the description text in two forms, two
 * percentages and an integer flag. The constructor and MakeZero both go through Init, which sets
 * every string to empty and every number to zero. String fields are therefore not null unless a
 * caller assigns null.
 */
namespace ComWin2016.Files.ABase
{
    class DatiFileRipartizioni
    {
        private int _livelloRipartizione;
        private string _codice;
        private string _descrizioneRtf;
        private string _descrizioneQuery;
        private double _percSicurezza;
        private double _percManoOpera;
        private int _aCorpo;
        public int LivelloRipartizione
        {
            get { return _livelloRipartizione; }
            set { _livelloRipartizione = value; }
        }
        public string Codice
        {
            get { return _codice; }
            set { _codice = value; }
        }
        public string DescrizioneRTF
        {
            get { return _descrizioneRtf; }
            set { _descrizioneRtf = value; }
        }
        public string DescrizioneQUERY
        {
            get { return _descrizioneQuery; }
            set { _descrizioneQuery = value; }
        }
        public double PercSicurezza
        {
            get { return _percSicurezza; }
            set { _percSicurezza = value; }
        }
        public double PercManoOpera
        {
            get { return _percManoOpera; }
            set { _percManoOpera = value; }
        }
        public int ACorpo
        {
            get { return _aCorpo; }
            set { _aCorpo = value; }
        }
        /// <summary>
        /// Init followed by MakeZero runs the same reset twice, and the second pass changes
        /// nothing.
        /// </summary>
        public DatiFileRipartizioni()
        {
            Init();
            MakeZero();
        }
        private void Init()
        {
            LivelloRipartizione = 0;
            Codice = "";
            DescrizioneRTF = "";
            DescrizioneQUERY = "";
            PercSicurezza = 0;
            PercManoOpera = 0;
            ACorpo = 0;
        }
        /// <summary>
        /// Resets all seven fields, Codice included.
        /// </summary>
        public void  MakeZero()
        {
            Init();
        }
    }
}
