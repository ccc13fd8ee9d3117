/*
 * Converts a Primus .PWE file into a new ComWin job. A subclass reads the source lines with
 * LeggiFilePWE and checks the header with VerificaFileCorretto. It then fills the protected lists
 * with general data, partitions, price-list articles and measurement registrations. It calls
 * GeneraNuovoLavoro, then the Memorizza methods, which write each list into the job's files
 * through the shared GestoreDialoghiLavoro. Each Memorizza step opens database 0 and closes it
 * again before returning. Formula and ConvertiClasse turn Primus measure fields and class codes
 * into ComWin form, and DisposeDati releases the dialog manager at the end.
 */
using System;
using TsLibreriaGenericaCSharp.ConversioneValori;
using System.Collections.Generic;
using ComWin2016.Calcoli.Conversioni.Comune;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Files.ABase;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Definizioni;


namespace ComWin2016.Calcoli.Conversioni.Primus
{
  // la classe può :
  // leggere preaventivamente l'oggetto formato solo dai primi 3 livelli
  // contare il nro di articoli presenti, per precostituire i vettori adeguati
  // leggere ogni articolo primus, assegnandolo ad un preciso vettore con il relativo registro di misurazioni
  // memorizzare i dati dello spam - codici - percorsi vari - estrarre il nome del lavoro

  // ripartizione sono quelle del capitolo
  // ci dà un solo livello di ripartizione: i capitoli con il titolo+ n° in sequenza
  // articoli con registro misure e classe delle ripartizioni
  // articoli di elenco senza codici di ripartizione .....
  // oggetto ed impresa
  /////////////////////////////////////////////////////////////////////////
  internal class ConvertiFilePrimusPWE : ConvertiVirtual
  {
    #region private

    /// <summary>
    /// Source lines as split by LeggiFilePWE; blank lines are kept, so subclass parsers can address
    /// lines by position.
    /// </summary>
    private string[] _vectRighe;
    private PrimusDatiGenerali _prDtg;
    /// <summary>
    /// Level-1 partition entries; each reuses PrimusDatiGenerali with Citta holding the code and
    /// Committente the description, which is how MemorizzaRipartizioni reads them. Levels 2 and 3
    /// use the same layout.
    /// </summary>
    private List<PrimusDatiGenerali> _vectRipa1;
    private List<PrimusDatiGenerali> _vectRipa2;
    private List<PrimusDatiGenerali> _vectRipa3;

    private List<DatiFileDt5Cla> _vectEp;
    /// <summary>
    /// Registrations with class, partition codes, computed quantity and measure lines;
    /// MemorizzaRegistrazioni numbers them from 1 in this order.
    /// </summary>
    private List<PrimusRegistrazione> _vectReg;
    /// <summary>
    /// Created in Alloca and used by every Memorizza step; DisposeDati releases it and sets it to
    /// null, so those steps cannot run again on this instance.
    /// </summary>
    private GestoreDialoghiLavoro _gstDialoghiLavoro;


    #endregion private
    #region protected

    protected string[] VettoreRighePWE
    {
      get { return _vectRighe; }
      set { _vectRighe = value; }
    }

    protected PrimusDatiGenerali PrimusDTG
    {
      get { return _prDtg; }
      set { _prDtg = value; }
    }

    protected List<PrimusDatiGenerali> VettoreRipa1
    {
      get { return _vectRipa1; }
      set { _vectRipa1 = value; }
    }

    protected List<PrimusDatiGenerali> VettoreRipa2
    {
      get { return _vectRipa2; }
      set { _vectRipa2 = value; }
    }

    protected List<PrimusDatiGenerali> VettoreRipa3
    {
      get { return _vectRipa3; }
      set { _vectRipa3 = value; }
    }

    protected List<DatiFileDt5Cla> VettoreArticoli
    {
      get { return _vectEp; }
      set { _vectEp = value; }
    }

    protected List<PrimusRegistrazione> VettoreRegistrazioni
    {
      get { return _vectReg; }
      set { _vectReg = value; }
    }

    /// <summary>
    /// Builds a measure expression from one measure line's fields, leaving out the last field,
    /// which callers read as the quantity. A non-empty first field becomes a label followed by a
    /// colon. Later non-empty fields are joined with '*': those with an operator go in parentheses,
    /// and plain fields containing "0000" are dropped. Dots then become commas and the trailing '*'
    /// is removed. Example: {"Muro","2.5","3","","1+1","7.5"} gives "Muro:2,5*3*(1+1)"; a
    /// one-element array gives "".
    /// </summary>
    protected string Formula(string[] _vect)
    {
      int i;
      string str = "";

      for (i = 0; i < _vect.Length - 1; i++ )
      {
        if (i == 0 && _vect[i].Length != 0)
        {
          str = str + _vect[i] + ":";
        }
        else if (_vect[i].Length != 0)
        {
          if (PresentiOperatori(_vect[i]))
          {
            // '-' counts as an operator, so a negative value such as -2 is written as (-2).
            str = str + "(" + _vect[i] + ")*";
          }
          else if (_vect[i].IndexOf("0000") == -1)
          {
            str = str + _vect[i] + "*";
          }
        }
      }

      if( str.Length != 0 )
      {
        str = str.Replace('.', ',');
        if (str.Substring(str.Length-1, 1) == "*")
        {
          str = str.Substring(0, str.Length-1);
        }
      }

      return str;
    }
    #endregion protected

    #region public

    public ConvertiFilePrimusPWE()
    {
      Init();
      Alloca();
    }

    #endregion public
    #region private

    private void Init()
    {
      _vectRighe = null;

      PrimusDTG = null;
      VettoreRipa1 = null;
      VettoreRipa2 = null;
      VettoreRipa3 = null;
      VettoreArticoli = null;
      VettoreRegistrazioni = null;
    }

    private void Alloca()
    {
      PrimusDTG = new PrimusDatiGenerali();
      VettoreRipa1 = new List<PrimusDatiGenerali>();
      VettoreRipa2 = new List<PrimusDatiGenerali>();
      VettoreRipa3 = new List<PrimusDatiGenerali>();

      VettoreArticoli = new List<DatiFileDt5Cla>();
      VettoreRegistrazioni = new List<PrimusRegistrazione>();

      _gstDialoghiLavoro = new GestoreDialoghiLavoro();
    }


    #endregion private
    #region protected

    /// <summary>
    /// Reads all of NomeFileSorgente and splits only on "\r\n", so a file with bare "\n" endings
    /// becomes a single element; StringSplitOptions.None keeps blank lines as empty strings.
    /// </summary>
    protected virtual void LeggiFilePWE()
    {
      string buf;
      using (System.IO.StreamReader sr = new System.IO.StreamReader(NomeFileSorgente))
      {
        buf = sr.ReadToEnd();
      }

      string[] _strRiga = new string[] {"\r\n"};
      VettoreRighePWE = buf.Split(_strRiga, StringSplitOptions.None);
    }

    protected virtual bool VerificaFileCorretto()
    {
      return true;
    }

    /// <summary>
    /// Any of * / + - ( ) counts; Formula uses this to decide on parentheses.
    /// </summary>
    protected virtual bool PresentiOperatori(string str)
    {
      if (str.IndexOf('*') != -1 || str.IndexOf('/') != -1 ||
          str.IndexOf('+') != -1 || str.IndexOf('-') != -1 ||
          str.IndexOf('(') != -1 || str.IndexOf(')') != -1)
      {
        return true;
      }
      return false;
    }


    /// <summary>
    /// Must run before every Memorizza step, since they all write into the job created here;
    /// false when the job cannot be created.
    /// </summary>
    protected bool GeneraNuovoLavoro()
    {
      MessaggioElaborazione("Generazione del Lavoro Nuovo");
      _gstDialoghiLavoro.DatiPathLavoro = PtrDatiCreazioneNuovoLavoro;
      _gstDialoghiLavoro.IDLavoro = 0;
      if (!_gstDialoghiLavoro.CreaNuovoLavoro(false)) return false;
      _gstDialoghiLavoro.InizializzaDatiGenElencoPrezzi();
      _gstDialoghiLavoro.InizializzaDatiGeneraliLavoro();
      _gstDialoghiLavoro.CopiaArchiviDiBase();
      return true;
    }

    /// <summary>
    /// Needs the job from GeneraNuovoLavoro; it opens database 0 through VerifyOpen, writes client,
    /// city, province, company and object, sets the partition levels and closes database 0.
    /// </summary>
    protected void MemorizzaDatiGenerali()
    {
      MessaggioElaborazione("Memorizzazione dei Dati Generali del Lavoro");
      _gstDialoghiLavoro.VerifyOpen(0);
      FileDatiGeneraliLavoro _dtg = _gstDialoghiLavoro.PtrFileDatiGeneraliLavoro;

      _dtg.SetComittente(PrimusDTG.Committente);
      _dtg.SetComuneEnteApp(PrimusDTG.Citta);
      _dtg.SetProvincia(PrimusDTG.Provincia);
      _dtg.SetRagSocImpresa(PrimusDTG.Impresa);

      string obj = PrimusDTG.Oggetto;
      // per mantenermi nelle lunghezze a 256 ho diviso l'oggetto in 4 parti da 64 car. ognuna
      int i = 0;
      // Example: a 150-character object gives NomeOpera1 with characters 0–63, NomeOpera2 with
      // 64–127 and NomeOpera3 with the last 22. After the fourth chunk the loop keeps cutting but
      // writes nothing, so text past 256 characters is dropped.
      while (obj.Length != 0)
      {
        i++;
        if (obj.Length > 64)
        {
          if (i == 1)
          {
            _dtg.SetNomeOpera1(obj.Substring(0, 64));
          }
          else if (i == 2)
          {
            _dtg.SetNomeOpera2(obj.Substring(0, 64));
          }
          else if (i == 3)
          {
            _dtg.SetNomeOpera3(obj.Substring(0, 64));
          }
          else if (i == 4)
          {
            _dtg.SetNomeOpera4(obj.Substring(0, 64));
          }
          obj = obj.Substring(64);
        }
        else
        {
          if (i == 1)
          {
            _dtg.SetNomeOpera1(obj);
          }
          else if (i == 2)
          {
            _dtg.SetNomeOpera2(obj);
          }
          else if (i == 3)
          {
            _dtg.SetNomeOpera3(obj);
          }
          else if (i == 4)
          {
            _dtg.SetNomeOpera4(obj);
          }
          obj = "";
        }
      }

      // conto per stabilire se ci sono ripartizioni
      int _conta = 0;
      // This is the number of non-empty lists, not the highest level used: with only levels 1 and
      // 3 filled it is 2. With none filled, the new job's partition settings are left unchanged.
      _conta = _conta + (VettoreRipa1.Count == 0 ? 0 : 1);
      _conta = _conta + (VettoreRipa2.Count == 0 ? 0 : 1);
      _conta = _conta + (VettoreRipa3.Count == 0 ? 0 : 1);

      if (_conta != 0)
      {
        _dtg.SetUtilizzoRipartizioni(true);
        _dtg.SetNumeroLivelliRipartizioni(_conta);
      }

      _gstDialoghiLavoro.PtrAllocaDB.Close(0);
    }


    /// <summary>
    /// Appends every entry of levels 1 to 3 in list order, with its level number and the code from
    /// Citta, and puts the Committente description into both the query and RTF fields. One record
    /// object is reused, with each field set again before each append.
    /// </summary>
    protected void MemorizzaRipartizioni()
    {
      MessaggioElaborazione("Memorizzazione delle Ripartizioni");
      _gstDialoghiLavoro.PtrAllocaDB.Open(0);
      FileRipartizioni _frp = _gstDialoghiLavoro.PtrFileRipartizioni;
      DatiFileRipartizioni _dfr = new DatiFileRipartizioni();

      List<PrimusDatiGenerali> _prRipa = null;
      for (int k = 1; k <= 3; k++)
      {
        switch (k)
        {
          case 1:
            _prRipa = VettoreRipa1;
            break;
          case 2:
            _prRipa = VettoreRipa2;
            break;
          case 3:
            _prRipa = VettoreRipa3;
            break;
        }

        foreach (PrimusDatiGenerali _t in _prRipa)
        {
          _dfr.LivelloRipartizione = k;
          _dfr.Codice = _t.Citta;
          _dfr.DescrizioneQUERY = _dfr.DescrizioneRTF = _t.Committente;

          _frp.ScriviRecordAppend(_dfr);
        }
      }

      _gstDialoghiLavoro.PtrAllocaDB.Close(0);
    }

    /// <summary>
    /// Merges article units into the job's existing units. A stored unit matched by an article gets
    /// rounding 2. An unmatched article unit is added once, because later articles with the same
    /// code find it in the list. The match is case-sensitive. Every unit in the merged list,
    /// including ones no article uses, is then updated by its DescrUm value or appended when the
    /// update returns false.
    /// </summary>
    protected void MemorizzaUnitaMisura()
    {
      MessaggioElaborazione("Memorizzazione delle Unità di Misura");
      _gstDialoghiLavoro.PtrAllocaDB.Open(0);
      FileUnitaMisura _fUM = _gstDialoghiLavoro.PtrMagazzino.PtrFileUnitaMisura;
      List<DatiFileUnitaMisura> _vectUnMis = new List<DatiFileUnitaMisura>();

      _fUM.ElencoUnitaMisura(_vectUnMis, true);

      bool _appoggio;
      foreach (DatiFileDt5Cla _art in VettoreArticoli)
      {
        _appoggio = false;
        foreach (DatiFileUnitaMisura _um in _vectUnMis)
        {
          if (String.Compare(_art.UnitaMisura, _um.Codice) == 0)
          {
            _um.Arrotondamento = 2;
            _appoggio = true;
          }
        }
        if (!_appoggio)
        {
					_vectUnMis.Add(new DatiFileUnitaMisura());
          _vectUnMis[_vectUnMis.Count - 1].Codice = _art.UnitaMisura;
          _vectUnMis[_vectUnMis.Count - 1].Arrotondamento = 2;
        }
      }

      string _qry;
      foreach (DatiFileUnitaMisura _um in _vectUnMis)
      {
        _qry = "DescrUm='" + _fUM.VerificaStringa(_um.Codice) + "'";
        if (!_fUM.ScriviRecordUpDate(_um, _qry))
        {
          _fUM.ScriviRecordAppend(_um);
        }
      }

      _gstDialoghiLavoro.PtrAllocaDB.Close(0);
    }

    /// <summary>
    /// Each article gets a class record and a description record, linked through the same long
    /// class. The Primus code is normalised by ConvertiClasse and expanded by ClasseArticolo into
    /// short and long class, and the access key is cleared.
    /// </summary>
    protected void MemorizzaElencoPrezzi()
    {
      MessaggioElaborazione("Memorizzazione degli Articoli di Elenco Prezzi");
      _gstDialoghiLavoro.PtrAllocaDB.Open(0);
      // memorizzo gli articoli con gli stessi parametri dell'Elenco Prezzi di Base.
      // considero le quantità = 0

      int _ctr = 0;
      ClasseArticolo _clsAlloc = new ClasseArticolo();
      FileDt5Cla _fileCla = _gstDialoghiLavoro.PtrLavoro.PtrMagazzino.PtrFileDt5Cla;
      FileDt5Des _fileDes = _gstDialoghiLavoro.PtrLavoro.PtrMagazzino.PtrFileDt5Des;

      DatiFileDt5Cla _dtCla = new DatiFileDt5Cla(0);
      DatiFileDt5Des _dtDes = new DatiFileDt5Des();

      foreach (DatiFileDt5Cla _appArt in VettoreArticoli)
      {
        _ctr++;
        _clsAlloc.Assign(ConvertiClasse(_appArt.ClasseCorta));
        _dtCla.Assign(_appArt);
        _dtCla.ClasseCorta = _clsAlloc.ClasseCorta;
        _dtCla.ClasseLunga = _clsAlloc.ClasseLunga;
        _dtCla.ChiaveAccesso = "";
        _fileCla.ScriviRecordAppend(_dtCla);

        _dtDes.ClasseLunga = _dtCla.ClasseLunga;
        _dtDes.DescrizioneQRY = _dtCla.DescrizioneQRY;
        _dtDes.DescrizioneRTF = _dtCla.DescrizioneRTF;
        _fileDes.ScriviRecordAppend(_dtDes);
      }
      _gstDialoghiLavoro.PtrAllocaDB.Close(0);
    }

    /// <summary>
    /// Each registration becomes a computation-book header numbered from 1 in list order. Its
    /// measure lines carry the same number, which is what ties them to the header. The final count
    /// is stored as the job's number of registrations.
    /// </summary>
    protected void MemorizzaRegistrazioni()
    {
      _gstDialoghiLavoro.PtrAllocaDB.Open(0);

      int _ctr = 0;
      ClasseArticolo _clsAlloc = new ClasseArticolo();
      FileCreg _fileCreg = _gstDialoghiLavoro.PtrLavoro.PtrFileCreg;
      FileCdes _fileCdes = _gstDialoghiLavoro.PtrLavoro.PtrFileCdes;
      FileDatiGeneraliLavoro _fileGen = _gstDialoghiLavoro.PtrLavoro.PtrFileDatiGeneraliLavoro;

      DatiFileCreg _creg = new DatiFileCreg();
      DatiFileCdes _cdes = new DatiFileCdes();

      foreach (PrimusRegistrazione _appReg in _vectReg)
      {
        _ctr++;
        _clsAlloc.Assign(ConvertiClasse(_appReg.DatiGenerali.ClasseCorta));

        _creg.TipoLibro = DefinizioneTipoLibro.N_COMPUTO;
        _creg.ClasseCorta = _clsAlloc.ClasseCorta;
        _creg.ClasseLunga = _clsAlloc.ClasseLunga;
        _creg.QuantitaCalcolata = _appReg.DatiGenerali.QuantitaCalcolata;
        _creg.NumeroRegistrazione = _ctr;
        _creg.CodiceRipartizione1 = _appReg.DatiGenerali.CodiceRipartizione1;
        _creg.CodiceRipartizione2 = _appReg.DatiGenerali.CodiceRipartizione2;
        _creg.CodiceRipartizione3 = _appReg.DatiGenerali.CodiceRipartizione3;
        _creg.NumeroSal = 999;

        _fileCreg.ScriviRecordAppend(_creg);
        foreach (DatiFileCdes _appMis in _appReg.VettoreMisure)
        {
          _cdes.TipoLibro = DefinizioneTipoLibro.N_COMPUTO;
          _cdes.NumeroRegistrazione = _ctr;
          _cdes.CdeRTF = _appMis.CdeRTF;
          _cdes.Qta = _appMis.Qta;
          _fileCdes.ScriviRecordAppend(_cdes);
        }
      }

      _fileGen.SetNumeroRegistrazioniLavoro(_ctr);

      _gstDialoghiLavoro.PtrAllocaDB.Close(0);
    }

    /// <summary>
    /// Upper-cases the code and turns spaces, '+' and '-' into dots, collapsing doubled dots in one
    /// pass. It then splits each segment longer than 4 characters once, after its fourth character.
    /// Example: "a 12345-b" becomes "A.12345.B" and then "A.1234.5.B". Three dots in a row still
    /// leave two, which produce an empty segment, and "" returns "".
    /// </summary>
    protected string ConvertiClasse(string cl)
    {
      string _ret = "";
      int i;

      string[] _app = cl.ToUpper().Replace(' ', '.').Replace('+', '.').Replace('-', '.').Replace("..", ".").Split(new char[] { '.' });
      for (i = 0; i < _app.Length; i++)
      {
        if (_app[i].Length > 4)
        {
          _app[i] = _app[i].Substring(0, 4) + "." + _app[i].Substring(4);
        }
      }
      for (i = 0; i < _app.Length - 1; i++)
      {
        _ret += _app[i] + ".";
      }
      _ret += _app[_app.Length - 1];

      return _ret;
    }

    protected void DisposeDati()
    {
      _gstDialoghiLavoro.DisposeDati();
      _gstDialoghiLavoro = null;
    }
    #endregion protected
    #region public

    /// <summary>
    /// The base conversion does nothing and reports success; subclasses override it with the read,
    /// check, parse and store sequence.
    /// </summary>
    public virtual bool Converti(out string msg)
    {
      msg = "";
      return true;
    }

    #endregion public

  }
}
