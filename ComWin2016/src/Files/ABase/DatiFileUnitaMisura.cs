namespace ComWin2016.Files.ABase
{
    /// <summary>
    /// Unit of measure (table UnitaMisura) and the number of decimals its quantities are rounded to.
    /// </summary>
    class DatiFileUnitaMisura
    {
        private string _codice;
        private int _arrotondamento;
        public string Codice
        {
            get { return _codice; }
            set { _codice = value; }
        }
        public int Arrotondamento
        {
            get { return _arrotondamento; }
            set { _arrotondamento = value; }
        }
        public DatiFileUnitaMisura()
        {
            Init();
        }
        private void Init()
        {
            Codice = "";
            Arrotondamento = 0;
        }
    }
}
