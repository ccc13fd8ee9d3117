namespace ComWin2016.Calcoli.Appoggio
{
    //=====================================================
    /// <summary>
    /// Insieme di dati che serve a rendere trasversale le funzioni per il passaggio da
    /// Stima - Tariffa o anche Neo-Prezzi - Tariffa con il Drag & Drop
    /// </summary>
    public class DatiPassaggioDragDrop
    {
        #region Mie Property
        private bool ok     ;
        private int  nProgr ; 
        private int  r      ;
        private bool artiIntero;
        private string clsCortaArtSelez;
        private int suddSelez;
        private bool _vElementari;

        //--------------------------------Code---------------------------
        /// <summary>
        /// Indica se si è conclusa l'operazione di Drag&Drop
        /// </summary>
        public bool AccettaDragDrop { get { return ok; } set { ok = value; } }
        //-----------------------
        /// <summary>
        /// Ritorna il numero ordine del Lavoro
        /// </summary>
        public int NumeroProgressivo { get { return nProgr; } set { nProgr = value; } }
        //----------------------
        /// <summary>
        /// Lavoro su cui viene fatto il DragDrop
        /// </summary>
        public int RigaSelezionata { get { return r; } set { r = value; } }
        //------------------
        /// <summary>
        /// L'articolo inserito deve essere intero o per suddivisioni?
        /// </summary>
        public bool ArticoloIntero { get { return artiIntero; } set { artiIntero = value; } }
        //-------------
        /// <summary>
        /// Classe breve della Voce principale dove si effettua il DragDrop
        /// </summary>
        public string ClasseCortaArticoloPrincipale { get { return clsCortaArtSelez; } set { clsCortaArtSelez = value; } }
        //-------------
        public int SuddivisioneSelezionata { get { return suddSelez; } set { suddSelez = value; } }
        //----------------
        public bool VociElementari { get { return _vElementari; } set { _vElementari = value; } }
        //-------------
        #endregion

        #region Constructor
        //--------------
        /// <summary>
        /// Tempo per creare un contenitore di dati pronti per altre funzioni
        /// </summary>
        public DatiPassaggioDragDrop()
        {
            Init();
        }
        
        #endregion

        #region Metodi di determinazione
        //----------------------
        private void Init()
        {
            // An empty string rather than null, so string operations on it do not throw.
            ClasseCortaArticoloPrincipale = "";
            // -1 means no subdivision has been chosen yet.
            SuddivisioneSelezionata = -1;

            // A drop counts as not accepted until a handler sets this to true.
            AccettaDragDrop = false;
            // -1 marks that no job number or row has been set yet, so a real value can be told
            // apart.
            NumeroProgressivo = RigaSelezionata = -1;
            // Both flags start false: the item is not taken whole, and elementary items are not
            // used.
            ArticoloIntero = VociElementari = false;
        }
        //---------------------
        #endregion
    }
}
