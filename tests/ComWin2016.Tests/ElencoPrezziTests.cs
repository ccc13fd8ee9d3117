/*
 * Tests for the price list of a job. Tests that need an archive start from a new job made by
 * LavoroTests.NuovoLavoro. They write articles with the Articolo helper, read them back through
 * Leggi, and often reopen the job with Riapri, so that what is checked comes from the stored
 * archive and not from objects still in memory. Other tests work on single PrezzoArticolo and
 * ClasseArticolo values and trace their arithmetic: how price is split into safety and labour, how
 * percentage variation works, and how rounding bands are applied. The rest drive the archive
 * operations: bulk price edits, deletion, class renaming, and copying articles from another job.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.FilesAnalisiPrezzi;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Files.ABase;
using Xunit;

namespace ComWin2016.Tests
{
    public class ElencoPrezziTests
    {
        /// <summary>
        /// Writes an article as the price-list control does (SalvaArticolo): read the class, add the
        /// subdivisions, fill the rows, put the analysis row (voceAP x 3 in the main row) as
        /// AssegnaElementiTabellaAP does, Salva. One price per row (0 = main), on every price column.
        /// </summary>
        private static ArticoloElencoPrezzi Articolo(Lavoro lav, string cls, bool ap, string voceAP, params double[] prezzi)
        {
            // ap picks the archive. In the first test, E.1 written with ap true is found by
            // IsEsisteClasse only when that call is also given true.
            var art = new ArticoloElencoPrezzi(lav.PtrMagazzino, ap);
            art.Leggi(cls, true, true, 0);
            art.DescrizioneBreve = cls;
            // Row 0 is the main row, so only prezzi.Length - 1 subdivisions are added. For prices
            // 100, 40, 60 this calls AddSuddivisione(0) and AddSuddivisione(1), giving three rows.
            // This must come before the fill loop, which indexes DatiSuddivisione up to
            // prezzi.Length - 1.
            for (int i = 1; i < prezzi.Length; i++) art.AddSuddivisione(i - 1);
            for (int i = 0; i < prezzi.Length; i++)
            {
                ElementoArticoloEP el = art.DatiSuddivisione[i];
                el.DescrizioneQRY = el.DescrizioneRTF = cls + "/" + i;
                el.UnitaMisura = "m";
                // Price columns are 1-based. Index 0 is never filled here, which matches the null
                // placeholder at tab[0] in ModificaPrezzi_SalvaTuttiIPrezziDeiSoliRighiModificati.
                for (int c = 1; c <= DefinizioniGenerali.NUMEROPREZZI; c++)
                {
                    // Total and net are set to the same value, so no safety or labour amount is
                    // carved out of the price.
                    el.Prezzo[c].PrezzoTotale = el.Prezzo[c].PrezzoNetto = prezzi[i];
                    el.Prezzo[c].DecimaliValuta = 2;
                }
            }
            // With no elementary item given, the article gets no analysis rows. Otherwise only the
            // main row gets one, with quantity 3.
            if (voceAP != null)
                art.DatiSuddivisione[0].TabellaAP.Add(new DatiFileTabelleAp(lav.TipoCalcoloManoOperaScorporata)
                {
                    ClasseArticolo = art.DatiSuddivisione[0].ClasseLunga, VoceElementare = true,
                    ClasseVoceElementare = new ClasseArticolo(voceAP).ClasseLunga, Quantita = 3
                });
            // Nothing reaches the archive before Salva. Every test that reads an article back
            // relies on this call.
            art.Salva();
            return art;
        }

        private static ArticoloElencoPrezzi Leggi(Lavoro lav, string cls, bool ap = false)
        {
            var art = new ArticoloElencoPrezzi(lav.PtrMagazzino, ap);
            art.Leggi(cls, false, true, 0);
            return art;
        }

        /// <summary>The job again, opened from its folder as the open-job handler and the import pages do.</summary>
        private static Lavoro Riapri(Lavoro lav)
        {
            // A second Lavoro on the same folder. After AllocaLavoro, reads through it can only
            // see what Salva wrote to disk.
            var l = new Lavoro { DatiPathLavoro = lav.DatiPathLavoro };
            l.AllocaLavoro(false);
            return l;
        }

        [Fact]
        public void Articolo_SalvaELeggeSuddivisioniETabellaAP()
        {
            Lavoro lav = LavoroTests.NuovoLavoro();
            // E.1 is written first, into the elementary archive, so that the analysis row of 1.2
            // points at an item that exists.
            Articolo(lav, "E.1", true, null, 10);
            Articolo(lav, "1.2", false, "E.1", 100, 40, 60);

            ArticoloElencoPrezzi letto = Leggi(Riapri(lav), "1.2");
            Assert.Equal(3, letto.DatiSuddivisione.Count);
            // The long form right-aligns each level of the class in four characters: "1.2" becomes
            // "   1   2".
            Assert.Equal("   1   2", letto.ClasseLunga);
            Assert.Equal(new[] { "1.2/0", "1.2/1", "1.2/2" }, letto.DatiSuddivisione.ConvertAll(e => e.DescrizioneQRY));
            // Rows after the main one are lettered. Row 1 is "a", so row 2 shows "b".
            Assert.Equal("b", letto.DatiSuddivisione[2].Suddivisione1Display);
            // Column 6 holds 60 as well, because the helper writes the row price into every
            // column.
            Assert.Equal(60, letto.DatiSuddivisione[2].Prezzo[6].PrezzoTotale);
            Assert.Equal(3, Assert.Single(letto.DatiSuddivisione[0].TabellaAP).Quantita);
            // Only the main row got an analysis row. The subdivision rows have none.
            Assert.Empty(letto.DatiSuddivisione[1].TabellaAP);
            Assert.True(lav.PtrMagazzino.IsEsisteClasse("E.1", true));
            Assert.False(lav.PtrMagazzino.IsEsisteClasse("E.1", false));

            // eliminata la suddivisione a, la b scala al suo posto e la riga 2 sparisce dall'archivio
            letto.EliminaSuddivisione(1);
            // After EliminaSuddivisione(1) the list drops from three rows to two, with b moved
            // into slot 1. Salva must run before the reload, or the archive would still hold row
            // 2.
            letto.Salva();
            letto = Leggi(lav, "1.2");
            Assert.Equal(2, letto.DatiSuddivisione.Count);
            Assert.Equal("1.2/2", letto.DatiSuddivisione[1].DescrizioneQRY);
            Assert.False(lav.PtrMagazzino.IsEsisteClasse("1.2", 2, false));
            // The first price-list article is 1.2 in its long form. E.1 is stored in the
            // elementary archive and is not considered here.
            Assert.Equal("   1   2", lav.PtrMagazzino.PrimoArticoloElencoPrezzi(false));
        }

        [Fact]
        public void ClasseArticolo_FormaCortaLungaESuddivisione()
        {
            var cls = new ClasseArticolo("12.3");
            Assert.Equal("  12   3", cls.ClasseLunga);
            Assert.Equal("12.3", new ClasseArticolo("  12   3").ClasseCorta);
            Assert.Equal("12.3..2", new ClasseArticolo("12.3..2").ClasseCortaConSuddivisione);
            // The separators "-" and "/" are read as dots, and the part after ".." is the
            // subdivision. "A-1/22..4" gives short form A.1.22 and PrimaSuddivisione 4.
            cls.Assign("A-1/22..4");
            Assert.Equal("A.1.22", cls.ClasseCorta);
            Assert.Equal("   A   1  22", cls.ClasseLunga);
            Assert.Equal(4, cls.PrimaSuddivisione);
            Assert.True(cls.IsClasseCorretta("1234.5"));
            // A level of four characters is accepted and one of five is rejected, which matches
            // the four-column fields of the long form.
            Assert.False(cls.IsClasseCorretta("12345.5"));
        }

        [Fact]
        public void PrezzoArticolo_SicurezzaEManoOperaPerTipoDiCalcolo()
        {
            var p = new PrezzoArticolo(1) { PrezzoTotale = 1000, DecimaliValuta = 2 };
            // Type 1: safety is 3% of the total, 3% × 1000 = 30, and it comes off the net, giving
            // 970.
            p.ElaboraPrezzoSicurezza(3);
            Assert.Equal(new[] { 30.0, 970.0 }, new[] { p.PrezzoSicurezza, p.PrezzoNetto });
            p.PercentualeManoOpera = 25;
            p.ElaboraPrezzoManoOpera();                  // tipo 1: % sul netto, il netto la comprende
            Assert.Equal(new[] { 242.5, 970.0 }, new[] { p.PrezzoManoOpera, p.PrezzoNetto });
            // A safety amount already present is kept. Calling again with 10% leaves 30, not 100.
            p.ElaboraPrezzoSicurezza(10);                // importo già presente: resta
            Assert.Equal(30, p.PrezzoSicurezza);

            var p2 = new PrezzoArticolo(2) { PrezzoTotale = 1000, PercentualeManoOpera = 25, DecimaliValuta = 2 };
            p2.ElaboraPrezzoSicurezza(3);
            // Type 2: labour is 25% of the total, 250. The net becomes 1000 − 30 − 250 = 720.
            p2.ElaboraPrezzoManoOpera();                 // tipo 2: % sul totale, tolta dal netto
            Assert.Equal(new[] { 250.0, 720.0 }, new[] { p2.PrezzoManoOpera, p2.PrezzoNetto });

            var p3 = new PrezzoArticolo(1) { PrezzoNetto = 1000, DecimaliValuta = 2 };
            // Here the starting point is the net. Safety is 3% of 1000 = 30, and it is added on
            // top, so the total rises to 1030.
            p3.ElaboraPrezzoSicurezzaInPiu(3);           // oneri in più: il totale cresce
            Assert.Equal(new[] { 30.0, 1030.0 }, new[] { p3.PrezzoSicurezza, p3.PrezzoTotale });
        }

        [Fact]
        public void VariazionePercentuale_ArrotondaConLaPrimaFasciaCheContieneIlTotale()
        {
            var arr = new DatiFileArrotonda02();
            // Two overlapping bands: 0–100 rounds up to 0.5, and 50–1000 rounds down to 1. The
            // expected values below show that "S" rounds up and "I" rounds down.
            foreach (var f in new[] { (0.0, 100.0, 0.5, "S"), (50.0, 1000.0, 1.0, "I") })
            {
                arr.ValoreIniziale.Add(f.Item1); arr.ValoreFinale.Add(f.Item2);
                arr.Arrotondamento.Add(f.Item3); arr.TipoArrotondamento.Add(f.Item4);
            }
            double Varia(double tot, double perc, DatiFileArrotonda02 a)
            {
                var p = new PrezzoArticolo(1) { PrezzoTotale = tot, PrezzoNetto = tot, DecimaliValuta = 2 };
                p.VariazionePercentuale(perc, a, false);
                // With no safety or labour amounts, the net follows the total exactly.
                Assert.Equal(p.PrezzoTotale, p.PrezzoNetto);
                return p.PrezzoTotale;
            }
            // 52 × 1.1 = 57.2 lies in both bands. The first band wins, so the result is rounded up
            // to 57.5.
            Assert.Equal(57.5, Varia(52, 10, arr));      // 57.2 per eccesso a 0.5 (fascia 1, non la 2)
            // 104 × 1.1 = 114.4 lies only in the second band, so it is rounded down to 114.
            Assert.Equal(114, Varia(104, 10, arr));      // 114.4 per difetto all'unità
            Assert.Equal(1144.44, Varia(1040.4, 10, arr)); // fuori fascia: al centesimo
            Assert.Equal(57.2, Varia(52, 10, null));     // senza tabella (spese generali AP)

            // tipo 2: sicurezza 60% e manodopera 50% del totale, il netto negativo va a carico della sicurezza
            var p2 = new PrezzoArticolo(2) { PrezzoTotale = 100, PercentualeSicurezza = 60, PercentualeManoOpera = 50, DecimaliValuta = 2 };
            // 100 becomes 110. Labour is 50% = 55 and safety 60% = 66, which would leave a net of
            // −11. Safety absorbs the shortfall and drops to 55, leaving the net at 0.
            p2.VariazionePercentuale(10, null, false);
            Assert.Equal(new[] { 110.0, 55.0, 55.0, 0.0 }, new[] { p2.PrezzoTotale, p2.PrezzoSicurezza, p2.PrezzoManoOpera, p2.PrezzoNetto });
            // tipo 1 senza sicurezza: la manodopera segue il nuovo netto
            var p1 = new PrezzoArticolo(1) { PrezzoTotale = 1000, PrezzoNetto = 1000, PercentualeManoOpera = 25, PrezzoManoOpera = 250, DecimaliValuta = 2 };
            // 1000 becomes 1100. With no safety, the net follows to 1100, and labour is 25% of it,
            // 275.
            p1.VariazionePercentuale(10, null, false);
            Assert.Equal(new[] { 1100.0, 1100, 275 }, new[] { p1.PrezzoTotale, p1.PrezzoNetto, p1.PrezzoManoOpera });
            // tipo 3: sicurezza e manodopera date restano, il netto prende il resto del nuovo totale
            var p3 = new PrezzoArticolo(3) { PrezzoTotale = 130, PrezzoNetto = 100, PrezzoSicurezza = 10, PrezzoManoOpera = 20, DecimaliValuta = 2 };
            // Safety 10 and labour 20 stay fixed. The net takes the rest: 143 − 10 − 20 = 113.
            p3.VariazionePercentuale(10, null, false);
            Assert.Equal(new[] { 143.0, 10, 20, 113 }, new[] { p3.PrezzoTotale, p3.PrezzoSicurezza, p3.PrezzoManoOpera, p3.PrezzoNetto });
        }

        [Fact]
        public void AnalisiPrezzi_PrezzoDalleRigheConSpeseGeneraliEUtili()
        {
            // come AggiornaTabella: somma dei totali di riga, poi spese generali e utili d'impresa in percentuale
            var tot = new PrezzoArticolo(1) { DecimaliValuta = 2 };
            // OperatorPiu adds each row's amounts into tot. It also derives the percentages:
            // labour 50 / 390 net = 12.82%, and safety 10 / 400 total = 2.5%.
            tot.OperatorPiu(new PrezzoArticolo(1) { PrezzoTotale = 100, PrezzoNetto = 100 });
            tot.OperatorPiu(new PrezzoArticolo(1) { PrezzoTotale = 100, PrezzoNetto = 100, PrezzoManoOpera = 50 });
            tot.OperatorPiu(new PrezzoArticolo(1) { PrezzoTotale = 200, PrezzoNetto = 190, PrezzoSicurezza = 10 });
            Assert.Equal(new[] { 400.0, 390, 10, 50, 12.82, 2.5 }, new[] { tot.PrezzoTotale, tot.PrezzoNetto, tot.PrezzoSicurezza, tot.PrezzoManoOpera, tot.PercentualeManoOpera, tot.PercentualeSicurezza });
            // Two variations in a row: 400 × 1.15 = 460, then × 1.1 = 506.
            tot.VariazionePercentuale(15, null, false);
            tot.VariazionePercentuale(10, null, false);
            // Safety is 2.5% of 506 = 12.65. The net is 506 − 12.65 = 493.35. Labour is 63.25,
            // which equals 50 × 1.15 × 1.1.
            Assert.Equal(new[] { 506.0, 12.65, 493.35, 63.25 }, new[] { tot.PrezzoTotale, tot.PrezzoSicurezza, tot.PrezzoNetto, tot.PrezzoManoOpera });
        }

        [Fact]
        public void VariaPrezziInPercentuale_SoloArticoliEColonneScelte()
        {
            Lavoro lav = LavoroTests.NuovoLavoro();
            Magazzino mgz = lav.PtrMagazzino;
            // tabella di arrotondamento CENT (quella dei dati generali) come la salva il suo archivio
            var arr = new DatiFileArrotonda02 { Codice = "CENT" };
            // A single band, 0 to 1000, rounded up to 0.5.
            arr.ValoreIniziale.Add(0); arr.ValoreFinale.Add(1000); arr.Arrotondamento.Add(0.5); arr.TipoArrotondamento.Add("S");
            mgz.PtrFileArrotonda01.ScriviRecordAppend(new DatiFileArrotonda01 { Codice = "CENT", Descrizione = "Mezzo euro" });
            mgz.PtrFileArrotonda02.ScriviRecord(arr);
            // il 3° prezzo è in relazione con il 1° (pagina elenco prezzi dei dati generali)
            var nrd = new DatiFileNrd();
            mgz.PtrFileNrd.DatiGeneraliElencoPrezzi(nrd);
            nrd.RelazionePrezzo[3] = "P1*2";
            mgz.PtrFileNrd.ScriviRecordUpDate(nrd, "Progressivo=1");
            Articolo(lav, "1.1", false, null, 52);
            Articolo(lav, "1.2", false, null, 52, 20);
            Articolo(lav, "2.1", false, null, 52);

            // Checks that price column 1 resolves to the CENT table written above.
            Assert.Equal(0.5, mgz.GetTabellaArrotondamentoPrezzi(1).Arrotondamento[0]);
            var codici = new[] { "CENT", "CENT", "CENT", "CENT", "CENT", "CENT" };
            // The range is 1.1 to 1.2, so 2.1 stays at 52. Indexes 1 and 3 of the flag array are
            // true, and all six codes point to CENT. 52 × 1.1 = 57.2 rounds up to 57.5, and
            // subdivision a goes from 20 × 1.1 = 22, already on a 0.5 step.
            mgz.VariaPrezziInPercentuale(10, "1.1", "1.2", new[] { false, true, false, true, false, false, false }, codici, lav.SommaOneriSicurezza, false);

            ArticoloElencoPrezzi a = Leggi(lav, "1.2");
            Assert.Equal(new[] { 57.5, 52, 52 }, new[] { Leggi(lav, "1.1").PrezzoArticoloPrincipale[1].PrezzoTotale, a.PrezzoArticoloPrincipale[2].PrezzoTotale, a.PrezzoArticoloPrincipale[3].PrezzoTotale });
            Assert.Equal(22, a.DatiSuddivisione[1].Prezzo[1].PrezzoTotale);
            Assert.Equal(52, Leggi(lav, "2.1").PrezzoArticoloPrincipale[1].PrezzoTotale);
        }

        [Fact]
        public void ModificaPrezzi_SalvaTuttiIPrezziDeiSoliRighiModificati()
        {
            Lavoro lav = LavoroTests.NuovoLavoro();
            Articolo(lav, "1.1", false, null, 10);
            Articolo(lav, "1.2", false, null, 20, 30);
            Articolo(lav, "E.1", true, null, 5);
            FileDt5Cla f = lav.PtrMagazzino.PtrFileDt5Cla;
            // come RiempiTabellaQueryArticoli per ogni colonna e poi AvviaSalvataggio
            var tab = new List<DataTable> { null };
            lav.OpenDataBase();
            for (int c = 1; c <= DefinizioniGenerali.NUMEROPREZZI; c++)
            {
                tab.Add(new DataTable());
                // Each column table gets the same rows in the same order. The save loop below
                // relies on this when it matches row r across every table.
                f.ElencoArticoliModificaPrezzi(tab[c], lav.SuddivisioniNumeriche, c);
            }
            lav.CloseDataBase();
            // lo stesso elenco sull'archivio delle voci elementari (ricalcolo della manodopera scorporata)
            var ap = new DataTable();
            // E.1 is absent from the price-list tables and shows up only in this query on the
            // elementary archive.
            lav.PtrMagazzino.PtrFileDt5ClaAP.ElencoArticoliModificaPrezzi(ap, true, 1);
            Assert.Equal("E.1", Assert.Single(ap.Rows.Cast<DataRow>())["ClasseBreve"]);
            // Rows are 1.1, 1.2, and then 1.2 subdivision a. Main rows carry ParentID −1, and the
            // subdivision row carries 2.
            Assert.Equal(new[] { -1, -1, 2 }, new[] { 0, 1, 2 }.Select(r => (int)tab[1].Rows[r]["ParentID"]));
            Assert.Equal("a", tab[1].Rows[2]["SUDDIVISIONETXT"]);
            DataRow rigo = tab[2].Rows[2];                   // 1.2 suddivisione a, 2° prezzo
            rigo["PrezzoTot2"] = rigo["PrezzoNetto2"] = 33.0;
            // Only rows flagged with NVerbNewPrezzo = 1 in some column are saved.
            rigo["NVerbNewPrezzo"] = 1;
            tab[1].Rows[2]["PrezzoTot1"] = 99.0;             // altra colonna dello stesso rigo: salvata con esso
            tab[1].Rows[0]["PrezzoTot1"] = 77.0;             // rigo non segnato: non salvato

            // One record is reused for every row. Class, subdivision and all price columns are
            // assigned again on each pass.
            var dati = new DatiFileDt5Cla(lav.TipoCalcoloManoOperaScorporata);
            for (int r = 0; r < tab[1].Rows.Count; r++)
            {
                bool trovato = false;
                for (int c = 1; c <= DefinizioniGenerali.NUMEROPREZZI; c++)
                    trovato |= System.Convert.ToInt32(tab[c].Rows[r]["NVerbNewPrezzo"]) == 1;
                if (!trovato) continue;
                dati.ClasseLunga = tab[1].Rows[r]["ClasseLunga"].ToString();
                dati.Suddivisione1 = System.Convert.ToInt32(tab[1].Rows[r]["Suddivisione1"]);
                for (int c = 1; c <= DefinizioniGenerali.NUMEROPREZZI; c++) dati.AssignPrezzo(tab[c].Rows[r], c);
                f.AggiornaPrezziUnitari(dati);
            }

            ElementoArticoloEP a = Leggi(lav, "1.2").DatiSuddivisione[1];
            // Column 3 keeps its original 30. Row 0 of 1.1 was never flagged, so its 77 is lost
            // and 10 remains, as checked on the next line.
            Assert.Equal(new[] { 99.0, 33, 33, 30 }, new[] { a.Prezzo[1].PrezzoTotale, a.Prezzo[2].PrezzoTotale, a.Prezzo[2].PrezzoNetto, a.Prezzo[3].PrezzoTotale });
            Assert.Equal(10, Leggi(lav, "1.1").PrezzoArticoloPrincipale[1].PrezzoTotale);
            // The flag used to mark the row is not stored as the article's verbale number, which
            // stays 0.
            Assert.Equal(0, a.NumeroVerbaleNuovoPrezzo);
        }

        [Fact]
        public void EliminaECambiaClasse_RispettanoRegistrazioniETabelleAP()
        {
            Lavoro lav = LavoroTests.NuovoLavoro();
            Magazzino mgz = lav.PtrMagazzino;
            Articolo(lav, "E.1", true, null, 10);
            ArticoloElencoPrezzi art = Articolo(lav, "1.1", false, "E.1", 50, 20, 30);
            Articolo(lav, "2.1", false, null, 70);
            // A book registration for 1.1. Deletion checks and renaming look at records like this
            // one.
            lav.PtrFileCreg.ScriviRecordAppend(new DatiFileCreg { TipoLibro = 1, ClasseLunga = art.ClasseLunga, ClasseCorta = "1.1" });

            // la cancellazione dal controllo elenco prezzi: solo se nessuna registrazione usa l'articolo
            Assert.False(lav.IsPossibileDeleteArticolo("1.1"));
            Assert.True(lav.IsPossibileDeleteArticolo("2.1"));
            // The registration blocks deleting the whole article, but not deleting its subdivision
            // 1.
            Assert.True(lav.IsPossibileDeleteSuddivisione("1.1", 1));
            mgz.EliminaArticolo("2.1", false, 0);
            Assert.False(mgz.IsEsisteClasse("2.1", false));

            // cambio di classe: articolo, sue tabelle AP e registrazioni; per la voce elementare le righe che la usano
            lav.CambiaClasseArticolo("1.1", "1.9", false);
            lav.CambiaClasseArticolo("E.1", "E.7", true);
            Assert.False(mgz.IsEsisteClasse("1.1", false));
            ArticoloElencoPrezzi nuovo = Leggi(lav, "1.9");
            Assert.Equal("1.1/0", nuovo.DatiSuddivisione[0].DescrizioneQRY);
            DatiFileTabelleAp rigo = Assert.Single(nuovo.DatiSuddivisione[0].TabellaAP);
            Assert.Equal(new ClasseArticolo("E.7").ClasseLunga, rigo.ClasseVoceElementare);
            Assert.True(mgz.IsEsisteClasse("E.7", true));
            // The registration moved with the article, so 1.9 is now blocked and 1.1 is free.
            Assert.False(lav.IsPossibileDeleteArticolo("1.9"));
            Assert.True(lav.IsPossibileDeleteArticolo("1.1"));
        }

        [Fact]
        public void ImportaArticoliAltroEP_CopiaGliArticoliDelRange()
        {
            Lavoro src = LavoroTests.NuovoLavoro(), dst = LavoroTests.NuovoLavoro();
            Articolo(src, "1.1", false, null, 10, 11, 12);
            Articolo(src, "1.2", false, "E.1", 20);
            Articolo(src, "3.1", false, null, 30);
            Articolo(dst, "1.2", false, null, 99);
            // The source is read through a reopened job, as the import page does, not through the
            // src object that wrote it.
            Lavoro sorgente = Riapri(src);

            // come ImportArticoli: righe del range, articolo assente copiato, presente copiato sulla nuova classe data
            var ini = new ClasseArticolo("1.1");
            var fin = new ClasseArticolo("2");
            var righe = new DataTable();
            sorgente.OpenDataBase();
            // Runs between OpenDataBase and CloseDataBase, as does the loop below. It fills righe
            // with the rows from class 1.1 up to "2", which leaves out 3.1.
            sorgente.PtrMagazzino.PtrFileDt5Cla.GetAddTransazione(sorgente.PtrMagazzino.PtrFileDt5Cla.QueryFromStampaElencoPrezzi(ini.ClasseLunga, fin.ClasseLunga), righe, false);
            foreach (DataRow r in righe.Rows)
            {
                string cls = r["ClasseBreve"].ToString();
                if (!dst.PtrMagazzino.IsEsisteClasse(cls, false))
                    dst.PtrMagazzino.CopiaArticolo(cls, -1, "", sorgente.PtrMagazzino, false);
                else if (cls == "1.2")
                    dst.PtrMagazzino.CopiaArticolo(cls, -1, "1.7", sorgente.PtrMagazzino, false);
            }
            sorgente.CloseDataBase();

            // Four rows: three for 1.1 and one for 1.2.
            Assert.Equal(4, righe.Rows.Count);
            Assert.Equal(new[] { 10.0, 11, 12 }, Leggi(dst, "1.1").DatiSuddivisione.ConvertAll(e => e.Prezzo[1].PrezzoTotale));
            Assert.Equal(99, Leggi(dst, "1.2").PrezzoArticoloPrincipale[1].PrezzoTotale);
            ArticoloElencoPrezzi copia = Leggi(dst, "1.7");
            Assert.Equal(new[] { "   1   7", "1.7", "1.2/0" }, new[] { copia.ClasseLunga, copia.ClasseCorta, copia.DatiSuddivisione[0].DescrizioneQRY });
            Assert.Single(copia.DatiSuddivisione[0].TabellaAP);
            Assert.Empty(Leggi(dst, "1.2").DatiSuddivisione[0].TabellaAP);
            Assert.False(dst.PtrMagazzino.IsEsisteClasse("3.1", false));
        }

        [Fact]
        public void ImportaArticoloEP_TrascinaSuddivisioneOVoceElementare()
        {
            Lavoro src = LavoroTests.NuovoLavoro(), dst = LavoroTests.NuovoLavoro();
            Articolo(src, "1.1", false, null, 10, 11, 12);
            Articolo(src, "E.1", true, null, 5);
            Lavoro pagina = Riapri(src);     // il lavoro aperto nella pagina di import (ApriLavoro)

            // DragAndDropArticolo: riga 1 della griglia suddivisioni = suddivisione b; voce elementare intera
            dst.PtrMagazzino.CopiaArticolo("1.1", 1, "", pagina.PtrMagazzino, false);
            dst.PtrMagazzino.CopiaArticolo("E.1", -1, "", pagina.PtrMagazzino, true);

            ArticoloElencoPrezzi a = Leggi(dst, "1.1");
            Assert.Equal(new[] { "1.1/0", "@", "1.1/2" }, a.DatiSuddivisione.ConvertAll(e => e.DescrizioneQRY));
            Assert.Equal(12, a.DatiSuddivisione[2].Prezzo[1].PrezzoTotale);
            Assert.False(dst.PtrMagazzino.IsEsisteClasseChiocciola("1.1", 1));
            Assert.True(dst.PtrMagazzino.IsEsisteClasseChiocciola("1.1", 2));
            Assert.Equal(5, Leggi(dst, "E.1", true).PrezzoArticoloPrincipale[1].PrezzoTotale);
        }
    }
}
