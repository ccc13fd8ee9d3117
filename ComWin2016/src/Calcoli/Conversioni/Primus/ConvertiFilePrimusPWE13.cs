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
  internal class ConvertiFilePrimusPWE13 : ConvertiFilePrimusPWE
  {

    // ospita la verifica sul numero di versione del file .PWe
    // la sottoclasse fa override del metodo, perche un file generato in PWE 13.0 può:
    // avere la versione con gli @ (altrimenti falso) o in formato exchange
    protected override bool VerificaFileCorretto()
    {
      // The version text is looked for on the third line only.
      MessaggioElaborazione("Verifica Correttezza file");
      if (VettoreRighePWE != null && VettoreRighePWE.Length > 3 && VettoreRighePWE[2].IndexOf("vers. 13.00") != -1)
      {
        return true;
      }
      return false;
    }

    public ConvertiFilePrimusPWE13(){}
    
    //Override
    public override bool Converti(out string msg)
    {
      LeggiFilePWE();

      msg = "";
      if (VerificaFileCorretto())
      {
        // -1 means no @V line has been read yet.
        int _ctrArt = -1;
        int _ctrReg = -1;
        int _ctrMis = -1;
        int _conta = 0;
        bool _flagDescrizione = false;
        bool _flagOggetto = false;
        string _appoggio;

        try
        {
          foreach (string _rigo in VettoreRighePWE)
          {
            _conta++;
            // Lines of one character or less are skipped, so Substring(0, 2) always has two
            // characters to read.
            if (_rigo.Length > 1)
            {

              // la Classe del nuovo articolo - istanzio il prossimo dato nei vettori
              if (_rigo.Substring(0, 2) == "@V")
              {
                VettoreArticoli.Add(new DatiFileDt5Cla(0));
                VettoreRegistrazioni.Add(new PrimusRegistrazione());
                _ctrArt = VettoreArticoli.Count - 1;
                _ctrReg = VettoreRegistrazioni.Count - 1;

                VettoreArticoli[_ctrArt].ClasseCorta = _rigo.Substring(2);
                VettoreRegistrazioni[_ctrReg].DatiGenerali.ClasseCorta = _rigo.Substring(2);
              }

              // la descrizione breve
              else if (_rigo.Substring(0, 2) == "@R")
              {
                VettoreArticoli[_ctrArt].DescrizioneBreve = _rigo.Substring(2);
              }

              // la descrizione estesa l'inserimento della descrizione completa è fatto perché se manca la elimino dalla query
              else if (_rigo.Substring(0, 2) == "@D")
              {
                VettoreArticoli[_ctrArt].DescrizioneQRY = _rigo.Substring(2);
                VettoreArticoli[_ctrArt].DescrizioneRTF = _rigo.Substring(2);
                _flagDescrizione = true;
              }
              else if (_flagDescrizione && _rigo.Substring(0, 1) != "@")
              {
                VettoreArticoli[_ctrArt].DescrizioneQRY += _rigo;
                VettoreArticoli[_ctrArt].DescrizioneRTF += _rigo;
              }

              // l'unità di misura
              else if (_rigo.Substring(0, 2) == "@U")
              {
                _flagDescrizione = false;
                VettoreArticoli[_ctrArt].UnitaMisura = _rigo.Substring(2);
              }

              // il prezzo
              else if (_rigo.Substring(0, 2) == "@P")
              {
                // Only price slot 1 is filled; net and total both take the same value.
                VettoreArticoli[_ctrArt].Prezzo[1].PrezzoNetto = VettoreArticoli[_ctrArt].Prezzo[1].PrezzoTotale = Convert.ToDouble(_rigo.Substring(2).Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);

                for (int i = 1; i <= Definizioni.DefinizioniGenerali.NUMEROPREZZI; i++)
                {
                  VettoreArticoli[_ctrArt].Prezzo[i].DecimaliValuta = 2;
                }
              }

              // le misure
              // la quantità calcolata con primus
              else if (_ctrReg != -1 && _rigo.Substring(0, 2) == "@Q")
              {
                VettoreRegistrazioni[_ctrReg].DatiGenerali.QuantitaCalcolata = Convert.ToDouble(_rigo.Substring(2).Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
              }

              // le cespiti
              else if (_ctrReg != -1 && _rigo.Substring(0, 2) == "@M")
              {
                // The fields are split on the file's own separator character.
                string[] _vectCdes = _rigo.Substring(2).Split(new char[] { '�' });
                _appoggio = Formula(_vectCdes);
                // A measurement whose formula comes out empty is dropped, along with its quantity.
                if (_appoggio.Length != 0)
                {
                  VettoreRegistrazioni[_ctrReg].VettoreMisure.Add(new DatiFileCdes());
                  _ctrMis = VettoreRegistrazioni[_ctrReg].VettoreMisure.Count - 1;
                  VettoreRegistrazioni[_ctrReg].VettoreMisure[_ctrMis].CdeRTF = _appoggio;
                  VettoreRegistrazioni[_ctrReg].VettoreMisure[_ctrMis].Qta = 0;

                  if (_vectCdes[_vectCdes.Length - 1].Length != 0)
                  {
                    VettoreRegistrazioni[_ctrReg].VettoreMisure[_ctrMis].Qta = Convert.ToDouble(_vectCdes[_vectCdes.Length - 1]
                      .Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
                  }
                }
              }

              // l'eventuale oggetto
              else if (_rigo.Substring(0, 2) == "@d" && _rigo.Length > 2)
              {
                PrimusDTG.Oggetto = _rigo.Substring(2);
                _flagOggetto = true;
              }
              else if (_flagOggetto && _rigo.Length > 1 && _rigo.Substring(0, 1) != "@")
              {
                PrimusDTG.Oggetto += _rigo;
                _flagOggetto = false;
              }
            }
          }

          // attivo il gestore dei dialoghi per creare il nuovo lavoro
          if (!GeneraNuovoLavoro())
          {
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


          // DisposeDati only runs on success; after an exception the message is returned and the
          // method returns false.
          DisposeDati();
        }
        catch ( Exception ex )
        {
          msg = ex.Message;
          return false;
        }
      }
      else
      {
        msg = "Attenzione: il file .Pwe NON è stato creato con PRIMUS v.13.0";
        return false;
      }
      return true;
    }

  }
}
