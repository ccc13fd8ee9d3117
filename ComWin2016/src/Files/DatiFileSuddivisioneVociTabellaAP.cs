namespace ComWin2016.Files
{
    namespace ABase
    {
        /// <summary>
        /// Subdivision of the price-analysis table rows (table SuddivisioneVociTabellaAP), and
        /// whether its rows are subject to the auction discount.
        /// </summary>
        class DatiFileSuddivisioneVociTabellaAP
        {
            private string _codice;
            private string _descrizione;
            private bool _soggettoAuRibAsta;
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
            public bool SoggettoAuRibAsta
            {
                get { return _soggettoAuRibAsta; }
                set { _soggettoAuRibAsta = value; }
            }
            public DatiFileSuddivisioneVociTabellaAP()
            {
                Init();
            }
            private void Init()
            {
                Codice = "";
                Descrizione = "";
                SoggettoAuRibAsta = false;
            }
        }
    }   //  End namespace
}       //  End namespace
