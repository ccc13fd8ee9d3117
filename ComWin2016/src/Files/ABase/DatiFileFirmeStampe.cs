/*
 * Keeps the sixteen print signatures of one code in a single string array, and the named
 * properties reach it by fixed position: three for the books, three for the accounting register,
 * two for the payment certificate and eight free ones. Init allocates the array and fills every
 * slot with an empty string, so each getter returns "" rather than null until it is set.
 */
namespace ComWin2016.Files.ABase
{
    /// <summary>
    /// Signatures printed under the books, the accounting register, the payment certificate and
    /// the free prints (table FirmeStampe).
    /// </summary>
    class DatiFileFirmeStampe
    {
        private string _codice;
        /// <summary>
        /// Indexes 0-2 are the books, 3-5 the register, 6-7 the certificate and 8-15 the free
        /// prints; a new signature needs a larger array in Init and an unused index.
        /// </summary>
        private string[] _firme;
        public string Codice
        {
            get { return _codice; }
            set { _codice = value; }
        }
        public string Firma1Libretti
        {
            get { return _firme[0]; }
            set { _firme[0] = value; }
        }
        public string Firma2Libretti
        {
            get { return _firme[1]; }
            set { _firme[1] = value; }
        }
        public string Firma3Libretti
        {
            get { return _firme[2]; }
            set { _firme[2] = value; }
        }
        public string Firma1Rc
        {
            get { return _firme[3]; }
            set { _firme[3] = value; }
        }
        public string Firma2Rc
        {
            get { return _firme[4]; }
            set { _firme[4] = value; }
        }
        public string Firma3Rc
        {
            get { return _firme[5]; }
            set { _firme[5] = value; }
        }
        public string Firma1Certificato
        {
            get { return _firme[6]; }
            set { _firme[6] = value; }
        }
        public string Firma2Certificato
        {
            get { return _firme[7]; }
            set { _firme[7] = value; }
        }
        /// <summary>
        /// The free signatures take the last eight slots, 8 to 15, so Firma8Libera at index 15 is
        /// the last valid position of the array.
        /// </summary>
        public string Firma1Libera
        {
            get { return _firme[8]; }
            set { _firme[8] = value; }
        }
        public string Firma2Libera
        {
            get { return _firme[9]; }
            set { _firme[9] = value; }
        }
        public string Firma3Libera
        {
            get { return _firme[10]; }
            set { _firme[10] = value; }
        }
        public string Firma4Libera
        {
            get { return _firme[11]; }
            set { _firme[11] = value; }
        }
        public string Firma5Libera
        {
            get { return _firme[12]; }
            set { _firme[12] = value; }
        }
        public string Firma6Libera
        {
            get { return _firme[13]; }
            set { _firme[13] = value; }
        }
        public string Firma7Libera
        {
            get { return _firme[14]; }
            set { _firme[14] = value; }
        }
        public string Firma8Libera
        {
            get { return _firme[15]; }
            set { _firme[15] = value; }
        }
        public DatiFileFirmeStampe()
        {
            Init();
        }
        private void Init()
        {
            Codice = "";
            // The size 16 matches the highest property index, 15; a smaller array would make the
            // last getters and setters throw IndexOutOfRangeException.
            _firme = new string[16];
            for (int i = 0; i < _firme.Length; i++)
            {
                _firme[i] = "";
            }
        }
    }
}
