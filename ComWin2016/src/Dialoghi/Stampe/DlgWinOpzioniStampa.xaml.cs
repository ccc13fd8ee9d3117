/*
 * Hosts one print-options panel at a time for the work selected in MainWindow, inside a DevExpress
 * window. The constructor registers the window with that work, keeps a reference to it, loads its
 * unit-of-measure list and sets the title border. Each navigation-bar click first tears down the
 * shown panel through DisposeDati, then builds the panel for the chosen print type from the work
 * and places it in frameDati, storing it in the matching field. DisposeDati empties the frame,
 * calls DisposeDati on each non-null panel field, nulls it and finally asks MainWindow to free
 * memory. Because teardown always runs before the new assignment, at most one panel field is
 * non-null after a click.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Core;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Utility;

namespace ComWin2016.Dialoghi.Stampe
{
    public partial class DlgWinOpzioniStampa : DXWindow 
    {
        /// <summary>
        /// Work taken from MainWindow.VectGestioneLavori at construction; it is passed to every
        /// panel constructor, so all panels opened from this window act on the same work.
        /// </summary>
        Lavoro _ptrLavoro;
        
        /// <summary>
        /// One field per panel type, each holding the panel currently shown in frameDati or null;
        /// DisposeDati walks all of them to release whichever one is set.
        /// </summary>
        DlgOpzioniStampeElencoPrezzi _ptrDlgOpzioniStampeElencoPrezzi;
        DlgOpzioniStampaComputoMetrico _ptrDlgOpzioniStampaComputoMetrico;
        DlgOpzioniStampaStimaCmpMetricoEstimativo _ptrDlgOpzioniStampaStimaCmpMetricoEstimativo;
        DlgOpzioniStampaCategoriaLavoro _ptrDlgOpzioniStampaCategoriaLavoro;
        DlgOpzioniStampaNoteRiassuntive _ptrDlgOpzioniStampaNoteRiassuntive;
        DlgOpzioniStampaConfrontiSommario _ptrDlgOpzioniStampaConfrontiSommario;
        DlgOpzioniStampaSommeDisposizione _ptrDlgOpzioniStampaSommeDisposizione;
        DlgOpzioniStampaLibrettiListe _ptrDlgOpzioniStampaLibrettiListe;
        DlgOpzioniStampaRC _ptrDlgOpzioniStampaRC;
        DlgOpzioniStampaSAL _ptrDlgOpzioniStampaSAL;
        DlgOpzioniStampaCertPagamento _ptrDlgOpzioniStampaCertPagamento;
        DlgOpzioniStampaSOM _ptrDlgOpzioniStampaSOM;
        DlgOpzioniStampaPerizia _ptrDlgOpzioniStampaPerizia;
        DlgOpzioniStampaAnalisiPrezzi _ptrDlgOpzioniStampaAnalisiPrezzi;
        DlgOpzioniStampaAnalisiCosti _ptrDlgOpzioniStampaAnalisiCosti;

        /// <summary>
        /// Builds the window and binds it to the work selected at the moment of construction; a
        /// later change of MainWindow.IDLavoroSelezionato does not affect it.
        /// </summary>
        public DlgWinOpzioniStampa()
        {
            InitializeComponent();
            // Init nulls _ptrLavoro, so it has to run before the assignment below; moving it after
            // that line would leave the window with no work and every panel would receive null.
            Init();

            // Registers this window with the selected work under the name "DlgWinOpzioniStampa",
            // using the same index that the next line reads.
            MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].AddPtrForm( this, "DlgWinOpzioniStampa" );

            _ptrLavoro = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato];

            // The unit-of-measure list is loaded here, before any click can create a panel.
            _ptrLavoro.PtrMagazzino.CaricaElencoUnitaMisura();

            // Fills brdTitoloStampa and txtBlockTitoloStampa from the work.
            UtilityDialoghiVari.TitoloBorderSottocartelleLavoroPerizia( _ptrLavoro, brdTitoloStampa, txtBlockTitoloStampa );
        }

        /// <summary>
        /// Resets the work reference and every panel field to null.
        /// </summary>
        void Init()
        {
            _ptrLavoro = null;
            
            _ptrDlgOpzioniStampeElencoPrezzi = null;
            _ptrDlgOpzioniStampaComputoMetrico = null;
            _ptrDlgOpzioniStampaStimaCmpMetricoEstimativo = null;
            _ptrDlgOpzioniStampaCategoriaLavoro = null;
            _ptrDlgOpzioniStampaNoteRiassuntive = null;
            _ptrDlgOpzioniStampaConfrontiSommario = null;
            _ptrDlgOpzioniStampaSommeDisposizione = null;
            _ptrDlgOpzioniStampaLibrettiListe = null;    
            _ptrDlgOpzioniStampaRC = null;
            _ptrDlgOpzioniStampaSAL = null;
            _ptrDlgOpzioniStampaCertPagamento = null;
            _ptrDlgOpzioniStampaSOM = null;
            _ptrDlgOpzioniStampaPerizia = null;
            _ptrDlgOpzioniStampaAnalisiPrezzi = null;
            _ptrDlgOpzioniStampaAnalisiCosti = null;
        }

     
        #region GESTIONE GLI EVENTI DEI BUTTON-EDIT
        /// <summary>
        /// Every handler below follows this order: DisposeDati releases the previous panel, then
        /// the chained assignment stores the new panel in its field and shows it in frameDati in
        /// one step.
        /// </summary>
        void navBarItemEP_Click( object sender, EventArgs e )
        {
            DisposeDati();

            frameDati.Child = _ptrDlgOpzioniStampeElencoPrezzi = new DlgOpzioniStampeElencoPrezzi( _ptrLavoro );
        }

        void navBarItemComputoMetrico_Click( object sender, EventArgs e )
        {
            DisposeDati();

            // Only this handler catches errors. If the panel constructor throws, the message
            // appears in an error box titled "Stampa Computo Metrico", the field stays null and
            // the frame stays empty, because DisposeDati already cleared it. Exceptions in the
            // other handlers are not caught here.
            try
            {
                frameDati.Child = _ptrDlgOpzioniStampaComputoMetrico = new DlgOpzioniStampaComputoMetrico( _ptrLavoro );
            }
            catch( Exception ex )
            {
                MessageBox.Show( ex.Message, "Stampa Computo Metrico", MessageBoxButton.OK, MessageBoxImage.Error );
            }
        }

        void navBarItemStimaCmEstimativo_Click( object sender, EventArgs e )
        {
            DisposeDati();

            frameDati.Child = _ptrDlgOpzioniStampaStimaCmpMetricoEstimativo = new DlgOpzioniStampaStimaCmpMetricoEstimativo( _ptrLavoro );
        }

        void navBarItemListaCategoLavoro_Click( object sender, EventArgs e )
        {
            DisposeDati();

            frameDati.Child = _ptrDlgOpzioniStampaCategoriaLavoro = new DlgOpzioniStampaCategoriaLavoro( _ptrLavoro );
        }
                
        void navBarItemNoteRiassuntive_Click( object sender, EventArgs e )
        {
            DisposeDati();

            frameDati.Child = _ptrDlgOpzioniStampaNoteRiassuntive = new DlgOpzioniStampaNoteRiassuntive( _ptrLavoro );
        }

        void navBarItemConfronti_Click( object sender, EventArgs e )
        {
            DisposeDati();

            frameDati.Child = _ptrDlgOpzioniStampaConfrontiSommario = new DlgOpzioniStampaConfrontiSommario( _ptrLavoro );
        }

        void navBarItemQuadroEconomico_Click( object sender, EventArgs e )
        {
            DisposeDati();

            frameDati.Child = _ptrDlgOpzioniStampaSommeDisposizione = new DlgOpzioniStampaSommeDisposizione( _ptrLavoro );
        }

        void navBarItemLibrettiListe_Click( object sender, EventArgs e )
        {
            DisposeDati();

            frameDati.Child = _ptrDlgOpzioniStampaLibrettiListe = new DlgOpzioniStampaLibrettiListe( _ptrLavoro );
        }

        void navBarItemRC_Click( object sender, EventArgs e )
        {
            DisposeDati();

            frameDati.Child = _ptrDlgOpzioniStampaRC = new DlgOpzioniStampaRC( _ptrLavoro );
        }

        void navBarItemSAL_Click( object sender, EventArgs e )
        {
            DisposeDati();

            frameDati.Child = _ptrDlgOpzioniStampaSAL = new DlgOpzioniStampaSAL( _ptrLavoro );
        }

        void navBarItemCertifPagamento_Click( object sender, EventArgs e )
        {
            DisposeDati();

            frameDati.Child = _ptrDlgOpzioniStampaCertPagamento = new DlgOpzioniStampaCertPagamento( _ptrLavoro );
        }

        void navBarItemSOM_Click( object sender, EventArgs e )
        {
            DisposeDati();

            frameDati.Child = _ptrDlgOpzioniStampaSOM = new DlgOpzioniStampaSOM( _ptrLavoro );
        }

        void navBarItemPerizia_Click( object sender, EventArgs e )
        {
            DisposeDati();

            frameDati.Child = _ptrDlgOpzioniStampaPerizia = new DlgOpzioniStampaPerizia( _ptrLavoro );
        }

        void navBarItemAnalsiPrezzi_Click( object sender, EventArgs e )
        {
            DisposeDati();

            frameDati.Child = _ptrDlgOpzioniStampaAnalisiPrezzi = new DlgOpzioniStampaAnalisiPrezzi( _ptrLavoro );
        }

        void navBarItemAnalsiCosti_Click( object sender, EventArgs e )
        {
            DisposeDati();

            frameDati.Child = _ptrDlgOpzioniStampaAnalisiCosti = new DlgOpzioniStampaAnalisiCosti( _ptrLavoro );
        }
        #endregion

        /// <summary>
        /// Public, and also called at the start of every click handler. Calling it when no panel is
        /// shown only empties the frame and triggers the memory release.
        /// </summary>
        public void DisposeDati()
        {
            // Detaches the panel from the frame before its own DisposeDati runs.
            frameDati.Child = null;

            // Each block calls the panel's DisposeDati and then nulls the field, so a second call
            // skips that panel. The blocks are independent, so their order does not matter.
            if( _ptrDlgOpzioniStampeElencoPrezzi != null )
            {
                _ptrDlgOpzioniStampeElencoPrezzi.DisposeDati();
                _ptrDlgOpzioniStampeElencoPrezzi = null;
            }

            if( _ptrDlgOpzioniStampaComputoMetrico != null )
            {
                _ptrDlgOpzioniStampaComputoMetrico.DisposeDati();
                _ptrDlgOpzioniStampaComputoMetrico = null;
            }

            if( _ptrDlgOpzioniStampaStimaCmpMetricoEstimativo != null )
            {
                _ptrDlgOpzioniStampaStimaCmpMetricoEstimativo.DisposeDati();
                _ptrDlgOpzioniStampaStimaCmpMetricoEstimativo = null;
            }

            if( _ptrDlgOpzioniStampaCategoriaLavoro != null )
            {
                _ptrDlgOpzioniStampaCategoriaLavoro.DisposeDati();
                _ptrDlgOpzioniStampaCategoriaLavoro = null;
            }

            if( _ptrDlgOpzioniStampaNoteRiassuntive != null )
            {
                _ptrDlgOpzioniStampaNoteRiassuntive.DisposeDati();
                _ptrDlgOpzioniStampaNoteRiassuntive = null;
            }

            if( _ptrDlgOpzioniStampaConfrontiSommario != null )
            {
                _ptrDlgOpzioniStampaConfrontiSommario.DisposeDati();
                _ptrDlgOpzioniStampaConfrontiSommario = null;
            }

            if( _ptrDlgOpzioniStampaSommeDisposizione != null )
            {
                _ptrDlgOpzioniStampaSommeDisposizione.DisposeDati();
                _ptrDlgOpzioniStampaSommeDisposizione = null;
            }

            if( _ptrDlgOpzioniStampaLibrettiListe != null )
            {
                _ptrDlgOpzioniStampaLibrettiListe.DisposeDati();
                _ptrDlgOpzioniStampaLibrettiListe = null;
            }

            if( _ptrDlgOpzioniStampaRC != null )
            {
                _ptrDlgOpzioniStampaRC.DisposeDati();
                _ptrDlgOpzioniStampaRC = null;
            }

            if( _ptrDlgOpzioniStampaSAL != null )
            {
                _ptrDlgOpzioniStampaSAL.DisposeDati();
                _ptrDlgOpzioniStampaSAL = null;
            }

            if( _ptrDlgOpzioniStampaCertPagamento != null )
            {
                _ptrDlgOpzioniStampaCertPagamento.DisposeDati();
                _ptrDlgOpzioniStampaCertPagamento = null;
            }

            if( _ptrDlgOpzioniStampaSOM != null )
            {
                _ptrDlgOpzioniStampaSOM.DisposeDati();
                _ptrDlgOpzioniStampaSOM = null;
            }

            if( _ptrDlgOpzioniStampaPerizia != null )
            {
                _ptrDlgOpzioniStampaPerizia.DisposeDati();
                _ptrDlgOpzioniStampaPerizia = null;
            }

            if( _ptrDlgOpzioniStampaAnalisiPrezzi != null )
            {
                _ptrDlgOpzioniStampaAnalisiPrezzi.DisposeDati();
                _ptrDlgOpzioniStampaAnalisiPrezzi = null;
            }

            if( _ptrDlgOpzioniStampaAnalisiCosti != null )
            {
                _ptrDlgOpzioniStampaAnalisiCosti.DisposeDati();
                _ptrDlgOpzioniStampaAnalisiCosti = null;
            }

            // Runs after every panel reference has been dropped, so the released panels are no
            // longer reachable from this window.
            MainWindow.ForzaLiberaMemoria();
        }
    }
}
