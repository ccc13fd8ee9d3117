/*
 * Holds one article category in memory; the constructor calls Init, so the code, the description
 * and the linked price-analysis element code all start as empty strings rather than null.
 */
namespace ComWin2016.Files.ABase
{
    /// <summary>
    /// Article category (table Categorie) with the price-analysis element it refers to.
    /// </summary>
    class DatiFileCategorieArticoli
    {
        private string _codice;
        private string _descrizione;
        private string _codiceElementoAP;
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
        /// <summary>
        /// Only the code of the price-analysis element is stored, as a plain string; nothing here
        /// checks that it matches an existing element.
        /// </summary>
        public string CodiceElementoAP
        {
            get { return _codiceElementoAP; }
            set { _codiceElementoAP = value; }
        }
        public DatiFileCategorieArticoli()
        {
            Init();
        }
        private void Init()
        {
            Codice = "";
            Descrizione = "";
            CodiceElementoAP = "";
        }
    }
}
