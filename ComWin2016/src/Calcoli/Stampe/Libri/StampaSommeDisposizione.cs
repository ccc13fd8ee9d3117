/*
 * Builds the print rows of a summary of works amounts followed by the available sums and the
 * overall project total. Stampa runs CalcoloImportiComputoSicurezza.Elabora and then fills the
 * rows in two steps that must run in that order. StampaRiepiloghiImporti lists, for each group of
 * amounts, the works, labour, auction adjustment, safety and total to be contracted, and sets
 * ImportoTotale to the tender base. StampaSomme then adds the rows of the available sums and adds
 * them to ImportoTotale for the final line. Every row comes from NuovaRigaStampa, so each one
 * starts from the defaults of the base class.
 */
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Prezzi;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Files.ABase;
using ComWin2016.GestoreDialoghi.Somme;
using System;
using System.Collections.Generic;
using ElreDex.Arrotondamenti;
using ElreDex.NumeriLettere;

namespace ComWin2016.Calcoli.Stampe.Libri {
  class StampaSommeDisposizione : StampaLibriVirtuale {
    /// <summary>
    /// Holds the computed amounts for the whole print. It is created in Stampa and read by
    /// StampaRiepiloghiImporti.
    /// </summary>
    private CalcoloImportiComputoSicurezza _calcolo;
    /// <summary>
    /// Flat list of code/amount pairs built from _calcolo. Its last entry holds the sum of all
    /// totals to be contracted.
    /// </summary>
    private List<RigoImportiTotaliSomme> _vectImpoIniziali;

    public StampaSommeDisposizione() {
    }
    /// <summary>
    /// Appends a row, applies AssegnaDatiDefault to it, marks it printable when
    /// StampaPercentualeManoOpera is on, and returns its index. Callers that ignore the index use
    /// it to insert a blank spacer row.
    /// </summary>
    private int NuovaRigaStampa() {
      VectRecordsStampa.Add(new RigaStampaStimulSoft());
      int res = VectRecordsStampa.Count - 1;

      AssegnaDatiDefault(res);

      if (OpzioniStampa.StampaPercentualeManoOpera) {
        VectRecordsStampa[res].Stampa = true;
      }

      return res;
    }
    private void Init() {
      _calcolo = null;
    }

    /// <summary>
    /// Runs once per group in _calcolo.VectElencoImporti. Each list of works, labour or safety rows
    /// prints its non-zero items as detail lines, then its last element as a titled subtotal with
    /// the amount in columns 1 and 2. The closing row carries the grand total of all groups.
    /// </summary>
    private void StampaRiepiloghiImporti() {
      ValoreArrotondato valoreArr = new ValoreArrotondato();
      valoreArr.SetNumeroCifreDecimali(VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali);
      int decConf = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;

      int indExtra;
      int i;
      int x, y, z;

      bool aumRibPrezzi = PtrLavoro.AumentoRibassoAstaMOperaScorporata;

      // The list gets Count*10+2 entries. For example, 3 groups give 32 entries, indices 0 to 31,
      // and index 31 is the grand-total slot.
      _vectImpoIniziali = new List<RigoImportiTotaliSomme>();
      for (i = 0; i <= _calcolo.VectElencoImporti.Count * 10 + 1; i++) {
        _vectImpoIniziali.Add(new RigoImportiTotaliSomme());
      }


      // x is incremented before each write, so index 0 stays unused. Each group stores its works
      // rows, its net total, its safety rows, then its total to be contracted, in that order.
      x = 0;
      for (y = 0; y < _calcolo.VectElencoImporti.Count; y++) {
        for (z = 0; z < _calcolo.VectElencoImporti[y].VectRighiLavori.Count; z++) {
          x++;
          _vectImpoIniziali[x].Codice = _calcolo.VectElencoImporti[y].VectRighiLavori[z].Codice;
          _vectImpoIniziali[x].Importo = _calcolo.VectElencoImporti[y].VectRighiLavori[z].Importo;
        }

        x++;
        _vectImpoIniziali[x].Codice = _calcolo.VectElencoImporti[y].CodiceImportoNettoLavori;
        _vectImpoIniziali[x].Importo = _calcolo.VectElencoImporti[y].TotaleNetto;

        for (z = 0; z < _calcolo.VectElencoImporti[y].VectRighiSicurezza.Count; z++) {
          x++;
          _vectImpoIniziali[x].Codice = _calcolo.VectElencoImporti[y].VectRighiSicurezza[z].Codice;
          _vectImpoIniziali[x].Importo = _calcolo.VectElencoImporti[y].VectRighiSicurezza[z].Importo;
        }

        x++;
        _vectImpoIniziali[x].Codice = _calcolo.VectElencoImporti[y].CodiceTotaleLavoriDaAppaltare;
        _vectImpoIniziali[x].Importo = _calcolo.VectElencoImporti[y].TotaleLavoriDaAppaltare;

        // Adds each group's total to the last slot. For example, groups of 100000 and 50000 leave
        // 150000 there.
        _vectImpoIniziali[_vectImpoIniziali.Count - 1].Importo += _calcolo.VectElencoImporti[y].TotaleLavoriDaAppaltare;
      }
      _vectImpoIniziali[_vectImpoIniziali.Count - 1].Codice = "LA";


      for (y = 0; y < _calcolo.VectElencoImporti.Count; y++) {
        // A group with its own description opens with a heading row whose price is 0.
        if (!String.IsNullOrEmpty(_calcolo.VectElencoImporti[y].DescrizioneRipa)) {
          indExtra = NuovaRigaStampa();
          VectRecordsStampa[indExtra].DescrizioneRipartizione1RTF = _calcolo.VectElencoImporti[y].DescrizioneRipa.ToUpper();
          VectRecordsStampa[indExtra].Prezzo = 0;
        }

        // The loop stops one short because the last works row is the subtotal printed below. Items
        // with a zero amount are skipped.
        for (z = 0; z < _calcolo.VectElencoImporti[y].VectRighiLavori.Count - 1; z++) {
          if (_calcolo.VectElencoImporti[y].VectRighiLavori[z].Importo != 0) {
            indExtra = NuovaRigaStampa();
            VectRecordsStampa[indExtra].DescrizioneRipartizione1RTF = _calcolo.VectElencoImporti[y].VectRighiLavori[z].Descrizione.ToUpper();
            VectRecordsStampa[indExtra].Prezzo = _calcolo.VectElencoImporti[y].VectRighiLavori[z].Importo;
          }
        }

        if (_calcolo.VectElencoImporti[y].VectRighiLavori[_calcolo.VectElencoImporti[y].VectRighiLavori.Count - 1].Importo != 0) {
          indExtra = NuovaRigaStampa();
          VectRecordsStampa[indExtra].TitoloRipaPrimoLivello = 1;
          VectRecordsStampa[indExtra].TitoloRipaSecondoLivello = 1;
          VectRecordsStampa[indExtra].DescrizioneRipartizione2RTF = _calcolo.VectElencoImporti[y].VectRighiLavori[_calcolo.VectElencoImporti[y].VectRighiLavori.Count - 1].Descrizione.ToUpper();
          VectRecordsStampa[indExtra].ImportoLordoRipartizione1 = VectRecordsStampa[indExtra].ImportoLordoRipartizione2 = _calcolo.VectElencoImporti[y].VectRighiLavori[_calcolo.VectElencoImporti[y].VectRighiLavori.Count - 1].Importo;
        }

        // Blank spacer row. The index is overwritten by the next row added.
        indExtra = NuovaRigaStampa();
        #region qui va la mano d'opera col flag a true
        // When AumentoRibassoAstaMOperaScorporata is on, the labour block is printed before the
        // auction adjustment. It is followed by an "IMPORTO COMPLESSIVO" row summing the works and
        // labour subtotals, for example 80000 + 20000 = 100000 in both columns. Otherwise the
        // labour block comes after the adjustment.
        if (aumRibPrezzi) {
          for (z = 0; z < _calcolo.VectElencoImporti[y].VectRighiManoOperaLordo.Count; z++) {
            if (_calcolo.VectElencoImporti[y].VectRighiManoOperaLordo[z].Importo != 0) {
              indExtra = NuovaRigaStampa();
              VectRecordsStampa[indExtra].DescrizioneRipartizione1RTF = _calcolo.VectElencoImporti[y].VectRighiManoOperaLordo[z].Descrizione.ToUpper();
              VectRecordsStampa[indExtra].Prezzo = _calcolo.VectElencoImporti[y].VectRighiManoOperaLordo[z].Importo;
            }
          }

          if (_calcolo.VectElencoImporti[y].VectRighiManoOperaLordo[_calcolo.VectElencoImporti[y].VectRighiManoOperaLordo.Count - 1].Importo != 0) {
            indExtra = NuovaRigaStampa();
            VectRecordsStampa[indExtra].TitoloRipaPrimoLivello = 1;
            VectRecordsStampa[indExtra].TitoloRipaSecondoLivello = 1;
            VectRecordsStampa[indExtra].DescrizioneRipartizione2RTF = _calcolo.VectElencoImporti[y].VectRighiManoOperaLordo[_calcolo.VectElencoImporti[y].VectRighiManoOperaLordo.Count - 1].Descrizione.ToUpper();
            VectRecordsStampa[indExtra].ImportoLordoRipartizione1 = VectRecordsStampa[indExtra].ImportoLordoRipartizione2 = _calcolo.VectElencoImporti[y].VectRighiManoOperaLordo[_calcolo.VectElencoImporti[y].VectRighiManoOperaLordo.Count - 1].Importo;

            indExtra = NuovaRigaStampa();
            VectRecordsStampa[indExtra].TitoloRipaPrimoLivello = 1;
            VectRecordsStampa[indExtra].TitoloRipaSecondoLivello = 1;
            VectRecordsStampa[indExtra].DescrizioneRipartizione2RTF = "IMPORTO COMPLESSIVO";
            VectRecordsStampa[indExtra].ImportoLordoRipartizione1 = VectRecordsStampa[indExtra].ImportoLordoRipartizione2 = _calcolo.VectElencoImporti[y].VectRighiLavori[_calcolo.VectElencoImporti[y].VectRighiLavori.Count - 1].Importo;
            VectRecordsStampa[indExtra].ImportoLordoRipartizione1 += _calcolo.VectElencoImporti[y].VectRighiManoOperaLordo[_calcolo.VectElencoImporti[y].VectRighiManoOperaLordo.Count - 1].Importo;
            VectRecordsStampa[indExtra].ImportoLordoRipartizione2 += _calcolo.VectElencoImporti[y].VectRighiManoOperaLordo[_calcolo.VectElencoImporti[y].VectRighiManoOperaLordo.Count - 1].Importo;
          }
        }
        #endregion

        // The percentage is read again for every group. Zero skips both the adjustment row and the
        // net-works row. Its sign picks the label, so -12.5 prints "RIBASSO D'ASTA DEL -12.5 %"
        // with the decimal separator of the current culture.
        double perc = PtrLavoro.PtrFileDatiGeneraliLavoro.GetPercAuRibAsta();
        if (perc != 0) {
          indExtra = NuovaRigaStampa();
          if (perc > 0) {
            VectRecordsStampa[indExtra].DescrizioneRipartizione1RTF = "AUMENTO D'ASTA DEL ";
          } else if (perc < 0) {
            VectRecordsStampa[indExtra].DescrizioneRipartizione1RTF = "RIBASSO D'ASTA DEL ";
          }
          VectRecordsStampa[indExtra].DescrizioneRipartizione1RTF += perc.ToString();
          VectRecordsStampa[indExtra].DescrizioneRipartizione1RTF += " %";

          // The adjustment amount goes in the partial column. The next row shows the group's net
          // works total in column 2.
          VectRecordsStampa[indExtra].ImportoParziale = _calcolo.VectElencoImporti[y].ImportoAuRibAsta;

          indExtra = NuovaRigaStampa();
          VectRecordsStampa[indExtra].DescrizioneRipartizione2RTF = _calcolo.VectElencoImporti[y].DescrizioneImportoNettoLavori.ToUpper();
          VectRecordsStampa[indExtra].ImportoLordoRipartizione2 = _calcolo.VectElencoImporti[y].TotaleNetto;
        }

        if (!aumRibPrezzi) {
          #region qui va la mano d'opera col flag a false
          for (z = 0; z < _calcolo.VectElencoImporti[y].VectRighiManoOperaLordo.Count - 1; z++) {
            if (_calcolo.VectElencoImporti[y].VectRighiManoOperaLordo[z].Importo != 0) {
              indExtra = NuovaRigaStampa();
              VectRecordsStampa[indExtra].DescrizioneRipartizione1RTF = _calcolo.VectElencoImporti[y].VectRighiManoOperaLordo[z].Descrizione.ToUpper();
              VectRecordsStampa[indExtra].Prezzo = _calcolo.VectElencoImporti[y].VectRighiManoOperaLordo[z].Importo;
            }
          }

          if (_calcolo.VectElencoImporti[y].VectRighiManoOperaLordo[_calcolo.VectElencoImporti[y].VectRighiManoOperaLordo.Count - 1].Importo != 0) {
            indExtra = NuovaRigaStampa();
            VectRecordsStampa[indExtra].TitoloRipaPrimoLivello = 1;
            VectRecordsStampa[indExtra].TitoloRipaSecondoLivello = 1;
            VectRecordsStampa[indExtra].DescrizioneRipartizione2RTF = _calcolo.VectElencoImporti[y].VectRighiManoOperaLordo[_calcolo.VectElencoImporti[y].VectRighiManoOperaLordo.Count - 1].Descrizione.ToUpper();
            VectRecordsStampa[indExtra].ImportoLordoRipartizione1 = VectRecordsStampa[indExtra].ImportoLordoRipartizione2 = _calcolo.VectElencoImporti[y].VectRighiManoOperaLordo[_calcolo.VectElencoImporti[y].VectRighiManoOperaLordo.Count - 1].Importo;
          }
          #endregion
        }

        // Safety rows follow the same pattern: non-zero items first, then the last row as a
        // subtotal.
        for (z = 0; z < _calcolo.VectElencoImporti[y].VectRighiSicurezza.Count - 1; z++) {
          if (_calcolo.VectElencoImporti[y].VectRighiSicurezza[z].Importo != 0) {
            indExtra = NuovaRigaStampa();
            VectRecordsStampa[indExtra].DescrizioneRipartizione1RTF = _calcolo.VectElencoImporti[y].VectRighiSicurezza[z].Descrizione.ToUpper();
            VectRecordsStampa[indExtra].Prezzo = _calcolo.VectElencoImporti[y].VectRighiSicurezza[z].Importo;
          }
        }

        if (_calcolo.VectElencoImporti[y].VectRighiSicurezza[_calcolo.VectElencoImporti[y].VectRighiSicurezza.Count - 1].Importo != 0) {
          indExtra = NuovaRigaStampa();
          VectRecordsStampa[indExtra].TitoloRipaPrimoLivello = 1;
          VectRecordsStampa[indExtra].TitoloRipaSecondoLivello = 1;
          VectRecordsStampa[indExtra].DescrizioneRipartizione2RTF = _calcolo.VectElencoImporti[y].VectRighiSicurezza[_calcolo.VectElencoImporti[y].VectRighiSicurezza.Count - 1].Descrizione.ToUpper();
          VectRecordsStampa[indExtra].ImportoLordoRipartizione1 = VectRecordsStampa[indExtra].ImportoLordoRipartizione2 = _calcolo.VectElencoImporti[y].VectRighiSicurezza[_calcolo.VectElencoImporti[y].VectRighiSicurezza.Count - 1].Importo;
        }

        // The group total row gets a description only when there is more than one group, prefixed
        // by the group description if present. The amount always goes in columns 2 and 3.
        indExtra = NuovaRigaStampa();
        if (_calcolo.VectElencoImporti.Count > 1) {
          string strClassi = "";
          if (!string.IsNullOrEmpty(_calcolo.VectElencoImporti[y].DescrizioneRipa)) {
            strClassi = _calcolo.VectElencoImporti[y].DescrizioneRipa;
            strClassi += " - ";
          }
          strClassi += _calcolo.VectElencoImporti[y].DescrizioneTotaleLavoriDaAppaltare;
          VectRecordsStampa[indExtra].DescrizioneRipartizione2RTF = strClassi.ToUpper();
        }
        VectRecordsStampa[indExtra].TitoloRipaSecondoLivello = 1;
        VectRecordsStampa[indExtra].TitoloRipaTerzoLivello = 1;
        VectRecordsStampa[indExtra].ImportoLordoRipartizione2 = VectRecordsStampa[indExtra].ImportoLordoRipartizione3 = _calcolo.VectElencoImporti[y].TotaleLavoriDaAppaltare;
      }



      // The closing row gets its description only when at least one group exists. Its amount is
      // also stored in ImportoTotale, which StampaSomme later increases.
      indExtra = NuovaRigaStampa();
      VectRecordsStampa[indExtra].TitoloRipaTerzoLivello = 1;
      if (_calcolo.VectElencoImporti.Count > 0) {
        VectRecordsStampa[indExtra].DescrizioneRipartizione2RTF = "IMPORTO COMPLESSIVO DEI LAVORI A BASE DI GARA";
      }
      VectRecordsStampa[indExtra].ImportoLordoRipartizione3 = _vectImpoIniziali[_vectImpoIniziali.Count - 1].Importo;
      ImportoTotale = _vectImpoIniziali[_vectImpoIniziali.Count - 1].Importo;
    }
    /// <summary>
    /// The sums are loaded through the dialog manager without a form. FileToForm and
    /// RielaboraTotali(true) run before VectInputRighiSomme is read, so the printed amounts are the
    /// recomputed ones.
    /// </summary>
    private void StampaSomme() {
      string titolo = "";
      string percIva = "";

      FileSommeDisposizione02 nomiFile = PtrLavoro.PtrFileSommeDisposizioneComputo;
      GestioneDialogoSommeDisposizioneComputo gestore = new GestioneDialogoSommeDisposizioneComputo(null, PtrLavoro);
      gestore.FileToForm();
      gestore.RielaboraTotali(true);
      int decConf = VettoreSigleValute[OpzioniStampa.ColonnaPrezziStampa].Decimali;

      // titolo is filled by reference and appended to the section heading.
      PtrLavoro.PtrFileDatiGeneraliLavoro.GetTitoloSommeDisposizione(ref titolo, ref percIva);

      // Two blank spacer rows separate the sums from the works summary.
      NuovaRigaStampa();
      NuovaRigaStampa();
      int indExtra;

      indExtra = NuovaRigaStampa();
      VectRecordsStampa[indExtra].DescrizioneArticolo = "Somme a Disposizione ";
      VectRecordsStampa[indExtra].DescrizioneArticolo += titolo;

      double totSomme = 0;

      foreach (DatiFileSommeDisposizione rec in gestore.VectInputRighiSomme) {
        // Rows whose three amounts are all zero are not printed.
        if (rec.Importo1 != 0 || rec.Importo2 != 0 || rec.Importo3 != 0) {
          indExtra = NuovaRigaStampa();

          // "S2" rows put Importo2 in columns 1 and 2 and are not added to totSomme. "S3" rows put
          // Importo3 in columns 2 and 3. Other rows fill price, partial and total from Importo1 to
          // Importo3. Both "S3" and other rows add Importo3. Example: one ordinary row with
          // Importo3 1200 and one "S2" row give totSomme 1200.
          if (String.Compare(rec.Codice, "S2") == 0) {
            VectRecordsStampa[indExtra].TitoloRipaTerzoLivello = 1;
            VectRecordsStampa[indExtra].ImportoLordoRipartizione1 = rec.Importo2;
            VectRecordsStampa[indExtra].ImportoLordoRipartizione2 = rec.Importo2;
          } else if (String.Compare(rec.Codice, "S3") == 0) {
            VectRecordsStampa[indExtra].TitoloRipaTerzoLivello = 1;
            VectRecordsStampa[indExtra].ImportoLordoRipartizione2 = rec.Importo3;
            VectRecordsStampa[indExtra].ImportoLordoRipartizione3 = rec.Importo3;
            totSomme += rec.Importo3;
          } else {
            VectRecordsStampa[indExtra].Prezzo = rec.Importo1;
            VectRecordsStampa[indExtra].ImportoParziale = rec.Importo2;
            VectRecordsStampa[indExtra].ImportoTotale = rec.Importo3;
            totSomme += rec.Importo3;
          }

          // "S2" and "S3" descriptions go in the third description column, all others in the
          // first.
          if (String.Compare(rec.Codice, "S2") == 0) {
            VectRecordsStampa[indExtra].DescrizioneRipartizione3RTF = rec.Descrizione;
          } else if (String.Compare(rec.Codice, "S3") == 0) {
            VectRecordsStampa[indExtra].DescrizioneRipartizione3RTF = rec.Descrizione;
          } else {
            VectRecordsStampa[indExtra].DescrizioneRipartizione1RTF = rec.Descrizione;
          }
        }
      }

      // The total of the sums is printed only when it is not zero.
      if (totSomme != 0) {
        indExtra = NuovaRigaStampa();
        VectRecordsStampa[indExtra].TitoloRipaTerzoLivello = 1;
        VectRecordsStampa[indExtra].DescrizioneRipartizione2RTF = "IMPORTO TOTALE DELLE SOMME A DISPOSIZIONE";
        VectRecordsStampa[indExtra].ImportoLordoRipartizione3 = totSomme;
      }

      // ImportoTotale already holds the tender base set by StampaRiepiloghiImporti. For example,
      // 150000 + 30000 gives a project total of 180000.
      ImportoTotale += totSomme;

      indExtra = NuovaRigaStampa();
      VectRecordsStampa[indExtra].TitoloRipaTerzoLivello = 1;
      VectRecordsStampa[indExtra].DescrizioneRipartizione2RTF = "IMPORTO COMPLESSIVO DEL PROGETTO";
      VectRecordsStampa[indExtra].ImportoLordoRipartizione3 = ImportoTotale;
    }

    /// <summary>
    /// Computes the amounts with all three options on, then builds the summary and the sums in that
    /// order. It releases the calculation data and the row storage afterwards and always returns
    /// true.
    /// </summary>
    public override bool Stampa() {
      bool res = true;

      _calcolo = new CalcoloImportiComputoSicurezza();
      _calcolo.PtrLavoro = PtrLavoro;
      _calcolo.Elabora(true, true, true);

      StampaRiepiloghiImporti();
      StampaSomme();

      _calcolo.DisposeDati();

      DeAllocaRecordsStampa();

      return res;
    }

  }


}
