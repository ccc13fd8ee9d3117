/*
 * Checks job-level features without their windows: exporting a printed computo to PriMus PWE text
 * and to an Excel sheet, rejecting CMP and XML conversions that have nothing usable, listing
 * database tables with their descriptions, and reading assembly attributes. The export facts share
 * one setup. StampaPerEsportazione builds a job with two apportionments and two registrations
 * through Articolo and Registrazione, runs the print with export options, and passes its
 * VectRecordsStampa and OpzioniStampa to the exporter. NomeFile gives output files unique
 * uppercase GUID names in the current directory. Excel rows are checked cell by cell, with Totale
 * verifying the amount rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Conversioni.CollegioCostrBS;
using ComWin2016.Calcoli.Conversioni.EP;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.Esportazioni.Acca;
using ComWin2016.Calcoli.Esportazioni.Excel;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Libri;
using ComWin2016.Calcoli.Stampe.Libri;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Files.ABase;
using Xunit;

namespace ComWin2016.Tests
{
    /// <summary>
    /// Job data export (Excel, Primus), conversions, table editing and info, below their windows.
    /// </summary>
    public class EsportazioniConversioniTests
    {
        #region Dati

        /// <summary>
        /// Adds the price-list item and also a unit-of-measure record for its unit with
        /// Arrotondamento 2.
        /// </summary>
        static void Articolo(Lavoro lav, string cls, string descr, string um, double prezzo)
        {
            DatiDiProva.Articolo(lav, cls, descr, um, prezzo);
            lav.PtrMagazzino.PtrFileUnitaMisura.ScriviRecordAppend(new DatiFileUnitaMisura { Codice = um, Arrotondamento = 2 });
        }

        /// <summary>A computo registration under a level-1 apportionment; each measure is "text=quantity".</summary>
        static void Registrazione(Lavoro lav, string cls, string ripa, params string[] misure)
        {
            // Registrations always go into the job's first book, replacing its current
            // registration object.
            LibroGenerico lb = lav.ElencoLibri[0];
            lb.PtrRegistrazione = new RegistrazioneComputoMetrico(lav);
            DatiFileCreg d = lb.PtrRegistrazione.PtrDatiGenRegistrazione;
            ClasseArticolo c = new ClasseArticolo();
            // The class text is parsed once, and both its short and long forms are copied into the
            // registration data.
            c.Assign(cls);
            d.ClasseCorta = c.ClasseCorta;
            d.ClasseLunga = c.ClasseLunga;
            d.CodiceRipartizione1 = ripa;
            foreach (string m in misure)
            {
                // Each measure is split at the first '='. "Scavo fondazioni: 2*3=6" gives the text
                // "Scavo fondazioni: 2*3" and the quantity 6, parsed with invariant culture so a
                // dot is always the decimal mark.
                lb.PtrRegistrazione.PtrElencoMisureRegistrazione.CreaMisuraVuota();
                DatiFileCdes cd = lb.PtrRegistrazione.PtrElencoMisureRegistrazione.VettoreMisure.Last();
                cd.CdeRTF = m.Split('=')[0];
                cd.Qta = double.Parse(m.Split('=')[1], CultureInfo.InvariantCulture);
            }
            // The stored quantity is the sum of the measures: 6 + 1.5 = 7.5 for the scavo
            // registration.
            d.QuantitaCalcolata = lb.PtrRegistrazione.QuantitaTotale();
            lb.SalvaRegistrazione(null);
        }

        /// <summary>
        /// A job in Brescia with two level-1 apportionments and two computo registrations, printed
        /// for export as GestioneDlgWinEsportaDatiLavoro does (computo metrico estimativo, or the
        /// stima lavori without the rows equal to the total).
        /// </summary>
        static StampaLibriVirtuale StampaPerEsportazione(out Lavoro lav, bool stimaLavori = false)
        {
            lav = LavoroTests.NuovoLavoro();
            lav.PtrFileDatiGeneraliLavoro.SetComuneEnteApp("Brescia");
            lav.PtrFileDatiGeneraliLavoro.SetProvincia("BS");
            lav.PtrFileDatiGeneraliLavoro.SetNomeOpera1("Scuola media");
            DatiFileRipartizioni rp = new DatiFileRipartizioni { LivelloRipartizione = 1, Codice = "001", DescrizioneQUERY = "Piano terra", DescrizioneRTF = "Piano terra" };
            lav.PtrFileRipartizioni.ScriviRecordAppend(rp);
            rp.Codice = "002";
            rp.DescrizioneQUERY = rp.DescrizioneRTF = "Primo piano";
            lav.PtrFileRipartizioni.ScriviRecordAppend(rp);
            lav.UtilizzoRipartizioni = true;
            lav.NumeroLivelliRipartizioni = 1;
            Articolo(lav, "A.01", "Scavo", "m3", 10.0);
            Articolo(lav, "A.02", "Muratura", "m2", 25.5);
            // The first registration goes under apportionment 002 and the second under 001, so
            // print order (001 first) differs from insertion order.
            Registrazione(lav, "A.01", "002", "Scavo fondazioni: 2*3=6", "Rinterro=1.5");
            Registrazione(lav, "A.02", "001", "Muro=4");
            // The unit list is loaded after the units are written by Articolo.
            lav.PtrMagazzino.CaricaElencoUnitaMisura();

            DatiOpzioniStampa opz = new DatiOpzioniStampa();
            opz.TipoLibroStampa = TipoLibro.COMPUTO;
            opz.StampaCompleta = true;
            opz.NumeroPaginaInizioStampa = 1;
            opz.ColonnaPrezziStampa = 1;
            opz.TitoloStampa = "Computo metrico estimativo";
            opz.NomeFileLavoro = lav.NomeLavoro;
            opz.RipartizioneAttiva1 = true;
            // In the computo, the measure rows are printed. For the stima lavori the flag is off,
            // which drops the rows that equal the total.
            opz.RigaUgualeQtaTotale = !stimaLavori;
            opz.FlagNoDescrizioniRTF = true;
            opz.PtrTabellaArrotondamentoPrezzi = lav.GetTabellaArrotondamentoPrezzi(1);
            opz.StampaPerEsportazione = true;
            // Both print classes share StampaLibriVirtuale, so the exporters receive the same kind
            // of record vector.
            StampaLibriVirtuale st = stimaLavori ? new StampaStimaLavori() : (StampaLibriVirtuale)new StampaComputoMetricoEstimativo();
            st.PtrLavoro = lav;
            st.OpzioniStampa = opz;
            // The print must succeed before its records are used. DisposeDati runs afterwards, and
            // the facts still read VectRecordsStampa.
            Assert.True(st.Stampa());
            st.DisposeDati();
            return st;
        }

        /// <summary>
        /// A totals row: quantity, unit and price, then the partial and total amounts (their
        /// decimals come from the job's currency).
        /// </summary>
        static void Totale(string riga, string qtaUmPrezzo, double importo)
        {
            // Cells 0–5 must be three empty cells, then quantity, unit and price. Cells 6 and 7
            // both hold the amount, e.g. 4.00 × 25.50 = 102.
            string[] c = riga.Split('\t');
            Assert.Equal("\t\t\t" + qtaUmPrezzo, string.Join("\t", c.Take(6)));
            Assert.Equal(importo, double.Parse(c[6], CultureInfo.InvariantCulture));
            Assert.Equal(importo, double.Parse(c[7], CultureInfo.InvariantCulture));
        }

        static string NomeFile(string ext)
        {
            // Uppercase GUID names keep files from different facts apart. GetFullPath places them
            // in the current directory.
            return Path.GetFullPath("ESP" + Guid.NewGuid().ToString("N").ToUpper() + ext);
        }

        #endregion

        #region Esportazione dati del lavoro

        [Fact]
        public void EsportaPrimusPwe_ScriveDatiGeneraliVociEMisure()
        {
            DatiDiProva.InItaliano(() =>
            {
                StampaLibriVirtuale st = StampaPerEsportazione(out Lavoro lav);
                EsportaLavoroToPrimusPwe e = new EsportaLavoroToPrimusPwe { PtrLavoro = lav, VectRecordsStampa = st.VectRecordsStampa, OpzioniStampa = st.OpzioniStampa, NomeFilePwe = NomeFile(".Pwe") };
                Assert.True(e.Esporta());
                List<string> r = File.ReadAllLines(e.NomeFilePwe).ToList();

                Assert.Equal("PWE (PriMus EXCHANGE) - by ACCA", r[0]);
                Assert.Contains("@aComune di Brescia", r);
                Assert.Contains("@bProvincia di BS", r);
                Assert.Contains("@dScuola media", r);
                Assert.Contains("@gPiano terra|Primo piano", r);
                // Items follow the print order (apportionment 001 first) and are numbered from 3;
                // prices are written with a dot in the Italian culture too.
                int v = r.IndexOf("@VA.02");
                // Item A.02 (Muratura) comes first in print order, so it gets number 3, and A.01
                // gets 4.
                Assert.Equal(new[] { "@A", "@I3", "@RMuratura", "@DMuratura", "@Um2" }, r.Skip(v + 1).Take(5));
                Assert.Contains("@P25.5||||", r);
                Assert.Contains("@P10||||", r);
                // Measurement entries: item number, apportionment position, total and measures
                // split at ':' into description and formula.
                int m = r.IndexOf("@VA.01", r.IndexOf("@;Inizio Voci di Misurazione"));
                Assert.Equal(new[] { "@I4", "@0I3", "@B0", "@E0", "@W2", "@Q7.5" }, r.Skip(m + 1).Take(6));
                // Index m + 7 is skipped. A measure without ':' ("Rinterro") leaves the first
                // field empty and puts its text in the formula field.
                Assert.Equal(new[] { "@MScavo fondazioni|2*3||||00000|6", "@M|Rinterro||||00000|1.5" }, r.Skip(m + 8).Take(2));
                Assert.Contains("@M|Muro||||00000|4", r);
                // The file must end with the closing marker line.
                Assert.Equal("@;Fine del file PWE", r.Last());
            });
        }

        [Fact]
        public void EsportaExcel_ScriveTestataRipartizioniVociETotali()
        {
            StampaLibriVirtuale st = StampaPerEsportazione(out Lavoro lav);
            EsportaLavoroToExcel e = new EsportaLavoroToExcel { PtrLavoro = lav, VectRecordsStampa = st.VectRecordsStampa, OpzioniStampa = st.OpzioniStampa, NomeFileXls = NomeFile(".xls") };
            Assert.True(e.Esporta());
            // The Office stand-in saves the sheet as tab-separated text, one line a row.
            string[] r = File.ReadAllLines(e.NomeFileXls);

            Assert.Equal("Computo metrico estimativo", r[0]);
            Assert.Equal("Scuola media", r[1]);
            Assert.StartsWith("N.o Ordine\tRiferimento Prezzi\tDescrizione\tQuantità", r[3]);
            // Rows 2, 4, 6 and 10 are not checked. Row 5 is the first apportionment's heading,
            // whose description starts in the third cell.
            Assert.Equal("\t\tPiano terra", r[5]);
            Assert.Equal("1\tA.02\tMuratura", r[7]);
            Assert.Equal("\t\tMuro\t4.00", r[8]);
            // 4 m2 at 25.50 gives 102.
            Totale(r[9], "4.00\tm2\t25.50", 102);
            Assert.Equal("\t\tPrimo piano", r[11]);
            Assert.Equal("2\tA.01\tScavo", r[13]);
            // Row 14, the first scavo measure, is skipped. Row 16 totals both measures: 7.50 m3 at
            // 10.00 gives 75.
            Assert.Equal("\t\tRinterro\t1.50", r[15]);
            Totale(r[16], "7.50\tm3\t10.00", 75);
        }

        [Fact]
        public void EsportaExcel_StimaLavori_SoloRighiDeiTotali()
        {
            StampaLibriVirtuale st = StampaPerEsportazione(out Lavoro lav, true);
            EsportaLavoroToExcel e = new EsportaLavoroToExcel { PtrLavoro = lav, VectRecordsStampa = st.VectRecordsStampa, OpzioniStampa = st.OpzioniStampa, NomeFileXls = NomeFile(".xls") };
            Assert.True(e.Esporta());
            string[] r = File.ReadAllLines(e.NomeFileXls);

            // Without the measure rows, each totals row follows its item row directly.
            Assert.Equal("1\tA.02\tMuratura", r[7]);
            Totale(r[8], "4.00\tm2\t25.50", 102);
            Assert.Equal("2\tA.01\tScavo", r[12]);
            Totale(r[13], "7.50\tm3\t10.00", 75);
            // The sheet must end right after the second totals row, with 14 lines in all.
            Assert.Equal(14, r.Length);
        }

        #endregion

        #region Conversioni

        [Fact]
        public void ConversioneCollegioCMP_SenzaRigheValide_NonCreaLavoro()
        {
            string cmp = NomeFile(".cmp");
            // A heading and short rows: no row has more than 10 fields with a record type.
            File.WriteAllText(cmp, "Lavoro;Prova\r\n;;1;;A.01;10\r\n;;1; ;A.01;10;;m2;Muro;1;2;3;4\r\n");
            DatiCreazioneNuovoLavoro dati = new DatiCreazioneNuovoLavoro { PathLavoro = Path.GetDirectoryName(cmp) + "/", NomeLavoro = Path.GetFileNameWithoutExtension(cmp), CopiaRipartizioniDa = "", CopiaCategorieDa = "" };
            ConvertiCollegioCostruttoriBsCMP cnv = new ConvertiCollegioCostruttoriBsCMP { NomeFileSorgente = cmp, PtrDatiCreazioneNuovoLavoro = dati };
            // Converti must return false and must not create the job folder when nothing is
            // usable.
            Assert.False(cnv.Converti());
            Assert.False(Directory.Exists(dati.PathLavoro + dati.NomeLavoro));
        }

        [Fact]
        public void ConversioneCollegioCMP_MisuraSenzaDescrizioneELavoroGiaEsistente_RestituisceFalso()
        {
            string cmp = NomeFile(".cmp");
            // The heading of registration 1, then one of its measures with no description and no factor.
            File.WriteAllText(cmp, ";;1;1;A.01;10;;m2;Muro" + new string(';', 13) + "0\r\n;;1;2;;0;;;;0" + new string(';', 12) + "0\r\n");
            DatiCreazioneNuovoLavoro dati = new DatiCreazioneNuovoLavoro { PathLavoro = Path.GetDirectoryName(cmp) + "/", NomeLavoro = Path.GetFileNameWithoutExtension(cmp), CopiaRipartizioniDa = "", CopiaCategorieDa = "" };
            // The job folder exists before conversion. The fact requires false and no files
            // written into it.
            Directory.CreateDirectory(dati.PathLavoro + dati.NomeLavoro);
            ConvertiCollegioCostruttoriBsCMP cnv = new ConvertiCollegioCostruttoriBsCMP { NomeFileSorgente = cmp, PtrDatiCreazioneNuovoLavoro = dati };
            Assert.False(cnv.Converti());
            Assert.Empty(Directory.GetFiles(dati.PathLavoro + dati.NomeLavoro));
        }

        [Fact]
        public void ConversioneEpMilanoSIX_FileSenzaArticoliOIlleggibile_NonCreaLavoro()
        {
            // The first source is well-formed XML with a chapter but no articles. The second is
            // cut off mid-element and cannot be parsed. Both must be rejected the same way.
            foreach (string xml in new[] { "<Listino><Capitolo Codice=\"A\"/></Listino>", "<Listino><Articolo Codice=" })
            {
                string nFile = NomeFile(".xml");
                File.WriteAllText(nFile, xml);
                DatiCreazioneNuovoLavoro dati = new DatiCreazioneNuovoLavoro { PathLavoro = Path.GetDirectoryName(nFile) + "/", NomeLavoro = Path.GetFileNameWithoutExtension(nFile), CopiaRipartizioniDa = "", CopiaCategorieDa = "" };
                ConversioneEpMilanoSIX cnv = new ConversioneEpMilanoSIX { NomeFileXML = nFile, PtrDatiCreazioneNuovoLavoro = dati };
                Assert.False(cnv.Converti());
                Assert.False(Directory.Exists(dati.PathLavoro + dati.NomeLavoro));
            }
        }

        #endregion

        #region Modifica tabelle e info

        [Fact]
        public void EditTabelle_ElencoTabelleDelLavoroConDescrizioni()
        {
            Lavoro lav = LavoroTests.NuovoLavoro();
            // As GestioneDialogoEditTabelleLavoro.CaricaTabelleLavoro lists them.
            List<string> nomi = new List<string>();
            // The table names are listed for index 0 into the given list.
            lav.PtrAllocaDB.ElencoTabelleDataBase(0, nomi);
            // The description is looked up by the trimmed name, but the dictionary keys are the
            // names as listed. ToDictionary would throw if a name appeared twice.
            Dictionary<string, string> descr = nomi.ToDictionary(n => n, n => lav.DescrizioneTabella(n.Trim()));

            Assert.Equal("Elenco registrazioni inserite", descr["Creg"]);
            Assert.Equal("Elenco delle misure inserite nelle varie registrazioni", descr["Cdes"]);
            Assert.Equal("Elenco dei vari dati generali del lavoro", descr["DatiGene"]);
            Assert.Equal("Archivio delle U.M.", descr["UnitaMisura"]);
        }

        [Fact]
        public void InfoApplicazione_AttributiLettiDalDialogo()
        {
            // DlgWinInfoApplicazione and the update check read element [0] of each of these.
            Assembly prg = typeof(Lavoro).Assembly;
            // Indexing [0] fails the fact if an attribute is missing. The title must equal
            // "ComWin2016", and the others only need to be non-null.
            Assert.Equal("ComWin2016", ((AssemblyTitleAttribute)prg.GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0]).Title);
            Assert.NotNull(((AssemblyCopyrightAttribute)prg.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright);
            Assert.NotNull(((AssemblyCompanyAttribute)prg.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0]).Company);
            Assert.NotNull(((AssemblyTrademarkAttribute)prg.GetCustomAttributes(typeof(AssemblyTrademarkAttribute), false)[0]).Trademark);
        }

        #endregion
    }
}
