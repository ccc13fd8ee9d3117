using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.FilesComWin;
using System;
using System.Collections.Generic;

namespace ComWin2016.Calcoli.SospRipreLavori
{
    /// <summary>
    /// Holds one job's list of dated records, always with an empty placeholder at index 0, so real
    /// entries sit at indices 1..N and match the 1-based slot numbers of the general data file.
    /// </summary>
    class VettoreDataSospensioneRipresaLavori
    {
        //*******************************************
        //   Dati dell'oggetto
        //*******************************************
        List<RigoDataSospensioneRipresaLavori> _vect;

        FileDatiGeneraliLavoro _ptrFileDtg;

        /// <summary>
        /// Restituisce il vettore delle registrazioni
        /// </summary>
        public List<RigoDataSospensioneRipresaLavori> DatiSospRipre
        {
            get
            {
                return _vect;
            }
        }


        /// <summary>
        /// Puntatore all'oggetto che rappresenta il file dei dati generali del lavoro
        /// </summary>
        public FileDatiGeneraliLavoro PtrFileDatiGeneraliLavoro
        {
            get
            {
                return _ptrFileDtg;
            }

            set
            {
                _ptrFileDtg = value;
            }
        }


        /// <summary>
        /// Restituisce l'indice pià alto assunto dal vettore contenete i dati
        /// </summary>
        public int HighIndex
        {
            get
            {
                // Because of the placeholder at index 0, an empty list gives 0 here, not -1.
                return _vect.Count - 1;
            }
        }

        //*******************************************
        //   Metodi dell'oggetto
        //*******************************************

        /// <summary>
        /// Costruttore standard dell'oggetto.
        /// </summary>
        public VettoreDataSospensioneRipresaLavori()
        {
            Init();

            // Alloca runs after Init, so the list is never null after construction and already
            // holds the index 0 placeholder.
            Alloca();   //Alloca la memoria per gli arrays
        }


        /// <summary>
        /// Inizializzazioni
        /// </summary>
        private void Init()
        {
            _vect = null;

            PtrFileDatiGeneraliLavoro = null;
        }


        /// <summary>
        /// Creazione degli arrays
        /// </summary>
        private void Alloca()
        {
            _vect = new List<RigoDataSospensioneRipresaLavori>();

            _vect.Add(new RigoDataSospensioneRipresaLavori());
        }


        /// <summary>
        /// Distruzione del vettore
        /// </summary>
        public void DisposeDati()
        {
            _vect.Clear();

            // After this the list is null, so any further use of DatiSospRipre or HighIndex throws
            // until the object is rebuilt.
            Init();
        }



        /// <summary>
        /// Carica le date di sospensione e ripresa dei lavori
        /// </summary>
        public virtual void CaricaDateSospensioneRipresaLavori()
        {
            int i;
            string dta = "";

            // The list is rebuilt from scratch and index 0 is re-added as the placeholder, so row
            // i always lines up with file slot i.
            DatiSospRipre.Clear();

            DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());

            for (i = 1; i <= DefinizioniGenerali.NUMERO_MAX_SOSPENSIONI_RIPRESE; i++)
            {
                PtrFileDatiGeneraliLavoro.GetDateSospensioneRipresaLavori(i,ref dta);

                // The first empty or "0" slot ends the list, so any entries stored after a gap are
                // never loaded.
                if (String.IsNullOrEmpty(dta) || dta == "0")
                    break;

                DatiSospRipre.Add(new RigoDataSospensioneRipresaLavori());
                // This index is valid only because each earlier pass added exactly one row,
                // keeping Count equal to i + 1.
                DatiSospRipre[i].AssegnaDati(dta);
            }

        }


        /// <summary>
        /// Memorizza le date in un file
        /// </summary>
        public virtual void MemorizzaDateSospensioneRipresaLavori()
        {
            int i;
            string dta = "";

            // Every slot up to the maximum is written, and slots past the last row are cleared, so
            // entries removed from the list do not remain in the file.
            for(i = 1;i<=DefinizioniGenerali.NUMERO_MAX_SOSPENSIONI_RIPRESE;i++)
            {
                if (i <= DatiSospRipre.Count - 1)
                {
                    DatiSospRipre[i].CreaStringaPerFile(ref dta);

                    PtrFileDatiGeneraliLavoro.SetDateSospensioneRipresaLavori(i, dta);
                }
                else
                {
                    dta = "";

                    PtrFileDatiGeneraliLavoro.SetDateSospensioneRipresaLavori(i, dta);
                }
            }
        }



    }
}
