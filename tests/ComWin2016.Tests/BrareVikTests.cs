/*
 * Drives TsExcel through a full export: it builds a sheet, saves it, compares the saved lines,
 * then reopens the file with a second instance and reads cells back by address. A second test
 * checks when sheet selection succeeds. Every instance calls Alloca before any other call.
 */
using System;
using System.Drawing;
using System.IO;
using BrareVik.GestioneExcel;
using Xunit;

namespace ComWin2016.Tests
{
    public class BrareVikTests
    {
        private static string NuovoFile(string nome)
        {
            // Each call makes its own new temporary folder, so repeated or parallel runs never
            // meet an earlier Computo.xls.
            string dir = Path.Combine(Path.GetTempPath(), "brarevik" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, nome);
        }

        [Fact]
        public void TsExcel_EsportazioneComputoSalvaERilegge()
        {
            // The calls of EsportaLavoroToExcel: title, header row 4, a measure row and a total row.
            string file = NuovoFile("Computo.xls");
            TsExcel xl = new TsExcel();
            xl.Alloca();
            xl.GeneraNuovoFoglio("Computo");
            xl.LarghezzaColonna("C", 54);
            xl.UnisciCelle("A1", "H1", Color.White, "CN", "Computo metrico", true, 14, Color.Red);
            xl.BordaCelle("A4", "H4", Color.Black, 1, false, "");
            xl.AltezzaRiga("4", 31);
            xl.AssegnaValore("A4", "N.o Ordine", true, "", "", false);
            xl.AssegnaValore("D4", "Quantità", false, "DX", "", false);
            xl.AssegnaValore("A5", "1", false, "", "TOP", false);
            xl.AssegnaValore("C5", "Scavo di sbancamento", true, "JU", "TOP", false);
            // The third argument is a decimal count; per the expected output, 2 gives 1,234.50, 0
            // rounds 1234.4 to 1,234, 3 rounds 12.3456 to 12.346 and -1 leaves 7.25 as given.
            xl.AssegnaValore("D5", 1234.5, 2, true, "");
            xl.AssegnaValore("D6", 1234.4, 0, true, "D");
            xl.AssegnaValore("F6", 12.3456, 3, false, "");
            xl.AssegnaValore("H6", 7.25, -1, true, "");
            Assert.Equal("Computo", xl.GetNomeFoglio());
            xl.SalvaConNomeAndFormato(file);

            // Rows 2 and 3 were never written and come out empty; cells are tab-separated by
            // column, so H6 follows seven tabs.
            Assert.Equal(new[]
            {
                "Computo metrico", "", "",
                "N.o Ordine\t\t\tQuantità",
                "1\t\tScavo di sbancamento\t1,234.50",
                "\t\t\t1,234\t\t12.346\t\t7.25",
            }, File.ReadAllLines(file));

            TsExcel letto = new TsExcel();
            letto.Alloca();
            Assert.True(letto.OpenXls(file));
            Assert.True(letto.SelezionaFoglio(1));
            // tipo is 1 for the text in D4, 2 for the number in D5, and -1 with a null cell for
            // the empty B5.
            int tipo;
            Assert.Equal("Quantità", letto.GetStringa(letto.SelezionaCella("D4", out tipo)));
            Assert.Equal(1, tipo);
            Assert.Equal(1234.5, letto.GetDouble(letto.SelezionaCella("D5", out tipo)));
            Assert.Equal(2, tipo);
            Assert.Null(letto.SelezionaCella("B5", out tipo));
            Assert.Equal(-1, tipo);
            letto.QuitExcel();
            xl.QuitExcel();
        }

        [Fact]
        public void TsExcel_SelezionaFoglioSenzaCartellaOFoglioInesistente()
        {
            TsExcel xl = new TsExcel();
            xl.Alloca();
            // With no workbook, selection by name or index fails; afterwards only the created name
            // is found.
            Assert.False(xl.SelezionaFoglio("Computo"));
            Assert.False(xl.SelezionaFoglio(1));
            xl.GeneraNuovoFoglio("Computo");
            Assert.False(xl.SelezionaFoglio("Contabilità"));
            Assert.True(xl.SelezionaFoglio("Computo"));
        }
    }
}
