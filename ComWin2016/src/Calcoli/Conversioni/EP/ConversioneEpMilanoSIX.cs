using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ComWin2016.Calcoli.Conversioni.EP
{
    /// <summary>
    /// Converts the XML price list of the Province of Milan into the price list of a new job. Each
    /// Articolo element, at any depth, is one article, with the attributes Codice, Descrizione,
    /// UnitaMisura, Prezzo and, optional, ManoOpera (labour percentage).
    /// </summary>
    class ConversioneEpMilanoSIX : Comune.ConvertiVirtual
    {
        public string NomeFileXML { get => NomeFileSorgente; set => NomeFileSorgente = value; }

        public ConversioneEpMilanoSIX()
        {
        }
        private double LeggiNumero(XElement c, string nome)
        {
            double valore = 0;
            if (c.Attribute(nome) != null)
                valore = double.Parse(c.Attribute(nome).Value.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
            return valore;
        }
        // ***********************************************************************************
        // Esegue la procedura di conversione: false se il file non e' leggibile o non ha articoli
        // ***********************************************************************************
        public bool Converti()
        {
            try
            {
                MessaggioElaborazione("Lettura del file " + NomeFileXML);
                var Q = XDocument.Load(NomeFileXML).Descendants("Articolo").ToList();
                if (Q.Count == 0 || !GeneraLavoroElencoPrezzi()) return false;
                foreach (XElement c in Q)
                {
                    MemorizzaArticoloElencoPrezzi(c.Attribute("Codice").Value.Trim(), (string)c.Attribute("Descrizione") ?? "",
                        (string)c.Attribute("UnitaMisura") ?? "", LeggiNumero(c, "Prezzo"), LeggiNumero(c, "ManoOpera"));
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                ChiudiLavoroElencoPrezzi();
            }
        }
    }
}
