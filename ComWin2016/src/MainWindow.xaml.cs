using ComWin2016.Configurazione;

using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.Docking.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Appoggio;

using DevExpress.Xpf.Docking;


namespace ComWin2016
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {

        /// <summary>
        /// These fields are static and shared by the whole process. Creating a second MainWindow
        /// would reset them through Init and Alloca.
        /// </summary>
        private static GlobalSettings globSett;
        private static DatiGlobali _dtGlobali;
        private static List<GestoreDialoghiLavoro> _vectGestioneLavori;

        /// <summary>
        /// Mantiene l'indice del lavoro aperto [ indice di riferimento in VectGestioneLavori ]
        /// </summary>
        private static int _idLavoroSelezionato;

        /// <summary>
        /// ritorna le configurazioni globali impostate nel programma
        /// </summary>
        public static GlobalSettings GlobalSettaggi
        { get { return (globSett); } }

        /// <summary>
        /// Ritorna il puntatore ai dati globali
        /// </summary>
        internal static DatiGlobali PtrDatiGlobali
        {
            get { return (_dtGlobali); }
        }

        /// <summary>
        /// Ritorna o imposta il vettore di gestione dei lavori
        /// </summary>
        internal static List<GestoreDialoghiLavoro> VectGestioneLavori
        {
            get { return (_vectGestioneLavori); }
            set { _vectGestioneLavori = value; }
        }

        /// <summary>
        /// Ritorna l'id del lavoro attualmente attivo
        /// </summary>
        internal static int IDLavoroSelezionato
        {
            get { return (_idLavoroSelezionato); }
        }

        /// <summary>
        /// Vettore per la gestione della lista dei lavori aperti
        /// </summary>
        private List<string> _vectLavRecenti = new List<string>();

        /// <summary>
        /// Variabile per la gestione della chiusura del programma
        /// </summary>
        private bool chiusuraForzata = false;

        /// <summary>
        /// Costruttore della classe
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // Init resets the shared statics first, and Alloca then rebuilds them. FileToForm runs
            // last because the configuration control needs GlobalSettaggi to exist.
            Init();
            Alloca();
            uCtrlConfigurazione.FileToForm();
        }

        /// <summary>
        /// Inizializza le variabili
        /// </summary>
        private void Init()
        {
            _idLavoroSelezionato = -1;
            _vectGestioneLavori = null;
            _dtGlobali = null;

            chiusuraForzata = false;
        }

        /// <summary>
        /// Alloca le risorse
        /// </summary>
        private void Alloca()
        {
            globSett = new GlobalSettings();
            // The global settings keep references to this window and its MDI container so other
            // classes can reach them through the static property.
            GlobalSettaggi.PtrMainWindow = this;
            GlobalSettaggi.PtrMdiContainer = this.mdiContainer;

            _dtGlobali = new DatiGlobali();
            _vectGestioneLavori = new List<GestoreDialoghiLavoro>();
        }

        /// <summary>
        /// Funzione di risposta all'evento loaded della finestra
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DXRibbonWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The license must be set before any Stimulsoft report is created.
            Stimulsoft.Base.StiLicense.Key = "<STIMULSOFT_LICENSE_KEY>";

            // Aggiornamento elenco lavori recenti
            AggiornaListBoxElencoLavoriRecenti();

            // The splash screen is closed before Activate so the main window can come to the
            // front.
            DevExpress.Xpf.Core.DXSplashScreen.Close();

            // porta in primo piano la finestra
            this.Activate();

            // Verifica aggiornamento programma
            AggiornamentoPrg.AggiornamentoProgramma aggiornaPrg = new AggiornamentoPrg.AggiornamentoProgramma();
            // se è stato riaperto il prg per aggiornarlo 
            // chiude
            if (aggiornaPrg.Aggiorna())
                this.Close();

            // If LeggiConfigurazione returns false, new and open operations are blocked. If it
            // throws, the settings are still accepted when IsUtilizzabile reports them usable.
            try
            {
                if (!GlobalSettaggi.LeggiConfigurazione())
                    chiusuraForzata = true;
            }
            catch (Exception)
            {
                if (!GlobalSettaggi.IsUtilizzabile())
                    chiusuraForzata = true;
            }
        }

        /// <summary>
        /// Aggiorna la lista dei lavori recenti aperti
        /// </summary>
        private void AggiornaListBoxElencoLavoriRecenti()
        {
            // The list is rebuilt from the file each time, so any in-memory changes not written by
            // ScriviRecord are lost here.
            _vectLavRecenti.Clear();



            // recupera l'elenco dal file 
            Files.LavoriRecenti.FileElencoLavoriRecenti dati = new Files.LavoriRecenti.FileElencoLavoriRecenti();
            dati.LeggiElenco(_vectLavRecenti);

            // inserisce i dati nella listbox
            lstBoxElencoLavoriRecenti.Items.Clear();
            // This first entry is a command, not a job. Double-clicking it prunes missing folders
            // and reloads the list.
            lstBoxElencoLavoriRecenti.Items.Add("* AGGIORNA ELENCO *");

            foreach (string str in _vectLavRecenti)
                lstBoxElencoLavoriRecenti.Items.Add(str);
        }


        /// <summary>
        /// Forza la pulizia della memoria
        /// </summary>
        public static void ForzaLiberaMemoria()
        {
            // A full collection runs, and then the thread waits for finalizers, so resources
            // released by closed dialogs are freed before the call returns.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Procedura di chiusura del programma
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Procedura di chiusura del programma
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackstageButtonItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Gestione delle Tabelle di Base Generali
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnABaseGenerali_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            Dialoghi.ABase.DlgWinArchiviBaseGenerali dlg = new Dialoghi.ABase.DlgWinArchiviBaseGenerali();
            dlg.ShowDialog();
        }

        /// <summary>
        /// Crea un nuovo lavoro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNewContab_Click(object sender, EventArgs e)
        {
            // When the configuration could not be read, creating or opening jobs is blocked for
            // the whole session, while the rest of the ribbon stays available.
            if (!chiusuraForzata)
            {
                Dialoghi.NewOpenLavoro.DlgCreazioneNuovoLavoro dlg = new Dialoghi.NewOpenLavoro.DlgCreazioneNuovoLavoro();
                if (dlg.ShowDialog() == true)
                {
                    // The new manager is appended and its IDLavoro is its list index at this
                    // moment. The dock manager and MDI container are set before CreaNuovoLavoro,
                    // which may need them.
                    _vectGestioneLavori.Add(new GestoreDialoghiLavoro());
                    _vectGestioneLavori[_vectGestioneLavori.Count - 1].DatiPathLavoro = dlg.DatiNuovoLavoro;
                    _vectGestioneLavori[_vectGestioneLavori.Count - 1].IDLavoro = _vectGestioneLavori.Count - 1;

                    _vectGestioneLavori[_vectGestioneLavori.Count - 1].PtrDockManager = this.dockLayoutManager;
                    _vectGestioneLavori[_vectGestioneLavori.Count - 1].PtrMdiContainer = this.mdiContainer;


                    if (_vectGestioneLavori[_vectGestioneLavori.Count - 1].CreaNuovoLavoro(false))
                    {
                        // Setta l'id del lavoro aperto
                        _idLavoroSelezionato = _vectGestioneLavori.Count - 1;

                        // Inizalizza e copia gli archivi necessari
                        ElreDex.ProgressDialog.ProgressDialog.Execute(null,
                                "Generazione di un nuovo lavoro",
                                (BackgroundWorker bw) =>
                                {                                    
                                    ElreDex.ProgressDialog.ProgressDialog.Report(bw,
                                                     "Inizializzazione Dati Generali Elenco Prezzi");
                                    // The steps run in this order: price-list general data, then
                                    // job data, then copying the base archives.
                                    _vectGestioneLavori[_idLavoroSelezionato].InizializzaDatiGenElencoPrezzi();

                                    ElreDex.ProgressDialog.ProgressDialog.Report(bw,
                                                     "Inizializzazione Dati del Lavoro");
                                    _vectGestioneLavori[_idLavoroSelezionato].InizializzaDatiGeneraliLavoro();


                                    ElreDex.ProgressDialog.ProgressDialog.Report(bw,
                                                     "Copia degli archivi di base");
                                    _vectGestioneLavori[_idLavoroSelezionato].CopiaArchiviDiBase();
                                },
                                ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);

                        // Apre l'elenco dati generali del lavoro da modificare
                        _vectGestioneLavori[_idLavoroSelezionato].ApriDatiGeneraliLavoro();

                        // apre la maschera del lavoro
                        _vectGestioneLavori[_idLavoroSelezionato].ApriMascheraLavoro();

                        // Aggiorna elenco lavori recenti
                        AggiornaListBoxElencoLavoriRecenti();
                    }
                    else
                    {
                        DevExpress.Xpf.Core.DXMessageBox.Show("Vi sono stati dei problemi durante la creazione del nuovo lavoro !",
                                            "Errore", MessageBoxButton.OK, MessageBoxImage.Error);

                        // A failed creation is disposed and removed again, so the list holds only
                        // jobs that were created. The selected id was not changed on this path.
                        _vectGestioneLavori[_vectGestioneLavori.Count - 1].DisposeDati();
                        _vectGestioneLavori[_vectGestioneLavori.Count - 1] = null;
                        _vectGestioneLavori.RemoveAt(_vectGestioneLavori.Count - 1);
                    }
                }
                dlg = null;
            }
        }


        /// <summary>
        /// Apre un lavoro già esistente
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpenContab_Click(object sender, EventArgs e)
        {
            if (!chiusuraForzata)
            {
                Dialoghi.NewOpenLavoro.DlgAperturaLavoroEsistente dlg = new Dialoghi.NewOpenLavoro.DlgAperturaLavoroEsistente();
                if (dlg.ShowDialog() == true)
                {
                    // The name typed in the dialog is checked against the open jobs before
                    // anything is allocated.
                    if (!VerificaLavoroGiaAperto(dlg.DatiNuovoLavoro.NomeLavoro))
                    {
                        // dialogo di apertura gestione
                        Window dlgProgress =
                           new ElreDex.ProgressDialog.ProgressDialog("Attendere : Apertura del lavoro in corso....");
                        dlgProgress.Show();



                        // When opening, the id is set before allocation, unlike creation. The new
                        // job becomes the active one even if it is not activated through the dock
                        // manager.
                        _vectGestioneLavori.Add(new GestoreDialoghiLavoro());
                        // Setta l'id del lavoro aperto
                        _idLavoroSelezionato = _vectGestioneLavori.Count - 1;

                        _vectGestioneLavori[_vectGestioneLavori.Count - 1].DatiPathLavoro = dlg.DatiNuovoLavoro;
                        _vectGestioneLavori[_vectGestioneLavori.Count - 1].IDLavoro = _vectGestioneLavori.Count - 1;

                        _vectGestioneLavori[_vectGestioneLavori.Count - 1].PtrDockManager = this.dockLayoutManager;
                        _vectGestioneLavori[_vectGestioneLavori.Count - 1].PtrMdiContainer = this.mdiContainer;

                        // True is passed on both open paths. The creation path passes false to
                        // CreaNuovoLavoro.
                        _vectGestioneLavori[_vectGestioneLavori.Count - 1].AllocaLavoro(true);

                        // apre la maschera del lavoro
                        _vectGestioneLavori[_vectGestioneLavori.Count - 1].ApriMascheraLavoro();

                        // Aggiorna elenco lavori recenti
                        AggiornaListBoxElencoLavoriRecenti();

                        dlgProgress.Close();
                    }
                }
                dlg = null;
            }
        }

        /// <summary>
        /// Apre un lavoro presente nella lista dei lavori recenti
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstBoxElencoLavoriRecenti_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Index 0 is the "* AGGIORNA ELENCO *" refresh entry, so real jobs start at index 1.
            if (lstBoxElencoLavoriRecenti.SelectedIndex >= 1)
            {
                if (!chiusuraForzata)
                {
                    // The folder is checked first so a moved or deleted job gives a warning
                    // instead of a failed load.
                    if (Directory.Exists(lstBoxElencoLavoriRecenti.SelectedItem.ToString()))
                    {
                        Window dlgProgress =
                           new ElreDex.ProgressDialog.ProgressDialog("Attendere : Apertura del lavoro in corso....");
                        dlgProgress.Show();

                        DatiCreazioneNuovoLavoro datiLav = new DatiCreazioneNuovoLavoro();

                        // The stored entry is a full folder path. Everything before the last
                        // backslash becomes the base path, keeping its trailing separator, and the
                        // last segment is the job name. For example, "C:\Lavori\Ponte" gives
                        // PathLavoro "C:\Lavori\" and NomeLavoro "Ponte". A path ending in a
                        // backslash would yield an empty name.
                        string[] percorso = lstBoxElencoLavoriRecenti.SelectedItem.ToString().Split('\\');
                        for (int i = 0; i < percorso.Length - 1; i++)
                            datiLav.PathLavoro += percorso[i] + "\\";

                        datiLav.NomeLavoro = percorso[percorso.Length - 1];

                        // Duplicates are detected by name only, so two jobs with the same folder
                        // name in different base paths are treated as the same job.
                        if (!VerificaLavoroGiaAperto(datiLav.NomeLavoro))
                        {
                            // Chiude ribbonTab backStage
                            bkViewCtrl.Close();

                            _vectGestioneLavori.Add(new GestoreDialoghiLavoro());
                            // Setta l'id del lavoro aperto
                            _idLavoroSelezionato = _vectGestioneLavori.Count - 1;




                            // Alloca i dati del lavoro
                            _vectGestioneLavori[_vectGestioneLavori.Count - 1].DatiPathLavoro = datiLav;
                            _vectGestioneLavori[_vectGestioneLavori.Count - 1].IDLavoro = _vectGestioneLavori.Count - 1;

                            _vectGestioneLavori[_vectGestioneLavori.Count - 1].PtrDockManager = this.dockLayoutManager;
                            _vectGestioneLavori[_vectGestioneLavori.Count - 1].PtrMdiContainer = this.mdiContainer;

                            _vectGestioneLavori[_vectGestioneLavori.Count - 1].AllocaLavoro(true);


                            // apre la maschera del lavoro
                            _vectGestioneLavori[_vectGestioneLavori.Count - 1].ApriMascheraLavoro();


                            // Aggiorna elenco lavori recenti
                            AggiornaListBoxElencoLavoriRecenti();
                        }

                        // The progress window is closed on both paths, including when the job
                        // turned out to be already open.
                        dlgProgress.Close();
                    }
                    else
                    {
                        DevExpress.Xpf.Core.DXMessageBox.Show("Il lavoro selezionato non è più presente o è stato spostato !",
                                            "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                
            }
            else if (lstBoxElencoLavoriRecenti.SelectedIndex == 0)
            {
                if (!chiusuraForzata)
                {
                    // Verifica esistenza contabilita
                    VerificaEsistenzaLavoriRecenti();

                    // Aggiorna elenco lavori recenti
                    AggiornaListBoxElencoLavoriRecenti();
                }
            }
        }

        /// <summary>
        /// Verifica esistenza contabilita
        /// </summary>
        private void VerificaEsistenzaLavoriRecenti()
        {
            // The loop starts at -1 and is pre-incremented. After a removal, i is stepped back so
            // the entry that slid into the same slot is checked. For example, with [A missing, B]:
            // A is removed at 0, i becomes -1, and the next pass checks B at 0.
            int i = -1;
            do {
                i++;
                if (i < _vectLavRecenti.Count)
                {
                    if (!System.IO.Directory.Exists(_vectLavRecenti[i]))
                    {
                        _vectLavRecenti.RemoveAt(i);
                        i--;
                    }
                }
            } while (i < _vectLavRecenti.Count);

            // scrive l'elenco aggiornato nel file
            Files.LavoriRecenti.FileElencoLavoriRecenti dati = new Files.LavoriRecenti.FileElencoLavoriRecenti();
            // The pruned list overwrites the recent-jobs file, so missing folders are dropped
            // permanently and not only from the display.
            dati.ScriviRecord(_vectLavRecenti);
        }

        /// <summary>
        /// Inizializza l'interfaccia per la cancellazione del lavoro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteContab_Click(object sender, EventArgs e)
        {
            InitListBoxElencoLavori();
        }

        /// <summary>
        /// Inizializza la lista dei lavori per la cancellazione
        /// </summary>
        private void InitListBoxElencoLavori()
        {
            // Every subfolder of PathLavori is offered for deletion, whether or not it is a job
            // and whether or not it is currently open.
            lstBoxElencoLavoriDelete.Items.Clear();
            //leggiamo la directory con i lavori
            foreach (string dir in Directory.GetDirectories(GlobalSettaggi.PathLavori))
                lstBoxElencoLavoriDelete.Items.Add(dir);
        }

        /// <summary>
        /// Evento per caneclllare un lavoro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstBoxElencoLavoriDelete_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Index -1 means nothing is selected, so the double click is ignored.
            if (lstBoxElencoLavoriDelete.SelectedIndex >= 0)
            {
                if (DevExpress.Xpf.Core.DXMessageBox.Show("Desiderate continuare con la cancellazione del lavoro selezionato ?",
                                            "Conferma", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    ElreDex.GestioneDirectory.TsDeleteFiles file = new ElreDex.GestioneDirectory.TsDeleteFiles();
                    // Only the first selected item is deleted. Afterwards both lists are rebuilt
                    // and the recent-jobs file is pruned so the deleted folder disappears from it.
                    file.DeleteFolder(lstBoxElencoLavoriDelete.SelectedItems[0].ToString());


                    InitListBoxElencoLavori();

                    // Verifica esistenza contabilita
                    VerificaEsistenzaLavoriRecenti();

                    // Aggiorna elenco lavori recenti
                    AggiornaListBoxElencoLavoriRecenti();
                }
            }
        }



        /// <summary>
        /// Verifica che vi sia un lavoro aperto
        /// </summary>
        /// <returns></returns>
        private bool VerificaLavoroAperto()
        {
            // An id of -1 means no job window is active. This is the only guard used by the job
            // menu commands.
            if (IDLavoroSelezionato == -1)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("NON vi è alcun lavoro aperto o selezionato !",
                                            "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            return true;
        }


        ////////////////////////////
        // FUNZIONI INFO

        /// <summary>
        /// Apre la finestra informazioni
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnInfo_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            try
            {
                Dialoghi.Info.DlgWinInfoApplicazione dlg = new Dialoghi.Info.DlgWinInfoApplicazione();
                dlg.ShowDialog();
                // Memory is reclaimed only after the modal dialog has closed.
                ForzaLiberaMemoria();
            }
            catch (Exception ex)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(ex.Message,
                                "Errore", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }


        ////////////////////////////
        // FUNZIONI MENU' STAMPE
        //

        /// <summary>
        /// apre l'archivio delle stampe presenti nel lavoro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnElencoStampe_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriElencoStampe();
        }

        /// <summary>
        /// Archivi allegati al lavoro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnElencoAllegati_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriElencoAllegati();
        }

        /// <summary>
        /// Tabelle base del lavoro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnArchBaseLavoro_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriArchiviBaseLavoro();
        }

        /// <summary>
        /// Visualizzazione dati generali del lavoro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDtgLavoro_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriDatiGeneraliLavoro();
        }

        ////////////////////////////
        // FUNZIONI MENU' ELENCO PREZZI
        //

        /// <summary>
        /// Funzioni per l'aggionramento dei prezzi dell'elenco 2
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModificaPrzEP_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriModificaPrezziElencoPrezzi();
        }

        /// <summary>
        /// Funzione per La variazione percentuale sui prezzi dell'elenco 2
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnVariazPercEP_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriVariazionePercPrzElencoPrezzi();
        }

        /// <summary>
        /// Cancellazione di articoli dall'elenco prezzi del lavoro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteArticoliEP_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriCancellazioneArticoliElencoPrezzi();
        }

        /// <summary>
        /// Importazione nell'elenco prezzi di altri articoli
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImportaEP_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriImportaDaAltroElencoPrezzi();
        }


        ////////////////////////////
        // FUNZIONI MENU' SOMME DISPOSIZIONI DEL RUP
        //

        /// <summary>
        /// Gestione delle somme a Disposizione del Comitente in Computo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSommeDispComputo_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriSommeDisposizioneComputo();
        }

        /// <summary>
        /// Gestione delle somme a Disposizione del Comitente in Contabilità
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSommeDispContab_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriSommeDisposizioneContabilita();
        }





        ////////////////////////////
        // FUNZIONI MENU' REGISTRAZIONI
        //

        /// <summary>
        /// Apre il dialogo per la modifica del codice della ripartizione per registrazioni
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModifyCodiceRipa_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriModificaCodiceRipartizioni();
        }

        /// <summary>
        /// Apre il dialogo per la modifica del numero e data libretto sopra le registrazioni in misura
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModifyNLibroData_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriModificaNumeroLibroData();
        }

        /// <summary>
        /// Gestione delle registrazioni per la perizia
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPerizia_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriGestionePerizia();
        }

        /// <summary>
        /// Ricalcola gli importi della sicurezza e degli importi lavori al ribasso d'asta e lo memorizza nel vettore della contabilità
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRicalcoloImpoSicur_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriRicalcoloImportiSicurezzaAuRibAsta();
        }

        /// <summary>
        /// Crea un computo definitivo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCreaComputoDefinitivo_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriCreaComputoDefinitivo();
        }

        /// <summary>
        /// Apre il dialogo per la copia delle registrazioni del computo fra due lavori
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopiaVociComputo_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriCopiaRegistrazioniComputo();
        }

        /// <summary>
        /// Apre il dialogo per la cancellazione dei dati di misura
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteRegistrazioni_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriEliminaRegistrazioni();
        }

        /// <summary>
        /// Calcolo del SAL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnContabilizza_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriCalcoloSal();
        }


        ////////////////////////////
        // FUNZIONI MENU' DI STATO FINALE 
        //
        /// <summary>
        /// Dialogo per la gestione delle sospensioni e ripresa dei lavori
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSopensioneRipresaLavori_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriDefinizioneDateSospensioneRipresaLavori();
        }

        /// <summary>
        /// Dialogo per i dati dei verbali di concordamento nuovi prezzi
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDatiVerbaliNewPrezzi_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriDatiVerbaliNewPrezzi();
        }

        /// <summary>
        /// Apre l'interfaccia grafica per la definizione dei dati per lo stato finali
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModulistica_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriGestioneModulistica();
        }

        /// <summary>
        /// Apre il dialogo per la definizione dei dati per lo sato finale
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDatiStatoFinale_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriDatiPerStatoFinaleLavori();
        }


        ////////////////////////////
        // FUNZIONI MENU' UTILITY
        //

        /// <summary>
        /// Modifica delle tabelle del programma da interfaccia comune
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEditingTabsProcedura_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriEditingTabelleLavoro();
        }

        /// <summary>
        /// Interfaccia per l'export dei dati dal lavoro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportLavoro_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (VerificaLavoroAperto())
                _vectGestioneLavori[_idLavoroSelezionato].ApriExportDatiLavoro();
        }



        ////////////////////////////
        // FUNZIONI MENU' CONVERSIONI
        //

        /// <summary>
        /// Conversione di vecchi elenchi prezzi
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConvertiEp_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            Dialoghi.Conversioni.DlgWinConversioneElenchiPrezzi dlg = new ComWin2016.Dialoghi.Conversioni.DlgWinConversioneElenchiPrezzi();
            dlg.ShowDialog();
        }

        /// <summary>
        /// Conversioni di vecchi lavori fatti con ComWin DOS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConvertiLavori_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            Dialoghi.Conversioni.DlgWinConversioneLavori dlg = new ComWin2016.Dialoghi.Conversioni.DlgWinConversioneLavori();
            dlg.ShowDialog();
        }

        /// <summary>
        /// Verifica se il lavoro specificato è già aperto, in caso positivo allerta e ritorna il valore true
        /// </summary>
        /// <param name="lav"></param>
        /// <returns></returns>
        private bool VerificaLavoroGiaAperto(string lav)
        {
            // The comparison is exact, case-sensitive and culture-sensitive, with no upper-casing,
            // unlike the caption checks. Returning true also shows the warning, so callers need
            // not show their own.
            foreach (GestoreDialoghiLavoro gest in _vectGestioneLavori)
            {
                if (string.Compare(gest.NomeLavoro, lav) == 0)
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show("Il lavoro [ " + lav + " ] è già aperto !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Evento per La gestione della chiusura delle finestre da LayoutManager
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dockLayoutManager_DockItemClosed(object sender, DockItemClosedEventArgs e)
        {
            // A null item carries no caption to match, so nothing is removed.
            if (e.Item != null)
            {
                bool trovato = false;

                for (int i = 0; i < _vectGestioneLavori.Count; i++)
                {
                    // This is the same rule as in MDIItemActivated: the upper-cased job name must
                    // equal the window caption exactly. A window titled "PONTE" matches a job
                    // named "Ponte".
                    if (string.Compare(_vectGestioneLavori[i].NomeLavoro.ToUpper(), (e.Item.ActualCaption)) == 0)
                    {
                        // The closed panel is removed from that job's list of open forms. The cast
                        // assumes that every item closed here is a DocumentPanel.
                        _vectGestioneLavori[i].RimuoviFormDaVettore((DevExpress.Xpf.Docking.DocumentPanel)e.Item);

                        // Se non vi sono più finestre aperte 
                        // elimino il gestore dei dialoghi aperto e libero la memoria
                        if (_vectGestioneLavori[i].VettoreFormAperte.Count == 0)
                        {
                            _vectGestioneLavori[i].DisposeDati();
                            _vectGestioneLavori[i] = null;
                            _vectGestioneLavori.RemoveAt(i);
                            // nessun lavoro selezionato finché non si attiva di nuovo una finestra
                            _idLavoroSelezionato = -1;
                        }

                        // forziamo la liberazione della memoria
                        ForzaLiberaMemoria();

                        trovato = true;
                        // The loop stops at the first match because the list has just been
                        // shortened.
                        break;
                    }

                }
                // Non dovrebbe mai entrarvi in queste istruzioni 
                if (trovato == false)
                {
                    // This is a fallback pass for captions that contain the upper-cased job name
                    // rather than equal it. Only the first job whose name appears in the caption
                    // is taken, so a short name that is contained in a longer one can match the
                    // wrong job.
                    for (int i = 0; i < _vectGestioneLavori.Count; i++)
                    {
                        // se a caption vi è contenuto il nome del lavoro
                        if (e.Item.ActualCaption.IndexOf(_vectGestioneLavori[i].NomeLavoro.ToUpper()) != -1)
                        {

                            _vectGestioneLavori[i].RimuoviFormDaVettore((DevExpress.Xpf.Docking.DocumentPanel)e.Item);

                            // Se non vi sono più finestre aperte 
                            // elimino il gestore dei dialoghi aperto e libero la memoria
                            if (_vectGestioneLavori[i].VettoreFormAperte.Count == 0)
                            {
                                _vectGestioneLavori[i].DisposeDati();
                                _vectGestioneLavori[i] = null;
                                _vectGestioneLavori.RemoveAt(i);
                                _idLavoroSelezionato = -1;
                            }

                            // forziamo la liberazione della memoria
                            ForzaLiberaMemoria();

                            trovato = true;
                            break;
                        }

                    }
                }

            }
        }

        /// <summary>
        /// Gestione della finestra di attivazione del lavoro ( reagisce su i pulsanti dei vairi dialoghi )
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ea"></param>
        private void dockLayoutManager_MDIItemActivated(object sender, MDIItemActivatedEventArgs ea)
        {
            // A null item leaves the previous selection in place.
            if (ea.Item != null)
            {
                // The selection is cleared before the search, so activating a window whose caption
                // matches no open job leaves the id at -1. Every menu command that goes through
                // VerificaLavoroAperto is then refused until a job window is activated again.
                _idLavoroSelezionato = -1;

                for (int i=0; i < _vectGestioneLavori.Count; i++)
                {
                    // The job name is upper-cased but the caption is not, so this only matches
                    // when the window caption is already all upper case. The comparison is exact
                    // and culture-sensitive.
                    if (string.Compare(_vectGestioneLavori[i].NomeLavoro.ToUpper(), (ea.Item.ActualCaption)) == 0)
                    {
                        _idLavoroSelezionato = i;
                        break;
                    }
                }
            }

        }


        /// <summary>
        /// Funzione per chiudere una specifica finestra aperta
        /// </summary>
        /// <param name="caption">Puntatore alla stringa caption della finestra aperta da chiudere</param>
        public void CloseWindowMDI(string caption, bool parteDiTesto = false)
        {
            // All layout items are collected, not only the documents in mdiContainer.
            BaseLayoutItem[] items = DockLayoutManagerExtension.GetItems(
                                      this.dockLayoutManager.DockController.Container);

            for (int i = 0; i < items.Length; i++)
            {
                // Items without a caption are skipped, and only the first match is closed.
                if (items[i].Caption != null && !string.IsNullOrEmpty(items[i].Caption.ToString()))
                {
                    if (!parteDiTesto)
                    {
                        if (string.Compare(items[i].Caption.ToString(), caption) == 0)
                        {
                            this.dockLayoutManager.DockController.Close(items[i]);
                            break;
                        }
                    }
                    else
                    {
                        // In partial mode, any caption that contains the text matches. For
                        // example, "PONTE" also closes "PONTE NORD" if that caption comes first.
                        if (items[i].Caption.ToString().IndexOf(caption) != -1)
                        {
                            this.dockLayoutManager.DockController.Close(items[i]);
                            break;
                        }
                    }
                }
            }

        }



    }
}
