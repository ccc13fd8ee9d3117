using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace ComWin2016.Calcoli.Conversioni.EP
{
    /// <summary>
    /// Converts the price list of the Brescia builders' association, distributed as a .tar
    /// archive, into the price list of a new job. Every file of the archive is a text file with
    /// one article a line: code;description;unit;price, and from the 2013 list on a fifth field
    /// with the labour percentage.
    /// </summary>
    class ConvertiBresciaWindowsDiretto : Comune.ConvertiVirtual
    {
        private bool _anno2013;
        public string NomeFileTAR { get => NomeFileSorgente; set => NomeFileSorgente = value; }
        public bool Anno2013 { get => _anno2013; set => _anno2013 = value; }

        public ConvertiBresciaWindowsDiretto()
        {
            Init();
        }
        private void Init()
        {
            _anno2013 = false;
        }
        // ***********************************************************************************
        // Estrae dall'archivio tar le righe dei file di testo che contiene
        // ***********************************************************************************
        private List<string> LeggiFileTAR()
        {
            List<string> vectRighe = new List<string>();
            byte[] tar = File.ReadAllBytes(NomeFileTAR);
            int pos = 0;
            // Each member is a 512-byte header (name at 0, octal size at 124, type at 156)
            // followed by its data padded to 512 bytes; a header starting with zero ends it.
            while (pos + 512 <= tar.Length && tar[pos] != 0)
            {
                string sSize = Encoding.ASCII.GetString(tar, pos + 124, 12).Trim('\0', ' ');
                int size = string.IsNullOrEmpty(sSize) ? 0 : Convert.ToInt32(sSize, 8);
                char tipo = (char)tar[pos + 156];
                if (tipo == '0' || tipo == '\0')
                {
                    string testo = Encoding.GetEncoding(1252).GetString(tar, pos + 512, size);
                    vectRighe.AddRange(testo.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries));
                }
                pos += 512 + (size + 511) / 512 * 512;
            }
            return vectRighe;
        }
        // ***********************************************************************************
        // Esegue la procedura di conversione
        // ***********************************************************************************
        public bool Converti()
        {
            MessaggioElaborazione("Lettura del file " + NomeFileTAR);
            List<string> vectRighe = LeggiFileTAR();
            if (!GeneraLavoroElencoPrezzi()) return false;
            double prezzo;
            double percManoOpera;
            foreach (string tRiga in vectRighe)
            {
                string[] vectCampi = tRiga.Split(';');
                // Headings and rows without a numeric price are not articles.
                if (vectCampi.Length < 4 || !double.TryParse(vectCampi[3].Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out prezzo))
                    continue;
                percManoOpera = 0;
                if (Anno2013 && vectCampi.Length > 4)
                    double.TryParse(vectCampi[4].Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out percManoOpera);
                MemorizzaArticoloElencoPrezzi(vectCampi[0].Trim(), vectCampi[1].Trim(), vectCampi[2].Trim(), prezzo, percManoOpera);
            }
            ChiudiLavoroElencoPrezzi();
            return true;
        }
    }
}
