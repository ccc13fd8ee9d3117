/*
 * Holds one measurement line of a register entry: its book type, registration number and
 * progressive numbers, RTF text, quantity, amount and quantity decimals, plus scratch values and a
 * list of attachments. The constructor creates both lists and then calls Init, which sets every
 * field to its starting value; MakeZero performs the same reset. IsEquals compares the identifying
 * and numeric fields. Assign copies every field from another instance and gives this instance its
 * own copies of the attachments.
 */
using System;
using System.Collections.Generic;

namespace ComWin2016.Calcoli.FilesComWin
{
    /// <summary>
    /// One measurement line of a register entry, with its attachments; the four temporary strings
    /// and the temporary value travel with it but are not part of equality.
    /// </summary>
    class DatiFileCdes
    {      
        private int _tLibro, _nReg, _nProgr, _nProgrSingolaMisura;
        private string _cdeRtf;
        private double _qta, _impo;
        private int _nDecQta;
        /// <summary>
        /// After Init this list holds exactly four entries, which StringaTemp1 to StringaTemp4 read
        /// at indices 0 to 3. A shorter list makes those properties throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private List<string> _strTmp;
        private double _valTmp1;
        private List<DatiAllegatoRegistrazione> _eAllegati; //lista contenente gli allegati alla registrazione

       #region Metodi Get e Set
       //-----------------------------------
       public int TipoLibro
       { get { return _tLibro; }
         set { _tLibro = value; }
       }
       //-----------------------------------
       public int NumeroRegistrazione
       { get { return _nReg; }
         set { _nReg = value; }
       }
       //-----------------------------------
       public int Progressivo
       { get { return _nProgr; }
         set { _nProgr = value; }
       }
       //-----------------------------------
       public int ProgressivoSingolaMisura
       {
           get { return _nProgrSingolaMisura; }
           set { _nProgrSingolaMisura = value; }
       }
       //-----------------------------------
       public string CdeRTF
       { get { return _cdeRtf; }
         set { _cdeRtf = value; }
       }
       //-----------------------------------
       public double Qta
       { get { return _qta; }
         set { _qta = value; }
       }
       //--------------------------------
       public double Importo
       { get { return _impo; }
         set { _impo = value; }
       }
       //-----------------------------------
       public int NumeroDecimaliQta
       { get { return _nDecQta; }
         set { _nDecQta = value; }
       }
       //--------------------------------
       public string StringaTemp1
       { get { return _strTmp[0]; }
         set { _strTmp[0] = value; }
       }
       //-------------------------------------------
       public string StringaTemp2
       { get { return _strTmp[1]; }
         set { _strTmp[1] = value; }
       }
       //-------------------------------------------
       public string StringaTemp3
       { get { return _strTmp[2]; }
         set { _strTmp[2] = value; }
       }
       //------------------------------------------
       public string StringaTemp4
       { get { return _strTmp[3]; }
         set { _strTmp[3] = value; }
       }
       //------------------------------------------
       public double ValoreTemp1
       { get { return _valTmp1; }
         set { _valTmp1 = value; }
       }
       //--------------------------------
       public List<DatiAllegatoRegistrazione> ElencoAllegati
       { get { return _eAllegati; }
         set { _eAllegati = value; }
       }
       //--------------------------------        
       public int NumeroTotaleAllegati
       {
           get { return ElencoAllegati.Count; }
       }
       //--------------------------------        
       public bool PresenzaAllegati
       {
           // Reads the field directly, so assigning null to ElencoAllegati makes this and
           // NumeroTotaleAllegati throw.
           get { return _eAllegati.Count != 0; }
       }
       #endregion
        //-----------------------------------
        public DatiFileCdes()
        {
            // The lists must exist before Init, which clears them and refills the four temporary
            // strings.
            _strTmp = new List<string>();
            ElencoAllegati = new List<DatiAllegatoRegistrazione>();
            Init();
        }
        //-----------------------------------
        public void Init()
        {
           // A new or reset line starts with book type -1, which DatiFileCreg treats as a book
           // rather than a variant. The numeric keys start at 0.
           TipoLibro = -1;
           NumeroRegistrazione = 0;
           Progressivo =  0;
           ProgressivoSingolaMisura = 0;
           CdeRTF = "";
           Qta = 0.0;
           Importo = 0.0;
           NumeroDecimaliQta = 0;
           // Clearing before refilling keeps the list at four entries when Init runs again through
           // MakeZero. Without the Clear, each call would append another four empty strings.
           _strTmp.Clear();
           for (int i = 0; i < 4; i++) _strTmp.Add("");
           ValoreTemp1 = 0.0;
           // The current list is cleared in place rather than replaced. A list that a caller
           // passed in through ElencoAllegati is therefore emptied as well.
           ElencoAllegati.Clear();
        }
        //-----------------------------------
        public void MakeZero()
        {
            // This resets the object exactly as Init does, including clearing the attachment list
            // in place.
            Init();
        }
       //-----------------------------------
        public bool IsEquals(DatiFileCdes ptr)
        {
            // ProgressivoSingolaMisura is not compared, so two lines that differ only there count
            // as equal. Qta and Importo use exact double equality, so a value computed as 0.1 +
            // 0.2 does not equal 0.3. A null ptr throws NullReferenceException.
            if ((TipoLibro == ptr.TipoLibro) && (NumeroRegistrazione == ptr.NumeroRegistrazione) &&
                (Progressivo == ptr.Progressivo) && (String.Compare(CdeRTF, ptr.CdeRTF) == 0) &&
                (Qta == ptr.Qta) && (Importo == ptr.Importo) && (NumeroDecimaliQta == ptr.NumeroDecimaliQta))
                return true;
            else
                return false;
        }
        //-----------------------------------
        public void Assign(DatiFileCdes ptr)
        {
           TipoLibro = ptr.TipoLibro; 
           NumeroRegistrazione = ptr.NumeroRegistrazione;
           // Unlike IsEquals, Assign copies the single-measure progressive too. After Assign,
           // IsEquals is true, but two lines that IsEquals reports as equal may still differ in
           // this field.
           ProgressivoSingolaMisura = ptr.ProgressivoSingolaMisura;
           Progressivo = ptr.Progressivo;
           CdeRTF = ptr.CdeRTF;
           Qta = ptr.Qta;
           Importo = ptr.Importo;
           NumeroDecimaliQta = ptr.NumeroDecimaliQta;
           // These lines write through the indexed properties, so both objects must hold four
           // temporary strings. Init guarantees this for any instance created by the constructor.
           StringaTemp1 = ptr.StringaTemp1;
           StringaTemp2 = ptr.StringaTemp2;
           StringaTemp3 = ptr.StringaTemp3;
           StringaTemp4 = ptr.StringaTemp4;
           ValoreTemp1 = ptr.ValoreTemp1;
           // Attachments are copied one by one into new objects, so later edits to the source list
           // do not reach this instance.
           ElencoAllegati.Clear();
           foreach (DatiAllegatoRegistrazione e in ptr.ElencoAllegati)
               ElencoAllegati.Add(new DatiAllegatoRegistrazione(e));
        }
    }
}
