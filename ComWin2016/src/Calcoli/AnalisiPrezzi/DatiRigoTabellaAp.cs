/*
 * Holds one row of a price-analysis table: its classification keys, descriptive texts, quantity,
 * and parallel per-price lists of base costs, unit prices and row totals. The constructor
 * allocates the four lists, and Init then fills each with zeroed entries indexed 0 through
 * NUMEROPREZZI. Assign copies another row value by value, reading the lists from index 1 onward.
 * The two IsEquals overloads match the row against another row or a file record by classification
 * and subdivision.
 */
using System.Collections.Generic;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.FilesAnalisiPrezzi;
using ComWin2016.Calcoli.Gestione;

namespace ComWin2016.Calcoli.AnalisiPrezzi {
    class DatiRigoTabellaAp {
        /// <summary>
        /// Stored so that Assign can call Init again with the same mode the constructor used. The
        /// mode is passed to every PrezzoArticolo this row creates.
        /// </summary>
        private int _tipoCalcoloMOpera;

        // Dati memorizzati su file
        private string _grpRiordino;
        private string _clsRiordino;
        private bool _rGruppo;
        private string _codGruppo;
        private Lavoro _ptrLavoro;
        private string _clsLunga;                           // Classificazione articolo lunga
        private string _clsCorta;                           // Classificazione articolo corta
        private string _oldClsCorta;                        // Memorizza la classificazione originale dell'articolo in modo che se si modifica il tipo costo nel Gruppo è possibile recuperare il tipo costo
        private int _sudd1;                                 // Dati memorizzati su file
        private string _descr;                              // Dati memorizzati su file
        private string _descrCompletaArticoloRTF;           // Dati memorizzati su file
        private string _descrCompletaArticoloQRY;           // Dati memorizzati su file
        private string _descrCompletaSuddivisioneRTF;       // Dati memorizzati su file
        private string _descrCompletaSuddivisioneQRY;       // Dati memorizzati su file
        private string _categoria;                          // Dati memorizzati su file
        private string _categoriaCompletaArticolo;          // Dati memorizzati su file
        private string _categoriaCompletaSuddivisione;      // Dati memorizzati su file
        private string _uMisura;                            // Dati memorizzati su file
        private bool _vElementare;

        // Lista che contiene i prezzi di ogni voce (MO, Noli, Spese, ...)
        private List<double> _costoBaseVoce;

        // Dati memorizzati su file
        private double _qta;

        // Prezzo di ogni voce, cosi come è calcolato
        private List<PrezzoArticolo> _przArticolo;

        // Prezzo del rigo, cioè il prezzo della voce per la quantità indicata
        private List<PrezzoArticolo> _totRigo;

        // Prezzo del rigo, cioè il prezzo della voce per la quantità indicata
        private List<double> _tot;

        public string GruppoRiordino { get => _grpRiordino; set => _grpRiordino = value; }
        public string ClasseRiordino { get => _clsRiordino; set => _clsRiordino = value; }
        public bool RigaGruppo { get => _rGruppo; set => _rGruppo = value; }
        public string CodiceGruppo { get => _codGruppo; set => _codGruppo = value; }
        /// <summary>
        /// A plain reference, which Assign shares with the source row instead of copying the
        /// referenced object.
        /// </summary>
        public Lavoro PtrLavoro { get => _ptrLavoro; set => _ptrLavoro = value; }
        public string ClasseLunga { get => _clsLunga; set => _clsLunga = value; }
        public string ClasseCorta { get => _clsCorta; set => _clsCorta = value; }
        public string OldClasseCorta { get => _oldClsCorta; set => _oldClsCorta = value; }
        public int Suddivisione1 { get => _sudd1; set => _sudd1 = value; }
        public string Descrizione { get => _descr; set => _descr = value; }
        public string DescrizioneCompletaArticoloRTF { get => _descrCompletaArticoloRTF; set => _descrCompletaArticoloRTF = value; }
        public string DescrizioneCompletaArticoloQRY { get => _descrCompletaArticoloQRY; set => _descrCompletaArticoloQRY = value; }
        public string DescrizioneCompletaSuddivisioneRTF { get => _descrCompletaSuddivisioneRTF; set => _descrCompletaSuddivisioneRTF = value; }
        public string DescrizioneCompletaSuddivisioneQRY { get => _descrCompletaSuddivisioneQRY; set => _descrCompletaSuddivisioneQRY = value; }
        public string Categoria { get => _categoria; set => _categoria = value; }
        public string CategoriaCompletaArticolo { get => _categoriaCompletaArticolo; set => _categoriaCompletaArticolo = value; }
        public string CategoriaCompletaSuddivisione { get => _categoriaCompletaSuddivisione; set => _categoriaCompletaSuddivisione = value; }
        public string UnitaMisura { get => _uMisura; set => _uMisura = value; }
        public bool VoceElementare { get => _vElementare; set => _vElementare = value; }
        public List<double> CostoBaseVoce { get => _costoBaseVoce; set => _costoBaseVoce = value; }
        public double Qta { get => _qta; set => _qta = value; }
        public List<PrezzoArticolo> PrezzoUnitarioArticolo { get => _przArticolo; set => _przArticolo = value; }
        public List<PrezzoArticolo> TotaleRigo { get => _totRigo; set => _totRigo = value; }
        public List<double> TotaleComplessivo { get => _tot; set => _tot = value; }

        /// <summary>
        /// Alloca must run before Init, because Init calls Clear on the lists and would throw
        /// NullReferenceException if they were still null.
        /// </summary>
        public DatiRigoTabellaAp(int tipoMopera) {
            _tipoCalcoloMOpera = tipoMopera;
            Alloca();
            Init(tipoMopera);
        }

        private void Alloca() {
            CostoBaseVoce = new List<double>();
            TotaleComplessivo = new List<double>();
            PrezzoUnitarioArticolo = new List<PrezzoArticolo>();
            TotaleRigo = new List<PrezzoArticolo>();
        }

        /// <summary>
        /// Resets every field and rebuilds the lists from scratch, so calling it again drops any
        /// previous prices.
        /// </summary>
        private void Init(int tipoMopera) {
            GruppoRiordino = "";
            ClasseRiordino = "";
            RigaGruppo = false;
            CodiceGruppo = "";
            PtrLavoro = null;
            ClasseLunga = "";
            ClasseCorta = "";
            OldClasseCorta = "";
            Suddivisione1 = 0;
            Descrizione = "";
            DescrizioneCompletaArticoloQRY = "";
            DescrizioneCompletaArticoloRTF = "";
            DescrizioneCompletaSuddivisioneQRY = "";
            DescrizioneCompletaSuddivisioneRTF = "";
            Categoria = "";
            CategoriaCompletaArticolo = "";
            CategoriaCompletaSuddivisione = "";
            UnitaMisura = "";
            VoceElementare = false;
            CostoBaseVoce.Clear();
            Qta = 0;
            PrezzoUnitarioArticolo.Clear();
            TotaleComplessivo.Clear();
            TotaleRigo.Clear();
            // The bound is inclusive, so each list gets NUMEROPREZZI + 1 entries. If NUMEROPREZZI
            // were 5, each list would hold six items at indices 0 to 5, and the callers use
            // indices 1 to 5.
            for (int a = 0; a <= DefinizioniGenerali.NUMEROPREZZI; a++) {
                CostoBaseVoce.Add(0);
                // Each slot gets its own new PrezzoArticolo, built with the row's mode. Assign can
                // then copy into these objects instead of replacing them.
                PrezzoUnitarioArticolo.Add(new PrezzoArticolo(tipoMopera));
                TotaleComplessivo.Add(0);
                TotaleRigo.Add(new PrezzoArticolo(tipoMopera));
            }
        }

        /// <summary>
        /// Copies all data from d into this row. PrezzoArticolo entries are copied through their
        /// own Assign, while PtrLavoro ends up pointing at the same Lavoro as d.
        /// </summary>
        public void Assign(DatiRigoTabellaAp d) {
            // Resets first, using this row's own mode rather than d's. Slot 0 of each list
            // therefore keeps its freshly reset value, because the copy loop below starts at 1.
            Init(_tipoCalcoloMOpera);
            GruppoRiordino = d.GruppoRiordino;
            ClasseRiordino = d.ClasseRiordino;
            RigaGruppo = d.RigaGruppo;
            CodiceGruppo = d.CodiceGruppo;
            PtrLavoro = d.PtrLavoro;
            ClasseLunga = d.ClasseLunga;
            ClasseCorta = d.ClasseCorta;
            OldClasseCorta = d.OldClasseCorta;
            Suddivisione1 = d.Suddivisione1;
            Descrizione = d.Descrizione;
            DescrizioneCompletaArticoloRTF = d.DescrizioneCompletaArticoloRTF;
            DescrizioneCompletaArticoloQRY = d.DescrizioneCompletaArticoloQRY;
            DescrizioneCompletaSuddivisioneRTF = d.DescrizioneCompletaSuddivisioneRTF;
            DescrizioneCompletaSuddivisioneQRY = d.DescrizioneCompletaSuddivisioneQRY;
            Categoria = d.Categoria;
            CategoriaCompletaArticolo = d.CategoriaCompletaArticolo;
            CategoriaCompletaSuddivisione = d.CategoriaCompletaSuddivisione;
            UnitaMisura = d.UnitaMisura;
            VoceElementare = d.VoceElementare;
            Qta = d.Qta;
            // d's lists must have at least NUMEROPREZZI + 1 entries, otherwise indexing throws
            // ArgumentOutOfRangeException.
            for (int a = 1; a <= DefinizioniGenerali.NUMEROPREZZI; a++) {
                CostoBaseVoce[a] = d.CostoBaseVoce[a];
                // Calls Assign on this row's existing instance instead of storing d's object, so
                // the two rows do not share the same PrezzoArticolo entry.
                PrezzoUnitarioArticolo[a].Assign(d.PrezzoUnitarioArticolo[a]);
                TotaleRigo[a].Assign(d.TotaleRigo[a]);
                TotaleComplessivo[a] = d.TotaleComplessivo[a];
            }
        }

        /// <summary>
        /// Matching uses only the long class, short class and subdivision; descriptions, quantity
        /// and prices are ignored.
        /// </summary>
        public bool IsEquals(DatiRigoTabellaAp d) {
            // This is false only when both rows are group rows, and then the method returns false
            // even if every key matches. For example, one group row and one plain row with equal
            // classes and the same subdivision still match.
            if (RigaGruppo == false || d.RigaGruppo == false) {
                // string.Compare with two arguments is culture-sensitive and case-sensitive. Two
                // null strings compare equal, returning 0.
                if (string.Compare(ClasseLunga, d.ClasseLunga) == 0) {
                    if (string.Compare(ClasseCorta, d.ClasseCorta) == 0) {
                        if (Suddivisione1 == d.Suddivisione1) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compares only the short class, against the file record's ClasseArticolo, plus the
        /// subdivision. The long class is not checked against a file record.
        /// </summary>
        public bool IsEquals(DatiFileTabelleAp d) {
            // The same rule applies as in the other overload: two group rows never match.
            if (RigaGruppo == false || d.RigaGruppo == false) {
                if (string.Compare(ClasseCorta, d.ClasseArticolo) == 0) {
                    if (Suddivisione1 == d.Suddivisione1) {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
