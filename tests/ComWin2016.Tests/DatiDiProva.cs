using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Files.ABase;
using ComWin2016.Calcoli.Gestione;
using ElreDex.Date;

namespace ComWin2016.Tests
{
    /// <summary>The test data builders shared by several test classes.</summary>
    internal static class DatiDiProva
    {
        /// <summary>The program runs on an Italian Windows: dates and amounts in its records follow that culture.</summary>
        internal static void InItaliano(Action a)
        {
            CultureInfo c = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            try { a(); }
            finally { Thread.CurrentThread.CurrentCulture = c; }
        }

        /// <summary>A new job with the given currency in its archive (the base archives aren't copied here), its general data read back.</summary>
        internal static Lavoro LavoroConValuta(DatiFileValute valuta)
        {
            Lavoro lav = LavoroTests.NuovoLavoro();
            lav.PtrMagazzino.PtrFileValute.ScriviRecordAppend(valuta);
            lav.CaricaDatiGeneraliLavoro();
            return lav;
        }

        /// <summary>An article of the price list at the same price (total and net, 2 decimals) in every price column, saved as the article dialog does.</summary>
        internal static void Articolo(Lavoro lav, string cls, string descr, string um, double prezzo)
        {
            ArticoloElencoPrezzi art = new ArticoloElencoPrezzi(lav.PtrMagazzino, false);
            art.Leggi(cls);
            art.DescrizioneBreve = art.DescrizionePrincipaleRTF = art.DatiSuddivisione[0].DescrizioneQRY = descr;
            art.UnitaMisuraPrincipale = um;
            foreach (PrezzoArticolo p in art.PrezzoArticoloPrincipale.Skip(1))
            {
                p.PrezzoTotale = p.PrezzoNetto = prezzo;
                p.DecimaliValuta = 2;
            }
            art.Salva();
        }

        /// <summary>Books the libretto up to the date and stores that SAL, as the accounting and SAL pages do.</summary>
        internal static double ContabilizzaSal(Lavoro lav, int nSal, string data, bool dataCertificato = false)
        {
            lav.ContabilizzazioniVoci(new TsCsDate(data), new TsCsDate());
            return CalcolaEMemorizzaSal(lav, nSal, data, dataCertificato);
        }

        /// <summary>
        /// Calculates SAL nSal at the given date (the libretto booked up to it) and stores it as the calculation page's
        /// confirm button does; with dataCertificato the certificate date too.
        /// </summary>
        internal static double CalcolaEMemorizzaSal(Lavoro lav, int nSal, string data, bool dataCertificato = false)
        {
            DatiDisplayCalcoloSal disp = new DatiDisplayCalcoloSal(lav);
            double cert = lav.CalcolaSal(nSal, false, new TsCsDate(data), disp);
            DatiSal sal = new DatiSal { NumeroSal = nSal, ImportoCertificato = cert, ImportoLordoSal = disp.VettoreDisplayCalcoloSal[13].Importo2, ImportoNettoSal = disp.VettoreDisplayCalcoloSal[15].Importo2 };
            sal.DataSal.Set(data);
            sal.DataEmissioneSal.Set(data);
            if (dataCertificato)
                sal.DataCertificato.Set(data);
            string s1 = "", s2 = "", s3 = "";
            sal.CreaStringhePerFile(ref s1, ref s2, ref s3);
            lav.PtrFileDatiGeneraliLavoro.RegistraDatiSal(nSal, s1, s2, s3);
            lav.PtrFileDatiGeneraliLavoro.AggiornaNumeroTotaleSal(nSal);
            return cert;
        }
    }
}
