/*
 * Holds one row of a price-analysis table. A row carries an article class with two subdivisions
 * and an optional elementary-item reference with its own class and subdivisions. It also carries a
 * quantity, a unit price, a line total, an amount and a grand total, with flags marking group or
 * total rows, plus a description and a unit of measure. The tipoMopera value given to the
 * constructor is passed to both PrezzoArticolo objects it creates. Assign copies only the identity
 * and quantity fields from another row.
 */
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.ElencoPrezzi;


namespace ComWin2016.Calcoli.FilesAnalisiPrezzi
{
    internal class DatiFileTabelleAp
    {
        Lavoro _ptrLav;
        //
        string _clsArt;
        int _sudd1;
        int _sudd2;
        //
        bool _vElem;        // flag '0'=articolo normale, '1'=voce elementare
        string _clsVElem;
        string _oldClsVElem;
        int _sudd1VElementare;
        int _sudd2VElementare;
        double _qta;
        PrezzoArticolo _przArt;
        PrezzoArticolo _totRigo;
        double _impo;
        double _tot;
        bool _rGruppo;
        bool _rTotali;
        string _descr;
        string _um;
        //
        public Lavoro PtrLavoro { get => _ptrLav; set => _ptrLav = value; }

        public string ClasseArticolo { get => _clsArt; set => _clsArt = value; }
        public int Suddivisione1 { get => _sudd1; set => _sudd1 = value; }
        public int Suddivisione2 { get => _sudd2; set => _sudd2 = value; }

        public bool VoceElementare { get => _vElem; set => _vElem = value; }
        public string ClasseVoceElementare { get => _clsVElem; set => _clsVElem = value; }
        public string OldClasseVoceElementare { get => _oldClsVElem; set => _oldClsVElem = value; }
        public int Suddivisione1VoceElementare { get => _sudd1VElementare; set => _sudd1VElementare = value; }
        public int Suddivisione2VoceElementare { get => _sudd2VElementare; set => _sudd2VElementare = value; }
        public double Quantita { get => _qta; set => _qta = value; }
        public PrezzoArticolo PrzUnitarioArticolo { get => _przArt; set => _przArt = value; }
        /// <summary>
        /// This property reads and writes PrezzoTotale on the object held in PrzUnitarioArticolo,
        /// so it fails if that object has been set to null. Assigning a different PrezzoArticolo
        /// changes which object this property reads and writes.
        /// </summary>
        public double PrezzoUnitario { get { return _przArt.PrezzoTotale; } set { _przArt.PrezzoTotale = value; } }
        public double Importo { get => _impo; set => _impo = value; } 
        public PrezzoArticolo TotaleRigo { get => _totRigo; set => _totRigo = value; }
        public double TotaleComplessivo { get => _tot; set => _tot = value; }    
        public bool RigaGruppo { get => _rGruppo; set => _rGruppo = value; }
        public bool RigaTotali { get => _rTotali; set => _rTotali = value; }

        public string Descrizione { get => _descr; set => _descr = value; }   
        public string UMisura { get => _um; set => _um = value; }          
        //
        public DatiFileTabelleAp(int tipoMopera)
        {
            Init(tipoMopera);
        }

        private void Init(int tipoMopera)
        {
            // A new row is linked to no Lavoro until a caller assigns one.
            PtrLavoro = null;
            ClasseArticolo = "";
            Suddivisione1 = 0;
            Suddivisione2 = 0;
            VoceElementare = false;
            ClasseVoceElementare = "";
            OldClasseVoceElementare = "";
            Suddivisione1VoceElementare = 0;
            Suddivisione2VoceElementare = 0;
            Quantita = 0.0;
            //
            PrzUnitarioArticolo = new PrezzoArticolo(tipoMopera);
            TotaleRigo = new PrezzoArticolo(tipoMopera);
            Importo = 0.0;
            TotaleComplessivo = 0.0;
            RigaGruppo = false;
            RigaTotali = false;
            Descrizione = "";
            UMisura = "";
        }

        /// <summary>
        /// The fields are copied one by one, and t must not be null. PtrLavoro is copied as a
        /// reference, so both rows then point to the same Lavoro. Prices, amounts, flags,
        /// description and unit keep this row's own values, so a caller that needs them copied must
        /// set them separately.
        /// </summary>
        public void Assign(DatiFileTabelleAp t)
        {
            PtrLavoro = t.PtrLavoro;
            ClasseArticolo = t.ClasseArticolo;
            Suddivisione1 = t.Suddivisione1;
            Suddivisione2 = t.Suddivisione2;
            VoceElementare = t.VoceElementare;
            ClasseVoceElementare = t.ClasseVoceElementare;
            OldClasseVoceElementare = t.OldClasseVoceElementare;
            Suddivisione1VoceElementare = t.Suddivisione1VoceElementare;
            Suddivisione2VoceElementare = t.Suddivisione2VoceElementare;
            Quantita = t.Quantita;
        }
    }
}
