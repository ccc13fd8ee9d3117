/*
 * Builds a final computo in which all the registrations of selected ripartizioni are collapsed
 * into single lump-sum entries. Elabora loads the job's computo registrations into a DataTable and
 * runs the copy hook. It then asks the selection hook to fill the ripartizione list. If any
 * ripartizione qualifies, AccorpaFilesRegistrazioni totals each group, deletes the originals and
 * appends one replacement registration, description and price-list article per group. A subclass
 * supplies the prefix, the selection rule and the copy through the virtual hooks; the base hooks
 * do nothing and return false, so the base class alone never merges. Merging RTF descriptions runs
 * on a separate STA thread that exchanges data through two string fields.
 */
using System;
using System.Collections.Generic;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Files.ABase;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit.API.Native;
using ElreDex;
using ElreDex.Arrotondamenti;

namespace ComWin2016.Calcoli.ComputoDefinitivo
{
  class CreaComputoDefinitivo
  {
    #region "Oggetti Locali"
    private Lavoro           _ptrLavoro;          // Puntatore al lavoro
    private string           _prClasse;           // Prefisso codici classi negli articoli creati
    /// <summary>
    /// Filled by Elabora and disposed at its end; the code reads the columns Ripartizione1-3,
    /// QtaCalcolata, NRegistrazione, ClasseLunga, ClasseBreve and Suddivisione1.
    /// </summary>
    private System.Data.DataTable   _vectReg;     // Tabella contenente le registrazioni del lavoro
    /// <summary>
    /// Distinct triples of ripartizione codes, filled through AggiungiRipartizione and using
    /// indices 1 to 3; AccorpaFilesRegistrazioni builds one merged entry per element.
    /// </summary>
    private List<RigoStampaNoteRiassuntive>   _eRipartizioni = null;
    #endregion
    #region "Proprieta"
    protected System.Data.DataTable VettoreRegistrazioni {
      get { return _vectReg; }
    }
    protected List<RigoStampaNoteRiassuntive> ElencoRipartizioni {
      get { return _eRipartizioni; }
    }
    public Lavoro PtrLavoro {
      get { return _ptrLavoro; }
      set { _ptrLavoro = value; }
    }
    public string PrefissoClasse {
      get { return this._prClasse; }
      set { this._prClasse = value; }
    }
    /// <summary>
    /// In AccorpaFilesRegistrazioni, 0 builds the description from each merged article and 1 uses
    /// the ripartizione description; any other value leaves the description empty.
    /// </summary>
    public int TipoElaborazione { get; set; }
    #endregion
    #region "Init/Alloca/DeAlloca"
    public CreaComputoDefinitivo() {
      this.Init();
      this.Alloca();
    }
    void Init() {
      this.PtrLavoro = null;
      this.PrefissoClasse = "";
      this._vectReg = null;
      this._eRipartizioni = null;
      this.TipoElaborazione = 0;
    }
    void Alloca() {
      this._vectReg = new System.Data.DataTable();
      this._eRipartizioni = new List<RigoStampaNoteRiassuntive>();
    }
    #endregion
    #region "Funzioni Locali"
    /// <summary>
    /// Tries the most specific level first: level 3, then level 2 if no query text came back, then
    /// level 1. Empty codes are skipped, and both outputs stay empty if nothing is found.
    /// </summary>
    private void DescrizioneRipartizione(string r1,string r2,string r3,out string descrRTF,out string descrQRY) {
      FileRipartizioni ptrRi = _ptrLavoro.PtrFileRipartizioni;
      descrRTF = descrQRY = "";
      if (String.IsNullOrEmpty(r3)==false) {
        ptrRi.GetDescrizioneRipartizione(3, r3, out descrRTF, out descrQRY);
      }
      if (String.IsNullOrEmpty(descrQRY)==true && String.IsNullOrEmpty(r2)==false) {
        ptrRi.GetDescrizioneRipartizione(2, r2, out descrRTF, out descrQRY);
      }
      if (String.IsNullOrEmpty(descrQRY)==true && String.IsNullOrEmpty(r1)==false) {
        ptrRi.GetDescrizioneRipartizione(1, r1, out descrRTF, out descrQRY);
      }
    }
    /// <summary>Descrizione dell'articolo</summary>
    private void DescrizioneArticolo(string clsLunga,int sudd,out string descrRtf,out string descrQry) {
      // Always reads the base description (subdivision 0). With a positive sudd it also reads that
      // subdivision: its RTF is appended to the base RTF by ElaboraRichEditControl and its plain
      // text follows a CRLF, e.g. sudd 2 gives the base text, "\r\n", then the subdivision 2 text.
      FileDt5Des ptrDesc = _ptrLavoro.PtrMagazzino.PtrFileDt5Des;
      string rtf, qry;
      ptrDesc.DescrizioneArticolo(clsLunga, 0, out rtf, out qry);
      descrRtf = rtf;
      descrQry = qry;
      if (sudd>0) {
        string rtf2, qry2;
        ptrDesc.DescrizioneArticolo(clsLunga, sudd, out rtf2, out qry2);
        // These two fields are the only channel to the worker thread: the base RTF and the piece
        // to append go in, and the merged result comes back in tMyDescrARTRTF.
        this.tMyDescrARTRTF = rtf;
        this.tMyDescrRTF = rtf2;
        // Eleborazione in un sub thread (sulla descrizione dell'articolo effettua le modifiche di ognuna delle sue suddivisioni)
        System.Threading.Thread myThreadARTRTF = new System.Threading.Thread(ElaboraRichEditControl);
        // The rich edit control is run on an STA thread. Join blocks until the worker finishes, so
        // the field is read only after the worker has written it.
        myThreadARTRTF.SetApartmentState(System.Threading.ApartmentState.STA);
        myThreadARTRTF.Start();
        myThreadARTRTF.Join();
        descrRtf = this.tMyDescrARTRTF;
        descrQry += "\r\n";
        descrQry += qry2;
      }
    }
    /// <summary>Effettua le modifiche alla descrizione dell'articolo</summary>
    string tMyDescrARTRTF;
    /// <summary>
    /// Shared with ElaboraRichEditControl; each caller sets both fields, starts the thread and
    /// joins before reading the result.
    /// </summary>
    string tMyDescrRTF;
    /// <summary>
    /// If tMyDescrARTRTF is non-empty, loads it, loads tMyDescrRTF as RTF or plain text according
    /// to IsTestoRtf, and appends the whole second document to the first. If it is empty, the
    /// result is tMyDescrRTF converted to RTF. Only tMyDescrARTRTF receives the output.
    /// </summary>
    void ElaboraRichEditControl()
    { // Inizializzazione del controllo
      RichEditControl myTextOUT = new RichEditControl();
      RichEditControl myTextA = new RichEditControl();
      if (String.IsNullOrEmpty(this.tMyDescrARTRTF)==false) {
        myTextOUT.RtfText = this.tMyDescrARTRTF;
        if (UtilityDialoghiVari.IsTestoRtf(this.tMyDescrRTF)) {
          myTextA.RtfText = this.tMyDescrRTF;
        } else {
          myTextA.Text = this.tMyDescrRTF;
        }
        // Selecting everything yields a DocumentRange that covers the whole second document, which
        // AppendDocumentContent then copies.
        myTextA.Document.SelectAll();
        DocumentRange myRS = myTextA.Document.Selection;
        myTextOUT.Document.AppendDocumentContent(myRS);       
        this.tMyDescrARTRTF = myTextOUT.RtfText;
      } else {
        if (UtilityDialoghiVari.IsTestoRtf(this.tMyDescrRTF)) {
          myTextA.RtfText = this.tMyDescrRTF;
        } else {
          myTextA.Text = this.tMyDescrRTF;
        }
        this.tMyDescrARTRTF = myTextA.RtfText;
      }
    }
    /// <summary>Accorpa le registrazioni</summary>
    private void AccorpaFilesRegistrazioni() {
      // For each collected triple, selects the matching rows, sums their rounded quantity × price
      // and deletes the original Creg and Cdes records. It then appends a replacement
      // registration, its description row, a price-list article and the article's description. New
      // registration numbers continue from the job's stored count, which is written back once at
      // the end.
      int fnreg;
      int i, j, nRe, numZerati;
      bool trovateRegistrazioni;
      FileCreg ptrFileCr = this.PtrLavoro.PtrFileCreg;
      FileCdes ptrFileCd = this.PtrLavoro.PtrFileCdes;
      FileDatiGeneraliLavoro ptrGeneraliLav = this.PtrLavoro.PtrFileDatiGeneraliLavoro;
      FileDt5Cla ptrClasMag = this.PtrLavoro.PtrMagazzino.PtrFileDt5Cla;
      FileDt5Des ptrDesc = this.PtrLavoro.PtrMagazzino.PtrFileDt5Des;
      string codRip2;
      string descrRTF, descrQRY;
      string myWh, classecomp;
      int nSuddd, colPrezziLav;
      double myQta, myPrezzo, totPrec;
      List<DatiFileDt5Cla> elPrz = new List<DatiFileDt5Cla>();
      ClasseArticolo objCB = new ClasseArticolo();
      ValoreArrotondato myValArrot = new ValoreArrotondato();
      DatiFileCreg datiCReg = new DatiFileCreg();
      DatiFileCdes datiCDes = new DatiFileCdes();
      DatiFileDt5Cla datiDt5Cl = new DatiFileDt5Cla(0);
      DatiFileDt5Des datiDt5Dc = new DatiFileDt5Des();
      #region "Inizializzo le variabili"
      // numZerati numbers the new articles: with the prefix "ZCRP." the classes become "ZCRP.1",
      // "ZCRP.2" and so on.
      numZerati = 0;
      colPrezziLav = this.PtrLavoro.ColonnaPrezziComputoMetrico;
      myValArrot.SetNumeroCifreDecimali(this.PtrLavoro.DecimaliValutaColonnaPrezziComputoMetrico);
      // For example, a stored count of 120 with two merged groups gives the numbers 121 and 122,
      // and 122 is saved.
      nRe = ptrGeneraliLav.GetNumeroRegistrazioniLavoro();
      nSuddd = 0;
      #endregion
      // The description and total are reset per group; trovateRegistrazioni marks whether anything
      // matched.
      for (i = 0; i<ElencoRipartizioni.Count; i++) {
        trovateRegistrazioni = false;
        descrRTF = descrQRY = "";
        totPrec = 0;
        if (this.TipoElaborazione==1) {
          this.DescrizioneRipartizione(ElencoRipartizioni[i].CodiceRipartizione[1], ElencoRipartizioni[i].CodiceRipartizione[2], ElencoRipartizioni[i].CodiceRipartizione[3], out descrRTF, out descrQRY);
        }
        myWh = "";
        // The filter compares only as many levels as the job uses. With any other level count myWh
        // stays empty, and DataTable.Select with an empty filter returns every row.
        if (this.PtrLavoro.NumeroLivelliRipartizioni==3) {
          myWh = "Ripartizione1='" + ElencoRipartizioni[i].CodiceRipartizione[1] + "' And Ripartizione2='" + ElencoRipartizioni[i].CodiceRipartizione[2] + "' And Ripartizione3='" + ElencoRipartizioni[i].CodiceRipartizione[3] + "'";
        } else if (this.PtrLavoro.NumeroLivelliRipartizioni==2) {
          myWh = "Ripartizione1='" + ElencoRipartizioni[i].CodiceRipartizione[1] + "' And Ripartizione2='" + ElencoRipartizioni[i].CodiceRipartizione[2] + "'";
        } else if (this.PtrLavoro.NumeroLivelliRipartizioni==1) {
          myWh = "Ripartizione1='" + ElencoRipartizioni[i].CodiceRipartizione[1] + "'";
        }
        System.Data.DataRow[] regFind = this.VettoreRegistrazioni.Select(myWh);
        if (regFind.Length>0) {
          trovateRegistrazioni = true;
          bool readOk = false;
          foreach (System.Data.DataRow row in regFind) {
            // Cleared so that DatiArticolo refills it and elPrz[0] refers to this row's article.
            elPrz.Clear();
            myQta = Convert.ToDouble(row["QtaCalcolata"]);
            fnreg = Convert.ToInt32(row["NRegistrazione"]);
            classecomp = row["ClasseLunga"].ToString();
            nSuddd = Convert.ToInt32(row["Suddivisione1"]);
            // Prezzo delle "Sole Opere dell'Appaltatore"
            ptrClasMag.DatiArticolo(row["ClasseBreve"].ToString(), nSuddd, colPrezziLav, elPrz, _ptrLavoro.TipoCalcoloManoOperaScorporata, false);
            myPrezzo = elPrz[0].Prezzo[1].PrezzoTotale;
            if (this.TipoElaborazione==0) {
              string descTmpArtRtf, descTmpArtQry;
              this.DescrizioneArticolo(classecomp, nSuddd, out descTmpArtRtf, out descTmpArtQry);
              // readOk puts a CRLF between successive articles' texts but not before the first
              // one.
              if (readOk) {
                descrQRY += "\r\n";
              }
              descrQRY += descTmpArtQry;
              // The running group RTF is the base and each article's RTF is appended to it, so the
              // description grows article by article.
              this.tMyDescrARTRTF = descrRTF;
              this.tMyDescrRTF = descTmpArtRtf;
              // Eleborazione in un sub thread
              System.Threading.Thread myThread = new System.Threading.Thread(ElaboraRichEditControl);
              myThread.SetApartmentState(System.Threading.ApartmentState.STA);
              myThread.Start();
              myThread.Join();
              descrRTF = this.tMyDescrARTRTF;
              readOk = true;
            }
            // Each row's amount is rounded to the job's currency decimals before it is added, so
            // the total is a sum of rounded amounts; e.g. quantity 2 × price 10.5 adds 21.
            myQta = myQta*myPrezzo;
            myValArrot.Arrotonda(myQta);
            totPrec += myValArrot.ValoreArrotondatoDouble;
          }
          // Cancello le registrazioni appena aggiunte
          foreach (System.Data.DataRow row in regFind) {
            fnreg = Convert.ToInt32(row["NRegistrazione"]);
            ptrFileCr.Delete("NRegistrazione=" + fnreg.ToString());
            ptrFileCd.Delete("NRegistrazione=" + fnreg.ToString());
          }
        }
        if (trovateRegistrazioni) {
          numZerati++;
          nRe++;
          #region "Inserimento registrazione"
          // One replacement per group that had at least one matching row.
          codRip2 = descrQRY;
          // The class code is the prefix plus the counter, with both subdivisions 0.
          objCB.Assign(this.PrefissoClasse + numZerati.ToString(), 0, 0);
          datiCReg.TipoLibro = DefinizioneTipoLibro.N_COMPUTO;
          datiCReg.ClasseCorta = objCB.ClasseCorta;
          datiCReg.ClasseLunga = objCB.ClasseLunga;
          datiCReg.Suddivisione1 = 0;
          datiCReg.Suddivisione2 = 0;
          // One unit at the group total, so quantity × price for the new entry equals the sum of
          // the removed amounts.
          datiCReg.QuantitaCalcolata = 1;
          datiCReg.PrezzoVoce = totPrec;
          datiCReg.NumeroRegistrazione = nRe;
          datiCReg.NumeroSal = 999;
          // Codes are taken from the first matching row; every row in the group shares the levels
          // used by the filter.
          datiCReg.CodiceRipartizione1 = regFind[0]["Ripartizione1"].ToString();
          datiCReg.CodiceRipartizione2 = regFind[0]["Ripartizione2"].ToString();
          datiCReg.CodiceRipartizione3 = regFind[0]["Ripartizione3"].ToString();
          ptrFileCr.ScriviRecordAppend(datiCReg);
          datiCDes.TipoLibro = DefinizioneTipoLibro.N_COMPUTO;
          datiCDes.NumeroRegistrazione = nRe;
          datiCDes.Progressivo = 1;
          datiCDes.CdeRTF = "1";
          datiCDes.Qta = 1;
          ptrFileCd.ScriviRecordAppend(datiCDes);
          datiDt5Cl.ClasseLunga = objCB.ClasseLunga;
          datiDt5Cl.ClasseCorta = objCB.ClasseCorta;
          datiDt5Cl.Suddivisione1 = 0;
          datiDt5Cl.Suddivisione2 = 0;
          datiDt5Cl.DescrizioneBreve = codRip2;
          datiDt5Cl.ChiaveAccesso = "";
          datiDt5Cl.UnitaMisura = "a Corpo";
          // datiDt5Cl is reused across groups, so every price column is zeroed first; only the
          // job's computo price column then receives the total.
          for (j = 1; j<=DefinizioniGenerali.NUMEROPREZZI; j++) {
            datiDt5Cl.Prezzo[j].PrezzoTotale = 0.00;
            datiDt5Cl.Prezzo[j].PrezzoNetto = 0.00;
            datiDt5Cl.Prezzo[j].PrezzoSicurezza = 0.00;
          }
          datiDt5Cl.Prezzo[this.PtrLavoro.ColonnaPrezziComputoMetrico].PrezzoNetto = totPrec;
          datiDt5Cl.Prezzo[this.PtrLavoro.ColonnaPrezziComputoMetrico].PrezzoTotale = totPrec;
          ptrClasMag.ScriviRecordAppend(datiDt5Cl);
          datiDt5Dc.ClasseLunga = objCB.ClasseLunga;
          datiDt5Dc.NumeroProgressivo = 0;
          datiDt5Dc.Suddivisione1 = 0;
          datiDt5Dc.Suddivisione2 = 0;
          // The description is stored at progressive 0 with no subdivision, matching the new class
          // code.
          datiDt5Dc.DescrizioneQRY = descrQRY;
          datiDt5Dc.DescrizioneRTF = descrRTF;
          ptrDesc.ScriviRecordAppend(datiDt5Dc);
          #endregion
        }
      }
      // Saved once, after every group has taken its number.
      ptrGeneraliLav.SetNumeroRegistrazioniLavoro(nRe);
    }
    #endregion
    /// <summary>Esegue l'elaborazione.</summary>
    public void Elabora() {
      // The order matters: the prefix hook runs, then "." is appended ("ZCRP" becomes "ZCRP.").
      // Next the table is loaded as for a complete computo print with all three levels active,
      // then the copy hook runs before any record is deleted, and the merge comes last.
      this.VerificaPrefissoClasse();
      this.PrefissoClasse += ".";
      DatiOpzioniStampa ptrStp = new DatiOpzioniStampa();
      ptrStp.TipoLibroStampa = TipoLibro.COMPUTO;
      ptrStp.StampaCompleta = true;
      ptrStp.RipartizioneAttiva1 = ptrStp.RipartizioneAttiva2 = ptrStp.RipartizioneAttiva3 = true;
      this.PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare(ptrStp, this._vectReg,null,false);
      this.CopiaLavoroIntegrale();
      if (this.IsMisurePresenti()) {
        this.AccorpaFilesRegistrazioni();
      }
      // After Elabora the table is disposed and VettoreRegistrazioni is null.
      if (this._vectReg != null) {
        this._vectReg.Dispose();
        this._vectReg = null;
      }
    }
    #region "Metodi virtuali"
    /// <summary>
    /// Base hooks: no prefix default, no qualifying ripartizioni and no copy, so Elabora here only
    /// loads the table.
    /// </summary>
    protected virtual void VerificaPrefissoClasse()
    {}
    protected virtual bool IsMisurePresenti()
    { // False
      return false;
    }
    protected virtual void CopiaMisureVocePerVoce()
    {}
    #region "Passi"
    protected virtual void CopiaLavoroIntegrale()
    {}
    #endregion
    #endregion
    /// <summary>Ricerca delle ripartizioni contenenti le sole opere dell'appaltatore e verifica se fra
    /// le misure ve ne sono di registrate su righe le quali hanno riferimento alle ripartizioni che avevano
    /// su registrazioni associate le "Sole opere dell'appaltatore".</summary>
    protected bool IsMisurePresenti(int tipoSuddLav)
    {
      // For each row, checks the level 3, 2 and 1 codes against the given subdivision type. Any
      // matching level adds the row's full triple, and the result is true if at least one row
      // matched. A row that matches on several levels is added once, because AggiungiRipartizione
      // ignores duplicates.
      bool isPresente = false;
      FileRipartizioni ptrFileRip = PtrLavoro.PtrFileRipartizioni;
      FileCreg ptrFileCr = PtrLavoro.PtrFileCreg;
      foreach (System.Data.DataRow myRow in VettoreRegistrazioni.Rows)
      {
        if (String.IsNullOrEmpty(myRow["Ripartizione3"].ToString()) == false && ptrFileRip.GetTipoSuddivisioneLavoro(3, myRow["Ripartizione3"].ToString()) == tipoSuddLav)
        {
          // Aggiungo la ripartizione alla lista dei codici di ripartizione
          AggiungiRipartizione(myRow["Ripartizione1"].ToString(), myRow["Ripartizione2"].ToString(), myRow["Ripartizione3"].ToString());
          isPresente = true;
        }
        if (String.IsNullOrEmpty(myRow["Ripartizione2"].ToString()) == false && ptrFileRip.GetTipoSuddivisioneLavoro(2, myRow["Ripartizione2"].ToString()) == tipoSuddLav)
        {
          // Aggiungo la ripartizione alla lista dei codici di ripartizione
          AggiungiRipartizione(myRow["Ripartizione1"].ToString(), myRow["Ripartizione2"].ToString(), myRow["Ripartizione3"].ToString());
          isPresente = true;
        }
        if (String.IsNullOrEmpty(myRow["Ripartizione1"].ToString()) == false && ptrFileRip.GetTipoSuddivisioneLavoro(1, myRow["Ripartizione1"].ToString()) == tipoSuddLav)
        {
          // Aggiungo la ripartizione alla lista dei codici di ripartizione
          AggiungiRipartizione(myRow["Ripartizione1"].ToString(), myRow["Ripartizione2"].ToString(), myRow["Ripartizione3"].ToString());
          isPresente = true;
        }
      }
      return isPresente;
    }
    /// <summary>
    /// Appends the triple only if no entry already has the same three codes, keeping first-seen
    /// order; each distinct triple is therefore merged once.
    /// </summary>
    protected void AggiungiRipartizione(string r1, string r2, string r3)
    {
      bool giaPresente = false;
      #region "Ordinamento delle righe secondo la ripartizione lavori"
      if (ElencoRipartizioni.Count > 0)
      {
        foreach (RigoStampaNoteRiassuntive objRip in ElencoRipartizioni)
        {
          if (String.Compare(objRip.CodiceRipartizione[1], r1) == 0 && String.Compare(objRip.CodiceRipartizione[2], r2) == 0 && String.Compare(objRip.CodiceRipartizione[3], r3) == 0)
          {
            giaPresente = true;
            break;
          }
        }
      }
      #endregion
      if (giaPresente == false)
      {
        ElencoRipartizioni.Add(new RigoStampaNoteRiassuntive());
        int ultimo = ElencoRipartizioni.Count - 1;
        ElencoRipartizioni[ultimo].CodiceRipartizione[1] = r1;
        ElencoRipartizioni[ultimo].CodiceRipartizione[2] = r2;
        ElencoRipartizioni[ultimo].CodiceRipartizione[3] = r3;
      }
    }
    /// <summary>
    /// Creates tables named with "_" + ext on connection 0. The computo registrations and
    /// descriptions are copied with the TipoLibro=0 filter, and the general data and somme a
    /// disposizione in full. The destination objects are then released. Because Elabora runs this
    /// before the merge, the copies keep the registrations as they were.
    /// </summary>
    protected void CopiaLavoroIntegrale(string ext)
    {
      FileCreg ptrFileCrDst = new FileCreg("_" + ext);
      ptrFileCrDst.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
      ptrFileCrDst.QueryDefault();
      ptrFileCrDst.Open();
      ptrFileCrDst.Close();
      ptrFileCrDst.CopiaTabella(PtrLavoro.PtrFileCreg.NomeTabella, "TipoLibro=0");
      FileCdes ptrFileCdDst = new FileCdes("_" + ext);
      ptrFileCdDst.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
      ptrFileCdDst.QueryDefault();
      ptrFileCdDst.Open();
      ptrFileCdDst.Close();
      ptrFileCdDst.CopiaTabella(PtrLavoro.PtrFileCdes.NomeTabella, "TipoLibro=0");
      FileDatiGeneraliLavoro ptrFileDatiGeneraliDst = new FileDatiGeneraliLavoro("_" + ext);
      ptrFileDatiGeneraliDst.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
      ptrFileDatiGeneraliDst.QueryDefault();
      ptrFileDatiGeneraliDst.Open();
      ptrFileDatiGeneraliDst.Close();
      ptrFileDatiGeneraliDst.CopiaTabella(PtrLavoro.PtrFileDatiGeneraliLavoro.NomeTabella, null);
      FileSommeDisposizione02 ptrFileSsmDst = new FileSommeDisposizione02(1, "_" + ext);
      ptrFileSsmDst.PtrConnessioneSQLiteNet4CSharp = PtrLavoro.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0);
      ptrFileSsmDst.QueryDefault();
      ptrFileSsmDst.Open();
      ptrFileSsmDst.Close();
      ptrFileSsmDst.CopiaTabella(PtrLavoro.PtrFileSommeDisposizioneComputo.NomeTabella, null);
      ptrFileCrDst.DisposeDati();
      ptrFileCdDst.DisposeDati();
      ptrFileDatiGeneraliDst.DisposeDati();
      ptrFileSsmDst.DisposeDati();
      ptrFileCrDst = null;
      ptrFileCdDst = null;
      ptrFileDatiGeneraliDst = null;
      ptrFileSsmDst = null;
    }
  }
}
