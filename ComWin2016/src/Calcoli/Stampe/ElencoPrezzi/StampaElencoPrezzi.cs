/*
 * Builds the rows of a price-list print from one of two article class files, chosen by the flag
 * given to the constructor. Stampa sets the class range, which is the whole list when
 * StampaCompleta is on. It then queries the rows for that range with the database open and turns
 * each kept row into one RigaStampaStimulSoft in VectRecordsStampa. It also adds an extra
 * header-only row whenever the short class changes. Descriptions are wrapped as RTF in the Arial 8
 * font set by the constructor, and the price fields come from the columns numbered by
 * ColonnaPrezziStampa.
 */
using ComWin2016.Calcoli.Stampe.Virtuale;
using System;
using System.Data;
using System.Globalization;
using ElreDex.NumeriLettere;

namespace ComWin2016.Calcoli.Stampe.ElencoPrezzi {
  class StampaElencoPrezzi : StampaVirtuale {
    /// <summary>
    /// Selects the AP variants everywhere: the AP class file for the query, the AP first and last
    /// article for a complete print, and the AP descriptions.
    /// </summary>
    private bool _flagArticoliAP;
    public StampaElencoPrezzi(bool flagAP) {
      _flagArticoliAP = flagAP;

      DefinizioneFontStampe();
    }
    private void DefinizioneFontStampe() {
      FontDescrizioneArticolo.NomeFont = "Arial";
      FontDescrizioneArticolo.Dimensione = 8;
    }
    /// <summary>
    /// Used only for a complete print: it widens the range to the first and last price-list article
    /// of the chosen set, so Stampa must call it before the query string is built from that range.
    /// </summary>
    protected void DefinizioneInizioFineStampaCompleta() {
      OpzioniStampa.ClasseArticoloIniziale.Assign(PtrLavoro.PtrMagazzino.PrimoArticoloElencoPrezzi(_flagArticoliAP));
      OpzioniStampa.ClasseArticoloFinale.Assign(PtrLavoro.PtrMagazzino.UltimoArticoloElencoPrezzi(_flagArticoliAP));
    }

    public virtual void Stampa() {
      ComWin2016.Calcoli.FilesElencoPrezzi.FileDt5Cla filedt5cla;
      string queryString;
      string classeSelezionata = "";
      DataTable t;
      DataRow row;
      int idx;
      bool intestazione = false;

      if (OpzioniStampa.StampaCompleta) {
        DefinizioneInizioFineStampaCompleta();
      }

      // Starts from an empty row list, so a repeated call does not append to the rows of a
      // previous print.
      VectRecordsStampa.Clear();

      if (!_flagArticoliAP) {
        filedt5cla = PtrLavoro.PtrMagazzino.PtrFileDt5Cla;
      } else {
        filedt5cla = PtrLavoro.PtrMagazzino.PtrFileDt5ClaAP;
      }

      queryString = filedt5cla.QueryFromStampaElencoPrezzi(OpzioniStampa.ClasseArticoloIniziale.ClasseLunga, OpzioniStampa.ClasseArticoloFinale.ClasseLunga);

      t = new DataTable();
      // Invariant culture makes string comparisons and sorting inside the table independent of the
      // user's locale.
      t.Locale = CultureInfo.InvariantCulture;

      // The database is opened before the query and closed only after the loop, so every per-row
      // call inside the loop runs with it open.
      PtrLavoro.OpenDataBase();
      filedt5cla.GetAddTransazione(queryString, t, false);

      // Seeding with the first row's class prevents a header row ahead of the first article. With
      // no rows the loop does nothing and only the cleanup runs.
      if ((t.Rows.Count) != 0) {
        classeSelezionata = t.Rows[0]["ClasseBreve"].ToString();
      }

      foreach (DataRow row_loopVariable in t.Rows) {
        row = row_loopVariable;
        // Rows for which DescrizioneArticoloQRY returns "@" are left out entirely. They add no
        // row, do not change classeSelezionata and do not set the heading flag.
        if ((String.Compare(DescrizioneArticoloQRY(row["ClasseLunga"].ToString(), Convert.ToInt32(row["Suddivisione1"]), _flagArticoliAP), "@") != 0)) {

          #region Aggiungo riga con l'intestazione se si deve cambiare pagina

          // A new short class first adds a row holding only the page and job header fields.
          // Example: classes A, A, B give the rows A1, A2, header, B1.
          if ((String.Compare(classeSelezionata, row["ClasseBreve"].ToString()) != 0)) {
            VectRecordsStampa.Add(new RigaStampaStimulSoft());
            idx = VectRecordsStampa.Count - 1;

            VectRecordsStampa[idx].NumeroPaginaIniziale = OpzioniStampa.NumeroPaginaIniziale;
            VectRecordsStampa[idx].TitoloStampa = OpzioniStampa.TitoloStampa;
            VectRecordsStampa[idx].RagioneSocialeDitta = RagioneSocialeDitta;
            VectRecordsStampa[idx].NomeFileLavoro = OpzioniStampa.NomeFileLavoro;
            VectRecordsStampa[idx].DescrizioneLavoro = DescrizioneLavoro;
            // NumeroProgressivo is the 1-based position of the row in the list.
            VectRecordsStampa[idx].NumeroProgressivo = VectRecordsStampa.Count;
          }

          #endregion
          VectRecordsStampa.Add(new RigaStampaStimulSoft());
          idx = VectRecordsStampa.Count - 1;
          VectRecordsStampa[idx].NumeroProgressivo = VectRecordsStampa.Count;
          // The class code is printed on the first kept row and on the first row of each new
          // class, and left blank on later rows of the same class. The comparison runs before
          // classeSelezionata is updated below.
          if ((!intestazione) || (String.Compare(classeSelezionata, row["ClasseBreve"].ToString()) != 0)) {
            VectRecordsStampa[idx].ClasseArticolo = row["ClasseBreve"].ToString();
          }

          classeSelezionata = row["ClasseBreve"].ToString();

          MessaggioElaborazione("Stampa dell'articolo con classe : " + classeSelezionata);

          // A non-zero subdivision gets a formatted prefix followed by " - ".
          if (Convert.ToInt32(row["Suddivisione1"]) != 0) {
            VectRecordsStampa[idx].SuddivisioneArticolo = Utility.UtilityDialoghiVari.StringaSuddivisione(Convert.ToInt32(row["Suddivisione1"]), PtrLavoro.SuddivisioniNumeriche);
            VectRecordsStampa[idx].SuddivisioneArticolo += " - ";
          }

          VectRecordsStampa[idx].DescrizioneArticoloBreve = "";
          // With short-only, main articles (Suddivisione1 0) print the short text and subdivisions
          // print the full text. With short-plus-full, main articles print the short text, a line
          // break, then the full text. With neither option only the full text is printed.
          if (OpzioniStampa.StampaSoloDescrizioneBreve || OpzioniStampa.StampaDescrizioneBreveCompleta) {
            if (Convert.ToInt32(row["Suddivisione1"]) == 0) {
              VectRecordsStampa[idx].DescrizioneArticolo = row["DescrizioneBreve"].ToString();
              if (OpzioniStampa.StampaDescrizioneBreveCompleta) {
                VectRecordsStampa[idx].DescrizioneArticolo += "\r\n";
              }
              VectRecordsStampa[idx].DescrizioneArticolo = DescrizioneRTF(VectRecordsStampa[idx].DescrizioneArticolo, FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, true, true);
            }
          }

          if (!OpzioniStampa.StampaSoloDescrizioneBreve || Convert.ToInt32(row["Suddivisione1"]) != 0) {
            VectRecordsStampa[idx].DescrizioneArticolo += DescrizioneRTF(DescrizioneArticolo(row["ClasseLunga"].ToString(), Convert.ToInt32(row["Suddivisione1"]), _flagArticoliAP), FontDescrizioneArticolo.NomeFont, FontDescrizioneArticolo.Dimensione, FontDescrizioneArticolo.Grassetto, FontDescrizioneArticolo.Corsivo, true, true);
          }

          // Rows whose unit is "INTESTA" get no unit, prices or words. Every other row gets all
          // price fields from the selected column, and the unit only when the Um field is not
          // empty.
          if (String.Compare(row["Um"].ToString(), "INTESTA") != 0) {
            if (!String.IsNullOrEmpty(row["Um"].ToString())) {
              VectRecordsStampa[idx].UnitaMisura = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay + "/" + row["Um"].ToString();
            }
            // With StampaSenzaPrezzi, each price field gets -1.0000001 instead of the column
            // value.
            VectRecordsStampa[idx].Prezzo = OpzioniStampa.StampaSenzaPrezzi ? -1.0000001 : Convert.ToDouble(row["PrezzoTot" + OpzioniStampa.ColonnaPrezziStampa.ToString()]);

            VectRecordsStampa[idx].DecimaliPrezzo = Convert.ToInt32(row["DecimaliPrezzo" + OpzioniStampa.ColonnaPrezziStampa.ToString()]);
            VectRecordsStampa[idx].SiglaValuta = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].SiglaDisplay;
            VectRecordsStampa[idx].PrezzoNetto = OpzioniStampa.StampaSenzaPrezzi ? -1.0000001 : Convert.ToDouble(row["PrezzoNetto" + OpzioniStampa.ColonnaPrezziStampa.ToString()]);

            VectRecordsStampa[idx].PrezzoSicurezza = OpzioniStampa.StampaSenzaPrezzi ? -1.0000001 : Convert.ToDouble(row["PrezzoSicurezza" + OpzioniStampa.ColonnaPrezziStampa.ToString()]);
            VectRecordsStampa[idx].PercentualeManoOpera = OpzioniStampa.StampaSenzaPrezzi ? -1.0000001 : Convert.ToDouble(row["PercManoOpera" + OpzioniStampa.ColonnaPrezziStampa.ToString()]);
            VectRecordsStampa[idx].PrezzoManoOpera = OpzioniStampa.StampaSenzaPrezzi ? -1.0000001 : Convert.ToDouble(row["PrezzoManoOpera" + OpzioniStampa.ColonnaPrezziStampa.ToString()]);

            // Prices in words run the euro converter on the price just stored on the row. With
            // prices suppressed, a dotted blank line follows the currency sign instead.
            if (OpzioniStampa.StampaPrezziInLettere) {
              VectRecordsStampa[idx].Stampa = true;
              if (!OpzioniStampa.StampaSenzaPrezzi) {
                TsLetnri convertitore = new TsLetnriEuro();
                string lettere = convertitore.Converti(VectRecordsStampa[idx].Prezzo, false);
                VectRecordsStampa[idx].PrezzoInLettere = "(diconsi " + VectRecordsStampa[idx].SiglaValuta
                  + " " + lettere + ")";
              } else {
                VectRecordsStampa[idx].PrezzoInLettere = "(diconsi " + VectRecordsStampa[idx].SiglaValuta
                  + "........................................................................................................................)";
              }
            }
          }

          VectRecordsStampa[idx].NumeroPaginaIniziale = OpzioniStampa.NumeroPaginaIniziale;
          VectRecordsStampa[idx].TitoloStampa = OpzioniStampa.TitoloStampa;
          VectRecordsStampa[idx].RagioneSocialeDitta = RagioneSocialeDitta;
          VectRecordsStampa[idx].NomeFileLavoro = OpzioniStampa.NomeFileLavoro;
          VectRecordsStampa[idx].DescrizioneLavoro = DescrizioneLavoro;

          // The job heading text is set only on the first kept row.
          if (!String.IsNullOrEmpty(OpzioniStampa.Intestazione) && !intestazione) {
            VectRecordsStampa[idx].Intestazione = OpzioniStampa.Intestazione;
          }
          intestazione = true;
        }
      }
      // Cleanup disposes the table, closes the database, then releases the base class data through
      // DisposeDati.
      t.Dispose();

      PtrLavoro.CloseDataBase();

      t = null;
      DisposeDati();
    }
  }
}
