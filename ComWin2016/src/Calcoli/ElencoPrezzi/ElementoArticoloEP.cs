/*
 * Holds one price-list element: a class record whose fields most properties read and write
 * directly, plus the analysis-table rows that belong to it. The constructors create both, so the
 * properties can be used at once. The copy constructor and Assign fill an element with copies of
 * another element's record and rows, and MakeZero blanks both.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.FilesAnalisiPrezzi;

namespace ComWin2016.Calcoli.ElencoPrezzi
{
    class ElementoArticoloEP
    {
        /// <summary>
        /// Calculation type passed to new records and rows; Assign does not copy it, so an element
        /// keeps the type it was built with.
        /// </summary>
        int _tipoCalcoloMOpera;
        DatiFileDt5Cla _dt5Cla;
        List<DatiFileTabelleAp> _tabAp;

        internal int TipoCalcoloMOpera
        {
            set
            {
                _tipoCalcoloMOpera = value;
            }
            get
            {
                return _tipoCalcoloMOpera;
            }
        }

        /// <summary>
        /// The setter copies the given record into the existing one via Assign rather than storing
        /// the reference, so the field keeps pointing to the record made in Alloca.
        /// </summary>
        public DatiFileDt5Cla DatiArticolo
        {
            set
            {
                _dt5Cla.Assign(value);
            }
            get
            {
                return _dt5Cla;
            }
        }

        /// <summary>
        /// Unlike DatiArticolo, this setter stores the list reference itself, so the caller and
        /// this element then share one list.
        /// </summary>
        public List<DatiFileTabelleAp> TabellaAP
        {
            set
            {
                _tabAp = value;
            }
            get
            {
                return _tabAp;
            }
        }

        public string ClasseLunga
        {
            set
            {
                DatiArticolo.ClasseLunga = value;
            }
            get
            {
                return DatiArticolo.ClasseLunga;
            }
        }

        public string ClasseCorta
        {
            set
            {
                DatiArticolo.ClasseCorta = value;
            }
            get
            {
                return DatiArticolo.ClasseCorta;
            }
        }

        public int Suddivisione1
        {
            set
            {
                DatiArticolo.Suddivisione1 = value;
            }
            get
            {
                return DatiArticolo.Suddivisione1;
            }
        }

        public int Suddivisione2
        {
            set
            {
                DatiArticolo.Suddivisione2 = value;
            }
            get
            {
                return DatiArticolo.Suddivisione2;
            }
        }

        public string Suddivisione1Display
        {
            set
            {
                DatiArticolo.Suddivisione1Display = value;
            }
            get
            {
                return DatiArticolo.Suddivisione1Display;
            }
        }
        public string DescrizioneRTF
        {
            set
            {
                DatiArticolo.DescrizioneRTF = value;
            }
            get
            {
                return DatiArticolo.DescrizioneRTF;
            }
        }

        public string DescrizioneBreve
        {
            set
            {
                DatiArticolo.DescrizioneBreve = value;
            }
            get
            {
                return DatiArticolo.DescrizioneBreve;
            }
        }
        
        public string ChiaveAccesso
        {
            set
            {
                DatiArticolo.ChiaveAccesso = value;
            }
            get
            {
                return DatiArticolo.ChiaveAccesso;
            }
        }

        public string UnitaMisura
        {
            set
            {
                DatiArticolo.UnitaMisura = value;
            }
            get
            {
                return DatiArticolo.UnitaMisura;
            }
        }

        public string DescrizioneQRY
        {
            set
            {
                DatiArticolo.DescrizioneQRY = value;
            }
            get
            {
                return DatiArticolo.DescrizioneQRY;
            }
        }

        /// <summary>
        /// The list comes from the record itself, so edits to it change the element's prices.
        /// </summary>
        public List<PrezzoArticolo> Prezzo
        {
            get
            {
                return DatiArticolo.Prezzo;
            }
        }

        public int NumeroVerbaleNuovoPrezzo
        {
            set
            {
                DatiArticolo.NumeroVerbaleNuovoPrezzo = value;
            }
            get
            {
                return DatiArticolo.NumeroVerbaleNuovoPrezzo;
            }
        }

        public byte[] Immagine
        {
            set
            {
                DatiArticolo.Immagine = value;
            }
            get
            {
                return DatiArticolo.Immagine;
            }
        }

        public ElementoArticoloEP(int tipo)
        {
            TipoCalcoloMOpera = tipo;
            Init();
            Alloca(tipo);
        }

        /// <summary>
        /// Fresh storage is built first so Assign has a record and a list to copy into.
        /// </summary>
        public ElementoArticoloEP(ElementoArticoloEP a)
        {
            TipoCalcoloMOpera = a.TipoCalcoloMOpera;
            Init();
            Alloca(a.TipoCalcoloMOpera);
            Assign(a);
        }

        /// <summary>
        /// Alloca must follow, since every property dereferences the record and would throw on the
        /// nulls set here.
        /// </summary>
        void Init()
        {
            _dt5Cla = null;
            TabellaAP = null;
        }

        void Alloca(int tipo)
        {
            _dt5Cla = new DatiFileDt5Cla(tipo);
            TabellaAP = new List<DatiFileTabelleAp>();
        }

        /// <summary>
        /// The record is copied through its own Assign, while the rows are rebuilt as new objects,
        /// each made with the source's calculation type and filled by Assign, so the two lists hold
        /// separate row objects.
        /// </summary>
        public void Assign(ElementoArticoloEP s)
        {
            DatiArticolo.Assign(s.DatiArticolo);
            TabellaAP.Clear();
            foreach (DatiFileTabelleAp mp2 in s.TabellaAP)
            {
                TabellaAP.Add(new DatiFileTabelleAp(s.TipoCalcoloMOpera));
                TabellaAP[TabellaAP.Count - 1].Assign(mp2);
            }
        }

        /// <summary>
        /// Resets the record for the given type and drops all analysis rows, leaving a blank
        /// element in place; AddSuddivisione uses this to clear the inserted slot.
        /// </summary>
        public void MakeZero(int tipo)
        {
            DatiArticolo.MakeZero(tipo);
            TabellaAP.Clear();
        }
    }
}
