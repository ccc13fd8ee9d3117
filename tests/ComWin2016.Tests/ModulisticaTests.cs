using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Linq;
using ComWin2016.Calcoli.Modulistica;
using TsDialoghiComuni.Configurazione;
using Xunit;

namespace ComWin2016.Tests
{
    /// <summary>
    /// The forms shipped beside the program, where the default settings look for them. Their readers can't load
    /// here: the catalogues are read by GestoreDialogoMenuModulistica (a WPF manager), the macros by
    /// ElaboraModulo.CaricaVettoreMacro (it takes the folder from MainWindow), and the replacement reaches the
    /// internal word processor, whose window Mono can't load; so the files are read as those readers read them.
    /// </summary>
    public class ModulisticaTests
    {
        /// <summary>EsplodiMacro, as RicercaSostituisciCampi calls it on each macro.</summary>
        private class Modulo : ElaboraModuloNuovaModulistica
        {
            internal DatiMacroEsplosaNew Esplodi(string macro)
            {
                DatiMacroEsplosaNew dati = new DatiMacroEsplosaNew();
                EsplodiMacro(macro, dati);
                return dati;
            }
        }

        /// <summary>The template that each catalogue's form names, by the path that the generation builds (old ones under VecchiModuli).</summary>
        private static string[] Matrici(SettaggiGenerali set)
        {
            string cartella = Directory.GetDirectories(set.PathModulistica)[0];
            return new[] { "Vecchi", "Nuovi" }.Select(tipo =>
            {
                XElement elenco = XDocument.Load(set.PathArchiviBase + "ElencoModuli" + tipo + ".Xml").Elements("Moduli").Elements("Elenco").Single();
                XElement rec = elenco.Elements("Rec").Single();
                Assert.NotEmpty(elenco.Attribute("Titolo").Value);
                Assert.NotEmpty(rec.Attribute("Testo").Value);
                return cartella + (tipo == "Vecchi" ? "\\VecchiModuli\\" : "\\") + rec.Attribute("NModulo").Value;
            }).ToArray();
        }

        [Fact]
        public void MenuModulistica_CataloghiMatriciEImmagini()
        {
            foreach (string matrice in Matrici(new SettaggiGenerali()))
                Assert.True(File.Exists(matrice), matrice);

            using (ResourceReader r = new ResourceReader(typeof(ElaboraModulo).Assembly.GetManifestResourceStream("ComWin2016.g.resources")))
            {
                string[] risorse = r.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToArray();
                Assert.Contains("immagini/main/cubes_16x16.png", risorse);
                Assert.Contains("immagini/main/cnv_ep_16x16.png", risorse);
            }
        }

        [Fact]
        public void MacroModuli_OgniMacroSiEsplodeEStaNelleMatrici()
        {
            SettaggiGenerali set = new SettaggiGenerali();
            XDocument doc = XDocument.Load(set.PathArchiviBase + "MacroModuli.Xml");
            string[] matrici = Matrici(set).Select(File.ReadAllText).ToArray();
            Assert.NotEmpty(doc.Elements("Elenco").Elements("Rec"));
            foreach (XElement rec in doc.Elements("Elenco").Elements("Rec"))
            {
                string macro = rec.Attribute("NomeMacro").Value;
                Convert.ToBoolean(rec.Attribute("ValoreVuoto").Value);
                Assert.NotEmpty(rec.Attribute("Descrizione").Value);
                // a record of the general data of a type that RicercaSostituisciCampi writes (1-3, 5), or a function (6)
                DatiMacroEsplosaNew dati = new Modulo().Esplodi(macro);
                Assert.True(dati.TipoDato == 6 || (dati.Record > 0 && new[] { 1, 2, 3, 5 }.Contains(dati.TipoDato)), macro);
                Assert.All(matrici, m => Assert.Contains(macro, m));
            }
        }
    }
}
