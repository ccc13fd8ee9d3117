using System;
using System.IO;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Gestione;
using Xunit;

// Under Mono the first SQLite connections of a run were seen to fail now and then when several test
// classes opened them at once, so the classes run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ComWin2016.Tests
{
    public class LavoroTests
    {
        /// <summary>
        /// A new job as the new-job handler makes it, in an upper-case folder relative to the current one
        /// (a new one unless given): AddDataBase upper-cases the database path.
        /// </summary>
        internal static Lavoro NuovoLavoro(string radice = null, string nome = "SCUOLA")
        {
            radice = radice ?? "LAVORI" + Guid.NewGuid().ToString("N").ToUpper() + "/";
            Directory.CreateDirectory(radice);
            Lavoro lav = new Lavoro();
            lav.DatiPathLavoro = new DatiCreazioneNuovoLavoro { PathLavoro = radice, NomeLavoro = nome, CopiaRipartizioniDa = "", CopiaCategorieDa = "" };
            Assert.True(lav.CreaNuovoLavoro(false));
            lav.InizializzaDatiGenElencoPrezzi();
            lav.InizializzaDatiGeneraliLavoro();
            return lav;
        }

        [Fact]
        public void NuovoLavoro_CreaCartellaEDatabase()
        {
            Lavoro lav = NuovoLavoro();
            Assert.True(lav.IsExistsTabelle());
            Assert.False(lav.CreaNuovoLavoro(false));
        }
    }
}
