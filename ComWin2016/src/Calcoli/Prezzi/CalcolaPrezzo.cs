using System;
using System.Collections.Generic;
using ElreDex.Arrotondamenti;

namespace ComWin2016.Calcoli.Prezzi
{
  //------------------------------------------------------------------------------------------------------------------------------
  // Calcolo Prezzo (da chiamare nell'elaborazione del Computo Metrico)
  //------------------------------------------------------------------------------------------------------------------------------
  class CalcolaPrezzo
  {
    private Gestione.Lavoro _ptrLav;
    /// <summary>
    /// Holds przTot as received by PrezzoUnitarioConSicurezza. When the class is empty or
    /// TipoSicurezza is neither 0 nor 1, the ref outputs are left untouched.
    /// </summary>
    private decimal _prezzoTotale;
    private ComWin2016.Files.ABase.DatiFileArrotonda02 _ptrTabellaArrotondamento;
    public Gestione.Lavoro PtrLavoro { get => _ptrLav; set => _ptrLav = value; }
    public decimal PrezzoTotale { get => _prezzoTotale; set => _prezzoTotale = value; }
    public ComWin2016.Files.ABase.DatiFileArrotonda02 PtrTabellaArrotondamento { get => _ptrTabellaArrotondamento; set => _ptrTabellaArrotondamento = value; }

    public CalcolaPrezzo()
    {
      Init();
    }

    // Azzera le variabili di classe
    private void Init()
    {
      // PtrLavoro must be set again before any price call, because the methods dereference it
      // without checks.
      PtrLavoro = null;
      PrezzoTotale = 0.0m;
      PtrTabellaArrotondamento = null;
    }

    // Calcola il prezzo elementare dall'elenco prezzi (usato in caso di ripartizioni/sicurezze a '0'
    protected virtual void PrezzoUnitarioConElencoPrezzi(string clsLunga, int sudd, int colPrz, ElencoPrezzi.PrezzoArticolo przArt)
    {
      ElencoPrezzi.ClasseArticolo clsArt = new ElencoPrezzi.ClasseArticolo();
      clsArt.Assign(clsLunga);     // Classe a sinistra della stringa
      List<FilesElencoPrezzi.DatiFileDt5Cla> lstDati = new List<FilesElencoPrezzi.DatiFileDt5Cla>();    // Lettura di TUTTI i campi del record di EP
      PtrLavoro.PtrMagazzino.PtrFileDt5Cla.DatiArticolo(clsArt.ClasseCorta, sudd, colPrz, lstDati, PtrLavoro.TipoCalcoloManoOperaScorporata, false);
      // Zeroed first, so a class with no price list records yields all-zero amounts.
      przArt.MakeZero();
      // When several records come back, the last one read is used.
      if (lstDati.Count != 0) przArt.Assign(lstDati[lstDati.Count - 1].Prezzo[1]);  // Prezzo[1] perché [0] è NaN
    }

    // Legge la percentuale di sicurezza del livello/codice richiesto
    protected virtual decimal PercentualeRipartizione(int livello, string codice, ref decimal percMOperaRipa)
    {
      ComWin2016.Files.ABase.DatiFileRipartizioni dati = new ComWin2016.Files.ABase.DatiFileRipartizioni();
      PtrLavoro.PtrFileRipartizioni.GetDati(livello, codice, dati);
      decimal perc = (decimal)dati.PercSicurezza;
      // percMOperaRipa is always overwritten, even when this level's safety percentage is zero.
      percMOperaRipa = (decimal)dati.PercManoOpera;
      return perc;
    }

    // Effettua clear di variabili
    public void DisposeDati()
    {
      Init();
    }

    // Calcola a cascata il prezzo usando le ripartizioni con ritorno del NETTO e SICUREZZA ai chiamanti
    // .. Ritorna lo stesso valore se non trova nulla nelle ripartizioni o se non esistono ripartizioni
    // .. Il primo importo di sicurezza valido viene aggiunto al prezzo iniziale
    // .. Il primo importo di mano d'opera valido viene ricalcolato moltiplicando %mop*prezzo elementare
    public virtual void PrezzoUnitarioConSicurezza(string classe, int sudd, int colPrz, string ripa1, string ripa2, string ripa3, 
                                         ref decimal przTot, ref decimal przNetto, ref decimal przSicu, 
                                         ref decimal przManoOpera, ref decimal percManoOpera, double percMagg)
    {
      // Memorizza il prezzo totale iniziale
      PrezzoTotale = przTot;

      // Se richiesta non esiste alcuna classe di EP, ritorna immediatamente
      if (!String.IsNullOrEmpty(classe))
      {
        // Azzeramento variabili di classe
        ElencoPrezzi.PrezzoArticolo prezzoArt = new ElencoPrezzi.PrezzoArticolo(PtrLavoro.TipoCalcoloManoOperaScorporata);

        // Calcolo con Sicurezze con elenco prezzi o con ripartizioni
        if (PtrLavoro.TipoSicurezza == 0)
        {
          // Calcolo sicurezze con importi (in casi di aliquote sic. nulle calcolata solo la m.op. dall'elenco prezzi)
          PrezzoUnitarioConElencoPrezzi(classe, sudd, colPrz, prezzoArt);

          // Calcola eventuale applicazione di Variazione Percenutale pattuita (può incidere anche sulla m.o.)
          // .. ATTENZIONE: CASO NON PERVENTIVATO - BASATO SULLA OSSERVAZINE CHE IN PASSATO LE MANO OPERE NON VENIVANO RIVALUTATE PER '%mag'
          if (percMagg != 0.0)
          { prezzoArt.VariazionePercentuale(percMagg, PtrTabellaArrotondamento, false); }
         
          // Ritorno al chiamente passando Variabili di tipo decimal
          przTot          = Math.Round((decimal)prezzoArt.PrezzoTotale,   14);
          // Explicit double-to-decimal conversion throws OverflowException on NaN, infinity or
          // values beyond the decimal range. The values already include the optional percentage
          // variation.
          przNetto        = Math.Round((decimal)prezzoArt.PrezzoNetto,    14);
          przManoOpera    = Math.Round((decimal)prezzoArt.PrezzoManoOpera,14);
          percManoOpera   = Math.Round((decimal)prezzoArt.PercentualeManoOpera,    14);
          przSicu         = Math.Round((decimal)prezzoArt.PrezzoSicurezza,14);

          return;
        }
        else if (PtrLavoro.TipoSicurezza == 1)
        {
          // Calcolo sicurezze in percentuale
          PrezzoUnitarioConRipartizioni(classe, sudd, colPrz, ripa1, ripa2, ripa3, ref przTot, ref przNetto,
                                        ref przSicu, ref przManoOpera, ref percManoOpera, percMagg);
        }
      }
    }

    // Calcola il prezzo applicando le percentuali di sicurezza e mano d'opera delle ripartizioni
    public virtual void PrezzoUnitarioConRipartizioni(string classe, int sudd, int colPrz, string ripa1, string ripa2, string ripa3,
                                          ref decimal przTot, ref decimal przNetto, ref decimal przSicu,
                                          ref decimal przManoOpera, ref decimal percManoOpera, double percMagg)
    {
      // Imposta il numero di decimali alla visualizzazione prezzi delle percentuali
      ValoreArrotondato arrot = new ValoreArrotondato();
      arrot.SetNumeroCifreDecimali(PtrLavoro.DecimaliValutaColonnaPrezziComputoMetrico);

      // Azzeramento variabili di classe
      ElencoPrezzi.PrezzoArticolo prezzoArt = new ElencoPrezzi.PrezzoArticolo(PtrLavoro.TipoCalcoloManoOperaScorporata);

      // Calcolo dell'EP
      PrezzoUnitarioConElencoPrezzi(classe, sudd, colPrz, prezzoArt);
      decimal prezzoUnit = (decimal)prezzoArt.PrezzoTotale;

      // Presenza Ripartizioni (alla prima percentuale trovata si ferma)
      bool trovatoRipa=false;
      decimal percSic;
      int i;
      decimal percOpe = 0.0m;
      string ripa = "";
      // Levels are tried from the third down to the first, and the first one with a non-zero
      // safety percentage wins. Empty codes are skipped. percOpe is overwritten by every level
      // read up to that point, so it comes from the winning level, or from the last non-empty
      // level read when none wins.
      for (i=3; i >= 1; i--)
      {
        // Ciclo sulle tre ripartizioni possibili (partendo dalla terza)
        if (i == 1) { ripa = ripa1; }
        else if (i == 2) { ripa = ripa2; }
        else if (i == 3) { ripa = ripa3; }

        // Controlla se ripartizione è esistente
        if (!String.IsNullOrEmpty(ripa) && !trovatoRipa)
        {
          // Recupera dati dell'articolo
          percSic = PercentualeRipartizione(i, ripa, ref percOpe);

          if (percSic != 0.0m)
          { prezzoArt.PercentualeSicurezza = (double)percSic;
            // The safety amount read from the list is cleared, so only the level's percentage sets
            // it.
            prezzoArt.PrezzoSicurezza      = 0.0;
            prezzoArt.ElaboraPrezzoSicurezza(-1.0);
          }
          // A level with zero safety does not stop the search, so a lower level can still supply
          // the percentage.
          if (percSic != 0.0m) { trovatoRipa = true; }
        }
      }

      // In ogni caso la m.o. viene sempre ricalcolata
      if (percOpe != 0.0m)
      { prezzoArt.PercentualeManoOpera = (double)percOpe;
        // Cleared before it is recomputed from the percentage. When no level gives a labour
        // percentage, this block is skipped. The labour share read from the list then stays in
        // prezzoArt, and that is what gets returned below.
        prezzoArt.PrezzoManoOpera = 0.0;
        prezzoArt.ElaboraPrezzoManoOpera();
      }
      else
      {
        przManoOpera = 0.0m;
      }

      // Calcola eventuale applicazione di Variazione Percenutale pattuita (può incidere anche sulla m.o.)
      // .. ATTENZIONE: CASO DI RIPARTIZIONI ATIPICO - PER TEST
      if (percMagg != 0.0)
      { prezzoArt.VariazionePercentuale(percMagg, PtrTabellaArrotondamento, false); }
     
      // Ritorno al chiamente passando Variabili di tipo decimal
      przTot          = Math.Round((decimal)prezzoArt.PrezzoTotale,   14);
      // Same conversion and 14-decimal rounding as the list-based branch; these values include the
      // percentage variation applied above.
      przNetto        = Math.Round((decimal)prezzoArt.PrezzoNetto,    14);
      przManoOpera    = Math.Round((decimal)prezzoArt.PrezzoManoOpera,14);
      percManoOpera   = Math.Round((decimal)prezzoArt.PercentualeManoOpera,    14);
      przSicu         = Math.Round((decimal)prezzoArt.PrezzoSicurezza,14);
    }
  }
}
