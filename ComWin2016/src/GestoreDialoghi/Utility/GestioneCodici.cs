using System;

namespace ComWin2016.GestoreDialoghi.Utility
{
   /// <summary>
   /// Classe necessaria per l'utilizzo del metodo utilizzato dalle pagine di input, le quali necessitano di riagganciare
   /// una stringa successivamente dal campo di editing.
   /// </summary>
   internal static class GestioneCodici
   {
      /// <summary>
      /// Metodo necessario per l'utilizzo del riagancio della stringa.
      /// </summary>
      /// <param name="cod">Codice o id dell'elemento.</param>
      /// <returns>Delle seguenti tipologie: String.</returns>
      internal static string GetCodice(string cod)
      {
         // A null code throws here, because Trim is called before the null check. A blank code
         // returns an empty string.
         if (!string.IsNullOrEmpty(cod.Trim()))
            return cod.Split('-')[0].Trim();
         else
            return "";
      }
   }
}
