/*
 * Renders the definitive booklet report from the supplied print records into a temporary .Mdc
 * file. It then reads that file back as XML to find the page each measurement group landed on, and
 * writes that page number into the Creg table. Leggi drives the sequence: Alloca loads the
 * template and binds the records, EsportaReport renders and saves, and LeggiDati parses the file
 * and updates Creg. The report is then disposed and Init resets the fields. Because Init clears
 * the work and the book type, PtrLavoro and SettaTipoLibro must be set again before every call to
 * Leggi, while the record list is kept.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using Stimulsoft.Report;
using DevExpress.Xpf.Grid;
using ElreDex;
using ElreDex.Date;
using System.Windows;
using ComWin2016.Calcoli.Stampe.Virtuale;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
namespace ComWin2016.Calcoli.Stampe.Libri
{

    /// <summary>
    /// Response for reding and save data from Librettodefinitivo.Mdc
    /// </summary>
    class LetturaDatiLibrettoDefinitivo
    {
        //
        //Properties
        //
        private StiReport _ptrReport;
        /// <summary>
        /// Work whose PtrFileCreg receives the page updates; null after Init, so it must be
        /// assigned before each Leggi.
        /// </summary>
        private Lavoro _ptrLav;
        //
        private string _nFileMDC;
        /// <summary>
        /// Book type used as the TipoLibro filter on Creg; reset to -1 by Init.
        /// </summary>
        private int _tLibro;
        //
        private List<RigaStampaStimulSoft> _vRecs;
        /// <summary>
        /// Write-only; the list is registered with the report in Alloca, so it must be set before
        /// Leggi is called.
        /// </summary>
        public List<RigaStampaStimulSoft> PtrVectRecordsStampa
        {
            set
            {
                _vRecs = value;
            }
        }
        //
        public Lavoro PtrLavoro
        {
            set
            {
                _ptrLav = value;
            }
        }
        //
        public int SettaTipoLibro
        {
            set
            {
                _tLibro = value;
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public LetturaDatiLibrettoDefinitivo()
        {
            Init();
        }

        //
        //Methods
        //

        /// <summary>
        /// Initialize all variables
        /// </summary>
        private void Init()
        {
            _ptrReport = null;
            _ptrLav = null;
            // Fixed name in the temporary folder, so each run overwrites the previous file, and
            // LeggiDati reads whatever EsportaReport last saved there.
            _nFileMDC = MainWindow.GlobalSettaggi.PathTemporanea + "LMDefinitivo.Mdc";
            _tLibro = -1;
        }

        /// <summary>
        /// Allocate all variables
        /// </summary>
        private void Alloca()
        {
            _ptrReport = new StiReport();
            _ptrReport.Load(MainWindow.GlobalSettaggi.PathReport + @"Libri\LibrettoListaDefinitivaEsporta.mrt");
            // The records become the report's data source, registered under category DatiStampa
            // and name Libro.
            _ptrReport.RegBusinessObject("DatiStampa", "Libro", _vRecs);
        }

        /// <summary>
        /// Render the report and save it as .mdc
        /// </summary>
        private void EsportaReport()
        {
            // Rendering must happen before saving, since the saved document holds the laid-out
            // pages whose page numbers and hidden keys LeggiDati reads.
            _ptrReport.Render();
            _ptrReport.SaveDocument(_nFileMDC);
        }

        /// <summary>
        /// Add the filter parameters to a command on Creg
        /// </summary>
        private void AggiungiParametri(System.Data.SQLite.SQLiteCommand vCmd, ClasseArticolo vClasseArticolo, int nNumLibro, TsCsDate vData, string ripa1, string ripa2, string ripa3)
        {
            // Parameter names must match the placeholders in the SQL built by LeggiDati. The three
            // Ripartizione parameters are added under the same non-empty tests that add their
            // clauses, so both places must change together.
            vCmd.Parameters.AddWithValue("@TipoLibro", _tLibro);
            vCmd.Parameters.AddWithValue("@ClasseLunga", vClasseArticolo.ClasseLunga);
            vCmd.Parameters.AddWithValue("@Suddivisione1", vClasseArticolo.PrimaSuddivisione);
            vCmd.Parameters.AddWithValue("@NumeroLibro", nNumLibro);
            // The date is passed as the text produced by ToStringaAmericanaTrattino and compared
            // with DataMisura.
            vCmd.Parameters.AddWithValue("@DataMisura", vData.ToStringaAmericanaTrattino);
            //
            if (!String.IsNullOrEmpty(ripa1))
            {
                vCmd.Parameters.AddWithValue("@Ripartizione1", ripa1);
            }
            //
            if (!String.IsNullOrEmpty(ripa2))
            {
                vCmd.Parameters.AddWithValue("@Ripartizione2", ripa2);
            }
            //
            if (!String.IsNullOrEmpty(ripa3))
            {
                vCmd.Parameters.AddWithValue("@Ripartizione3", ripa3);
            }
        }

        /// <summary>
        /// Read all information and update misurazioni for pages and dates
        /// </summary>
        private void LeggiDati()
        {
            // Page number from the last TextRobeleNPagina element seen. It carries forward, so
            // every key that follows in document order gets this page until a new page number
            // appears.
            int nPagine = 0;
            bool fa;
            string[] vStr;
            string[] nRem;
            ClasseArticolo vClasseArticolo = new ClasseArticolo();
            int nNumLibro = 0;
            TsCsDate vData = new TsCsDate();
            string ripa1;
            string ripa2;
            string ripa3;
            XmlDocument mdcXML = new XmlDocument();
            // The saved document is parsed as XML text rather than queried through the report
            // object.
            mdcXML.Load(_nFileMDC);

            XmlElement root = mdcXML.DocumentElement;
            string[] separatingChars = { "<item" };
            string[] separatingChars2 = { ".." };

            // Splitting the raw inner XML on "<item" yields one chunk per item element, plus any
            // text before the first one; each chunk is then searched by plain string matching.
            foreach (string buffer in root.InnerXml.Split(separatingChars, StringSplitOptions.None))
            {
                // cerco il tag correttto
                fa = false;
                //
                //inizio lettura numero di pagina
                if (buffer.IndexOf("TextRobeleNPagina") != -1)
                {
                    // The value is taken from the token after the one naming the element: the text
                    // between its first pair of double quotes, converted to an integer. A token
                    // with no quote would throw.
                    vStr = buffer.Split(' ');
                    fa = false;

                    //
                    foreach (string c in vStr)
                    {
                        if (c.IndexOf("TextRobeleNPagina") != -1)
                        {
                            fa = true;
                        }
                        else if (fa == true)
                        {
                            nPagine = Convert.ToInt32(c.Split('"')[1]);
                            //
                            break;
                        }
                    }
                    //
                    //fine lettura numero di pagina
                }
                else
                {
                    //
                    //inizio lettura della chiave nascosta
                    if (
                            (buffer.IndexOf("TextRobeleEsporta") != -1)
                        &&
                            (buffer.IndexOf("ROBELE-") != -1)
                        )
                    {
                        //
                        vStr = buffer.Split(' ');
                        fa = false;
                        //
                        foreach (string c in vStr)
                        {
                            if (c.IndexOf("TextRobeleEsporta") != -1)
                            {
                                fa = true;
                            }
                            else if (fa == true)
                            {
                                // The quoted value is split on '-'. For ROBELE-K..3-D-2-R1, index
                                // 1 is K..3, index 2 is the date text D, index 3 gives book number
                                // 2 and index 4 gives ripa1 = R1. A hyphen inside the date text
                                // would shift every later position.
                                nRem = c.Split('"')[1].Split('-');

                                vStr = nRem[1].Split(separatingChars2, StringSplitOptions.None);
                                // The part before ".." is the class and the part after is the
                                // subdivision number, which must be an integer.
                                vClasseArticolo.Assign(vStr[0], Convert.ToInt32(vStr[1]), 0);
                                //
                                vData.Set(Convert.ToDateTime(nRem[2]));
                                nNumLibro = Convert.ToInt32(nRem[3]);
                                //
                                ripa1 = "";
                                ripa2 = "";
                                ripa3 = "";
                                if (nRem.Length > 4)
                                {
                                    ripa1 = nRem[4];
                                }
                                //
                                if (nRem.Length > 5)
                                {
                                    ripa2 = nRem[5];
                                }
                                //
                                if (nRem.Length > 6)
                                {
                                    ripa3 = nRem[6];
                                }
                                //
                                //
                                DataTable vDTable = new DataTable();
                                // The select and the update get identical WHERE clauses, so the
                                // update targets the same rows that were read.
                                string vSql = "Select * From Creg Where TipoLibro=@TipoLibro And ClasseLunga=@ClasseLunga And Suddivisione1=@Suddivisione1";
                                string vSql2 = "Update Creg Set NumeroPagina=@NumeroPagina Where TipoLibro=@TipoLibro And ClasseLunga=@ClasseLunga And Suddivisione1=@Suddivisione1";
                                vSql = vSql + " And NumeroLibro=@NumeroLibro And DataMisura=@DataMisura";
                                vSql2 = vSql2 + " And NumeroLibro=@NumeroLibro And DataMisura=@DataMisura";
                                //
                                if (!String.IsNullOrEmpty(ripa1))
                                {
                                    vSql = vSql + " And Ripartizione1=@Ripartizione1";
                                    vSql2 = vSql2 + " And Ripartizione1=@Ripartizione1";
                                }
                                //
                                if (!String.IsNullOrEmpty(ripa2))
                                {
                                    vSql = vSql + " And Ripartizione2=@Ripartizione2";
                                    vSql2 = vSql2 + " And Ripartizione2=@Ripartizione2";
                                }
                                //
                                if (!String.IsNullOrEmpty(ripa3))
                                {
                                    vSql = vSql + " And Ripartizione3=@Ripartizione3";
                                    vSql2 = vSql2 + " And Ripartizione3=@Ripartizione3";
                                }
                                //
                                vDTable.Locale = CultureInfo.InvariantCulture;
                                //
                                _ptrLav.PtrFileCreg.AddSQLiteDataAdapterNOTransaction(vSql);
                                // Relies on the adapter just added being at index 0; it is
                                // disposed at the end of this key so the next key again finds its
                                // own adapter there.
                                AggiungiParametri(_ptrLav.PtrFileCreg.VectDataAdapter[0].SelectCommand, vClasseArticolo, nNumLibro, vData, ripa1, ripa2, ripa3);
                                _ptrLav.PtrFileCreg.VectDataAdapter[0].Fill(vDTable);
                                //
                                if (vDTable.Rows.Count > 0)
                                {
                                    // Only the first row is modified, so DataAdapter.Update runs
                                    // UpdateCommand once, and that command's WHERE clause applies
                                    // the page to every matching row. With no matching rows
                                    // nothing is written.
                                    vDTable.Rows[0]["NumeroPagina"] = nPagine;
                                }
                                //
                                _ptrLav.PtrFileCreg.VectDataAdapter[0].UpdateCommand = new System.Data.SQLite.SQLiteCommand(vSql2, _ptrLav.PtrFileCreg.PtrConnessioneSQLiteNet4CSharp.PtrConnessione);
                                // NumeroPagina is bound as a fixed value rather than mapped from a
                                // table column, so the page comes from nPagine.
                                _ptrLav.PtrFileCreg.VectDataAdapter[0].UpdateCommand.Parameters.AddWithValue("@NumeroPagina", nPagine);
                                AggiungiParametri(_ptrLav.PtrFileCreg.VectDataAdapter[0].UpdateCommand, vClasseArticolo, nNumLibro, vData, ripa1, ripa2, ripa3);
                                //
                                _ptrLav.PtrFileCreg.VectDataAdapter[0].Update(vDTable);
                                //
                                _ptrLav.PtrFileCreg.VectDataAdapter[0].UpdateCommand.Dispose();
                                _ptrLav.PtrFileCreg.VectDataAdapter[0].UpdateCommand = null;
                                _ptrLav.PtrFileCreg.DisposeDataAdapterNOTransaction(0, true);
                                //
                                vDTable.Dispose();
                                vDTable = null;
                                //
                                //
                                break;
                            }
                        }
                    }
                    //
                    //fine lettura della chiave nascosta
                    //
                }
                //
            }
            //
            //
        }

        /// <summary>
        /// Read archive report .mdc for taking all information from there
        /// </summary>
        public void Leggi()
        {
            // Order matters: the template must be loaded and bound, then rendered to disk, before
            // LeggiDati can parse the file.
            Alloca();
            //
            EsportaReport();
            LeggiDati();
            // Disposed once reading is done; Init afterwards drops the reference and clears the
            // work and book type.
            _ptrReport.Dispose();
            //
            Init();
        }
        //
    }
}
