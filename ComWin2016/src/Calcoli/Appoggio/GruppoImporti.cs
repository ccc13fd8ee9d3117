/*
 * Keeps three lists of coded amount rows, for works, labour and safety costs, plus a net-works
 * code, a gross-labour code and a works-to-tender code, each with a description and a double
 * total. The constructor only creates empty lists. InizializzaRighi must run before any row is
 * indexed: it adds four rows to each list and writes their codes and descriptions, each code
 * suffixed with Progressivo when it is non-zero. Descriptions come in two forms: for display they
 * keep the code in parentheses, and for printing they are cut at the " - ( " marker. Totals are
 * only stored here; no method in the class computes them from the rows.
 */
using System;
using System.Collections.Generic;
namespace ComWin2016.Calcoli.Appoggio
{
    /// <summary>
    /// Coded amount groups for the tender summary report: works, labour and safety costs, each with
    /// four rows and a group total code.
    /// </summary>
    class GruppoImporti
    {
        /// <summary>
        /// Stored and exposed only; CompletaCodice and CompletaDescrizione never read them, so they
        /// do not affect the generated codes.
        /// </summary>
        string _codiceRipa;
        string _descrizioneRipa;
        /// <summary>
        /// A non-zero value is appended to every code and description so several groups can share
        /// the same base code.
        /// </summary>
        int _progressivo; // per gestire piu' ripartizioni con lo stesso codice
        /// <summary>
        /// After InizializzaRighi, index 0 to 2 hold the LM, LC and LE rows and index 3 holds the
        /// BG row for the group.
        /// </summary>
        List<RigoImportiTotaliSomme> _vectRighiLavori;
        /// <summary>
        /// Set to "IN" (plus Progressivo) by InizializzaRighi; the matching amounts live in
        /// _impoAuRibAsta and _totaleNetto and are assigned from outside.
        /// </summary>
        string _codImportoNettoLavori;
        string _descrImportoNettoLavori;
        double _impoAuRibAsta;
        double _totaleNetto;
        /// <summary>
        /// Same layout as the works list: MM, MC and ME at index 0 to 2, MG at index 3, with MN as
        /// the separate code below.
        /// </summary>
        List<RigoImportiTotaliSomme> _vectRighiManoOperaLordo;
        string _codImportoManoOperaLordo;
        string _descrImportoManoOperaLordo;
        double _totaleManoOperaLordo;
        /// <summary>
        /// OM, OC and OE at index 0 to 2 and PS at index 3; the LA code that follows names the
        /// works-to-tender total.
        /// </summary>
        List<RigoImportiTotaliSomme> _vectRighiSicurezza;
        string _codTotaleLavoriDaAppaltare;
        string _descrTotaleLavoriDaAppaltare;
        double _totaleLavoriDaAppaltare;

        public string CodiceRipa
        {
            get { return _codiceRipa; }
            set { _codiceRipa = value; }
        }
        public string DescrizioneRipa
        {
            get { return _descrizioneRipa; }
            set { _descrizioneRipa = value; }
        }
        public int Progressivo
        {
            get { return _progressivo; }
            set { _progressivo = value; }
        }
        /// <summary>
        /// Returns the list itself with no setter, so callers fill the amounts of its rows in place
        /// rather than replacing the list.
        /// </summary>
        public List<RigoImportiTotaliSomme> VectRighiLavori
        {
            get { return _vectRighiLavori; }
        }
        public string CodiceImportoNettoLavori
        {
            get { return _codImportoNettoLavori; }
            set { _codImportoNettoLavori = value; }
        }
        public string DescrizioneImportoNettoLavori
        {
            get { return _descrImportoNettoLavori; }
            set { _descrImportoNettoLavori = value; }
        }
        public double ImportoAuRibAsta
        {
            get { return _impoAuRibAsta; }
            set { _impoAuRibAsta = value; }
        }
        public double TotaleNetto
        {
            get { return _totaleNetto; }
            set { _totaleNetto = value; }
        }
        public List<RigoImportiTotaliSomme> VectRighiManoOperaLordo
        {
            get { return _vectRighiManoOperaLordo; }
        }
        public string CodiceImportoManoOperaLordo
        {
            get { return _codImportoManoOperaLordo; }
            set { _codImportoManoOperaLordo = value; }
        }
        public string DescrizioneImportoManoOperaLordo
        {
            get { return _descrImportoManoOperaLordo; }
            set { _descrImportoManoOperaLordo = value; }
        }
        public double TotaleManoOperaLordo
        {
            get { return _totaleManoOperaLordo; }
            set { _totaleManoOperaLordo = value; }
        }
        public List<RigoImportiTotaliSomme> VectRighiSicurezza
        {
            get { return _vectRighiSicurezza; }
        }
        public string CodiceTotaleLavoriDaAppaltare
        {
            get { return _codTotaleLavoriDaAppaltare; }
            set { _codTotaleLavoriDaAppaltare = value; }
        }
        public string DescrizioneTotaleLavoriDaAppaltare
        {
            get { return _descrTotaleLavoriDaAppaltare; }
            set { _descrTotaleLavoriDaAppaltare = value; }
        }
        public double TotaleLavoriDaAppaltare
        {
            get { return _totaleLavoriDaAppaltare; }
            set { _totaleLavoriDaAppaltare = value; }
        }
        public int NumeroRigheVettori
        {
            // Counts the rows of all three lists; they are empty until InizializzaRighi runs.
            get { return _vectRighiLavori.Count + _vectRighiManoOperaLordo.Count + _vectRighiSicurezza.Count;  }
        }
        //---------------------------
        public GruppoImporti()
        {
            // Order matters: Init sets the list fields to null, so running Alloca first would
            // leave all three lists null.
            Init();
            Alloca();
        }
        private void Init()
        {
            CodiceRipa = "";
            DescrizioneRipa = "";
            Progressivo = 0;
            _vectRighiLavori = null;
            CodiceImportoNettoLavori = "";
            DescrizioneImportoNettoLavori = "";
            ImportoAuRibAsta = 0;
            TotaleNetto = 0;
            _vectRighiSicurezza = null;
            CodiceTotaleLavoriDaAppaltare = "";
            DescrizioneTotaleLavoriDaAppaltare = "";
            TotaleLavoriDaAppaltare = 0;
            _vectRighiManoOperaLordo = null;
}
        private void Alloca()
        {
            _vectRighiLavori = new List<RigoImportiTotaliSomme>();
            _vectRighiSicurezza = new List<RigoImportiTotaliSomme>();
            _vectRighiManoOperaLordo = new List<RigoImportiTotaliSomme>();
        }
        
        /// <summary>
        /// Only the code is suffixed; a Progressivo of -1 would turn "LM" into "LM-1", since any
        /// non-zero value is appended as text.
        /// </summary>
        string CompletaCodice(string d)
        {

            string t = d;
            // With Progressivo 2, "LM" becomes "LM2"; with 0 the code is left as is.
            if (Progressivo != 0)
                t += Progressivo.ToString();
            return t;
        }
        /// <summary>
        /// For printing, the input must contain " - ( ": the text is cut just before it and
        /// Progressivo is not added, so "Lavori a Misura - ( LM" becomes "Lavori a Misura". Without
        /// the marker, IndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
        /// </summary>
        string CompletaDescrizione(string d,bool xStampa)
        {
            string t = d;
            // For display the text keeps "- ( code" and is closed, e.g. "Lavori a Misura - ( LM2
            // )".
            if (!xStampa)
            {
                if (Progressivo != 0)
                    t += Progressivo.ToString();
                t += " )";
            }
            else
                t = t.Substring(0, t.IndexOf(" - ( "));
            return t;
        }
        //------------------------------------
        public void InizializzaRighi(bool xStampa)
        {
            // Each call adds four more rows to every list without clearing them, so calling it
            // twice leaves eight rows with the new codes only on the first four.
            int i = 0;
            // allocazione righe lavori
            for (; i < 4; i++)
                _vectRighiLavori.Add(new RigoImportiTotaliSomme());
            // Rows are addressed by fixed index right after being added, which is only correct
            // while the list held no rows before this call.
            _vectRighiLavori[0].Codice = CompletaCodice("LM");
            _vectRighiLavori[0].Descrizione = CompletaDescrizione("Lavori a Misura - ( LM", xStampa);
            _vectRighiLavori[1].Codice = CompletaCodice("LC");
            _vectRighiLavori[1].Descrizione = CompletaDescrizione("Lavori a Corpo - ( LC", xStampa);
            _vectRighiLavori[2].Codice = CompletaCodice("LE");
            _vectRighiLavori[2].Descrizione = CompletaDescrizione("Lavori in Economia - ( LE", xStampa);
            _vectRighiLavori[3].Codice = CompletaCodice("BG");
            _vectRighiLavori[3].Descrizione = CompletaDescrizione("IMPORTO DEI LAVORI A BASE DI GARA - ( BG", xStampa);
            CodiceImportoNettoLavori = CompletaCodice("IN");
            // The field is written directly while the code goes through its property; both are the
            // same here because the setter only assigns.
            _descrImportoNettoLavori = CompletaDescrizione("IMPORTO NETTO DEI LAVORI A BASE DI GARA - ( IN", xStampa);
            // allocazione righe mano d'opera 
            i = 0;
            for (; i < 4; i++)
                _vectRighiManoOperaLordo.Add(new RigoImportiTotaliSomme());
            _vectRighiManoOperaLordo[0].Codice = CompletaCodice("MM");
            _vectRighiManoOperaLordo[0].Descrizione = CompletaDescrizione("Mano d'Opera per Lavori a Misura - ( MM", xStampa);
            _vectRighiManoOperaLordo[1].Codice = CompletaCodice("MC");
            _vectRighiManoOperaLordo[1].Descrizione = CompletaDescrizione("Mano d'Opera per Lavori a Corpo - ( MC", xStampa);
            _vectRighiManoOperaLordo[2].Codice = CompletaCodice("ME");
            _vectRighiManoOperaLordo[2].Descrizione = CompletaDescrizione("Mano d'Opera per Lavori in Economia - ( ME", xStampa);
            _vectRighiManoOperaLordo[3].Codice = CompletaCodice("MG");
            _vectRighiManoOperaLordo[3].Descrizione = CompletaDescrizione("IMPORTO DELLA MANO D'OPERA A BASE DI GARA - ( MG", xStampa);
            // MN reuses the MG description text, so the two differ only by the code in parentheses
            // on display, and both print as "IMPORTO DELLA MANO D'OPERA A BASE DI GARA".
            CodiceImportoManoOperaLordo = CompletaCodice("MN");
            _descrImportoManoOperaLordo = CompletaDescrizione("IMPORTO DELLA MANO D'OPERA A BASE DI GARA - ( MN", xStampa);
            // allocazione righe sicurezza
            i = 0;
            for (; i < 4; i++)
                _vectRighiSicurezza.Add(new RigoImportiTotaliSomme());
            _vectRighiSicurezza[0].Codice = CompletaCodice("OM");
            _vectRighiSicurezza[0].Descrizione = CompletaDescrizione("Oneri per la sicurezza a Misura - ( OM", xStampa);
            _vectRighiSicurezza[1].Codice = CompletaCodice("OC");
            _vectRighiSicurezza[1].Descrizione = CompletaDescrizione("Oneri per la sicurezza a Corpo - ( OC", xStampa);
            _vectRighiSicurezza[2].Codice = CompletaCodice("OE");
            _vectRighiSicurezza[2].Descrizione = CompletaDescrizione("Oneri per la sicurezza in Economia - ( OE", xStampa);
            _vectRighiSicurezza[3].Codice = CompletaCodice("PS");
            _vectRighiSicurezza[3].Descrizione = CompletaDescrizione("IMPORTO ONERI PER ATTUAZIONE PIANI DI SICUREZZA - ( PS",xStampa);
            // LA closes the safety group; its amount is kept in _totaleLavoriDaAppaltare and is
            // not derived from the PS row here.
            CodiceTotaleLavoriDaAppaltare = CompletaCodice("LA");
            _descrTotaleLavoriDaAppaltare = CompletaDescrizione("IMPORTO DEI LAVORI DA APPALTARE - ( LA", xStampa);
        }        
    }
}
