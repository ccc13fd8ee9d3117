/// <summary>
/// Modello di file dati delle descrizioni degli articoli (tabella Dt5Des)
/// </summary>
namespace ComWin2016.Calcoli.FilesElencoPrezzi
{
    /// <summary>
    /// Plain holder with no validation: each property stores and returns its backing field as
    /// given, so a caller can still set null strings or negative numbers after construction.
    /// </summary>
    internal class DatiFileDt5Des
    {
        private string clsLunga;
        private int sudd1;
        private int sudd2;
        private int nProgr;
        private string descrRTF;
        private string descrQRY;

        public string ClasseLunga
        {
            get { return clsLunga; }
            set { clsLunga = value; }
        }
        public int Suddivisione1
        {
            get { return sudd1; }
            set { sudd1 = value; }
        }
        public int Suddivisione2
        {
            get { return sudd2; }
            set { sudd2 = value; }
        }
        public int NumeroProgressivo
        {
            get { return nProgr; }
            set { nProgr = value; }
        }
        public string DescrizioneRTF
        {
            get { return descrRTF; }
            set { descrRTF = value; }
        }
        public string DescrizioneQRY
        {
            get { return descrQRY; }
            set { descrQRY = value; }
        }

        /// <summary>
        /// Costruttore di default
        /// </summary>
        public DatiFileDt5Des()
        {
            // Calling MakeZero here means a new instance starts with empty strings, not null, for
            // the class and both descriptions.
            MakeZero();
        }

        /// <summary>
        /// Azzeramento del file
        /// </summary>
        public void MakeZero()
        {
            // Resets every field through its property to the state the constructor gives, so one
            // instance can be reused for another record.
            ClasseLunga = "";
            Suddivisione1 = 0;
            Suddivisione2 = 0;
            NumeroProgressivo = 0;
            DescrizioneRTF = "";
            DescrizioneQRY = "";
        }
    }
}
