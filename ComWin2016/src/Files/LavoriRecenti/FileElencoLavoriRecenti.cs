/*
 * Keeps the list of recent works in the XML file LavoriRecenti.Xml in the program folder. The file
 * has a root Elenco element with one Lavoro element per entry, and each entry holds a Nome.
 * LeggiElenco loads the file into a string list, and ScriviRecord rewrites the file from one.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ComWin2016.Files.LavoriRecenti
{
    class FileElencoLavoriRecenti
    {
        private string _nFileXML = "LavoriRecenti.Xml";
        /// <summary>
        /// Path is joined to the file name by plain concatenation, so it must end with a directory
        /// separator.
        /// </summary>
        private string _pth = MainWindow.GlobalSettaggi.PathProgramma;
        public string Path
        {
            get { return _pth; }
            set { _pth = value; }
        }
        public FileElencoLavoriRecenti()
        {
        }
        /// <summary>
        /// Returns the number of entries read. Example: a file with two Lavoro elements returns 2
        /// and leaves vect holding two names. When the file does not exist, vect is left untouched
        /// and 0 is returned.
        /// </summary>
        public int LeggiElenco(List<string> vect)
        {
            string NomeFile = "";
            int t = 0;
            NomeFile = Path + _nFileXML;
            if (File.Exists(NomeFile))
            {
                var xml = System.Xml.Linq.XDocument.Load(NomeFile)
                .Element("Elenco")
                .Elements("Lavoro")
                .Select(d => d)
                ;
                vect.Clear();
                foreach (var v in xml)
                {
                    t++;
                    vect.Add(v.Element("Nome").Value.ToString());
                }
            }
            return t;
        }
        /// <summary>
        /// Deletes any existing file and writes the whole list in order, with a UTF-8 declaration.
        /// An empty list writes an empty Elenco root.
        /// </summary>
        public void ScriviRecord(List<string> vect)
        {
            string NomeFile = "";
            NomeFile = Path + _nFileXML;
            if (File.Exists(NomeFile))
            {
                File.Delete(NomeFile);
            }
            List<XElement> ptr = new List<XElement>();
            foreach (var d in vect)
            {
                ptr.Add
                (
                    new XElement("Lavoro", new XElement("Nome", d))
                );
            }
            XDocument x = new XDocument(
                                new XDeclaration("1.0", "utf-8", null),
                                new XElement("Elenco",ptr.Select(v=>v))
                            );
            x.Save(NomeFile);

        }
    }
}
