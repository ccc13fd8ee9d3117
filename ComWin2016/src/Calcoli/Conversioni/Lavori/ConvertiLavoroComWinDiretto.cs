using ComWin2016.Calcoli.Definizioni;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace ComWin2016.Calcoli.Conversioni.Lavori
{
    /// <summary>
    /// Converts the folder of an older job without the preparation step: every dBase table X.Dbf
    /// of the folder is written as EsportaCWPF\X.Xml (a Records root with one Rec a row and one
    /// attribute a field), the layout that ConvertiLavoroComWin then reads.
    /// </summary>
    class ConvertiLavoroComWinDiretto : ConvertiLavoroComWin
    {
        /// <summary>
        /// Attributes read by ConvertiLavoroComWin whose names exceed the 10 characters of a dBase
        /// field name; the table holds them cut to 10, keeping a final number (PercMOper1).
        /// </summary>
        private static readonly string[] NomiLunghi = new string[] { "ApprovatoCon", "ChiaveAccesso", "ClasseVElem",
            "CodFornitore", "Firma1Certificato", "Firma2Certificato", "Firma1Libera", "Firma2Libera", "Firma3Libera",
            "Firma4Libera", "Firma1Libretti", "Firma2Libretti", "MaggFatture", "NProgMisura", "NProgressivo",
            "NRepertorio", "NumeroOrdine", "PercManoOpera", "PercSicurezza", "PrzManoOpera" }
            .Concat(Enumerable.Range(1, DefinizioniGenerali.NUMEROPREZZI).Select(i => "PercMOpera" + i)).ToArray();

        public ConvertiLavoroComWinDiretto()
        {
        }
        private static string NomeCampoDbf(string nome)
        {
            if (nome.Length <= 10) return nome;
            string numero = new string(nome.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray());
            return nome.Substring(0, 10 - numero.Length) + numero;
        }
        // ***********************************************************************************
        // Scrive una tabella dBase III come file Xml dei Records
        // ***********************************************************************************
        private void ConvertiDbfInXml(string nomeDbf, string nomeXml)
        {
            byte[] dbf = File.ReadAllBytes(nomeDbf);
            Encoding enc = Encoding.GetEncoding(1252);
            int nRecords = BitConverter.ToInt32(dbf, 4);
            int lungTesta = BitConverter.ToInt16(dbf, 8);
            int lungRecord = BitConverter.ToInt16(dbf, 10);
            // Field descriptors are 32 bytes each from byte 32 up to the 0x0D terminator: name in
            // 11 bytes, type at 11, length at 16.
            var campi = new List<Tuple<string, char, int>>();
            for (int pos = 32; dbf[pos] != 0x0D; pos += 32)
            {
                string nome = enc.GetString(dbf, pos, 11).TrimEnd('\0', ' ');
                campi.Add(Tuple.Create(NomiLunghi.FirstOrDefault(n => NomeCampoDbf(n) == nome) ?? nome, (char)dbf[pos + 11], (int)dbf[pos + 16]));
            }
            XElement root = new XElement("Records");
            for (int r = 0; r < nRecords; r++)
            {
                int pos = lungTesta + r * lungRecord;
                // A record starts with its deletion flag: '*' marks a deleted row.
                if (dbf[pos] == '*') continue;
                pos++;
                XElement rec = new XElement("Rec");
                foreach (var campo in campi)
                {
                    string valore = enc.GetString(dbf, pos, campo.Item3).Trim();
                    pos += campo.Item3;
                    // Numbers and dates are written in the current culture, which is what the
                    // Xml reader parses them with.
                    if (campo.Item2 == 'N' || campo.Item2 == 'F')
                        valore = (valore.Length == 0 ? 0 : double.Parse(valore, CultureInfo.InvariantCulture)).ToString(CultureInfo.CurrentCulture);
                    else if (campo.Item2 == 'D' && valore.Length == 8)
                        valore = DateTime.ParseExact(valore, "yyyyMMdd", CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentCulture);
                    else if (campo.Item2 == 'L')
                        valore = "TtYy".IndexOf(valore.Length == 0 ? ' ' : valore[0]) >= 0 ? "1" : "0";
                    rec.Add(new XAttribute(campo.Item1, valore));
                }
                root.Add(rec);
            }
            new XDocument(root).Save(nomeXml);
        }
        // ***********************************************************************************
        // Esegue la procedura di conversione: 0 se le tabelle del lavoro non sono leggibili
        // ***********************************************************************************
        public new int Converti()
        {
            string dirEsporta = NomeDirectoryLavoro + @"\EsportaCWPF\";
            try
            {
                Directory.CreateDirectory(dirEsporta);
                foreach (string nFile in Directory.GetFiles(NomeDirectoryLavoro).Where(f => string.Compare(Path.GetExtension(f), ".dbf", true) == 0))
                {
                    MessaggioElaborazione("Lettura della tabella " + Path.GetFileName(nFile));
                    ConvertiDbfInXml(nFile, dirEsporta + Path.GetFileNameWithoutExtension(nFile) + ".Xml");
                }
            }
            catch (Exception)
            {
                return 0;
            }
            base.Converti();
            return 1;
        }
    }
}
