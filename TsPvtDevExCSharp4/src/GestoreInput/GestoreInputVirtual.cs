/*
 * Lays out a grid of edit controls on a Canvas and moves values between that visible grid and a
 * larger PvtStructVirtual buffer. The grid is a matrix indexed from 1, in which pvt row a shows
 * buffer row a + RigaIniziale - 1 and pvt column c shows buffer column c. Callers first set the
 * grid size, then allocate it with AllocaRigheColonnePvt and create each column's controls with
 * AddColPvt. After that, CaricaDati fills the controls from the buffer and LeggiDati copies edits
 * back. SelezMv copies edits back and then routes navigation keys to virtual hooks, which in this
 * class do nothing and return true.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Grid;

using TsPvtDevExCSharp4.Pvt;
using TsPvtDevExCSharp4.Dati;

using ElreDex;
using ElreDex.Date;


namespace TsPvtDevExCSharp4.GestoreInput
	{
	//
	//
	//
	// La classe GestoreInputVirtual
	//
    public class GestoreInputVirtual
	    {
        
        /// <summary>
        /// Canvas that holds the cell controls. RemoveControlli takes them off its Children.
        /// </summary>
        private Canvas ptrCanvas;
        private GroupBox ptrGroupBox;
        
        /// <summary>
        /// Header borders, one per column. When this list is set, each border's Height decides row
        /// spacing in AddColPvt, and PvtMemo columns need the entry for their own column.
        /// </summary>
        private List<Border> vectCtrlFissi;
        
        /// <summary>
        /// Grid size in rows and columns, not counting the null slot 0.
        /// </summary>
        private int nRighePvt; //Numero di righe del pvt
        private int nColonnePvt;
        
        /// <summary>
        /// Matrix of cell controls indexed from 1. Row 0, and column 0 of each row, hold null.
        /// </summary>
        private List<List<PvtVirtualDevEx>> matPvt;

        /// <summary>
        /// Layout values that AddColPvt uses to place each control. Init sets their defaults.
        /// </summary>
        private int top1aRiga;
        private int hControllo;
        private int larghBordo;
        private int larghColonnaZero;
        private int lunghControllo;

        /// <summary>
        /// The buffer the grid shows. It must be set before CaricaDati, LeggiDati, DisplayCell or
        /// SetRigaFinale is called.
        /// </summary>
        private PvtStructVirtual datiColonne;
        /// <summary>
        /// rgIniziale is the buffer row shown in pvt row 1. When rgFinale is not 0, it is the last
        /// buffer row that LeggiDati writes back.
        /// </summary>
        private int rgIniziale;
        private int rgFinale;

        /// <summary>
        /// Buffer row and grid column of the focused cell, set by GetCellaAttiva.
        /// </summary>
        private int rgAttiva;
        private int colAttiva;

        /// <summary>
        /// SelezMv sets this flag when a Ctrl key arrives, and only a following End or Home clears
        /// it. So Ctrl+End and Ctrl+Home reach SelezMv as two separate key calls.
        /// </summary>
        private bool tastoCTRLpremuto;

        /// <summary>
        /// Column titles. RedimTitoleColonne sets how many there are.
        /// </summary>
        private List<TitoliColonne> titoColonne;

        /// <summary>
        /// Public list of Borders that Alloca creates empty.
        /// </summary>
        public List<Border> vectColProgr;

        protected Canvas PtrCanvas
            {
            get
                {
                return ptrCanvas;
                }
            set
                {
                ptrCanvas = value;
                }

            }
        protected GroupBox PtrGroupBox
            {
            get
                {
                return ptrGroupBox;
                }
            set
                {
                ptrGroupBox = value;
                }
            }

        protected List<Border> VectCtrlFissi // Gestore Intestazioni vettore
            {
            get
                {
                return vectCtrlFissi;
                }
            set
                {
                vectCtrlFissi = value;
                }

            }

        public int NumeroRighePvt
            {
            get
                {
                return nRighePvt;
                }

            set
                {
                nRighePvt = value;
                }
            }

        public int NumeroColonnePvt
            {
            get
                {
                return nColonnePvt;
                }
            set
                {
                nColonnePvt = value;
                }
            }
        public List<List<PvtVirtualDevEx>> MatricePvt
            {
            get
                {
                return matPvt;
                }
            set
                {
                matPvt = value;
                }

            }
        public int TopPrimaRiga
            {
            get
                {
                return top1aRiga;
                }

            set
                {
                top1aRiga = value;
                }

            }

        public int AltezzaControllo
            {
            get
                {
                return hControllo;
                }

            set
                {
                hControllo = value;
                }
            }

        public int Bordo
            {
            get
                {
                return larghBordo;
                }

            set
                {
                larghBordo = value;
                }

            }

        public int LarghezzaColonnaZero
            {
            get
                {
                return larghColonnaZero;
                }

            set
                {
                larghColonnaZero = value;
                }
            }

        public int LunghezzaControllo
            {
            get
                {
                return lunghControllo;
                }

            set
                {
                lunghControllo = value;
                }
            }

        public PvtStructVirtual BufferCol
            {
            get
                {
                return datiColonne;
                }

            set
                {
                datiColonne = value;
                }
            }

        public int RigaIniziale
            {
            get
                {
                return rgIniziale;
                }

            set
                {
                rgIniziale = value;
                }
            }

        public int RigaFinale
            {
            get
                {
                return rgFinale;
                }

            set
                {
                rgFinale = value;
                }
            }

        // PROPRIETA' PUBBLICHE
            public int RigaAttiva
                {
                get
                    {
                    return rgAttiva;
                    }

                set
                    {
                    rgAttiva = value;
                    }
                }

            public int ColonnaAttiva
                {
                get
                    {
                    return colAttiva;
                    }

                set
                    {
                    colAttiva = value;
                    }
                }

        public List<TitoliColonne> TitoliColonneInputVettore
            {
            get
                {
                return titoColonne;
                }
            }

        public List<Border> VectColonnaProgressivo
            {
            get
                {
                return vectColProgr;
                }

            }


        /// <summary>
        /// Use this constructor when the grid has fixed header borders. Row tops then follow each
        /// column's border height.
        /// </summary>
        public GestoreInputVirtual ( GroupBox ptrGrpBox, Canvas ptrCnv, List<Border> ptrVectBorder )
            {
            Init();
            Alloca();
            PtrGroupBox = ptrGrpBox;
            PtrCanvas = ptrCnv;
            VectCtrlFissi = ptrVectBorder;
            return;

            }

        /// <summary>
        /// Without header borders, row tops are computed from AltezzaControllo.
        /// </summary>
        public GestoreInputVirtual ( GroupBox ptrGrpBox, Canvas ptrCnv )
            {
            Init();
            Alloca();
            PtrGroupBox = ptrGrpBox;
            PtrCanvas = ptrCnv;
            RigaIniziale = 0;
            return;
            }

        private void Init()
            {
            ptrGroupBox = null;
            ptrCanvas = null;
            vectCtrlFissi = null;

            NumeroRighePvt = (int)0;
            NumeroColonnePvt = 0;
            MatricePvt = null;

            // With these defaults and no header borders, AddColPvt places pvt row 1 at top 35, row
            // 2 at 65, and column 3 at left 274.
            TopPrimaRiga = 5;
            AltezzaControllo = 30;
            Bordo = 2;
            LarghezzaColonnaZero = 30;
            LunghezzaControllo = 121;

            BufferCol = null;
            rgIniziale = 0;
            rgFinale = 0;

            rgAttiva = 0;
            colAttiva = 0;

            tastoCTRLpremuto = false;

            titoColonne = null;

            vectColProgr = null;

            return;
            }
        private void Alloca()
            {
            MatricePvt = new List<List<PvtVirtualDevEx>>();

            titoColonne = new List<TitoliColonne>();

            vectColProgr = new List<Border>();

            return;
            }

        private void SelectCaricaDati ( int col )
            {
            // Only int, double, bool, TsString and TsDate columns are loaded. Columns of any other
            // type leave their controls as they are.
            if ( BufferCol.TipoDato(col) == "int" )
                {
                CaricaDatiInt(col);
                }
            else
            if ( BufferCol.TipoDato(col) == "double" )
                {
                CaricaDatiDouble(col);
                }
            else
            if ( BufferCol.TipoDato(col) == "bool" )
                {
                CaricaDatiBool(col);
                }
            else
            if ( BufferCol.TipoDato(col) == "TsString" )
                {
                CaricaDatiTsString(col);
                }
            else
            if ( BufferCol.TipoDato(col) == "TsDate" )
                {
                CaricaDatiTsDate(col);
                }

            return;
            }

        private void CaricaDatiInt ( int col )
            {
            // Walks every pvt row, and a = 1 reads buffer row RigaIniziale. With RigaIniziale 11
            // and 10 pvt rows, buffer rows 11 to 20 are shown, so the buffer must hold that many
            // rows.
            for ( int a = 1; a < matPvt.Count; a++ )
                {
                MatricePvt[a][col].SetText((int)BufferCol.GetBufferPointerDate(a + RigaIniziale - 1, col));
                }

            return;
            }


        private void CaricaDatiDouble ( int col )
            {
            for ( int a = 1; a < matPvt.Count; a++ )
                {
                MatricePvt[a][col].SetText((double)BufferCol.GetBufferPointerDate(a + RigaIniziale - 1, col));
                }

            return;
            }

        private void CaricaDatiBool ( int col )
            {
            for ( int a = 1; a < matPvt.Count; a++ )
                {
                MatricePvt[a][col].SetText((bool)BufferCol.GetBufferPointerDate(a + RigaIniziale - 1, col));
                }

            return;
            }

        private void CaricaDatiTsString ( int col )
            {
            for ( int a = 1; a < matPvt.Count; a++ )
                {
                MatricePvt[a][col].SetText((string)BufferCol.GetBufferPointerDate(a + RigaIniziale - 1, col));
                }

            return;
            }

        private void CaricaDatiTsDate ( int col )
            {
            for ( int a = 1; a < matPvt.Count; a++ )
                {
                MatricePvt[a][col].SetText((TsCsDate)BufferCol.GetBufferPointerDate(a + RigaIniziale - 1, col));
                }

            return;
            }

        /// <summary>
        /// Returns RigaFinale when it is set. When it is 0, it falls back to the full window,
        /// RigaIniziale + NumeroRighePvt - 1, without comparing that to the buffer size.
        /// </summary>
        private int GetRigaFinale ()
            {
            int rgFinale;

            rgFinale = RigaFinale;

            if ( rgFinale == 0 )
                {
                rgFinale = RigaIniziale + NumeroRighePvt - 1;
                }

            return rgFinale;
            }

        private void LeggiDatiInt ( int col )
            {
            // Writes buffer rows RigaIniziale through GetRigaFinale(), which is evaluated again on
            // each pass, taking each value from pvt row a - RigaIniziale + 1. With RigaIniziale 11
            // and RigaFinale 15, only pvt rows 1 to 5 are read.
            for ( int a = RigaIniziale; a <= GetRigaFinale(); a++ )
                {
                BufferCol.MatriceDati[a][col].Assign(matPvt[a - RigaIniziale + 1][col].GetTextInt());
                }

            return;
            }

        private void LeggiDatiDouble ( int col )
            {
            for ( int a = RigaIniziale; a <= GetRigaFinale(); a++ )
                {
                BufferCol.MatriceDati[a][col].Assign(matPvt[a - RigaIniziale + 1][col].GetTextDouble());
                }

            return;
            }

        private void LeggiDatiBool ( int col )
            {
            for ( int a = RigaIniziale; a <= GetRigaFinale(); a++ )
                {
                BufferCol.MatriceDati[a][col].Assign(matPvt[a - RigaIniziale + 1][col].GetTextBool());
                }

            return;
            }

        private void LeggiDatiTsString ( int col )
            {
            for ( int a = RigaIniziale; a <= GetRigaFinale(); a++ )
                {
                // TsString columns are read with GetTextChar.
                BufferCol.MatriceDati[a][col].Assign(matPvt[a - RigaIniziale + 1][col].GetTextChar());
                }

            return;
            }

        private void LeggiDatiTsDate ( int col )
            {
            for ( int a = RigaIniziale; a <= GetRigaFinale(); a++ )
                {
                BufferCol.MatriceDati[a][col].Assign(matPvt[a - RigaIniziale + 1][col].GetTextDate());
                }

            return;
            }

        ///////////////////////////////////////////////////
        //
        // DISPLAY DEI Dati

        private void DisplayDatiInt ( int riga, int col )
            {
            // riga is an absolute buffer row and must lie inside the visible window. For example,
            // riga 13 with RigaIniziale 11 goes to pvt row 3.
            matPvt[riga - RigaIniziale + 1][col].SetText((int)BufferCol.GetBufferPointerDate(riga, col));
            }

        private void DisplayDatiDouble ( int riga, int col )
            {
            matPvt[riga - RigaIniziale + 1][col].SetText((double)BufferCol.GetBufferPointerDate(riga, col));
            }

        private void DisplayDatiBool ( int riga, int col )
            {
            matPvt[riga - RigaIniziale + 1][col].SetText((bool)BufferCol.GetBufferPointerDate(riga, col));
            }

        private void DisplayDatiTsString ( int riga, int col )
            {
            matPvt[riga - RigaIniziale + 1][col].SetText((string)BufferCol.GetBufferPointerDate(riga, col));
            }

        private void DisplayDatiTsDate ( int riga, int col )
            {
            matPvt[riga - RigaIniziale + 1][col].SetText((TsCsDate)BufferCol.GetBufferPointerDate(riga, col));
            }

        public bool GetCellaAttiva()
            {
            // Scans the grid for the control that has focus. When no control has focus, RigaAttiva
            // and ColonnaAttiva keep their previous values and the method still returns true.
            for (int r = 1; r <= NumeroRighePvt; r++)
                {
                for (int c = 1; c <= NumeroColonnePvt; c++)
                    {
                    if (MatricePvt[r][c].IsFocusedTextEditor())
                        {
                        RigaAttiva = RigaIniziale + r - 1;      // adegua la riga dell'area pvt verso l'area vettore
                        ColonnaAttiva = c;
                        r = NumeroRighePvt + 1;                 // esco dal for di riga
                        break;                                  // esco dal for di col di prima
                        }
                    }
                }

            return true;
            }

        ///////////////////////////////////////////////////
        //
        // DISPLAY DI UNA CELLA: riga assoluta

        protected void DisplayCell ( int riga, int col )
            {
            // Same type dispatch as SelectCaricaDati, applied to a single cell.
            if ( BufferCol.TipoDato(col) == "int" )
                {
                DisplayDatiInt(riga, col);
                }
            else
            if ( BufferCol.TipoDato(col) == "double" )
                {
                DisplayDatiDouble(riga, col);
                }
            else
            if ( BufferCol.TipoDato(col) == "bool" )
                {
                DisplayDatiBool(riga, col);
                }
            else
            if ( BufferCol.TipoDato(col) == "TsString" )
                {
                DisplayDatiTsString(riga, col);
                }
            else
            if ( BufferCol.TipoDato(col) == "TsDate" )
                {
                DisplayDatiTsDate(riga, col);
                }

            return;
            }



        // Allocazione righe e colonne del Pvt
        public virtual void AllocaRigheColonnePvt ()
            {
            // Redimensiona righe
            MatricePvt.Clear();
            // Slot 0 stays null so that rows and columns count from 1. Cells stay null until
            // AddColPvt creates them, so this must run after NumeroRighePvt and NumeroColonnePvt
            // are set and before AddColPvt.
            MatricePvt.Add(null);
            for (int r = 1; r <= NumeroRighePvt; r++)
                {
                MatricePvt.Add(new List<PvtVirtualDevEx>());
                MatricePvt[r].Add(null);           // Per Fortran-like indexing
                for (int c = 1; c <= NumeroColonnePvt; c++) // Redimensiona colonne
                    {
                    MatricePvt[r].Add(null);
                    }
                }

            }

        public void RedimTitoleColonne ( int n )
            {
            TitoliColonneInputVettore.Clear();
            // Builds n + 1 entries, so the titles for columns 1 to n sit at their own index, with
            // entry 0 alongside them.
            for ( int c = 0; c <= n; c++ )
                {
                TitoliColonneInputVettore.Add(new TitoliColonne());
                }

            return;
            }

        public void AddColPvt ( int col, string tpvt, int nCharMax, int dec = 0 )
            {
            // Without a range, Pvr and Pvi cells get 0.0 as both their minimum and maximum.
            AddColPvt(col, tpvt, 0.0, 0.0, nCharMax, dec);
            }

        public void AddColPvt ( int col, string tpvt, double vi, double vf, int nCharMax, int nDec = 0 )
            {
             // Nota sulla verifica del Controllo in uso - Se non ci sono controlli fissi
            // ogni cella ha una sua Top calcolata con l'altezza standard del controllo.
            // In caso contrario per tutti i controlli a seguire la prima riga
            // ha la Top calcolata con l'altezza del controllo fisso della colonna
            // Il controllo viene creato di seguito nella matrice dei Pvt

            int r, topControllo, sinistroControllo;

            for ( r = 1; r <= NumeroRighePvt; r++ )
                {
                if ( VectCtrlFissi != null )
                    {
                    // This equals TopPrimaRiga + r * height, which leaves the first height band
                    // for the header. With a border height of 40 and TopPrimaRiga 5, row 2 sits at
                    // 85.
                    topControllo = TopPrimaRiga + Convert.ToInt32(VectCtrlFissi[col].Height) + (r - 1) * Convert.ToInt32(VectCtrlFissi[col].Height);
                    }
                else
                    {
                    topControllo = TopPrimaRiga + AltezzaControllo + (r - 1) * AltezzaControllo;
                    }

                // Column offsets start after the border and the column-zero width, adding one
                // LunghezzaControllo for each earlier column.
                sinistroControllo = Bordo + LarghezzaColonnaZero + (col - 1) * LunghezzaControllo;

                // A type string that matches none of the branches leaves the cell as it was, which
                // is null after AllocaRigheColonnePvt.
                if ( String.Compare(tpvt, "Pvt") == 0 )
                    {
                    MatricePvt[r][col] = new PvtDevEx(this, topControllo, sinistroControllo, LunghezzaControllo, nCharMax, 0);
                    }
                else
                    if ( tpvt == "PvtUpper" )
                    {
                    MatricePvt[r][col] = new PvtUpDevEx(this, topControllo, sinistroControllo, LunghezzaControllo, nCharMax);
                    }
                else
                    if ( tpvt == "PvtLookUpEdit" )
                    {
                    MatricePvt[r][col] = new PvtLookUpEditDevEx(this, topControllo, sinistroControllo, LunghezzaControllo, nCharMax);
                    }
                else
                    if ( tpvt == "PvtMemo" )
                    {
                    // PvtMemo also takes the header border height of its column, so this branch
                    // needs VectCtrlFissi.
                    MatricePvt[r][col] = new PvtMemo(this, topControllo, sinistroControllo, LunghezzaControllo, nCharMax, Convert.ToInt32(VectCtrlFissi[col].Height));
                    }
                else
                    if ( String.Compare(tpvt, "Pvr") == 0 )
                    {
                    MatricePvt[r][col] = new PvrDevEx(this, topControllo, sinistroControllo, LunghezzaControllo, nCharMax, nDec);
                    // Only Pvr and Pvi cells receive the numeric range.
                    MatricePvt[r][col].ValoreNumericoMinimo = vi;
                    MatricePvt[r][col].ValoreNumericoMassimo = vf;
                    }
                else
                    if ( String.Compare(tpvt, "Pvi") == 0 )
                    {
                    MatricePvt[r][col] = new PviDevEx(this, topControllo, sinistroControllo, LunghezzaControllo, nCharMax);
                    MatricePvt[r][col].ValoreNumericoMinimo = vi;
                    MatricePvt[r][col].ValoreNumericoMassimo = vf;
                    }
                else
                    if ( String.Compare(tpvt, "Pvd") == 0 )
                    {
                    MatricePvt[r][col] = new PvdDevEx(this, topControllo, sinistroControllo, LunghezzaControllo);
                    }
                else
                    if ( String.Compare(tpvt, "Pvs") == 0 )
                    {
                    MatricePvt[r][col] = new PvsDevEx(this, topControllo, sinistroControllo, LunghezzaControllo);
                    }

                }         // fine r

            return;
            }

        // Caricamento dati nelle colonne visibili tenendo conto del vettore da posizionare a video

        public virtual void CaricaDati ()
            {
            // Pvt column c is loaded from buffer column c for every buffer column, so the grid
            // must have at least NumeroMembri columns.
            for ( int col = 1; col <= BufferCol.NumeroMembri; col++ )
                {
                SelectCaricaDati(col);
                }

            return;
            }

        // Lettura dati nelle colonne visibili copiandoli in vettore buffer

        public void LeggiDati()
	        {
	        // Copies each buffer column back from the grid, over the rows that GetRigaFinale
	        // allows.
	        for (int col = 1; col <= BufferCol.NumeroMembri; col++)
		        {
		        SelectLeggiDati(col);
                }

	        return;
	        }
        public void SelectLeggiDati ( int col )
            {
            if ( BufferCol.TipoDato(col) == "int" )
                {
                LeggiDatiInt(col);
                }
            else
            if ( BufferCol.TipoDato(col) == "double" )
                {
                LeggiDatiDouble(col);
                }
            else
            if ( BufferCol.TipoDato(col) == "bool" )
                {
                LeggiDatiBool(col);
                }
            else
            if ( BufferCol.TipoDato(col) == "TsString" )
                {
                LeggiDatiTsString(col);
                }
            else
            if ( BufferCol.TipoDato(col) == "TsDate" )
                {
                LeggiDatiTsDate(col);
                }

            return;
            }

        public bool SelezMv ( Key tasto )
            {
            bool ok = true;

            // GetCellaAttiva runs first so that the hooks and the Tab check see the cell that
            // currently has focus.
            if ( GetCellaAttiva() )
                {
                if (tasto == Key.Down)
                    {
                    // Copying edits into the buffer before each move keeps them if the move
                    // reloads the grid from the buffer.
                    LeggiDati();
                    ok = KeyFrecciaGiu(0);
                    }
                else
                if ( tasto == Key.Up )
                    {
                    LeggiDati();
                    ok = KeyFrecciaSu(0);
                    }
                else
                if ( tasto == Key.LeftCtrl || tasto == Key.RightCtrl )
                    {
                    tastoCTRLpremuto = true;
                    }
                else
                if ( tastoCTRLpremuto && tasto == Key.End )
                    {
                    tastoCTRLpremuto = false;
                    LeggiDati();
                    ok = KeyCtrlEnd();
                    }
                else
                if ( tastoCTRLpremuto && tasto == Key.Home )
                    {
                    tastoCTRLpremuto = false;
                    LeggiDati();
                    ok = KeyCtrlHome();
                    }
                else
                if ( tasto == Key.Return )
                    {
                    // invertito sx -> dx
                    LeggiDati();
                    ok = KeyCtrlFrecciaDx();
                    }
                else
                if ( tastoCTRLpremuto == false && tasto == Key.Next )
                    {
                    LeggiDati();
                    ok = KeyFrecciaPgDn();
                    }
                else
                if ( tastoCTRLpremuto == false && tasto == Key.Prior )
                    {
                    LeggiDati();
                    ok = KeyFrecciaPgUp();
                    }
                else
                if ( tasto == Key.Tab )
                    {
                    // Tab only validates the focused cell. With RigaIniziale 11 and RigaAttiva 13,
                    // it checks pvt row 3.
                    ok = MatricePvt[RigaAttiva - RigaIniziale + 1][ColonnaAttiva].IsValoriCorretti();
                    }
                }

            // ok stays true for keys not listed here. Otherwise it is the result of the hook or of
            // the validation.
            return ok;
            }

        public int SetRigaFinale () // Dipende dalla funzione AggiornaAllocOggetti per Pvi e Pvr che fa AddColPvt e ClearPannello
            {
            // Clamps the last shown row to the buffer's last index. With RigaIniziale 11, 10 pvt
            // rows and a buffer Count of 16, RigaFinale becomes 15 rather than 20.
            RigaFinale = RigaIniziale + NumeroRighePvt - 1;

            if ( RigaFinale > BufferCol.MatriceDati.Count - 1 )
                {
                RigaFinale = BufferCol.MatriceDati.Count - 1;
                }

            return RigaFinale;
            }

        public virtual void RemoveControlli ()
            {
            // Starts at 1 to skip the null row 0 and column 0. Each slot is reset to null, but the
            // matrix keeps its shape so AddColPvt can fill it again.
            for ( int r = 1; r < MatricePvt.Count; r++ )
                {
                for ( int c = 1; c < MatricePvt[r].Count; c++ )
                    {
                    if ( MatricePvt[r][c] != null )
                        {
                        PtrCanvas.Children.Remove( (UIElement)MatricePvt[r][c] );
                        }
                    MatricePvt[r][c] = null;
                    }
                }

            return;
            }

        /// <summary>
        /// These navigation hooks do nothing in this class and return true, so SelezMv reports
        /// success unless an override returns false.
        /// </summary>
        virtual public bool KeyFrecciaGiu ( int chiama = 0 )
            {
            return true;
            }

        virtual public bool KeyFrecciaSu ( int chiama = 0)
            {
            return true;
            }

        virtual public bool KeyCtrlEnd ()
            {
            return true;
            }

        virtual public bool KeyCtrlHome ()
            {
            return true;
            }

        virtual public bool KeyCtrlFrecciaSx ()
            {
            return true;
            }

        virtual public bool KeyCtrlFrecciaDx ()
            {
            return true;
            }

        virtual public bool KeyFrecciaPgDn ()
            {
            return true;
            }

        virtual public bool KeyFrecciaPgUp ()
            {
            return true;
            }

        /// <summary>
        /// These further hooks also have empty bodies in this class.
        /// </summary>
        virtual public void CreateEdit ()
            {
            return;
            }

        virtual public void GenerateOrder ( bool noAdattaPannello = true )
            {
            return;
            }

        virtual public void SetDati( object v )
            {
            return;
            }

        virtual public void GetDati(object v)
            {
            return;
            }

        virtual public bool TsAction ()
            {
            return true;
            }

        virtual public void Display()
            {
            return;
            }

        public virtual void SetDataSourceLookUpEdit ( object obj )
            {
            return;
            }
        } // chiusura GestoreInput
	}
