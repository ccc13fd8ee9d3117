/*
 * Exercises the ElreDex helper library through xUnit facts: rounding by decimals, by step and by
 * type, TsCsDate parsing, comparison and arithmetic, amounts spelled in words, number formatting
 * with masks, directory-name checks and deletion, zipping a folder, and launching a shell command.
 * Each fact stands alone. Facts that touch the disk create a unique temporary folder with
 * NuovaCartella and remove it at the end, either with Directory.Delete or, in the deletion fact,
 * through the code under test. Some facts rely on ordered calls on one stateful object, such as
 * the date operators that change their operand and the rounding type switched inside a loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ElreDex.Arrotondamenti;
using ElreDex.Date;
using ElreDex.ExecuteCommand;
using ElreDex.GestioneDirectory;
using ElreDex.NumeriLettere;
using ElreDex.Stringhe;
using ElreDex.ZipFile;
using Xunit;

namespace ComWin2016.Tests
{
    public class ElreDexTests
    {
        /// <summary>
        /// Returns a new, empty folder under the system temp path. The 32-digit "N" GUID keeps
        /// parallel facts from sharing it.
        /// </summary>
        private static string NuovaCartella()
        {
            string dir = Path.Combine(Path.GetTempPath(), "elredex" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void Arrotondamenti_ComePrezzoArticoloEImporti()
        {
            ValoreArrotondato v = new ValoreArrotondato();
            // With 2 decimals, 2.345 must round to 2.35 and -2.345m to -2.35m, so halves move away
            // from zero in both the double and decimal overloads.
            v.SetNumeroCifreDecimali(2);
            Assert.Equal(2.35, v.Arrotonda(2.345));
            Assert.Equal(-2.35m, v.Arrotonda(-2.345m));
            // A negative digit count turns rounding off: 2.345m comes back unchanged.
            v.SetNumeroCifreDecimali(-1);
            Assert.Equal(2.345m, v.Arrotonda(2.345m));

            // Rounding to a step of 0.5 moves 7.3 up to 7.5, the next multiple.
            Assert.Equal(7.5m, new ValoreArrotondatoAQuanto(7.3m) { AQuanto = 0.5m }.Arrotonda(7.3m));

            ValoreArrotondatoPerTipo t = new ValoreArrotondatoPerTipo { Arrotondamento = 0.25m };
            // With step 0.25 and input 12.30, the multiples around it are 12.25 and 12.5. Type "S"
            // must give 12.5, while "I", "M" and lowercase "m" must all give 12.25.
            foreach (var caso in new[] { Tuple.Create("I", 12.25), Tuple.Create("S", 12.5), Tuple.Create("M", 12.25), Tuple.Create("m", 12.25) })
            {
                // The same instance is reused, so each iteration depends only on the type just
                // set.
                t.TipoArrotondamento = caso.Item1;
                t.Arrotonda(12.30);
                Assert.Equal(caso.Item2, t.ValoreArrotondatoDouble);
            }
            t.TipoArrotondamento = "S";
            // Type "S" on -7.3m gives -7.5m, away from zero. An exact multiple such as 12.5m stays
            // unchanged.
            t.Arrotonda(-7.3m);
            Assert.Equal(-7.5m, t.ValoreArrotondatoDecimal);
            t.Arrotonda(12.5m);
            Assert.Equal(12.5m, t.ValoreArrotondatoDecimal);
        }

        [Fact]
        public void TsCsDate_LetturaConfrontiEAritmetica()
        {
            // Mixed separators ('-' and '.') must parse. The compact 8-digit form on the next
            // lines reads as day, month, year.
            TsCsDate d = new TsCsDate("31-01.2024");
            Assert.Equal(new DateTime(2024, 1, 31), d.ToDateTime);
            Assert.Equal("Mercoledì", d.GiornoSettimana);
            Assert.Equal("Gennaio", d.MeseDellAnno);
            Assert.Equal(new DateTime(2024, 3, 1), new TsCsDate("01032024").ToDateTime);
            // A 2-digit year is placed in the current century: in 2025, 2025 / 100 * 100 + 24 =
            // 2024.
            Assert.Equal(DateTime.Today.Year / 100 * 100 + 24, new TsCsDate("150324").Anno);

            // Operator + changes d itself and returns it: 31 Jan 2024 + 30 days = 1 Mar 2024,
            // counting 29 February.
            TsCsDate e = d + 30;
            Assert.Same(d, e);
            Assert.Equal(new DateTime(2024, 3, 1), d.ToDateTime);
            // Subtraction also changes d: 1 Mar - 2 = 28 Feb 2024, and the next line adds to that
            // value.
            Assert.Equal(new DateTime(2024, 2, 28), (d - 2).ToDateTime);
            // Adding a date adds its parts: 28 Feb 2024 plus 1 year, 1 month and 1 day gives 29
            // Mar 2025.
            Assert.Equal(new DateTime(2025, 3, 29), (d + new TsCsDate("01/01/0001")).ToDateTime);
            // The day count runs from the first date to the second: 1 Feb to 1 Mar 2024 is 29
            // days.
            Assert.Equal(29, TsCsDate.NumeroGiorniTraDate(new TsCsDate("01/02/2024"), new TsCsDate("01/03/2024")));

            // A default, empty date compares as earlier than any real date. Dates written with
            // different separators and without leading zeros compare equal.
            Assert.True(new TsCsDate() < new TsCsDate("01/01/2000"));
            Assert.True(new TsCsDate("02/01/2000") > new TsCsDate("01/01/2000"));
            Assert.True(new TsCsDate("01/01/2000") == new TsCsDate("1.1.2000"));
            Assert.True(new TsCsDate().IsEmpty());
            // An empty string gives an empty time. A date with only the day part set does not
            // report its time as empty.
            Assert.True(new TsCsDate("").IsEmptyOra());
            Assert.False(new TsCsDate("1/1/2000").IsEmptyOra());
            Assert.Equal("", new TsCsDate().ToStringa);
            // Text with only two parts makes the parser index past its parts, which raises
            // IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => new TsCsDate("12/2024"));

            TsCsDate ora = new TsCsDate();
            // SetOra accepts '.' or ':' as separator. Seconds default to 0 when missing.
            ora.SetOra("14.30");
            Assert.Equal(new[] { 14, 30, 0 }, new[] { ora.Ora, ora.Minuti, ora.Secondi });
            ora.SetOra("14:30:15");
            Assert.Equal(15, ora.Secondi);
        }

        [Fact]
        public void TsLetnri_ImportiInLettere()
        {
            DatiDiProva.InItaliano(() =>
            {
                // 21 is spelled without eliding the vowel ("ventiuno"). The boolean asks for
                // uppercase output.
                Assert.Equal("ventiuno", new TsLetnri().Converti(21, false));
                Assert.Equal("MILLEDUECENTOTRENTAQUATTRO", new TsLetnri().Converti(1234, true));
                Assert.Equal("unmilionemilleuno", new TsLetnri().Converti(1001001, false));
                // The euro variant spells the integer part and appends the cents as digits after
                // '/'.
                Assert.Equal("centoventitre/45", new TsLetnriEuro().Converti(123.45, false));
                // A negative amount (a deduction in the price list) is spelled as its absolute value.
                Assert.Equal("centoventitre/45", new TsLetnriEuro().Converti(-123.45, false));
            });
        }

        [Fact]
        public void NumToString_FormattaImportiPerModuli()
        {
            NumToString conv = new NumToString();
            // Width 12, 2 decimals, with grouping: "1.234,50" is 8 characters, so it is
            // left-padded with 4 spaces. The comma is the decimal mark.
            Assert.Equal("    1.234,50", conv.Numtrip(1234.5, 12, 2, true));
            // Without grouping, "-12,500000" fills the 10-character width exactly, sign included.
            Assert.Equal("-12,500000", conv.Numtrip(-12.5, 10, 6, false));
            // The output width follows the mask: "####.##" is 7 characters, so 12.5 becomes "
            // 12,50".
            Assert.Equal("  12,50", conv.NumeroToStringa(20, 12.5, "####.##"));
            // An "F" prefix zero-fills the digit positions (71 becomes "0071") and is not counted
            // in the width.
            Assert.Equal("0071", conv.NumeroToStringa(20, 71, "F####"));
            // With a "P" prefix and the flag set, the result is 15 characters, the prefix is not
            // counted, and '.' is kept as the decimal mark.
            Assert.Equal("    1234567.500", conv.NumeroToStringa(15, 1234567.5, "P###########.###", true));
        }

        [Fact]
        public void Cartelle_NomiECancellazione()
        {
            string dir = NuovaCartella();
            string sorgente = Path.Combine(dir, "sorgente");
            Directory.CreateDirectory(Path.Combine(sorgente, "sub"));
            File.WriteAllText(Path.Combine(sorgente, "a.db"), "a");
            File.WriteAllText(Path.Combine(sorgente, "sub", "b.txt"), "b");
            // Names are trimmed, and '.', ':' and '/' each become '_': " Lavoro.1: A/B " becomes
            // "Lavoro_1_ A_B".
            Assert.Equal("Lavoro_1_ A_B", GenerazioneDirectory.VerificaNomeDirectory(" Lavoro.1: A/B "));
            Assert.False(GenerazioneDirectory.VerificaNomeCorretto("Lavoro?"));
            // A name with '?' is rejected, but a blank name passes this check.
            Assert.True(GenerazioneDirectory.VerificaNomeCorretto("  "));

            TsDeleteFiles del = new TsDeleteFiles();
            // The extension is given without a dot. The call returns true and removes a.db from
            // the top folder.
            Assert.True(del.DeleteFiles(sorgente, "db"));
            Assert.False(File.Exists(Path.Combine(sorgente, "a.db")));
            // A missing folder makes DeleteFiles return false rather than throw.
            Assert.False(del.DeleteFiles(Path.Combine(dir, "manca"), "db"));
            // DeleteFolder removes the whole tree, including the "sub" folder and its file.
            del.DeleteFolder(dir);
            Assert.False(Directory.Exists(dir));
        }

        [Fact]
        public void ZipUnzipFile_ZippaCartellaEDecomprime()
        {
            string dir = NuovaCartella();
            Directory.CreateDirectory(Path.Combine(dir, "lavoro"));
            File.WriteAllText(Path.Combine(dir, "lavoro", "dati.txt"), "misure");
            string zip = Path.Combine(dir, "lavoro.zip");
            // A non-zip file already sits at the target path. Extracting afterwards only works if
            // ZippaFromDirectory replaced it.
            File.WriteAllText(zip, "vecchio");
            ZipUnzipFile z = new ZipUnzipFile { Source = Path.Combine(dir, "lavoro"), TargetZip = zip };
            Assert.True(z.ZippaFromDirectory());
            System.IO.Compression.ZipFile.ExtractToDirectory(zip, Path.Combine(dir, "estratto"));
            // The archive keeps the source folder name as its root entry, so the file lands under
            // estratto/lavoro.
            Assert.Equal("misure", File.ReadAllText(Path.Combine(dir, "estratto", "lavoro", "dati.txt")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TsWindowsCommand_AvviaComando()
        {
            string dir = NuovaCartella();
            string script = Path.Combine(dir, "comando.sh");
            File.WriteAllText(script, "#!/bin/sh\necho fatto > \"" + Path.Combine(dir, "esito.txt") + "\"\n");
            // The script is made executable and started through "sh", so this fact needs a
            // Unix-like system.
            Process.Start("chmod", "+x " + script).WaitForExit();
            // A missing file must not throw. It runs first so the real launch is still checked
            // after it.
            TsWindowsCommand.ShellExecute(Path.Combine(dir, "manca.sh"), "open");
            TsWindowsCommand.ShellExecute(script, "open");
            // The script runs asynchronously, so the fact polls for its output for up to 50 × 100
            // ms = 5 seconds.
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "esito.txt")); i++) Thread.Sleep(100);
            Assert.Equal("fatto", File.ReadAllText(Path.Combine(dir, "esito.txt")).Trim());
            Directory.Delete(dir, true);
        }
    }
}
