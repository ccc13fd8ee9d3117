/*
 * Drives the module menu window of an open job. It lists template folders, builds two trees of
 * form templates (an old and a new set) from XML catalogues, lists the job's documents made from
 * the selected template, and creates, opens or deletes those documents. CaricaFrame must run first
 * because it creates the two pages whose trees and grids the loaders fill; CaricaModuliMatrici
 * then loads the data. A tree selection reaches Rigo, which fills the document list, and a row
 * selection reaches SelezionaModuloNumero, which fills the three name boxes. ModificaDocumento,
 * EliminaDocumento and GeneraNuovoDocumento all rebuild the file path from those boxes.
 */
namespace ComWin2016.GestoreDialoghi.Modulistica
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using System.Xml.Linq;
    using DevExpress.Xpf.Grid;
    using ElreDex.ProgressDialog;
    using TsWordProcessorNet46x86.Dialoghi;

    using DevExpress.Xpf.Core;

    using DevExpress.Xpf.Editors;
    using ElreDex.ExecuteCommand;

    public class GestoreDialogoMenuModulistica
    {
        /// <summary>
        /// The window and the job are passed in by the constructor; Esci drops the job's reference.
        /// </summary>
        private Dialoghi.Modulistica.DlgWinMenuModuli _ptrDlgWinMenuModuli = null;
        private Calcoli.Gestione.Lavoro _ptrLavoro = null;

        /// <summary>
        /// Catalogue groups read from ElencoModuliVecchi.Xml and ElencoModuliNuovi.Xml; each list
        /// stays null if its file is absent.
        /// </summary>
        private List<Calcoli.Modulistica.ElencoModuliMatrice> _vectModuliVecchi = null;
        private List<Calcoli.Modulistica.ElencoModuliMatrice> _vectModuliNuovi = null;

        /// <summary>
        /// The pages for the new and old catalogues; both stay null until CaricaFrame creates them.
        /// </summary>
        private Dialoghi.Modulistica.DlgPageMenuModuli _dlgNewModuli = null;
        private Dialoghi.Modulistica.DlgPageMenuModuli _dlgOldModuli = null;
        /// <summary>
        /// Item source of the document grid: index 0 is always the "Nuovo Modulo" row, followed by
        /// one entry per matching file in the job's Moduli folder, without its extension.
        /// </summary>
        private List<string> _vectEModuliLavoro = null;

        /// <summary>
        /// Selected template name without its extension, used as the file search pattern and as the
        /// default prefix. The next field keeps the full name, which names the template file and
        /// supplies the extension of every document path.
        /// </summary>
        private string _nomeModuloAttualeSelezionato;
        private string _nomeModuloAttualeSelezionatoConExt;
        private bool _oldModuli;
        /// <summary>
        /// Number of the selected or next free document, set by SelezionaModuloNumero and passed to
        /// the generators.
        /// </summary>
        private int _nProgressivoModulo;

        /// <summary>
        /// Built-in word processor window, used only when MS Office use is off in the global
        /// settings.
        /// </summary>
        private TsWordProcessor _myWord;
        public GestoreDialogoMenuModulistica(Dialoghi.Modulistica.DlgWinMenuModuli ptr, Calcoli.Gestione.Lavoro ptrL)
        {
            _ptrDlgWinMenuModuli = ptr;
            _ptrLavoro = ptrL;

            _vectEModuliLavoro = new List<string>();
            _nProgressivoModulo = 0;

            _oldModuli = false;

            _myWord = null;
        }

        /// <summary>
        /// Returns the catalogue list that Rigo searches: the old one when old is true, otherwise
        /// the new one.
        /// </summary>
        private List<Calcoli.Modulistica.ElencoModuliMatrice> PtrVettoreElencoModuliMatrice(bool old)
        {
            if (!old)
                return _vectModuliNuovi;
            return _vectModuliVecchi;
        }
        private void CaricaElencoModuliVecchi()
        {
            var modello = MainWindow.GlobalSettaggi.PathArchiviBase + "ElencoModuliVecchi.Xml";

            if (System.IO.File.Exists(modello))
            {
                var docXml = XDocument.Load(modello);

                var documents = docXml.Element("Records");
                // The root element must be Moduli. Each Elenco child, carrying a Titolo attribute,
                // becomes a group, and each Rec inside it, with Testo and NModulo attributes,
                // becomes a module under that group.
                var root = docXml.Elements("Moduli").Elements("Elenco");
                _vectModuliVecchi = new List<Calcoli.Modulistica.ElencoModuliMatrice>();

                int nRec;
                int nSottoRec;

                foreach (var rec in root)
                {
                    _vectModuliVecchi.Add(new Calcoli.Modulistica.ElencoModuliMatrice());
                    nRec = _vectModuliVecchi.Count - 1;
                    // Each attribute read here must be present, since reading Value from a missing
                    // attribute throws.
                    _vectModuliVecchi[nRec].Titolo.Titolo = rec.Attribute("Titolo").Value;

                    foreach (var cl_rec in rec.Elements("Rec"))
                    {
                        _vectModuliVecchi[nRec].ElencoModuli.Add(new Calcoli.Modulistica.SottoElencoModuli());
                        nSottoRec = _vectModuliVecchi[nRec].ElencoModuli.Count - 1;
                        _vectModuliVecchi[nRec].ElencoModuli[nSottoRec].Titolo.Titolo = cl_rec.Attribute("Testo").Value;
                        _vectModuliVecchi[nRec].ElencoModuli[nSottoRec].Titolo.NomeModulo = cl_rec.Attribute("NModulo").Value;
                    }
                }

                // Numbers every node in depth-first order starting at 0, so each Progressivo is
                // unique within this catalogue and Rigo can find a node by it. Example: two groups
                // of two modules each get 0, 1, 2 and 3, 4, 5.
                var nProg = -1;

                foreach (var cl_mod in _vectModuliVecchi)
                {
                    cl_mod.Titolo.Image = new BitmapImage();
                    cl_mod.Titolo.Image.BeginInit();
                    cl_mod.Titolo.Image.UriSource = new Uri("/Immagini/Main/cubes_16x16.png", UriKind.Relative);
                    cl_mod.Titolo.Image.EndInit();

                    nProg++;
                    cl_mod.Titolo.Progressivo = nProg;

                    var trwRec = new TreeListNode(cl_mod.Titolo);

                    _dlgOldModuli.treeViewEModuli.Nodes.Add(trwRec);

                    foreach (var cl_mod2 in cl_mod.ElencoModuli)
                    {
                        cl_mod2.Titolo.Image = new BitmapImage();
                        cl_mod2.Titolo.Image.BeginInit();
                        cl_mod2.Titolo.Image.UriSource = new Uri("/Immagini/Main/cnv_ep_16x16.png", UriKind.Relative);
                        cl_mod2.Titolo.Image.EndInit();

                        nProg++;
                        cl_mod2.Titolo.Progressivo = nProg;

                        var trwCRec = new TreeListNode(cl_mod2.Titolo);

                        trwRec.Nodes.Add(trwCRec);
                    }
                }

                _dlgOldModuli.ctrlTtreeViewEModuli.RefreshData();
            }
        }
        private void CaricaElencoModuliNuovi()
        {
            var modello = MainWindow.GlobalSettaggi.PathArchiviBase + "ElencoModuliNuovi.Xml";

            if (System.IO.File.Exists(modello))
            {
                var docXml = XDocument.Load(modello);

                var documents = docXml.Element("Records");
                var root = docXml.Elements("Moduli").Elements("Elenco");
                _vectModuliNuovi = new List<Calcoli.Modulistica.ElencoModuliMatrice>();

                int nRec;
                int nSottoRec;
                int nSottoRec2;
                int nProg;

                foreach (var rec in root)
                {
                    _vectModuliNuovi.Add(new Calcoli.Modulistica.ElencoModuliMatrice());
                    nRec = _vectModuliNuovi.Count - 1;
                    _vectModuliNuovi[nRec].Titolo.Titolo = rec.Attribute("Titolo").Value;

                    // A group holds either Rec children directly or, only when it has none,
                    // SottoElenco children. A SottoElenco likewise holds Rec children or, only
                    // when it has none, SottoElenco2 children with their own Rec entries, giving
                    // up to four levels.
                    var reccl_rec = rec.Elements("Rec");
                    var bFlag = false;

                    foreach (var cl_rec in reccl_rec)
                    {
                        bFlag = true;

                        _vectModuliNuovi[nRec].ElencoModuli.Add(new Calcoli.Modulistica.SottoElencoModuli());
                        nSottoRec = _vectModuliNuovi[nRec].ElencoModuli.Count - 1;
                        _vectModuliNuovi[nRec].ElencoModuli[nSottoRec].Titolo.Titolo = cl_rec.Attribute("Testo").Value;
                        _vectModuliNuovi[nRec].ElencoModuli[nSottoRec].Titolo.NomeModulo = cl_rec.Attribute("NModulo").Value;
                    }

                    // bFlag is still false only when the loop above found no Rec, and only then is
                    // the SottoElenco branch read; a group that has both keeps only its Rec
                    // entries.
                    if (!bFlag)
                    {
                        foreach (var cl_SottoElenco in rec.Elements("SottoElenco"))
                        {
                            _vectModuliNuovi[nRec].ElencoModuli.Add(new Calcoli.Modulistica.SottoElencoModuli());
                            nSottoRec = _vectModuliNuovi[nRec].ElencoModuli.Count - 1;
                            _vectModuliNuovi[nRec].ElencoModuli[nSottoRec].Titolo.Titolo = cl_SottoElenco.Attribute("Titolo").Value;

                            var cl_2Rec = cl_SottoElenco.Elements("Rec");
                            var bFlag2 = false;

                            foreach (var cl_CRec in cl_2Rec)
                            {
                                bFlag2 = true;
                                _vectModuliNuovi[nRec].ElencoModuli[nSottoRec].ElencoSottoModuli.Add(new Calcoli.Modulistica.SottoElencoModuli2());
                                nSottoRec2 = _vectModuliNuovi[nRec].ElencoModuli[nSottoRec].ElencoSottoModuli.Count - 1;
                                _vectModuliNuovi[nRec].ElencoModuli[nSottoRec].ElencoSottoModuli[nSottoRec2].Titolo.Titolo = cl_CRec.Attribute("Testo").Value;
                                _vectModuliNuovi[nRec].ElencoModuli[nSottoRec].ElencoSottoModuli[nSottoRec2].Titolo.NomeModulo = cl_CRec.Attribute("NModulo").Value;
                            }


                            if (!bFlag2)
                            {
                                foreach (var cl_CSottoElenco in cl_SottoElenco.Elements("SottoElenco2"))
                                {
                                    _vectModuliNuovi[nRec].ElencoModuli[nSottoRec].ElencoSottoModuli.Add(new Calcoli.Modulistica.SottoElencoModuli2());
                                    nSottoRec2 = _vectModuliNuovi[nRec].ElencoModuli[nSottoRec].ElencoSottoModuli.Count - 1;
                                    _vectModuliNuovi[nRec].ElencoModuli[nSottoRec].ElencoSottoModuli[nSottoRec2].Titolo.Titolo = cl_CSottoElenco.Attribute("Titolo").Value;

                                    foreach (var cl_CRec in cl_CSottoElenco.Elements("Rec"))
                                    {
                                        _vectModuliNuovi[nRec].ElencoModuli[nSottoRec].ElencoSottoModuli[nSottoRec2].ElencoSottoModuli.Add(new Calcoli.Modulistica.DatiNomeModuloMatrice());
                                        var nSubSotto = _vectModuliNuovi[nRec].ElencoModuli[nSottoRec].ElencoSottoModuli[nSottoRec2].ElencoSottoModuli.Count - 1;
                                        _vectModuliNuovi[nRec].ElencoModuli[nSottoRec].ElencoSottoModuli[nSottoRec2].ElencoSottoModuli[nSubSotto].Titolo = cl_CRec.Attribute("Testo").Value;
                                        _vectModuliNuovi[nRec].ElencoModuli[nSottoRec].ElencoSottoModuli[nSottoRec2].ElencoSottoModuli[nSubSotto].NomeModulo = cl_CRec.Attribute("NModulo").Value;
                                    }
                                }
                            }
                        }
                    }
                }

                // Uses the same depth-first numbering as the old catalogue, here over up to four
                // levels. A node gets the cubes icon when it has children and the cnv_ep icon when
                // it is a leaf.
                nProg = -1;

                foreach (var cl_mod in _vectModuliNuovi)
                {
                    cl_mod.Titolo.Image = new BitmapImage();
                    cl_mod.Titolo.Image.BeginInit();
                    cl_mod.Titolo.Image.UriSource = new Uri("/Immagini/Main/cubes_16x16.png", UriKind.Relative);
                    cl_mod.Titolo.Image.EndInit();

                    nProg++;
                    cl_mod.Titolo.Progressivo = nProg;

                    var trwRec = new TreeListNode(cl_mod.Titolo);

                    _dlgNewModuli.treeViewEModuli.Nodes.Add(trwRec);

                    foreach (var cl_mod2 in cl_mod.ElencoModuli)
                    {
                        cl_mod2.Titolo.Image = new BitmapImage();
                        cl_mod2.Titolo.Image.BeginInit();

                        if (cl_mod2.ElencoSottoModuli.Count != 0)
                            cl_mod2.Titolo.Image.UriSource = new Uri("/Immagini/Main/cubes_16x16.png", UriKind.Relative);
                        else
                            cl_mod2.Titolo.Image.UriSource = new Uri("/Immagini/Main/cnv_ep_16x16.png", UriKind.Relative);

                        cl_mod2.Titolo.Image.EndInit();

                        nProg++;
                        cl_mod2.Titolo.Progressivo = nProg;

                        var trwCRec = new TreeListNode(cl_mod2.Titolo);

                        trwRec.Nodes.Add(trwCRec);

                        if (cl_mod2.ElencoSottoModuli.Count != 0)
                        {
                            foreach (var cl_mod22 in cl_mod2.ElencoSottoModuli)
                            {
                                cl_mod22.Titolo.Image = new BitmapImage();
                                cl_mod22.Titolo.Image.BeginInit();

                                if (cl_mod22.ElencoSottoModuli.Count != 0)
                                    cl_mod22.Titolo.Image.UriSource = new Uri("/Immagini/Main/cubes_16x16.png", UriKind.Relative);
                                else
                                    cl_mod22.Titolo.Image.UriSource = new Uri("/Immagini/Main/cnv_ep_16x16.png", UriKind.Relative);

                                cl_mod22.Titolo.Image.EndInit();

                                nProg++;
                                cl_mod22.Titolo.Progressivo = nProg;

                                var trwCRec2 = new TreeListNode(cl_mod22.Titolo);

                                trwCRec.Nodes.Add(trwCRec2);

                                if (cl_mod22.ElencoSottoModuli.Count != 0)
                                {
                                    // The fourth level holds DatiNomeModuloMatrice items directly,
                                    // so image and number are set on the item itself rather than
                                    // on a Titolo.
                                    foreach (var cl_mod32 in cl_mod22.ElencoSottoModuli)
                                    {
                                        cl_mod32.Image = new BitmapImage();
                                        cl_mod32.Image.BeginInit();
                                        cl_mod32.Image.UriSource = new Uri("/Immagini/Main/cnv_ep_16x16.png", UriKind.Relative);
                                        cl_mod32.Image.EndInit();

                                        nProg++;
                                        cl_mod32.Progressivo = nProg;

                                        var trwCRec3 = new TreeListNode(cl_mod32);

                                        trwCRec2.Nodes.Add(trwCRec3);
                                    }
                                }
                            }
                        }
                    }
                }

                _dlgOldModuli.ctrlTtreeViewEModuli.RefreshData();
            }
        }

        private void LeggiCartelleTipoModuli()
        {
            // PathModulistica is expected to end with a separator, and its last character is cut
            // off before the existence check and creation. For example, a path ending in Moduli\
            // is checked as ending in Moduli.
            if (!System.IO.Directory.Exists(MainWindow.GlobalSettaggi.PathModulistica.Substring(
                    0, MainWindow.GlobalSettaggi.PathModulistica.Length - 1)))
                System.IO.Directory.CreateDirectory(MainWindow.GlobalSettaggi.PathModulistica.Substring(
                    0, MainWindow.GlobalSettaggi.PathModulistica.Length - 1));

            var cartelle = System.IO.Directory.GetDirectories(MainWindow.GlobalSettaggi.PathModulistica);
            int i;
            int nSecPos;
            string[] arr;
            // The job's stored template type name, trimmed, decides which folder is preselected.
            string nomeDaVerificare = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetNomeTipoModulo().Trim();

            _ptrDlgWinMenuModuli.cmbBoxMatriceModuli.Items.Clear();
            i = nSecPos = -1;

            // Each folder's last path segment goes into the combo box, and the index of the one
            // equal to the job's type name, compared case-sensitively, is remembered.
            foreach (var nome in cartelle)
            {
                arr = nome.Split('\\');
                i++;

                if (string.Compare(nomeDaVerificare, arr[arr.Length - 1]) == 0)
                    nSecPos = i;

                _ptrDlgWinMenuModuli.cmbBoxMatriceModuli.Items.Add(arr[arr.Length - 1]);
            }

            // The first folder is preselected, then replaced by the job's folder when a match was
            // found; with several matches, the last one wins.
            _ptrDlgWinMenuModuli.cmbBoxMatriceModuli.SelectedIndex = 0;

            if (nSecPos != -1)
                _ptrDlgWinMenuModuli.cmbBoxMatriceModuli.SelectedIndex = nSecPos;
        }

        private Dialoghi.Modulistica.DlgPageMenuModuli PtrDlgPageMenuModuli(bool old)
        {
            if (old)
                return _dlgOldModuli;
            return _dlgNewModuli;
        }

        /// <summary>
        /// Rebuilds the document list for template modulo: "Nuovo Modulo" goes first, then, if the
        /// job folder exists, its Moduli subfolder is created if needed and every file whose name
        /// starts with the template name is added. Example: for Verbale.docx the pattern is
        /// Verbale*.*, and Verbale-002-Finale.docx is listed as Verbale-002-Finale.
        /// </summary>
        private void AggiornaElencoDocumenti(string modulo, bool old)
        {
            _vectEModuliLavoro.Clear();
            // The same list object is reassigned at the end, so the grid is detached from it while
            // the list is rebuilt.
            PtrDlgPageMenuModuli(old).grdCtrlElencoModuliWord.ItemsSource = null;
            _vectEModuliLavoro.Add("Nuovo Modulo");

            if (System.IO.Directory.Exists(_ptrLavoro.DatiPathLavoro.PathLavoro + _ptrLavoro.DatiPathLavoro.NomeLavoro) == true)
            {
                if (System.IO.Directory.Exists(_ptrLavoro.DatiPathLavoro.PathLavoro + _ptrLavoro.DatiPathLavoro.NomeLavoro + "\\Moduli") != true)
                    System.IO.Directory.CreateDirectory(_ptrLavoro.DatiPathLavoro.PathLavoro + _ptrLavoro.DatiPathLavoro.NomeLavoro + "\\Moduli");

                // Only the part before the first dot is kept, both for the search pattern and for
                // each listed file, so a name with several dots is cut at the first one.
                var arr = modulo.Split('.');
                var file = System.IO.Directory.GetFiles(_ptrLavoro.DatiPathLavoro.PathLavoro + _ptrLavoro.DatiPathLavoro.NomeLavoro + "\\Moduli\\", arr[0] + "*.*");
                // The selected template and the old/new flag change only when the job folder
                // exists; otherwise the previous selection stays.
                _nomeModuloAttualeSelezionato = arr[0];
                _nomeModuloAttualeSelezionatoConExt = modulo;

                _oldModuli = old;

                foreach (var nome in file)
                {
                    arr = Path.GetFileName(nome).Split('.');
                    _vectEModuliLavoro.Add(arr[0]);
                }
            }

            PtrDlgPageMenuModuli(old).grdCtrlElencoModuliWord.ItemsSource = _vectEModuliLavoro;
            PtrDlgPageMenuModuli(old).grdCtrlElencoModuliWord.RefreshData();
        }

        /// <summary>
        /// Takes the template from the chosen folder's VecchiModuli subfolder, deletes any existing
        /// file at the target path, and runs ElaboraModuloVecchiaModulistica with the worker from
        /// ProgressDialog.Execute. On success, the document is opened and the list refreshed.
        /// </summary>
        private void GeneraModuloVecchiaModulistica(string newFile)
        {
            var nomeFileModuloMatrice = MainWindow.GlobalSettaggi.PathModulistica + _ptrDlgWinMenuModuli.cmbBoxMatriceModuli.Text + "\\VecchiModuli\\";
            nomeFileModuloMatrice += _nomeModuloAttualeSelezionatoConExt;
            bool displayWord = (bool)PtrDlgPageMenuModuli(true).chkBoxDisplayWord.IsChecked;
            bool ret = false;

            if (File.Exists(newFile))
                File.Delete(newFile);

            bool flagUltimoCertificato = false;
            // A template whose uppercased path contains either marker is flagged to the generator
            // through FlagUltimoCertificato.
            if (nomeFileModuloMatrice.ToUpper().IndexOf("CERTIFICATOREGOLAREESECUZIONEUC") != -1 ||
                nomeFileModuloMatrice.ToUpper().IndexOf("RELAZIONEACCOMPAGNATORIAUC") != -1)
                flagUltimoCertificato = true;

            // ret is set inside the worker lambda and read after Execute returns.
            ProgressDialog.Execute(null, "Preparazione del modulo selezionato",
            bw =>
            {

                Calcoli.Modulistica.ElaboraModulo ptrModulo = (Calcoli.Modulistica.ElaboraModulo)
                new Calcoli.Modulistica.ElaboraModuloVecchiaModulistica()
                {
                    PTRWorker = bw,
                    PtrLavoro = _ptrLavoro,
                    NomeFileSource = nomeFileModuloMatrice,
                    NomeFileTarget = newFile,
                    NumeroProgressivoModulo = _nProgressivoModulo,
                    DisplayWord = displayWord,
                    FlagUltimoCertificato = flagUltimoCertificato
                };

                ret = ptrModulo.Elabora();
            }, ProgressDialogSettings.WithSubLabel);

            // ModificaDocumento rebuilds the path from the name boxes, so it reaches newFile only
            // while those boxes still hold what GeneraNuovoDocumento used.
            if (ret == true)
            {
                ModificaDocumento(true);
                AggiornaElencoDocumenti(_nomeModuloAttualeSelezionatoConExt, _oldModuli);
            }
        }

        /// <summary>
        /// Follows the same flow for the new catalogue, but the template lies directly in the
        /// chosen folder, a missing template only shows a warning, and Elabora runs on the calling
        /// thread while a progress dialog is shown and then closed.
        /// </summary>
        private void GeneraModuloNuovaModulistica(string newFile)
        {
            var nomeFileModuloMatrice = MainWindow.GlobalSettaggi.PathModulistica + _ptrDlgWinMenuModuli.cmbBoxMatriceModuli.Text + "\\";
            nomeFileModuloMatrice += _nomeModuloAttualeSelezionatoConExt;

            if (!File.Exists(nomeFileModuloMatrice))
            {
                DXMessageBox.Show("Modulo Matrice Inesistente !", "Errore", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return;
            }

            bool displayWord = (bool)PtrDlgPageMenuModuli(false).chkBoxDisplayWord.IsChecked;

            if (File.Exists(newFile))
                File.Delete(newFile);

            var dlg = new ProgressDialog("Preparazione del modulo selezionato");
            dlg.Show();

            Calcoli.Modulistica.ElaboraModulo ptrModulo = new Calcoli.Modulistica.ElaboraModuloNuovaModulistica()
            {
                PtrLavoro = _ptrLavoro,
                NomeFileSource = nomeFileModuloMatrice,
                NomeFileTarget = newFile,
                NumeroProgressivoModulo = _nProgressivoModulo,
                DisplayWord = displayWord
            };

            var ret = ptrModulo.Elabora();
            dlg.Close();

            if (ret == true)
            {
                ModificaDocumento(false);
                AggiornaElencoDocumenti(_nomeModuloAttualeSelezionatoConExt, _oldModuli);
            }
        }

        // -----------------
        // METODI PUBLIC
        // -----------------
        public void CaricaModuliMatrici()
        {
            // Fills the folder combo box first, then both trees; the pages from CaricaFrame must
            // already exist, because the loaders add nodes to their trees.
            LeggiCartelleTipoModuli();
            CaricaElencoModuliVecchi();
            CaricaElencoModuliNuovi();
        }
        /// <summary>
        /// Stores each page in its field before navigating the frame to it; each page gets this
        /// manager and its old flag.
        /// </summary>
        public void CaricaFrame()
        {
            _ptrDlgWinMenuModuli.frameNewModuli.Navigate(_dlgNewModuli = new Dialoghi.Modulistica.DlgPageMenuModuli(this, false));
            _ptrDlgWinMenuModuli.frameOldModuli.Navigate(_dlgOldModuli = new Dialoghi.Modulistica.DlgPageMenuModuli(this, true));
        }
        /// <summary>
        /// Finds the node whose Progressivo equals rHandle at any level of the chosen catalogue and
        /// lists the documents of its module. Groups and sub-lists are given no NomeModulo during
        /// loading; when the matched node has no module name, the list is left unchanged.
        /// </summary>
        public void Rigo(int rHandle, bool old)
        {
            string nModud = "";

            // Each break leaves only its innermost loop; the search continues, but with unique
            // numbers it cannot match again.
            foreach (var cl_rec in PtrVettoreElencoModuliMatrice(old))
            {
                if (cl_rec.Titolo.Progressivo == rHandle)
                {
                    nModud = cl_rec.Titolo.NomeModulo;
                    break;
                }
                foreach (var cl_clrec in cl_rec.ElencoModuli)
                {
                    if (cl_clrec.Titolo.Progressivo == rHandle)
                    {
                        nModud = cl_clrec.Titolo.NomeModulo;
                        break;
                    }
                    if (cl_clrec.ElencoSottoModuli.Count != 0)
                    {
                        foreach (var cl_clrec2 in cl_clrec.ElencoSottoModuli)
                        {
                            if (cl_clrec2.Titolo.Progressivo == rHandle)
                            {
                                nModud = cl_clrec2.Titolo.NomeModulo;
                                break;
                            }
                            if (cl_clrec2.ElencoSottoModuli.Count != 0)
                            {
                                foreach (var cl_clrec22 in cl_clrec2.ElencoSottoModuli)
                                {
                                    if (cl_clrec22.Progressivo == rHandle)
                                    {
                                        nModud = cl_clrec22.NomeModulo;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(nModud))
                AggiornaElencoDocumenti(nModud, old);
        }
        public void SelezionaModuloNumero(int rigo, bool oldModuli)
        {
            if (rigo < 0 || rigo > _vectEModuliLavoro.Count)
                return;

            var sNum = "";
            var testo = _nomeModuloAttualeSelezionato;
            var sNomeFinale = "";

            // Row 0 proposes a new document. The search starts from the list size, which counts
            // the Nuovo Modulo row, and skips any number already used as prefix-NNN-, ignoring
            // case. Example: with Nuovo Modulo, Verbale-001-A and Verbale-003-B the count is 3,
            // 003 is taken, so 004 is proposed.
            if (rigo == 0)
            {
                var nProssimo = _vectEModuliLavoro.Count;
                while (_vectEModuliLavoro.Any(n => n.StartsWith(_nomeModuloAttualeSelezionato + "-" + nProssimo.ToString("D3") + "-", StringComparison.OrdinalIgnoreCase)))
                    nProssimo++;
                sNum = nProssimo.ToString("D3");
                _nProgressivoModulo = nProssimo;
            }
            else
            {
                // Other rows are split on dashes into prefix, number and an optional final name;
                // any further parts are dropped. The number must be numeric for Convert.ToInt32.
                // Example: Verbale-002-Finale gives Verbale, 002 and Finale.
                if (_vectEModuliLavoro.Count != 0)
                {
                    var arr = _vectEModuliLavoro[rigo].Split('-');
                    testo = arr[0];
                    sNum = arr[1];
                    _nProgressivoModulo = Convert.ToInt32(arr[1]);

                    if (arr.Length > 2)
                        sNomeFinale = arr[2];
                }
            }

            // The prefix box takes the prefix parsed from the file name, or the template's prefix for row 0.
            PtrDlgPageMenuModuli(oldModuli).txtEdPrefissoModulo.Text = testo;
            PtrDlgPageMenuModuli(oldModuli).txtEdNProgressivoModulo.Text = sNum;
            PtrDlgPageMenuModuli(oldModuli).txtEdNomeFinaleModulo.Text = sNomeFinale;
        }
        /// <summary>
        /// Opens the document at job folder\Moduli\prefix-number-final plus the template's
        /// extension, always with both dashes, so an empty final name gives e.g. Verbale-004-.docx.
        /// With MS Office use off, a built-in word processor window loads the file; otherwise the
        /// shell opens it with its associated program.
        /// </summary>
        public void ModificaDocumento(bool oldModuli)
        {
            string nomeFile = _ptrLavoro.DatiPathLavoro.PathLavoro + _ptrLavoro.DatiPathLavoro.NomeLavoro + "\\Moduli\\";
            nomeFile = nomeFile + PtrDlgPageMenuModuli(oldModuli).txtEdPrefissoModulo.Text + "-" +
                               PtrDlgPageMenuModuli(oldModuli).txtEdNProgressivoModulo.Text + "-" +
                               PtrDlgPageMenuModuli(oldModuli).txtEdNomeFinaleModulo.Text;
            nomeFile += Path.GetExtension(_nomeModuloAttualeSelezionatoConExt);

            if (MainWindow.GlobalSettaggi.UtilizzoMsOffice == false)
            {
                // Any earlier window reference is dropped, and a fresh window is created on every
                // call.
                if (_myWord != null)
                    _myWord = null;

                _myWord = new TsWordProcessor();

                _myWord.Show();
                _myWord.LoadDocumento(nomeFile);
            }
            else
            {
                TsWindowsCommand.ShellExecute(nomeFile, "open");
            }
        }
        /// <summary>
        /// The full path is used for deleting and the bare file name only for the confirmation
        /// text. Nothing happens unless the user answers Yes, after which the list is rebuilt for
        /// the current template.
        /// </summary>
        public void EliminaDocumento(bool oldModuli)
        {
            string nomeFile = _ptrLavoro.DatiPathLavoro.PathLavoro + _ptrLavoro.DatiPathLavoro.NomeLavoro + "\\Moduli\\";
            nomeFile = nomeFile + PtrDlgPageMenuModuli(oldModuli).txtEdPrefissoModulo.Text + "-" +
                               PtrDlgPageMenuModuli(oldModuli).txtEdNProgressivoModulo.Text + "-" +
                               PtrDlgPageMenuModuli(oldModuli).txtEdNomeFinaleModulo.Text;
            nomeFile += Path.GetExtension(_nomeModuloAttualeSelezionatoConExt);

            string nomeFile1 = PtrDlgPageMenuModuli(oldModuli).txtEdPrefissoModulo.Text + "-" +
                               PtrDlgPageMenuModuli(oldModuli).txtEdNProgressivoModulo.Text + "-" +
                               PtrDlgPageMenuModuli(oldModuli).txtEdNomeFinaleModulo.Text;
            nomeFile1 += Path.GetExtension(_nomeModuloAttualeSelezionatoConExt);

            if (DXMessageBox.Show("Desiderate continuare con la cancellazione del documento: \r\n [" + nomeFile1 + " ] ?", "Conferma", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
            {
                File.Delete(nomeFile);
                AggiornaElencoDocumenti(_nomeModuloAttualeSelezionatoConExt, oldModuli);
                return;
            }
        }
        /// <summary>
        /// Builds the same path as ModificaDocumento and hands it to the old or new generator
        /// according to the page.
        /// </summary>
        public void GeneraNuovoDocumento(bool oldModuli)
        {
            string nomeFile = _ptrLavoro.DatiPathLavoro.PathLavoro + _ptrLavoro.DatiPathLavoro.NomeLavoro + "\\Moduli\\";
            nomeFile = nomeFile + PtrDlgPageMenuModuli(oldModuli).txtEdPrefissoModulo.Text + "-" +
                               PtrDlgPageMenuModuli(oldModuli).txtEdNProgressivoModulo.Text + "-" +
                               PtrDlgPageMenuModuli(oldModuli).txtEdNomeFinaleModulo.Text;
            nomeFile += Path.GetExtension(_nomeModuloAttualeSelezionatoConExt);

            if (oldModuli == true)
                GeneraModuloVecchiaModulistica(nomeFile);
            else
                GeneraModuloNuovaModulistica(nomeFile);
        }
        /// <summary>
        /// Closes this MDI window by the name it was registered with; the job stays open.
        /// </summary>
        public void Esci()
        {
            if (_myWord != null)
            {
                _myWord = null;
            }
            _ptrLavoro = null;
            // The window is closed through the job at MainWindow.IDLavoroSelezionato, not through
            // _ptrLavoro, which is already null here.
            MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].CloseWindowMDI(_ptrDlgWinMenuModuli, "DlgWinMenuModuli");
        }
    }
}
