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
  internal class ConvertiFilePrimusPWE3000 : ConvertiFilePrimusPWE
  {
    /// <summary>
    /// No overrides, so Converti keeps the base behaviour: it does nothing and returns true.
    /// </summary>
    public ConvertiFilePrimusPWE3000(){}
  }
}
