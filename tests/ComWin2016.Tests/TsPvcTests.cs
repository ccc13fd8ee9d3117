/*
 * Tests two parts of TsDialoghiComuni.Configurazione. The first is the TsPvc expression evaluator:
 * Calcola assigns an expression and returns the evaluator, and the tests read its Risultato,
 * IsError and GetLastError. The second is the SettaggiGenerali configuration, written with
 * ScriviConfigurazione to Configurazione.Xml under PathProgramma and read back by a new instance.
 * In these tests LeggiConfigurazione first loads the settings and creates missing folders, then
 * throws InvalidOperationException with the Trial text. It returns false for a file that cannot be
 * read.
 */
using System;
using System.IO;
using TsDialoghiComuni.Configurazione;
using Xunit;

namespace ComWin2016.Tests
{
    public class TsPvcTests
    {
        private static TsPvc Calcola(string espressione)
        {
            TsPvc pvc = new TsPvc();
            pvc.Assign(espressione);
            return pvc;
        }

        [Fact]
        public void Precedenza_Parentesi_Segni()
        {
            // Multiplication binds tighter than addition, equal operators run left to right (8 / 4
            // / 2 = 1), and a sign may apply to a parenthesis.
            Assert.Equal(14.0, Calcola("2+3*4").Risultato(), 10);
            Assert.Equal(20.0, Calcola("(2+3)*4").Risultato(), 10);
            Assert.Equal(1.0, Calcola("8/4/2").Risultato(), 10);
            Assert.Equal(-6.0, Calcola(" -(1+2) * 2 ").Risultato(), 10);
            Assert.Equal(500.0 + 10000 * 0.1, Calcola("500+10000*0.1").Risultato(), 10);
        }

        [Fact]
        public void VirgolaOPuntoDecimale_ECommentoPrimaDeiDuePunti()
        {
            // Both comma and dot are accepted as the decimal separator.
            Assert.Equal(7.5, Calcola("2,5*3").Risultato(), 10);
            Assert.Equal(7.5, Calcola("2.5*3").Risultato(), 10);
            // The text before the colon is ignored, so only 2.5 x (3 + 1) = 10 is evaluated. A
            // label with nothing after it gives 0.
            TsPvc pvc = Calcola("Muro lato nord: 2,5*(3+1)");
            Assert.False(pvc.IsError());
            Assert.Equal(10.0, pvc.Risultato(), 10);
            Assert.Equal(0.00001, Calcola("1E-05").Risultato(), 10);
            Assert.Equal(0.0, Calcola("Piano terra:").Risultato());
        }

        [Fact]
        public void Errori_RisultatoZeroEMessaggio()
        {
            // The cases are an unclosed parenthesis, a trailing operator, a division by zero, two
            // decimal separators and a trailing letter. Each must give an error, a result of 0 and
            // a non-empty message.
            foreach (string errata in new[] { "2*(3+1", "2+", "3/0", "2,5,1*2", "4a" })
            {
                TsPvc pvc = Calcola(errata);
                Assert.True(pvc.IsError(), errata);
                Assert.Equal(0.0, pvc.Risultato());
                Assert.NotEqual("", pvc.GetLastError());
            }
            // A later valid expression clears the error and the message left by an earlier one.
            TsPvc dopo = new TsPvc();
            dopo.Assign("1/0");
            dopo.Assign("1+1");
            Assert.False(dopo.IsError());
            Assert.Equal("", dopo.GetLastError());
        }

        [Fact]
        public void Configurazione_RiletturaDalFile_EProvaSempreScaduta()
        {
            SettaggiGenerali scritti = new SettaggiGenerali();
            string nomeFile = scritti.PathProgramma + "Configurazione.Xml";
            // The path is given without a trailing separator and comes back equal to the writer's
            // and ending with one.
            scritti.PathLavori = Path.Combine(Path.GetTempPath(), "Lavori");
            scritti.UtilizzoMsOffice = true;
            scritti.ScriviConfigurazione();

            // la configurazione è letta, poi la versione di prova finita è segnalata al chiamante
            SettaggiGenerali letti = new SettaggiGenerali();
            // The read settings are checked only after the exception, which shows they were loaded
            // before the trial notice was thrown.
            Assert.Equal(letti.Trial, Assert.Throws<InvalidOperationException>(() => letti.LeggiConfigurazione()).Message);
            Assert.Equal(scritti.PathLavori, letti.PathLavori);
            Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), letti.PathLavori);
            Assert.True(letti.UtilizzoMsOffice);

            // un file illeggibile non è una configurazione
            File.WriteAllText(nomeFile, "<Configurazione>");
            Assert.False(new SettaggiGenerali().LeggiConfigurazione());

            // nessun file né impostazione rende utilizzabile la versione di prova
            Assert.True(letti.Utilizzabile <= 0);
            Assert.NotEqual("", letti.Trial);
            File.Delete(nomeFile);
        }

        [Fact]
        public void Configurazione_CreaLeCartelleCheNomina()
        {
            // Every folder sits under a new GUID folder in the temporary path, so one recursive
            // delete removes them all.
            string radice = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
            SettaggiGenerali scritti = new SettaggiGenerali { PathLavori = radice + "Lavori", PathArchiviBase = radice + "ArchiviBase", PathReport = radice + "Report",
                                                              PathModulistica = radice + "Modulistica", PathTemporanea = radice + "Temp" };
            string[] cartelle = { scritti.PathLavori, scritti.PathArchiviBase, scritti.PathReport, scritti.PathModulistica, scritti.PathTemporanea };

            // la configurazione scritta crea le sue cartelle
            scritti.ScriviConfigurazione();
            Assert.All(cartelle, c => Assert.True(Directory.Exists(c), c));

            // all'avvio la configurazione letta crea quelle che mancano, prima dell'avviso della prova
            Directory.Delete(radice, true);
            Assert.Throws<InvalidOperationException>(() => new SettaggiGenerali().LeggiConfigurazione());
            Assert.All(cartelle, c => Assert.True(Directory.Exists(c), c));
            Directory.Delete(radice, true);
            File.Delete(scritti.PathProgramma + "Configurazione.Xml");
        }
    }
}
