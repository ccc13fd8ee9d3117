namespace ComWin2016.Files.ABase
{
    /// <summary>
    /// Header of a rounding table (table Arrotonda01): its code and description; the ranges are in
    /// DatiFileArrotonda02.
    /// </summary>
    class DatiFileArrotonda01
    {
        private string _codice;
        private string _descrizione;
        public string Codice
        {
            get { return _codice; }
            set { _codice = value; }
        }
        public string Descrizione
        {
            get { return _descrizione; }
            set { _descrizione = value; }
        }
        public DatiFileArrotonda01()
        {
            Init();
        }
        private void Init()
        {
            Codice = "";
            Descrizione = "";
        }
    }
}
