using System;
using TsLibreriaGenericaCSharp.ConversioneValori;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.FilesElencoPrezzi;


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
  // libro sorgente presenti ....
  /////////////////////////////////////////////////////////////////////////
  internal class ConvertiFilePrimusPWEExchange : ConvertiFilePrimusPWE
  {
    #region private

    private string EstraiValore(string rigo, string separatore)
    {
      string[] _vSepr = new string[] { separatore };
      string[] _v = rigo.Split(_vSepr, StringSplitOptions.None);
      if (_v.Length == 2)
      {
        return _v[1];
      }
      return "";
    }

    private bool RicavaClasseArticolo(string rigo, out string cls)
    {
      cls = EstraiValore(rigo, "@V");
      if (!String.IsNullOrEmpty(cls))
      {
        return true;
      }
      return false;
    }

    private int RicavaNumeroProgressivoEP(string rigo)
    {
      string _appo = EstraiValore(rigo, "@I");
      if (!String.IsNullOrEmpty(_appo))
      {
        return Convert.ToInt32(_appo);
      }
      return 0;
    }

    private string RicavaDescrizioneBreveEP(string rigo)
    {
      return EstraiValore(rigo, "@R");
    }

    private string RicavaDescrizioneEP(string rigo)
    {
      return EstraiValore(rigo, "@D");
    }

    private string RicavaUnitaMisuraEP(string rigo)
    {
      return EstraiValore(rigo, "@U");
    }

    private double RicavaPrezzoArticoloEP(string rigo)
    {
      double _prz = 0;
      string _appo = EstraiValore(rigo, "@P");
      if (!String.IsNullOrEmpty(_appo))
      {
        string[] _vSepr = new string[] { "||" };
        _prz = Convert.ToDouble(_appo.Split(_vSepr, StringSplitOptions.None)[0].Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
      }
      return _prz;
    }
    #endregion private

    /////////////////////////////////////////////////////////////////////////
    // routine specifiche della classe NON virtuali
    /////////////////////////////////////////////////////////////////////////
    // leggo i Dati Generali del Lavoro
    private void RicavaDatiGeneraliLavoro()
    {
      MessaggioElaborazione("Lettura dei Dati Genrali del Lavoro");
      int _ind = 0;
      int _fine = 0;

      for (int i = 0; i < VettoreRighePWE.Length; i++ )
      {
        if (_ind == 0 && VettoreRighePWE[i].IndexOf("@;Inizio Dati Generali") != -1)
        {
          _ind = i;
        }
        if (_ind != 0 && _fine == 0 && VettoreRighePWE[i].IndexOf("@;Fine Dati Generali") != -1)
        {
          _fine = i;
          break;
        }
      }

      // City, province, client and object sit on the four lines after the start marker; i ends on
      // the object line, which the partition offsets below count from.
      if (_ind != 0 && _fine != 0)
      {
        int i = _ind;
        PrimusDTG.Citta = VettoreRighePWE[++i].Substring(2);
        PrimusDTG.Provincia = VettoreRighePWE[++i].Substring(2);
        PrimusDTG.Committente = VettoreRighePWE[++i].Substring(2);
        PrimusDTG.Oggetto = VettoreRighePWE[++i].Substring(2);

        string[] _appo;

        // Level-1 partitions sit three lines below the object (@g), level 2 one line further (@h)
        // and level 3 two lines after that (@j, as EsportaLavoroToPrimusPwe writes them); each
        // entry gets a three-digit code such as 001, 002.
        _appo = VettoreRighePWE[i + 3].Substring(2).Split(new char[] { '|' });
        // A trailing '|' yields an empty last entry that still gets a code, and a bare tag gives
        // one entry with an empty description, which MemorizzaDatiGenerali then counts as a used
        // level.
        for (int k = 0; k < _appo.Length; k++)
        {
          VettoreRipa1.Add(new PrimusDatiGenerali 
                           { Citta = (k + 1).ToString("D3"),
                             Committente = _appo[k]
                           });
        }

        _appo = VettoreRighePWE[i + 4].Substring(2).Split(new char[] { '|' });
        for (int k = 0; k < _appo.Length; k++)
        {
          VettoreRipa2.Add(new PrimusDatiGenerali
          {
            Citta = (k + 1).ToString("D3"),
            Committente = _appo[k]
          }
          );
        }

        _appo = VettoreRighePWE[i + 6].Substring(2).Split(new char[] { '|' });
        for (int k = 0; k < _appo.Length; k++)
        {
          VettoreRipa3.Add(new PrimusDatiGenerali
          {
            Citta = (k + 1).ToString("D3"),
            Committente = _appo[k]
          }
          );
        }


      }
    }

    // i voci dell'elenco prezzi
    private void RicavaElencoPrezzi()
    {
      // Each article uses these lines in order: class, one skipped line, access key, brief
      // description and first description line. Continuation lines run up to the "@U" unit line,
      // and lines follow up to the "@P" price line. The next article starts right after the price
      // line.
      MessaggioElaborazione("Lettura dell'Elenco Prezzi");
      int _ind = 0;
      int _fine = 0;

      for (int i = 0; i < VettoreRighePWE.Length; i++)
      {
        if (_ind == 0 && VettoreRighePWE[i].IndexOf("@;Inizio Voci di Listino") != -1)
        {
          _ind = i;
        }
        if (_ind != 0 && _fine == 0 && VettoreRighePWE[i].IndexOf("@;Fine Voci di Listino") != -1)
        {
          _fine = i;
          break;
        }
      }

      if (_ind != 0 && _fine != 0)
      {
        int i = _ind;

        do
        {
          VettoreArticoli.Add(new DatiFileDt5Cla(0));
          int _ind2 = VettoreArticoli.Count - 1;

          VettoreArticoli[_ind2].ClasseCorta = VettoreRighePWE[++i].Substring(2);
          i++;
          VettoreArticoli[_ind2].ChiaveAccesso = VettoreRighePWE[++i].Substring(2);

          VettoreArticoli[_ind2].DescrizioneBreve = VettoreRighePWE[++i].Substring(2);
          VettoreArticoli[_ind2].DescrizioneQRY = VettoreRighePWE[++i].Substring(2);
          VettoreArticoli[_ind2].DescrizioneRTF = VettoreRighePWE[i].Substring(2);


          // la descrizione RTF va da @D a @U, anche su più righe
          while (i + 1 < _fine)
          {
            // Continuation lines are appended with no separator; empty lines are skipped, and the
            // loop stops at the first non-empty "@U" line or at the end marker.
            if (VettoreRighePWE[i + 1].Length != 0 && VettoreRighePWE[i + 1].Substring(0, 2) != "@U")
            {
              i++;
              VettoreArticoli[_ind2].DescrizioneQRY += VettoreRighePWE[i];
              VettoreArticoli[_ind2].DescrizioneRTF += VettoreRighePWE[i];
            }
            else
            {
              if (VettoreRighePWE[i + 1].Length != 0)
              {
                break;
              }
              if (VettoreRighePWE[i + 1].Length == 0)
              {
                i++; // salto la riga vuota
              }
            }
          }

          // u.m e prezzo
          VettoreArticoli[_ind2].UnitaMisura = VettoreRighePWE[++i].Substring(2);
  
          // il prezzo
          while (i + 1 < _fine)
          {
            // Lines between the unit and the price are skipped; an article with no "@P" before the
            // end marker keeps price 0, which also ends the outer loop.
            if (VettoreRighePWE[i + 1].Substring(0, 2) != "@P")
            {
              i++;
            }
            else
            {
              string[] _vPrz = VettoreRighePWE[++i].Substring(2).Split(new char[] { '|' });
              // Only the first '|' field is used, for both the net and total of price 1; an empty
              // field leaves the price at 0.
              if (String.IsNullOrEmpty(_vPrz[0]))
              {
                break;
              }
              _vPrz[0] = _vPrz[0].Replace('.', ',');
              VettoreArticoli[_ind2].Prezzo[1].PrezzoNetto = VettoreArticoli[_ind2].Prezzo[1].PrezzoTotale =
                Convert.ToDouble(_vPrz[0], ConvertiStringheAndNumeri.FormatoVirgola);
              break;
            }
          }

          for (int k = 1; k <= Calcoli.Definizioni.DefinizioniGenerali.NUMEROPREZZI; k++)
          {
            VettoreArticoli[_ind2].Prezzo[k].DecimaliValuta = 2;
          }

        } while (i+1 < _fine);
      }
    }

    // i voci di misura
    private void RicavaMisure()
    {
      // Block layout relative to i: class on i+1, partition indices on i+4, i+5 and i+6, and
      // computed quantity on i+7. Measure lines run from i+9 up to the next line whose second
      // character is 'V', or up to the end marker.
      MessaggioElaborazione("Lettura dell'Misure Inserite");
      int _ind = 0;
      int _fine = 0;

      for (int i = 0; i < VettoreRighePWE.Length; i++)
      {
        if (_ind == 0 && VettoreRighePWE[i].IndexOf("@;Inizio Voci di Misurazione") != -1)
        {
          _ind = i;
        }
        if (_ind != 0 && _fine == 0 && VettoreRighePWE[i].IndexOf("@;Fine Voci di Misurazione") != -1)
        {
          _fine = i;
          break;
        }
      }

      if (_ind != 0 && _fine != 0)
      {
        int j;
        int i = _ind;

        // corrispondenza classe tra misure della singola registrazione da associare con l'elenco prezzi
        int _conta;
        while (i < _fine)
        {
          if (i + 1 >= _fine)
          {
            break;
          }

          // 8 plus one per measure line puts i on the block's last line, so i+1 is the next class.
          // Example: with i=100 and two measure lines at 109 and 110, i becomes 110 and the next
          // class is on 111.
          _conta = 8;
          VettoreRegistrazioni.Add(new PrimusRegistrazione());
          int _ind2 = VettoreRegistrazioni.Count - 1;

          VettoreRegistrazioni[_ind2].DatiGenerali.ClasseCorta = VettoreRighePWE[i + 1].Substring(2);

          // ripartizioni
          int _appoggio3 =  Convert.ToInt32(VettoreRighePWE[i + 6].Substring(2));
          int _appoggio2 =  Convert.ToInt32(VettoreRighePWE[i + 5].Substring(2));
          int _appoggio =  Convert.ToInt32(VettoreRighePWE[i + 4].Substring(2));
          // Indices are 1-based positions in the partition lists: 0 means none, and one past the
          // end throws. The i+6 value selects level 1 and i+5 level 2. The i+4 value selects level
          // 3 when i+5 is set, otherwise level 2. Example: i+4=2, i+5=0, i+6=1 gives codes 001 for
          // level 1 and 002 for level 2.
          if (_appoggio3 != 0)
          {
            VettoreRegistrazioni[_ind2].DatiGenerali.CodiceRipartizione1 = VettoreRipa1[_appoggio3 - 1].Citta;
          }
          if (_appoggio2 != 0)
          {
            VettoreRegistrazioni[_ind2].DatiGenerali.CodiceRipartizione2 = VettoreRipa2[_appoggio2 - 1].Citta;
          }
          if (_appoggio != 0 && _appoggio2 != 0)
          {
            VettoreRegistrazioni[_ind2].DatiGenerali.CodiceRipartizione3 = VettoreRipa3[_appoggio - 1].Citta;
          }
          else if (_appoggio != 0 && _appoggio2 == 0)
          {
            VettoreRegistrazioni[_ind2].DatiGenerali.CodiceRipartizione2 = VettoreRipa2[_appoggio - 1].Citta;
          }

          VettoreRegistrazioni[_ind2].DatiGenerali.QuantitaCalcolata = Convert.ToDouble(VettoreRighePWE[i + 7].Substring(2)
                                                                       .Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);

          // analisi delle cespiti
          for (j = i + 9; j < _fine; j++)
          {
            if (VettoreRighePWE[j].Substring(1, 1) == "V")
            {
              break;
            }
            string[] _vCde;
            string _strFormula;

            // Every measure line becomes a record, even when Formula returns ""; the last '|'
            // field is the quantity, 0 when empty.
            _vCde = VettoreRighePWE[j].Substring(2).Split(new char[] { '|' });

            VettoreRegistrazioni[_ind2].VettoreMisure.Add(new DatiFileCdes());
            // _appoggio is reused as the new measure's index because its partition value is no
            // longer needed.
            _appoggio = VettoreRegistrazioni[_ind2].VettoreMisure.Count -1;
            _strFormula = Formula(_vCde);
            VettoreRegistrazioni[_ind2].VettoreMisure[_appoggio].CdeRTF = _strFormula;
            VettoreRegistrazioni[_ind2].VettoreMisure[_appoggio].Qta = 0;

            if (_vCde[_vCde.Length - 1].Length != 0)
            {
              VettoreRegistrazioni[_ind2].VettoreMisure[_appoggio].Qta = Convert.ToDouble(_vCde[_vCde.Length - 1]
                           .Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
            }
            _conta++;
          }

          i += _conta;
        }
      }
    }

    // Override ############################################################
    protected override bool VerificaFileCorretto()
    {
      MessaggioElaborazione("Verifica Correttezza file");
      if (VettoreRighePWE != null && 
        VettoreRighePWE.Length > 2 && 
          VettoreRighePWE[0].IndexOf("EXCHANGE") != -1 && 
          VettoreRighePWE[2].IndexOf("ANSI") != -1)
      {
        return true;
      }
      return false;
    }

    #region public

    /// <summary>
    /// Parsing errors from Substring, Convert or list indexes are not caught here and reach the
    /// caller. A missing section only leaves its list empty, and the job is still created.
    /// </summary>
    public override bool Converti(out string msg)
    {
      LeggiFilePWE();

      msg = "";
      if (VerificaFileCorretto())
      {
        // recupero i dati generali del lavoro
        RicavaDatiGeneraliLavoro();

        // i voci dell'elenco prezzi
        RicavaElencoPrezzi();

        // i voci di misura
        RicavaMisure();

        // attivo il gestore dei dialoghi per creare il nuovo lavoro
        if (!GeneraNuovoLavoro())
        {
          // Any failure of GeneraNuovoLavoro is reported with this message.
          msg = "Il lavoro è già esistente !";
          return false;
        }

        // dati generali
        MemorizzaDatiGenerali();

        // ripartizioni
        MemorizzaRipartizioni();

        // unità di misura
        MemorizzaUnitaMisura();

        // articoli dell'Elenco Prezzi
        MemorizzaElencoPrezzi();

        // Misure
        MemorizzaRegistrazioni();

        DisposeDati();
      }
      else
      {
        msg = "Attenzione: il file .Pwe è stato creato con una versione diversa di PRIMUS";
        return false;
      }
      return true;
    }

    #endregion public

  }
}
