/*
 * Base class for the books of a job, selected by TipoLibretto. It holds the owning Lavoro, the
 * current RegistrazioneGenerica and the book type, and runs bulk work over the registration table
 * (PtrFileCreg) and the measurement-line table (PtrFileCdes). Most public methods fetch the rows
 * of the current book into a DataTable, change or regroup them, write each one back under a WHERE
 * key, then dispose the table. Per-registration amounts come from loading a row with
 * CaricaRegistrazioneSoloDTG and then calling CalcolaImportoTotaleRegistrazione, so
 * PtrRegistrazione must be set before those methods run. Saving and deleting end by recomputing
 * the book total through the CalcolaTotaliLibro hook, which is empty here and left to overrides.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ElreDex.Date;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Prezzi;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Calcoli.Utility;
using ComWin2016.GestoreDialoghi.Libri;

namespace ComWin2016.Calcoli.Libri
{
  /// <summary>
  /// Every data-access method reaches storage through PtrLavoro, and the job reference has no
  /// setter. So only an instance built with the Lavoro constructor can run those methods; with the
  /// parameterless constructor PtrLavoro stays null.
  /// </summary>
  class LibroGenerico
  {
    Lavoro _ptrLav;
    RegistrazioneGenerica _reg;
    /// <summary>
    /// Stored through ImportoTotaleLordoSingoloLibro. GetImportoTotaleLordoSingoloLibro does not
    /// read this field; it returns 0 in this class.
    /// </summary>
    double _iTotLordoSingoloLibro;
    double _iTotLordoLibro;

    /// <summary>
    /// Null until AssegnaPrezziUnitari first needs a price calculator. It then creates one bound to
    /// the job and reuses it on later calls.
    /// </summary>
    CalcolaPrezzo _cPrezzo;
    /// <summary>
    /// Filters the rows that the bulk methods read and write. It also makes ContabilizzazioniVoci,
    /// DeContabilizzazioniVoci and CalcolaSal return early for some book types. Init sets it to
    /// nessunLibro.
    /// </summary>
    TipoLibro _tLibro;

    protected Lavoro PtrLavoro { get { return _ptrLav; } }
    protected CalcolaPrezzo PtrCalcolaPrezzo { get { return _cPrezzo; } set { _cPrezzo = value; } }
    protected TipoLibro TipoLibretto { get { return _tLibro; } set { _tLibro = value; } }
    public RegistrazioneGenerica PtrRegistrazione { get { return _reg; } set { _reg = value; } }
    public double ImportoTotaleLordoSingoloLibro { get { return _iTotLordoSingoloLibro; } set { _iTotLordoSingoloLibro = value; } }
    public double ImportoTotaleLordoLibro { get { return _iTotLordoLibro; } set { _iTotLordoLibro = value; } }
    // ************
    // Costruttori.
    // ************
    public LibroGenerico() 
    {
      Init();
    }

    public LibroGenerico(Lavoro ptr)
    {
      // Init runs first because it sets the job reference to null; assigning the job before
      // calling Init would lose it.
      Init();
      _ptrLav = ptr;
    }
    // **************
    // Metodi privati.
    // **************
    void Init()
    {
      _ptrLav = null;
      PtrRegistrazione = null;
      ImportoTotaleLordoSingoloLibro = 0;
      ImportoTotaleLordoLibro = 0;
      PtrCalcolaPrezzo = null;
      TipoLibretto = TipoLibro.nessunLibro;
    }

    /// <summary>
    /// Only drops the reference to the registration. Nothing is disposed or saved.
    /// </summary>
    protected void DeAllocaRegistrazione()
    {
      if (PtrRegistrazione != null)
        PtrRegistrazione = null;
    }

    /// <summary>
    /// Reports whether a row keeps the previous ripartizione codes, checking only the levels the
    /// job uses: level 2 when there are at least two levels, level 3 only when there are exactly
    /// three. A blank code in the row counts as equal. With ripartizioni turned off the result is
    /// always true. Example with two levels, old codes "A" and "B": a row with "A" and "" gives
    /// true, and a row with "C" and "B" gives false. The ref arguments are read here but never
    /// changed.
    /// </summary>
    protected bool IsCodiceRipartizioniUguali(DataRow row, ref string oldRipa1, ref string oldRipa2, ref string oldRipa3)
    {
      // Each level starts as equal, so any level that is skipped cannot make the result false.
      bool equal = true, ripa1 = equal, ripa2 = equal, ripa3 = equal;
      if (PtrLavoro.UtilizzoRipartizioni)
      {
        if (!string.IsNullOrEmpty(row["Ripartizione1"].ToString()) && string.Compare(oldRipa1, row["Ripartizione1"].ToString()) != 0)
          ripa1 = false;
        if (PtrLavoro.NumeroLivelliRipartizioni >= 2)
        {
          if (!string.IsNullOrEmpty(row["Ripartizione2"].ToString()) && string.Compare(oldRipa2, row["Ripartizione2"].ToString()) != 0)
            ripa2 = false;
        }
        if (PtrLavoro.NumeroLivelliRipartizioni == 3)
        {
          if (!string.IsNullOrEmpty(row["Ripartizione3"].ToString()) && string.Compare(oldRipa3, row["Ripartizione3"].ToString()) != 0)
            ripa3 = false;
        }
      }
      if (ripa1 && ripa2 && ripa3)
        return true;
      return false;
    }

    // **************
    // Metodi pubblici.
    // **************
    public virtual bool CaricaRegistrazione(DatiRicercaRegistrazione dtQryReg) { return PtrRegistrazione.CaricaRegistrazione(dtQryReg); }
    /// <summary>
    /// Loads the general data of a single registration row into PtrRegistrazione. The accounting
    /// loops call this before CalcolaImportoTotaleRegistrazione so that the amounts belong to that
    /// row.
    /// </summary>
    public virtual void CaricaRegistrazioneSoloDTG(DataRow row) { PtrRegistrazione.CaricaRegistrazioneSoloDTG(row); }
    /// <summary>
    /// Both getters return 0 in this class; only an override gives them a value.
    /// </summary>
    public virtual double GetImportoTotaleLordoSingoloLibro() { return 0; }
    public virtual double GetImportoTotaleLordoLibro() { return 0; }
    public virtual void CalcolaImportoTotaleRegistrazione() { PtrRegistrazione.CalcolaImportoTotaleRegistrazione(); }
    /// <summary>
    /// Lists the registrations of the book named by dtQryReg into a temporary table and passes it
    /// to CalcolaTotaliLibro. aggDtg is forwarded to both calls. The table is disposed afterwards,
    /// so an override must not keep references to its rows.
    /// </summary>
    public virtual void CalcolaImportoTotaleLibro(DatiRicercaRegistrazione dtQryReg, bool aggDtg = false)
    {
      DataTable vectReg = new DataTable();
      PtrLavoro.PtrFileCreg.ElencoRegistrazioniLibroPerCalcoloImpoTotale(dtQryReg, vectReg, aggDtg);
      CalcolaTotaliLibro(vectReg, aggDtg);
      vectReg.Dispose();
      vectReg = null;
    }
    public virtual void CalcolaTotaliLibro(DataTable vectReg, bool aggDtg = false) { }
    public virtual void CalcolaTotaliLibroPerDisplay(DataTable vectReg) { }
    public virtual void CalcolaTotaliLibroPerFile(DataTable vectReg) { }
    /// <summary>
    /// Splits the listed QtaCalcolata values into two sums: rows of type N_COMPUTO go to
    /// qtaComputo, and every other book type goes to qtaContab. Example: a computo row of 3 and two
    /// other rows of 2 and 1 give 3 and 3. An empty list leaves both at 0.
    /// </summary>
    public virtual void ElaboraQuantitaTotaliDiscordanze(DatiRicercaRegistrazione dtQryReg, out double qtaComputo, out double qtaContab, bool detraiVoceAttuale)
    {
      qtaComputo = qtaContab = 0;
      DataTable vectReg = new DataTable();
      PtrLavoro.PtrFileCreg.ElaboraQuantitaTotaliDiscordanze(dtQryReg, vectReg, detraiVoceAttuale);
      foreach (DataRow row in vectReg.Rows)
      {
        if (Convert.ToInt32(row["TipoLibro"]) == DefinizioneTipoLibro.N_COMPUTO)
          qtaComputo += Convert.ToDouble(row["QtaCalcolata"]);
        else
          qtaContab += Convert.ToDouble(row["QtaCalcolata"]);
      }
      vectReg.Dispose();
      vectReg = null;
    }
    /// <summary>
    /// The book type and number are read from the in-memory general data after the delete. The book
    /// total is then recomputed with aggDtg set to true.
    /// </summary>
    public virtual void EliminaRegistrazione()
    {
      PtrRegistrazione.EliminaRegistrazione();
      DatiRicercaRegistrazione dtQryReg = new DatiRicercaRegistrazione();
      dtQryReg.TipoLibro = PtrRegistrazione.PtrDatiGenRegistrazione.TipoLibro;
      dtQryReg.NumeroLibro = PtrRegistrazione.PtrDatiGenRegistrazione.NumeroLibro;
      CalcolaImportoTotaleLibro(dtQryReg, true);
    }
    /// <summary>
    /// The registration is saved first, so that the recomputed total of its book includes it.
    /// </summary>
    public virtual void SalvaRegistrazione(List<DatiFileDt5Cla> art)
    {
      PtrRegistrazione.SalvaRegistrazione();
      
      DatiRicercaRegistrazione dtQryReg = new DatiRicercaRegistrazione();
      dtQryReg.TipoLibro = PtrRegistrazione.PtrDatiGenRegistrazione.TipoLibro;
      dtQryReg.NumeroLibro = PtrRegistrazione.PtrDatiGenRegistrazione.NumeroLibro;
      CalcolaImportoTotaleLibro(dtQryReg, true);
    }
    /// <summary>
    /// Merges registrations of the current book that arrive one after another with the same
    /// ripartizioni, ClasseLunga and Suddivisione1. The first row of each run survives. Its
    /// measurement lines, plus those of the rows that follow it in the run, are gathered in memory;
    /// every original row and line is deleted, and the survivors are written back with a summed
    /// QtaCalcolata. Only adjacent rows merge. Example: rows 5 (A, X, 1), 7 (A, X, 1) and 9 (B, X,
    /// 1) leave 5, holding the lines of 5 and 7, and 9 on its own.
    /// </summary>
    public virtual void CompattaRegistrazioni()
    {
      string oldClasse = "", oldRipa1 = "", oldRipa2 = "", oldRipa3 = "";
      int old1 = -1;
      List<List<DatiFileCdes>> _vect_cdes = new List<List<DatiFileCdes>>();
      DatiOpzioniStampa datiEstremi = new DatiOpzioniStampa();
      datiEstremi.TipoLibroStampa = TipoLibretto;
      DataTable vectReg = null, vectReg1 = null;

      vectReg1 = new DataTable();
      vectReg = new DataTable();
      PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare(datiEstremi, vectReg, null, false);
      vectReg1 = vectReg.Clone();
      // One line list per registration number, in slots 0 to p, indexed directly by
      // NRegistrazione. A row whose number is above the job's registration count would fall
      // outside the list.
      int n = -1, p = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroRegistrazioniLavoro();
      for (int i = 0; i <= p; i++)
        _vect_cdes.Add(new List<DatiFileCdes>());
      foreach (DataRow row in vectReg.Rows)
      {
        // The starting values ("" and -1) make the first row open a group unless it really matches
        // them. A change in any ripartizione, the class or the subdivision starts a new group.
        if (!IsCodiceRipartizioniUguali(row, ref oldRipa1, ref oldRipa2, ref oldRipa3) ||
          string.Compare(oldClasse, row["ClasseLunga"].ToString()) != 0 || old1 != Convert.ToInt32(row["Suddivisione1"]))
        {
          // Stores the new group's key and its leader number n. Later rows with the same key add
          // their lines to slot n.
          oldRipa1 = row["Ripartizione1"].ToString();
          oldRipa2 = row["Ripartizione2"].ToString();
          oldRipa3 = row["Ripartizione3"].ToString();
          oldClasse = row["ClasseLunga"].ToString();
          old1 = Convert.ToInt32(row["Suddivisione1"]);
          n = Convert.ToInt32(row["NRegistrazione"]);
          // The leader's lines are loaded before its rows are deleted from both tables. ImportRow
          // then copies the row into vectReg1 for rewriting.
          PtrLavoro.PtrFileCdes.CaricaMisure(n, _vect_cdes[n]);
          PtrLavoro.PtrFileCreg.Delete("NRegistrazione=" + n.ToString());
          PtrLavoro.PtrFileCdes.Delete("NRegistrazione=" + n.ToString());
          vectReg1.ImportRow(row);
        }
        else
        {
          // A follower's lines go into the leader's slot n, not its own. Its registration and
          // lines are deleted and never written back.
          int n1 = Convert.ToInt32(row["NRegistrazione"]);
          PtrLavoro.PtrFileCdes.CaricaMisure(n1, _vect_cdes[n]);
          PtrLavoro.PtrFileCreg.Delete("NRegistrazione=" + n1.ToString());
          PtrLavoro.PtrFileCdes.Delete("NRegistrazione=" + n1.ToString());
        }
      }

      double qta;
      // totali
      foreach (DataRow row in vectReg1.Rows)
      {
        // QtaCalcolata becomes the sum of the merged lines' Qta. For example, lines of 2.5 and 1.5
        // give 4.
        qta = 0;
        foreach (DatiFileCdes it in _vect_cdes[Convert.ToInt32(row["NRegistrazione"])])
          qta += it.Qta;
        row["QtaCalcolata"] = qta;
      }

      // The table is emptied and refilled by the second listing call (last flag true). Those
      // registrations are deleted from both tables before the merged rows are appended.
      vectReg.Rows.Clear();
      PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare(datiEstremi, vectReg, null, true);
      foreach (DataRow row in vectReg.Rows)
      {
        PtrLavoro.PtrFileCreg.Delete("NRegistrazione=" + Convert.ToInt32(row["NRegistrazione"]).ToString());
        PtrLavoro.PtrFileCdes.Delete("NRegistrazione=" + Convert.ToInt32(row["NRegistrazione"]).ToString());
      }
      // Each survivor keeps its NRegistrazione, and its lines are renumbered. Example: leader 5
      // with three own lines and two from 7 writes five lines under 5, with Progressivo 1 to 5.
      foreach (DataRow row in vectReg1.Rows)
      {
        PtrLavoro.PtrFileCreg.ScriviRecordAppend(row);
        int n2 = Convert.ToInt32(row["NRegistrazione"]);
        p = 0;
        foreach (DatiFileCdes it in _vect_cdes[n2])
        {
          p++;
          it.NumeroRegistrazione = n2;
          it.Progressivo = p;
          PtrLavoro.PtrFileCdes.ScriviRecordAppend(it);
        }
      }
      vectReg1.Dispose();
      vectReg.Dispose();
      vectReg1 = null;
      vectReg = null;
    }
    /// <summary>
    /// Regroups registrations after their ripartizione codes change. For each entry of _vect that
    /// is not yet Fatto, every other unfinished entry whose new codes match (IsNewEqual) is folded
    /// into it. The first match's row gets the new codes and is kept. The lines of all matches
    /// collect in the slot of the outer entry's registration number and are deleted from the line
    /// table. Unfrozen registrations are then removed, and the kept rows are appended with summed
    /// quantities and renumbered lines.
    /// </summary>
    public virtual void CompattaRegistrazioni(List<RigoDatiModificaCodiceRipartizioni> _vect, DataTable records)
    {
      bool prima;

      List<List<DatiFileCdes>> _vect_cdes = new List<List<DatiFileCdes>>();
      DataTable vectReg = records.Clone();
      int p = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroRegistrazioniLavoro();
      for (int i = 0; i <= p; i++)
        _vect_cdes.Add(new List<DatiFileCdes>());

      foreach (RigoDatiModificaCodiceRipartizioni itRiga in _vect)
      {
        if (itRiga.Fatto == false)
        {
          prima = false;
          //SELEZIONO LE RIGHE CON LE NUOVE RIPARTIZIONI SIA QUELLE CHE HANNO IL NUMERO REGISTRAZIONE DIVERSO SIA QUELLE GIA' MODIFICATE.
          foreach (RigoDatiModificaCodiceRipartizioni itRiga1 in _vect)
          {
            if (itRiga1.Fatto == false && itRiga1.IsNewEqual(itRiga))
            {
              // Assumes records holds a row for the registration number; an empty result would
              // fail on [0].
              DataRow[] righe1 = records.Select("NRegistrazione=" + itRiga1.NumeroRegistrazione);
              if (prima == false)
              {
                //AGGIORNO LE NUOVE RIPARTIZIONI NEL RECORD DELLA REGISTRAZIONE ATTUALE.
                prima = true;
                // The new codes are written into the caller's records row itself before ImportRow
                // copies it, so the caller's table also sees the change.
                righe1[0]["Ripartizione1"] = itRiga.CodiceRipa1;
                righe1[0]["Ripartizione2"] = itRiga.CodiceRipa2;
                righe1[0]["Ripartizione3"] = itRiga.CodiceRipa3;
                vectReg.ImportRow(righe1[0]);
              }
              //CANCELLO I RECORD NAVETTA CORRISPONDENTI E LI METTO IN UN ELENCO.
              PtrLavoro.PtrFileCdes.CaricaMisure(itRiga1.NumeroRegistrazione, _vect_cdes[itRiga.NumeroRegistrazione]);
              PtrLavoro.PtrFileCdes.Delete("NRegistrazione=" + itRiga1.NumeroRegistrazione);
              // Marking the entry done stops it from being handled again, whether as an outer
              // entry or as a later match.
              itRiga1.Fatto = true;
            }
          }
        }
      }
      //CANCELLO I RECORD REGISTRAZIONE NON CONGELATI.
      PtrLavoro.PtrFileCreg.Delete("Congelata=0");

      // QtaCalcolata is the sum of the Qta of the lines gathered under each kept row's number.
      double qta;
      // totali
      foreach (DataRow row in vectReg.Rows)
      {
        qta = 0;
        foreach (DatiFileCdes it in _vect_cdes[Convert.ToInt32(row["NRegistrazione"])])
          qta += it.Qta;
        row["QtaCalcolata"] = qta;
      }

      //SCRIVO I RECORD RIGA NAVETTA E REGISTRAZIONE CON LE RIPARTIZIONI AGGIORNATE.
      foreach (DataRow row in vectReg.Rows)
      {
        // Each kept row is appended with its lines, numbered Progressivo 1, 2, and so on under the
        // same registration number.
        PtrLavoro.PtrFileCreg.ScriviRecordAppend(row);
        int n2 = Convert.ToInt32(row["NRegistrazione"]);
        p = 0;
        foreach (DatiFileCdes it in _vect_cdes[n2])
        {
          p++;
          it.NumeroRegistrazione = n2;
          it.Progressivo = p;
          PtrLavoro.PtrFileCdes.ScriviRecordAppend(it);
        }
      }
      vectReg.Dispose();
      vectReg = null;
    }
    /// <summary>
    /// Copies registrations from _lavoroSource into this job. With nLibro -1 the target is the
    /// computo; otherwise it is measurement book nLibro, dated dt. A source row that matches a
    /// target registration on class, subdivision, date, book number and the active ripartizione
    /// levels has its lines merged into that target, unless the target is frozen (Congelata not 0).
    /// A frozen match is skipped and makes the method return 1. An unmatched row becomes a new
    /// registration numbered after the job's current count. Otherwise the result is 0.
    /// </summary>
    public virtual int CopiaRegistrazioniDaComputoALibro(DatiOpzioniStampa estremi, bool copiaTutto, int nLibro, TsCsDate dt, Lavoro _lavoroSource)
    {
      // Copying everything clears the ripartizione and class range bounds, so the source listing
      // is not limited by them.
      if (copiaTutto)
      {
        estremi.CodiceFinaleRipartizione1 = estremi.CodiceInizialeRipartizione1 = "";
        estremi.CodiceFinaleRipartizione2 = estremi.CodiceInizialeRipartizione2 = "";
        estremi.CodiceFinaleRipartizione3 = estremi.CodiceInizialeRipartizione3 = "";
        estremi.ClasseArticoloIniziale.Assign("", 0, 0);
        estremi.ClasseArticoloFinale.Assign("", 0, 0);
      }

      List<DatiFileCdes> _vect_Cdes = new List<DatiFileCdes>();
      DataTable vectReg = new DataTable(), vectRegLibro = new DataTable();
      int i, pg, retValue;
      string whereCondition;

      DatiOpzioniStampa datiRicercaLibro = new DatiOpzioniStampa(), dtRicercaLibroToSource = datiRicercaLibro;

      datiRicercaLibro.RipartizioneAttiva3 = datiRicercaLibro.RipartizioneAttiva2 = datiRicercaLibro.RipartizioneAttiva1 = true;
      datiRicercaLibro.StampaCompleta = copiaTutto;
      estremi.StampaCompleta = copiaTutto;
      datiRicercaLibro.TipoLibroStampa = nLibro == -1 ? TipoLibro.COMPUTO : TipoLibro.LIBRETTOMISURE;

      // New registrations take numbers counting up from the job's current total. The final value
      // is saved back after the loop.
      pg = PtrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroRegistrazioniLavoro();
      _lavoroSource.PtrFileCreg.ElencoRegistrazioniDaStampare(estremi, vectReg, null, false);
      // Both listing calls use the same table and differ only in the last flag. The target rows
      // are then looked up in that table.
      PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare(datiRicercaLibro, vectRegLibro, null, false);
      PtrLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare(datiRicercaLibro, vectRegLibro, null, true);
      i = retValue = 0;
      foreach (DataRow computoRow in vectReg.Rows)
      {
        _vect_Cdes.Clear();
        // Single quotes are doubled so that class and ripartizione codes stay valid literals in
        // the DataTable.Select filter. The date is written in the format
        // ToStringaAmericanaTrattino produces.
        whereCondition = "ClasseLunga='" + computoRow["ClasseLunga"].ToString().Replace("'", "''") + "'" + " And Suddivisione1=" + Convert.ToInt32(computoRow["Suddivisione1"]) +
          " And DataMisura='" + dt.ToStringaAmericanaTrattino + "'" + " And NumeroLibro=" + nLibro;
        // Ripartizione conditions follow the same level rules as IsCodiceRipartizioniUguali: level
        // 2 when there are at least two levels, level 3 only when there are exactly three.
        if (PtrLavoro.UtilizzoRipartizioni)
        {
          whereCondition += " And Ripartizione1='" + computoRow["Ripartizione1"].ToString().Replace("'", "''") + "'";
          if (PtrLavoro.NumeroLivelliRipartizioni >= 2)
            whereCondition += " And Ripartizione2='" + computoRow["Ripartizione2"].ToString().Replace("'", "''") + "'";
          if (PtrLavoro.NumeroLivelliRipartizioni == 3)
            whereCondition += " And Ripartizione3='" + computoRow["Ripartizione3"].ToString().Replace("'", "''") + "'";
        }

        DataRow[] righeDestinazione = vectRegLibro.Select(whereCondition);
        if (righeDestinazione.Length > 0)
        {
          if (Convert.ToInt32(righeDestinazione[0]["Congelata"]) == 0)
          {
            // The target's lines and then the source's lines are loaded into the same list, which
            // is cleared at the start of each iteration. The target's old lines are then deleted,
            // and the combined list is rewritten under the target number.
            PtrLavoro.PtrFileCdes.CaricaMisure(Convert.ToInt32(righeDestinazione[0]["NRegistrazione"]), _vect_Cdes);
            _lavoroSource.PtrFileCdes.CaricaMisure(Convert.ToInt32(computoRow["NRegistrazione"]), _vect_Cdes);
            PtrLavoro.PtrFileCdes.Delete("NRegistrazione=" + Convert.ToInt32(righeDestinazione[0]["NRegistrazione"]).ToString());
            i = 0; ;
            double qtaCalcolata = 0;
            foreach (DatiFileCdes it in _vect_Cdes)
            {
              i++;
              it.NumeroRegistrazione = Convert.ToInt32(righeDestinazione[0]["NRegistrazione"]);
              it.Progressivo = i;
              qtaCalcolata += it.Qta;
              // Each line gets a new Progressivo from 1 and the type of the destination book.
              // QtaCalcolata of the target becomes the total Qta of the combined lines.
              it.TipoLibro = nLibro != -1 ? DefinizioneTipoLibro.N_LIBRETTOMISURE : DefinizioneTipoLibro.N_COMPUTO;
              PtrLavoro.PtrFileCdes.ScriviRecordAppend(it);
            }
            righeDestinazione[0]["QtaCalcolata"] = qtaCalcolata;
            PtrLavoro.PtrFileCreg.ScriviRecordUpDate(righeDestinazione[0], "NRegistrazione=" + Convert.ToInt32(righeDestinazione[0]["NRegistrazione"]).ToString()); //update aggiornamento lavoro di destinazione
          }
          else
            retValue = 1;
        }
        else
        {
          // The counter is incremented before use, so with 40 registrations the first new one is
          // 41.
          pg++;
          _lavoroSource.PtrFileCdes.CaricaMisure(Convert.ToInt32(computoRow["NRegistrazione"]), _vect_Cdes);
          // Only a copy into a book overwrites the row's type, book number and measurement date. A
          // computo copy keeps the source row's own values.
          if (nLibro != -1)
          {
            computoRow["TipoLibro"] = nLibro != -1 ? DefinizioneTipoLibro.N_LIBRETTOMISURE : DefinizioneTipoLibro.N_COMPUTO;
            computoRow["NumeroLibro"] = nLibro;
            computoRow["DataMisura"] = dt.ToDateTimeNew;
          }
          // The number is changed only in the in-memory source listing. That row is then appended
          // to the target table, and the source job's table is left untouched.
          computoRow["NRegistrazione"] = pg;
          i = 0;
          foreach (DatiFileCdes it in _vect_Cdes)
          {
            i++;
            it.NumeroRegistrazione = pg;
            it.Progressivo = i;
            it.TipoLibro = nLibro != -1 ? DefinizioneTipoLibro.N_LIBRETTOMISURE : DefinizioneTipoLibro.N_COMPUTO;
            PtrLavoro.PtrFileCdes.ScriviRecordAppend(it);
          }
          PtrLavoro.PtrFileCreg.ScriviRecordAppend(computoRow);
        }
      }
      PtrLavoro.PtrFileDatiGeneraliLavoro.SetNumeroRegistrazioniLavoro(pg);
      vectReg.Dispose();
      vectRegLibro.Dispose();
      vectReg = null;
      vectRegLibro = null;
      return retValue;
    }
    /// <summary>
    /// Opens another job from the creation data and copies its computo registrations into this job
    /// through CopiaRegistrazioniDaComputoALibro with nLibro -1. It then adds any ripartizione
    /// codes and price-list articles that those registrations use and this job lacks. The other job
    /// is released at the end, and the result of the registration copy is returned.
    /// </summary>
    public virtual int CopiaRegistrazioniComputoDaAltroLavoro(DatiOpzioniStampa estremi, bool copiaTutto, DatiCreazioneNuovoLavoro altrLavoro)
    {
      TsCsDate dt = new TsCsDate();
      estremi.StampaCompleta = copiaTutto;
      if (copiaTutto)
      {
        estremi.CodiceFinaleRipartizione1 = estremi.CodiceInizialeRipartizione1 = "";
        estremi.CodiceFinaleRipartizione2 = estremi.CodiceInizialeRipartizione2 = "";
        estremi.CodiceFinaleRipartizione3 = estremi.CodiceInizialeRipartizione3 = "";
        estremi.ClasseArticoloIniziale.Assign("", 0, 0);
        estremi.ClasseArticoloFinale.Assign("", 0, 0);
      }

      // AllocaLavoro(true) is called after the path data is set, so the file objects used below
      // exist.
      Lavoro _altroLavoro = new Lavoro();
      _altroLavoro.DatiPathLavoro = altrLavoro; 
      _altroLavoro.AllocaLavoro(true);
      // dt is a newly constructed TsCsDate and is passed to the copy as the date.
      int retValue = CopiaRegistrazioniDaComputoALibro(estremi, copiaTutto, -1, dt, _altroLavoro);

      // The source registrations are listed again with the same bounds, to find the ripartizioni
      // and articles they reference.
      DataTable vectReg = new DataTable();
      _altroLavoro.PtrFileCreg.ElencoRegistrazioniDaStampare(estremi, vectReg, null, false);

      //RIPARTIZIONI
      if (PtrLavoro.UtilizzoRipartizioni)
      {
        DataTable vectRipa = new DataTable(), vectRipaDest = new DataTable();
        // Runs once for each ripartizione level the job uses, comparing code lists of that level.
        for (int lv = 1; lv <= PtrLavoro.NumeroLivelliRipartizioni; lv++)
        {
          vectRipa.Rows.Clear();
          vectRipaDest.Rows.Clear();
          _altroLavoro.PtrFileRipartizioni.ElencoRipartizioniPerCopia(vectRipa, lv);
          PtrLavoro.PtrFileRipartizioni.ElencoRipartizioniPerCopia(vectRipaDest, lv);
          foreach (DataRow row in vectReg.Rows)
          {
            // When a code is missing here, the source record is appended and the target list is
            // reloaded. Later rows with the same code then find it and are not appended twice. The
            // source list is expected to hold the code, since [0] is read from the result.
            if (vectRipaDest.Select("Codice='" + row["Ripartizione" + lv.ToString()].ToString().Replace("'", "''") + "'").Length == 0)
            {
              DataRow[] righeOri = vectRipa.Select("Codice='" + row["Ripartizione" + lv.ToString()].ToString().Replace("'", "''") + "'");
              PtrLavoro.PtrFileRipartizioni.ScriviRecordAppend(righeOri[0]);
              vectRipaDest.Rows.Clear();
              PtrLavoro.PtrFileRipartizioni.ElencoRipartizioniPerCopia(vectRipaDest, lv);
            }
          }
        }
        vectRipa.Dispose();
        vectRipaDest.Dispose();
        vectRipa = null;
        vectRipaDest = null;
      }
      // ELENCO PREZZI
      int nSuddivisione, j;
      bool bFatto;
      DatiFileDt5Cla record, recordSinonimo;
      DatiFileDt5Des recordDes, recordDesSinonimo;

      record = new DatiFileDt5Cla(PtrLavoro.TipoCalcoloManoOperaScorporata);
      recordDes = new DatiFileDt5Des();
      recordSinonimo = new DatiFileDt5Cla(PtrLavoro.TipoCalcoloManoOperaScorporata);
      recordDesSinonimo = new DatiFileDt5Des();
      DataTable dtSource = new DataTable();

      string clsArt1;
      string whereCondition;
      foreach (DataRow row in vectReg.Rows)
      {
        nSuddivisione = Convert.ToInt32(row["Suddivisione1"]);
        clsArt1 = row["ClasseLunga"].ToString();
        bFatto = PtrLavoro.PtrMagazzino.PtrFileDt5Cla.IsExistArticolo(clsArt1, nSuddivisione, out whereCondition);
        // Because && binds before ||, an article is copied when it is absent, or when it exists
        // with a nonzero subdivision and the string returned by IsExistArticolo starts with '@'.
        if (!bFatto || bFatto && nSuddivisione != 0 && whereCondition[0] == '@')
        {
          dtSource.Rows.Clear();
          _altroLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(clsArt1, nSuddivisione, dtSource, false);
          if (nSuddivisione == 0)  // 0 => VOCE COMPUTO CON PREZZO LIBERO
          {
            // For subdivision 0 the first row returned for the article supplies both the class
            // record and the description record.
            _altroLavoro.PtrMagazzino.PtrFileDt5Cla.LeggiRecordNOTransaction(record, dtSource.Rows[0]);
            _altroLavoro.PtrMagazzino.PtrFileDt5Des.LeggiRecordNOTransaction(recordDes, dtSource.Rows[0]);
            PtrLavoro.PtrMagazzino.PtrFileDt5Cla.ScriviRecordAppend(record);
            PtrLavoro.PtrMagazzino.PtrFileDt5Des.ScriviRecordAppend(recordDes);
          }
          else
          {
            //  VOCE SINONIMO
            string sinonimo;
            // The subdivision 0 record of the class is copied from the first returned row when
            // this job lacks it. This code expects DatiArticolo to return that base record first
            // and the requested subdivision second.
            if (!PtrLavoro.PtrMagazzino.PtrFileDt5Cla.IsExistArticolo(clsArt1, 0, out sinonimo)) //  IL SINONIMO 000 DEVE ESISTERE SEMPRE
            {
              _altroLavoro.PtrMagazzino.PtrFileDt5Cla.LeggiRecordNOTransaction(record, dtSource.Rows[0]);
              _altroLavoro.PtrMagazzino.PtrFileDt5Des.LeggiRecordNOTransaction(recordDes, dtSource.Rows[0]);
              PtrLavoro.PtrMagazzino.PtrFileDt5Cla.ScriviRecordAppend(record);
              PtrLavoro.PtrMagazzino.PtrFileDt5Des.ScriviRecordAppend(recordDes);
            }
            // For subdivisions above 1, every lower subdivision from 1 to n-1 that is not found
            // gets records appended.
            if (nSuddivisione > 1)
            {
              recordSinonimo.ClasseCorta = row["ClasseCorta"].ToString();
              recordSinonimo.ClasseLunga = row["ClasseLunga"].ToString();
              for (j = 1; j < nSuddivisione; j++)
              {
                if (!PtrLavoro.PtrMagazzino.PtrFileDt5Cla.IsExistArticolo(clsArt1, j, out sinonimo))
                {
                  recordSinonimo.Suddivisione1 = j;
                  recordDesSinonimo.Suddivisione1 = j;
                  recordDesSinonimo.DescrizioneQRY = "@";
                  recordDesSinonimo.DescrizioneRTF = "@";
                  PtrLavoro.PtrMagazzino.PtrFileDt5Cla.ScriviRecordAppend(record);
                  PtrLavoro.PtrMagazzino.PtrFileDt5Des.ScriviRecordAppend(recordDes);
                }
              }
            }
            // The second returned row holds the requested subdivision. It is written with an
            // update keyed on class and subdivision, and an append follows whenever the update
            // call returns true.
            _altroLavoro.PtrMagazzino.PtrFileDt5Cla.LeggiRecordNOTransaction(record, dtSource.Rows[1]);
            _altroLavoro.PtrMagazzino.PtrFileDt5Des.LeggiRecordNOTransaction(recordDes, dtSource.Rows[1]);
            whereCondition = "ClasseLunga='" + PtrLavoro.PtrFileCreg.VerificaStringa(clsArt1) + "' And Suddivisione1=" + nSuddivisione.ToString();
            if (PtrLavoro.PtrMagazzino.PtrFileDt5Cla.ScriviRecordUpDate(record, whereCondition))
              PtrLavoro.PtrMagazzino.PtrFileDt5Cla.ScriviRecordAppend(record);
            if (PtrLavoro.PtrMagazzino.PtrFileDt5Des.ScriviRecordUpDate(recordDes, whereCondition))
              PtrLavoro.PtrMagazzino.PtrFileDt5Des.ScriviRecordAppend(recordDes);
          }
        }
      }
      // DisposeDati releases the other job's data once all copying is done.
      vectReg.Dispose();
      dtSource.Dispose();
      _altroLavoro.DisposeDati();
      vectReg = null;
      dtSource = null;
      _altroLavoro = null;
      return retValue;
    }
    /// <summary>
    /// Registers (contabilizza) the measured entries of the current book up to dataContab. COMPUTO
    /// and RISERVEIMPRESA books return at once. Each row measured on or before that date gets a
    /// DataRegistro if it has none, and its amounts are added to the totals. The totals cover every
    /// row in the date range, including rows registered earlier, and replace the stored book
    /// totals.
    /// </summary>
    public virtual void ContabilizzazioniVoci(TsCsDate dataContab, TsCsDate dataTrasf)
    {
      if (TipoLibretto == TipoLibro.COMPUTO || TipoLibretto == TipoLibro.RISERVEIMPRESA)
        return;

      string sql;
      DataTable vectReg = new DataTable();
      DatiOpzioniStampa datiRicercaLibro = new DatiOpzioniStampa();
      datiRicercaLibro.TipoLibroStampa = TipoLibretto;
      datiRicercaLibro.StampaCompleta = true;
      datiRicercaLibro.RipartizioneAttiva3 = datiRicercaLibro.RipartizioneAttiva2 = datiRicercaLibro.RipartizioneAttiva1 = true;
      _ptrLav.PtrFileCreg.ElencoRegistrazioniDaStampare(datiRicercaLibro, vectReg, null);

      double importoLordo = 0, importoNetto = 0, importoLordoMO = 0, importoLordoMaggiorazione = 0;
      foreach (DataRow row in vectReg.Rows)
      {
        // The comparison is inclusive: a row measured on dataContab itself is included.
        if (Convert.ToDateTime(row["DataMisura"]) <= dataContab.ToDateTime)
        {
          CaricaRegistrazioneSoloDTG(row);
          if (row.IsNull("DataRegistro"))
          {
            // Example: a row measured on 10 March with an empty dataTrasf gets DataRegistro 10
            // March. When dataTrasf is set, all newly registered rows get that one date.
            if (dataTrasf.IsEmpty())
              row["DataRegistro"] = Convert.ToDateTime(row["DataMisura"]);
            else
              row["DataRegistro"] = dataTrasf.ToDateTime;
            sql = "NRegistrazione=" + Convert.ToInt32(row["NRegistrazione"]).ToString();
            _ptrLav.PtrFileCreg.ScriviRecordUpDate(row, sql);
          }
          // The row was loaded into PtrRegistrazione just above, so these amounts belong to this
          // row.
          PtrRegistrazione.CalcolaImportoTotaleRegistrazione();
          importoLordo += PtrRegistrazione.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
          importoNetto += PtrRegistrazione.ImportoTotaleVoce.ImportoNetto.ValoreArrotondatoDouble;
          importoLordoMaggiorazione += PtrRegistrazione.ImportoTotaleVoce.ImportoLordoMaggiorazione.ValoreArrotondatoDouble;
          importoLordoMO += PtrRegistrazione.ImportoTotaleVoce.ImportoLordoManoOpera.ValoreArrotondatoDouble;
        }
      }
      // Totals are stored under a key formed from the fixed base 451 plus the integer of the book
      // type, so each book type has its own slot.
      PtrLavoro.PtrFileDatiGeneraliLavoro.RegistraTotaliLibriListe(451 + UtilityDialoghiVari.TipoLibroToInt(TipoLibretto), importoLordo, importoNetto,
        importoLordoMaggiorazione, importoLordoMO);
      vectReg.Dispose();
      vectReg = null;
    }
    /// <summary>
    /// Undoes registration from dataContab onward. Each row with DataRegistro on or after that date
    /// loses the date and gets NumeroSal 999. salIniziale and salProvvisorio are lowered to the
    /// smallest SAL number cleared, and the provisional flag is reset. Example: salIniziale 5 and
    /// cleared rows with SAL 3 and 4 give 3. Only COMPUTO returns early here.
    /// </summary>
    public virtual void DeContabilizzazioniVoci(TsCsDate dataContab, ref int salIniziale, ref int salProvvisorio)
    {
      if (TipoLibretto == TipoLibro.COMPUTO)
        return;

      string sql;
      DataTable vectReg = new DataTable();
      DatiOpzioniStampa datiRicercaLibro = new DatiOpzioniStampa();
      datiRicercaLibro.TipoLibroStampa = TipoLibretto;
      datiRicercaLibro.StampaCompleta = true;
      datiRicercaLibro.RipartizioneAttiva3 = datiRicercaLibro.RipartizioneAttiva2 = datiRicercaLibro.RipartizioneAttiva1 = true;
      _ptrLav.PtrFileCreg.ElencoRegistrazioniDaStampare(datiRicercaLibro, vectReg, null);

      double importoLordo = 0, importoNetto = 0, importoLordoMO = 0, importoLordoMaggiorazione = 0;
      foreach (DataRow row in vectReg.Rows)
      {
        if (!row.IsNull("DataRegistro"))
        {
          CaricaRegistrazioneSoloDTG(row);
          if (Convert.ToDateTime(row["DataRegistro"]) >= dataContab.ToDateTime)
          {
            // The row is changed in memory before the totals check below, so a row cleared here is
            // not counted.
            row["DataRegistro"] = DBNull.Value;
            if (Convert.ToInt32(row["NumeroSal"]) < salIniziale)
              salIniziale = Convert.ToInt32(row["NumeroSal"]);
            if (Convert.ToInt16(row["SalProvvisorio"]) == 1)
            {
              if (Convert.ToInt32(row["NumeroSal"]) < salProvvisorio)
                salProvvisorio = Convert.ToInt32(row["NumeroSal"]);
              row["SalProvvisorio"] = 0;
            }

            // 999 is the open marker that CalcolaSal, AssegnaPrezziUnitari and
            // AggiornaAumentoRibassoAsta treat as not yet assigned to a SAL.
            row["NumeroSal"] = 999;
            sql = "NRegistrazione=" + Convert.ToInt32(row["NRegistrazione"]).ToString();
            _ptrLav.PtrFileCreg.ScriviRecordUpDate(row, sql);
          }

          // Only rows still registered and not provisional add to the totals, which then replace
          // the stored book totals.
          if (Convert.ToInt16(row["SalProvvisorio"]) == 0 && !Convert.IsDBNull(row["DataRegistro"]))
          {
            PtrRegistrazione.CalcolaImportoTotaleRegistrazione();
            importoLordo += PtrRegistrazione.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble;
            importoNetto += PtrRegistrazione.ImportoTotaleVoce.ImportoNetto.ValoreArrotondatoDouble;
            importoLordoMaggiorazione += PtrRegistrazione.ImportoTotaleVoce.ImportoLordoMaggiorazione.ValoreArrotondatoDouble;
            importoLordoMO += PtrRegistrazione.ImportoTotaleVoce.ImportoLordoManoOpera.ValoreArrotondatoDouble;
          }
        }
      }
      PtrLavoro.PtrFileDatiGeneraliLavoro.RegistraTotaliLibriListe(451 + UtilityDialoghiVari.TipoLibroToInt(TipoLibretto), importoLordo, importoNetto,
        importoLordoMaggiorazione, importoLordoMO);
      vectReg.Dispose();
      vectReg = null;
    }
    /// <summary>
    /// Sets the provisional flag on every registered row of the book: 1 when NumeroSal is at most
    /// nNewTotSalProvvisori, otherwise 0. Example with 2: SAL 1 and 2 get 1, while 3 and 999 get 0.
    /// A row with NumeroSal 0 gets 1 whenever the argument is 0 or more. Every registered row is
    /// written back, even when it is unchanged.
    /// </summary>
    public virtual void AggiornaRegistrazioniSalProvvisori(int nNewTotSalProvvisori)
    {
      string sql;
      DataTable vectReg = new DataTable();
      DatiOpzioniStampa datiRicercaLibro = new DatiOpzioniStampa();
      datiRicercaLibro.TipoLibroStampa = TipoLibretto;
      datiRicercaLibro.StampaCompleta = true;
      datiRicercaLibro.RipartizioneAttiva3 = datiRicercaLibro.RipartizioneAttiva2 = datiRicercaLibro.RipartizioneAttiva1 = true;
      _ptrLav.PtrFileCreg.ElencoRegistrazioniDaStampare(datiRicercaLibro, vectReg, null);

      foreach (DataRow row in vectReg.Rows)
      {
        if (!row.IsNull("DataRegistro"))
        {
          row["SalProvvisorio"] = 0;
          if (Convert.ToInt32(row["NumeroSal"]) <= nNewTotSalProvvisori)
            row["SalProvvisorio"] = 1;
          sql = "NRegistrazione=" + Convert.ToInt32(row["NRegistrazione"]).ToString();
          _ptrLav.PtrFileCreg.ScriviRecordUpDate(row, sql);
        }
      }
      vectReg.Dispose();
      vectReg = null;
    }

    /// <summary>
    /// Assigns SAL nSal to registered, non-provisional rows that are still open (999 or 0) and have
    /// DataRegistro on or before dtCalcolo. Separately, every such row measured on or before
    /// dtCalcolo adds its amounts to _vectDisplay: the gross amount, the parts subject and not
    /// subject to the tender rise or discount, the labour surcharge and the separated labour.
    /// </summary>
    public virtual void CalcolaSal(int nSal, bool ultimoSal, TsCsDate dtCalcolo, DatiDisplayCalcoloSal _vectDisplay)
    {
      if (TipoLibretto == TipoLibro.COMPUTO)
        return;

      double soggettoAuRib, notSoggAuRib;
      string keyStr;
      TsCsDate dtReg = new TsCsDate();
      DataTable vectReg = new DataTable();

      DatiOpzioniStampa datiRicercaLibro = new DatiOpzioniStampa();
      datiRicercaLibro.TipoLibroStampa = TipoLibretto;
      datiRicercaLibro.StampaCompleta = true;
      datiRicercaLibro.RipartizioneAttiva3 = datiRicercaLibro.RipartizioneAttiva2 = datiRicercaLibro.RipartizioneAttiva1 = true;
      _ptrLav.PtrFileCreg.ElencoRegistrazioniDaStampare(datiRicercaLibro, vectReg, null);
      foreach (DataRow row in vectReg.Rows)
      {
        if (!row.IsNull("DataRegistro") && Convert.ToInt32(row["SalProvvisorio"]) == 0)
        {
          CaricaRegistrazioneSoloDTG(row);
          // One TsCsDate is reused and reset from each row, and then compared with dtCalcolo.
          dtReg.Set(Convert.ToDateTime(row["DataRegistro"]));
          if (Convert.ToInt32(row["NumeroSal"]) == 999 || Convert.ToInt32(row["NumeroSal"]) == 0)//sal non chiuso o 0
          {
            if (dtReg <= dtCalcolo)
            {
              row["NumeroSal"] = nSal; //attribuisco il corrente numero di sal
              keyStr = "NRegistrazione=" + Convert.ToInt32(row["NRegistrazione"]).ToString();
              _ptrLav.PtrFileCreg.ScriviRecordUpDate(row, keyStr);
            }
          }
          if (Convert.ToDateTime(row["DataMisura"]) <= dtCalcolo.ToDateTime)
          {
            PtrRegistrazione.CalcolaImportoTotaleRegistrazione();
            _vectDisplay.AddImportoLibro(TipoLibretto, PtrRegistrazione.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble);
            // The subject base is the gross minus safety, and also minus labour when labour is not
            // separated. Example: gross 1000, safety 50, labour 200 gives 950 when
            // AumentoRibassoAstaMOperaScorporata is set and 750 when it is not. The not-subject
            // total starts from the same value.
            if (PtrLavoro.AumentoRibassoAstaMOperaScorporata)
              soggettoAuRib = notSoggAuRib = PtrRegistrazione.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble - PtrRegistrazione.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDouble;
            else
              soggettoAuRib = notSoggAuRib = PtrRegistrazione.ImportoTotaleVoce.ImportoLordo.ValoreArrotondatoDouble - PtrRegistrazione.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDouble
                             - PtrRegistrazione.ImportoTotaleVoce.ImportoLordoManoOpera.ValoreArrotondatoDouble;
            // A MANOOPERA book not handled as a measurement book adds no base as subject. The
            // labour surcharge is always added as subject.
            if (TipoLibretto != TipoLibro.MANOOPERA || (TipoLibretto == TipoLibro.MANOOPERA && PtrLavoro.ManoOperaComeLibrettoMisure))
              _vectDisplay.AddImportoSoggettoAuRibAsta(soggettoAuRib, PtrRegistrazione.PtrDatiGenRegistrazione.AuRibVoce);
            _vectDisplay.AddImportoSoggettoAuRibAsta(PtrRegistrazione.ImportoTotaleVoce.ImportoLordoMaggiorazione.ValoreArrotondatoDouble, PtrRegistrazione.PtrDatiGenRegistrazione.AuRibVoce);
            // soggettoAuRib is reused here for the not-subject part: safety, plus labour when
            // labour is not separated. For a MANOOPERA book not handled as a measurement book,
            // both parts are 0.
            soggettoAuRib = 0;
            if (TipoLibretto != TipoLibro.MANOOPERA || (TipoLibretto == TipoLibro.MANOOPERA && PtrLavoro.ManoOperaComeLibrettoMisure))
            {
              if (PtrLavoro.AumentoRibassoAstaMOperaScorporata)
                soggettoAuRib = PtrRegistrazione.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDouble;
              else soggettoAuRib = PtrRegistrazione.ImportoTotaleVoce.ImportoLordoSicurezza.ValoreArrotondatoDouble + PtrRegistrazione.ImportoTotaleVoce.ImportoLordoManoOpera.ValoreArrotondatoDouble;
            }
            else
              notSoggAuRib = 0;
            // Total gross equals base plus not-subject part plus surcharge. With the example above
            // and labour not separated: 750 + (50 + 200) + 0 = 1000.
            notSoggAuRib += soggettoAuRib;
            notSoggAuRib += PtrRegistrazione.ImportoTotaleVoce.ImportoLordoMaggiorazione.ValoreArrotondatoDouble;
            _vectDisplay.AddImportoNONSoggettoAuRibAsta(soggettoAuRib);
            _vectDisplay.AddImportoTotaleLordoLavori(notSoggAuRib);
            _vectDisplay.AddImportoMaggiorazioneMOperaFatture(PtrRegistrazione.ImportoTotaleVoce.ImportoLordoMaggiorazione.ValoreArrotondatoDouble);
            _vectDisplay.AddImportoManoOperaScorporata(PtrRegistrazione.ImportoTotaleVoce.ImportoLordoManoOpera.ValoreArrotondatoDouble);
          }
        }
      }
      vectReg.Dispose();
      vectReg = null;
    }
    /// <summary>
    /// Rewrites unit prices on rows of the current book. A row is recalculated when forza is set,
    /// when the book is COMPUTO, or when its SAL is open (0 or 999). Prices come from CalcolaPrezzo
    /// for the row's class, subdivision and ripartizioni, using price column nColonnaPrezzi. With
    /// soloSicurezza the item price is kept, and only the safety and labour fields change.
    /// </summary>
    public virtual void AssegnaPrezziUnitari(int nColonnaPrezzi, bool forza, bool soloSicurezza)
    {
      TsCsDate dt = new TsCsDate();
      string sql, whereCondition;
      decimal prezzoUnitario = new decimal(), prezzoSicurezza = new decimal(), prezzoManoOpera = new decimal(), prezzoUnitarioNoSic = new decimal(), percManoOpera = new decimal();

      // seleziono tutto e ordino per non operare su cursori attivi
      sql = "Select * From " + PtrLavoro.PtrFileCreg.NomeTabella + " Where TipoLibro=" + UtilityDialoghiVari.TipoLibroToInt(TipoLibretto).ToString();
      sql += " Order by TipoLibro,NumeroLibro,Ripartizione1,Ripartizione2,Ripartizione3,DataMisura,ClasseLunga,Suddivisione1";

      DataTable records = new DataTable();
      // The invariant culture makes string comparison and formatting in the DataTable independent
      // of the machine's regional settings.
      records.Locale = System.Globalization.CultureInfo.InvariantCulture;
      PtrLavoro.PtrFileCreg.GetDataAdapterNOTransaction(sql, records);
      bool lCalcola;
      foreach (DataRow row in records.Rows)
      {
        lCalcola = false;
        if (forza)
          lCalcola = true;
        else
        {
          if (TipoLibretto == TipoLibro.COMPUTO)
            lCalcola = true;
          else if (Convert.ToInt32(row["NumeroSal"]) == 0 || Convert.ToInt32(row["NumeroSal"]) == 999)
            lCalcola = true;
        }
        if (lCalcola)
        {
          if (PtrCalcolaPrezzo == null)
          {
            PtrCalcolaPrezzo = new CalcolaPrezzo();
            PtrCalcolaPrezzo.PtrLavoro = PtrLavoro;
          }
          PtrCalcolaPrezzo.PrezzoUnitarioConSicurezza(row["ClasseLunga"].ToString(), Convert.ToInt32(row["Suddivisione1"]), nColonnaPrezzi,
              row["Ripartizione1"].ToString(), row["Ripartizione2"].ToString(), row["Ripartizione3"].ToString(),
              ref prezzoUnitario, ref prezzoUnitarioNoSic, ref prezzoSicurezza, ref prezzoManoOpera, ref percManoOpera, 0);
          // A COMPUTO row is keyed by ripartizioni, class and subdivision. Other books add the
          // book number and measurement date. A blank ripartizione adds no condition, so the
          // update matches rows of that book, class and subdivision whatever their value in that
          // column.
          whereCondition = "TipoLibro=" + UtilityDialoghiVari.TipoLibroToInt(TipoLibretto).ToString();
          if (TipoLibretto == TipoLibro.COMPUTO)
          {
            if (!string.IsNullOrEmpty(row["Ripartizione1"].ToString()))
              whereCondition += " And Ripartizione1='" + PtrLavoro.PtrFileCreg.VerificaStringa(row["Ripartizione1"].ToString()) + "'";
            if (!string.IsNullOrEmpty(row["Ripartizione2"].ToString()))
              whereCondition += " And Ripartizione2='" + PtrLavoro.PtrFileCreg.VerificaStringa(row["Ripartizione2"].ToString()) + "'";
            if (!string.IsNullOrEmpty(row["Ripartizione3"].ToString()))
              whereCondition += " And Ripartizione3='" + PtrLavoro.PtrFileCreg.VerificaStringa(row["Ripartizione3"].ToString()) + "'";
          }
          else
          {
            whereCondition += " And NumeroLibro=" + Convert.ToInt32(row["NumeroLibro"]).ToString();
            if (!string.IsNullOrEmpty(row["Ripartizione1"].ToString()))
              whereCondition += " And Ripartizione1='" + PtrLavoro.PtrFileCreg.VerificaStringa(row["Ripartizione1"].ToString()) + "'";
            if (!string.IsNullOrEmpty(row["Ripartizione2"].ToString()))
              whereCondition += " And Ripartizione2='" + PtrLavoro.PtrFileCreg.VerificaStringa(row["Ripartizione2"].ToString()) + "'";
            if (!string.IsNullOrEmpty(row["Ripartizione3"].ToString()))
              whereCondition += " And Ripartizione3='" + PtrLavoro.PtrFileCreg.VerificaStringa(row["Ripartizione3"].ToString()) + "'";
            dt.Set(Convert.ToDateTime(row["DataMisura"]));
            whereCondition += " And DataMisura='" + dt.ToStringaAmericanaTrattino + "'";
          }
          whereCondition += " And ClasseLunga='" + PtrLavoro.PtrFileCreg.VerificaStringa(row["ClasseLunga"].ToString()) + "'";
          whereCondition += " And Suddivisione1=" + Convert.ToInt32(row["Suddivisione1"]).ToString();
          // PrezzoVoce is written only when soloSicurezza is false. The safety, labour percentage
          // and labour price are always overwritten.
          if (!soloSicurezza)
            row["PrezzoVoce"] = prezzoUnitario;
          row["PrzSicurezza"] = prezzoSicurezza;
          row["PercManoOpera"] = percManoOpera;
          row["PrzManoOpera"] = prezzoManoOpera;
          PtrLavoro.PtrFileCreg.ScriviRecordUpDate(row, whereCondition);
        }
      }
      records.Dispose();
      records = null;
    }
    /// <summary>
    /// Writes auRibAsta into AuRibVoce on rows of the current book. Every COMPUTO row is updated.
    /// In other books, rows with an open SAL (0 or 999) are updated, and all rows are updated when
    /// vociContab is set. Each write uses the same key rules as AssegnaPrezziUnitari.
    /// </summary>
    public virtual void AggiornaAumentoRibassoAsta(double auRibAsta, bool vociContab)
    {
      TsCsDate dt = new TsCsDate();
      string whereCondition;
      string sql = "Select * From " + PtrLavoro.PtrFileCreg.NomeTabella + " Where TipoLibro=" + UtilityDialoghiVari.TipoLibroToInt(TipoLibretto).ToString();
      sql += " Order by TipoLibro,NumeroLibro,Ripartizione1,Ripartizione2,Ripartizione3,DataMisura,ClasseLunga,Suddivisione1";
      DataTable records = new DataTable();
      records.Locale = System.Globalization.CultureInfo.InvariantCulture;
      PtrLavoro.PtrFileCreg.GetDataAdapterNOTransaction(sql, records);
      bool lCalcola;
      foreach (DataRow row in records.Rows)
      {
        lCalcola = false;
        if (TipoLibretto == TipoLibro.COMPUTO)
          lCalcola = true;
        else if ((Convert.ToInt32(row["NumeroSal"]) == 0 ||
                Convert.ToInt32(row["NumeroSal"]) == 999) || vociContab)
          lCalcola = true;
        if (lCalcola)
        {
          whereCondition = "TipoLibro=" + UtilityDialoghiVari.TipoLibroToInt(TipoLibretto);
          if (TipoLibretto == TipoLibro.COMPUTO)
          {
            if (!string.IsNullOrEmpty(row["Ripartizione1"].ToString()))
              whereCondition += " And Ripartizione1='" + PtrLavoro.PtrFileCreg.VerificaStringa(row["Ripartizione1"].ToString()) + "'";
            if (!string.IsNullOrEmpty(row["Ripartizione2"].ToString()))
              whereCondition += " And Ripartizione2='" + PtrLavoro.PtrFileCreg.VerificaStringa(row["Ripartizione2"].ToString()) + "'";
            if (!string.IsNullOrEmpty(row["Ripartizione3"].ToString()))
              whereCondition += " And Ripartizione3='" + PtrLavoro.PtrFileCreg.VerificaStringa(row["Ripartizione3"].ToString()) + "'";
          }
          else
          {
            whereCondition += " And NumeroLibro=" + Convert.ToInt32(row["NumeroLibro"]).ToString();
            if (!string.IsNullOrEmpty(row["Ripartizione1"].ToString()))
              whereCondition += " And Ripartizione1='" + PtrLavoro.PtrFileCreg.VerificaStringa(row["Ripartizione1"].ToString()) + "'";
            if (!string.IsNullOrEmpty(row["Ripartizione2"].ToString()))
              whereCondition += " And Ripartizione2='" + PtrLavoro.PtrFileCreg.VerificaStringa(row["Ripartizione2"].ToString()) + "'";
            if (!string.IsNullOrEmpty(row["Ripartizione3"].ToString()))
              whereCondition += " And Ripartizione3='" + PtrLavoro.PtrFileCreg.VerificaStringa(row["Ripartizione3"].ToString()) + "'";
            dt.Set(Convert.ToDateTime(row["DataMisura"]));
            whereCondition += " And DataMisura='" + dt.ToStringaAmericanaTrattino + "'";
          }
          whereCondition += " And ClasseLunga='" + PtrLavoro.PtrFileCreg.VerificaStringa(row["ClasseLunga"].ToString()) + "'";
          whereCondition += " And Suddivisione1=" + Convert.ToInt32(row["Suddivisione1"]).ToString();
          // Only AuRibVoce changes; the rest of the row is written back as it was read.
          row["AuRibVoce"] = auRibAsta;
          PtrLavoro.PtrFileCreg.ScriviRecordUpDate(row, whereCondition);
        }
      }
      records.Dispose();
      records = null;
    }
  }
}
