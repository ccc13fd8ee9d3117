/*
 * Holds one header or footer text of the prints in memory as a code and its description, both set
 * to empty strings by Init when the object is built.
 */
namespace ComWin2016.Files
{
    namespace ABase
    {
        /// <summary>
        /// Header or footer text of the prints (table TestataPiedeStampe).
        /// </summary>
        class DatiFileTestataPiedeStampe
        {
            private string _codice;
            private string _descrizione;
            public string Codice
            {
                get { return _codice; }
                set { _codice = value; }
            }
            /// <summary>
            /// Descrizione holds the printed text; nothing here limits its length or its line
            /// breaks.
            /// </summary>
            public string Descrizione
            {
                get { return _descrizione; }
                set { _descrizione = value; }
            }
            public DatiFileTestataPiedeStampe()
            {
                Init();
            }
            private void Init()
            {
                Codice = "";
                Descrizione = "";
            }
        }
    }   //  End namespace
}       //  End namespace
