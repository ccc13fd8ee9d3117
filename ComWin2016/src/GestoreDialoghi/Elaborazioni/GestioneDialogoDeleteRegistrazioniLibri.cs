/*
 * Deletes ledger registrations of one book type, either the whole book at once or only the rows
 * selected in a grid, and shows the rows that remain. The combo box index drives everything: it is
 * passed to the query that fills the inherited Records table and to the delete filters. CaricaDati
 * rebuilds the inherited VectRigoInput list from Records and rebinds the grid. The deletion
 * methods remove records from both PtrFileCreg and PtrFileCdes, then update VectRigoInput so the
 * grid matches without a new query. The overridden Set methods send detail text to this dialog's
 * text blocks.
 */
using System;
using System.Collections.Generic;

using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using Microsoft.Win32;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.PdfViewer;

using TsPvtDevExCSharp4 ;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.Elaborazioni;
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Utility;


namespace ComWin2016.GestoreDialoghi.Elaborazioni
{
	/// <summary>
	/// The base receives null as its first argument and the job as its second; Records,
	/// VectRigoInput and PtrLavoro used below come from the base.
	/// </summary>
	internal class GestioneDialogoDeleteRegistrazioniLibri : GestioneDialogoModifyCodiceRipartizioni 
	{
		//-----------------------------------------------------------------
		// Dichiarazioni di variabili e costanti
		//-----------------------------------------------------------------
		private DlgWinDeleteRegistrazioniLibri	_ptrDlgWinDeleteRegistrazioniLibri ;
		//-----------------------------------------------------------------
		// Costruttore
		//-----------------------------------------------------------------
		public GestioneDialogoDeleteRegistrazioniLibri( DlgWinDeleteRegistrazioniLibri ptrW , Lavoro ptr ) : base( null , ptr )
		{
			// Init nulls the dialog field, so it must run before the assignment; the combo box is
			// filled only afterwards because InitComboBoxTipoLibro dereferences that field.
			Init() ;
			_ptrDlgWinDeleteRegistrazioniLibri	= ptrW ;
			InitComboBoxTipoLibro() ;
		}
		//-----------------------------------------------------------------
		// Inizializzazioni
		//-----------------------------------------------------------------
		private void Init()
		{
			_ptrDlgWinDeleteRegistrazioniLibri		= null ;
		}
		//----------------------------------------------
		private void InitComboBoxTipoLibro()
		{
			// Each entry's position is the book-type number the rest of the class uses:
			// SelectedIndex goes straight into the query and into the "TipoLibro=" delete filters,
			// so inserting or reordering entries changes which records are loaded and deleted.
			// Clearing first keeps the positions starting at 0.
			_ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.Items.Clear() ;
			_ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.Items.Add( DefinizioneTipoLibro.D_COMPUTO) ;
			_ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.Items.Add( DefinizioneTipoLibro.D_LIBRETTOMISURE) ;
			_ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.Items.Add( DefinizioneTipoLibro.D_MANOOPERA) ;
			_ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.Items.Add( DefinizioneTipoLibro.D_MEZZIOPERA);
			_ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.Items.Add( DefinizioneTipoLibro.D_MATERIALI) ;
			_ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.Items.Add( DefinizioneTipoLibro.D_LISTADEIFERRI) ;
			_ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.Items.Add( DefinizioneTipoLibro.D_LISTAFATTURE) ;
			_ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.Items.Add( DefinizioneTipoLibro.D_MATERIALIPIEOPERA) ;
			_ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.Items.Add( DefinizioneTipoLibro.D_RISERVEIMPRESA) ;
			_ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.Items.Add( DefinizioneTipoLibro.D_OPERECORPO) ;
			_ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.SelectedIndex = 0 ;
		}
		//-----------------------------------------------------------------
		// Programma
		//-----------------------------------------------------------------
		//----------------------------------------------
		// Lettura dati per la visualizzazione
		//----------------------------------------------
		private void CaricaDati()
		{
			// Invariant culture keeps the table's comparisons and expression parsing independent
			// of the user's regional settings; the rows are cleared so the new fill does not add
			// to the previous book's rows.
			Records.Locale = System.Globalization.CultureInfo.InvariantCulture ;
			Records.Rows.Clear() ;		

			// The selected index is the book-type number, e.g. 1 for the second entry, and the
			// second argument is passed as true.
			PtrLavoro.PtrFileCreg.GetDataAdapterNOTransaction( PtrLavoro.PtrFileCreg.QueryModificaCodiciRipartizioni( _ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.SelectedIndex , true ) , Records ) ;			

			// One entry is added per row in table order, so grid rows and VectRigoInput indexes
			// line up, which EliminaRegistrazioni relies on when it removes by index.
			VectRigoInput.Clear() ;			
			foreach( DataRow d in Records.Rows )
			{
				VectRigoInput.Add( new RigoDatiModificaCodiceRipartizioni() ) ;
				int p = VectRigoInput.Count - 1 ;

				VectRigoInput[p].NumeroRegistrazione		= Convert.ToInt32( d[ "NRegistrazione"]) ;
				VectRigoInput[p].TipoLibro					= Convert.ToInt32( d[ "TipoLibro"]) ;
				VectRigoInput[p].TipoLibroStringa			= DefinizioneTipoLibro.NomeLibro( VectRigoInput[p].TipoLibro) ;
				VectRigoInput[p].NumeroLibro				= Convert.ToInt32( d[ "NumeroLibro"]) ;
				// The number, and below the date, are each stored twice from the same column, so
				// right after loading the current and Old values are equal.
				VectRigoInput[p].OldNumeroLibro				= Convert.ToInt32( d[ "NumeroLibro"]) ;
				VectRigoInput[p].ClasseArticolo				= d[ "ClasseBreve"].ToString() ;
				VectRigoInput[p].ClasseArticoloLunga			= d[ "ClasseLunga"].ToString() ;
				VectRigoInput[p].NSuddivisioneArticolo		= Convert.ToInt32( d[ "Suddivisione1"]) ;
				VectRigoInput[p].NSuddivisioneArticoloStringa = UtilityDialoghiVari.StringaSuddivisione(VectRigoInput[p].NSuddivisioneArticolo, PtrLavoro.SuddivisioniNumeriche) ;
				VectRigoInput[p].Qta						= Convert.ToDouble( d[ "QtaCalcolata"]) ;
				VectRigoInput[p].CodiceRipa1				= d[ "Ripartizione1"].ToString() ;
				VectRigoInput[p].CodiceRipa2				= d[ "Ripartizione2"].ToString() ;
				VectRigoInput[p].CodiceRipa3				= d[ "Ripartizione3"].ToString() ;
				// A null DataMisura leaves the date fields as the new row object starts them.
				if( d.IsNull( "DataMisura") == false )
				{
					VectRigoInput[p].DataMisura.Set(Convert.ToDateTime( d[ "DataMisura"])) ;
					VectRigoInput[p].OldDataMisura.Set(Convert.ToDateTime( d[ "DataMisura"])) ;
					VectRigoInput[p].DataMisuraDateTime = Convert.ToDateTime( d[ "DataMisura"] ) ;
				}
			}
			_ptrDlgWinDeleteRegistrazioniLibri.grdElencoRegistrazioni.ItemsSource	= VectRigoInput ;
			_ptrDlgWinDeleteRegistrazioniLibri.grdElencoRegistrazioni.RefreshData() ;
		}
		//-----------------------------------------------------------------
		protected override void SetClasseSuddArticolo( string c , string s )
		{
			_ptrDlgWinDeleteRegistrazioniLibri.txtBlockClasseArticolo.Text	= c ;
			_ptrDlgWinDeleteRegistrazioniLibri.txtBlockSuddArticolo.Text		= s ;
		}
		//--------------------------------------------------------------
		protected override void SetDescrArticolo( string s )
		{
			_ptrDlgWinDeleteRegistrazioniLibri.txtBlockDescrArticolo.Text	= s ;
		}
		//-------------------------------------------------------------
		protected override void SetDescrSuddArticolo( string s )
		{
			_ptrDlgWinDeleteRegistrazioniLibri.txtBlockDescrSuddArticolo.Text	= s  ;
		}
		//--------------------------------------------------------------
		protected override void SetDescrRipa( int l , string s )
		{
			// Levels 1 and 2 go to their own text blocks; any other value, not only 3, lands in
			// txtBlockRipa3.
			if( l == 1 ) 
				_ptrDlgWinDeleteRegistrazioniLibri.txtBlockRipa1.Text		= s ;
			else
				if( l == 2 )
					_ptrDlgWinDeleteRegistrazioniLibri.txtBlockRipa2.Text	= s  ;
				else
					_ptrDlgWinDeleteRegistrazioniLibri.txtBlockRipa3.Text	= s  ;
		}
		//-----------------------------------------------------------------
		// Rilancia la funzione di caricamento dei dati
		//-----------------------------------------------------------------
		public override void FileToForm()
		{
			CaricaDati() ;
		}
		//-----------------------------------------------------------------
		// Viene gestita la cancellazione dei dati in base al tipo di libro
		//-----------------------------------------------------------------
		//------------------------------------
		// Cambio di libro sul comboBox 
		//------------------------------------
		public void CambioSelezioneTipoLibro()
		{
			CaricaDati() ;
}
         //------------------------------------
        // Cancellazione completa del libro 
        //------------------------------------
        public void CancellazioneCompletaLibro()
		{
			// Nothing is deleted unless the user answers Yes; the combo text names the book in
			// both messages.
			if( DXMessageBox.Show( "Desiderate continuare con la cancellazione completa del libro [ " + _ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.Text + " ] ?", "Conferma", MessageBoxButton.YesNo, MessageBoxImage.Question ) == MessageBoxResult.Yes )
            {
				// Both files use the same index-based filter, e.g. "TipoLibro=2" for the third
				// entry, so every registration of that type is removed from each.
				PtrLavoro.PtrFileCreg.Delete( "TipoLibro=" + _ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.SelectedIndex.ToString() ) ;
				PtrLavoro.PtrFileCdes.Delete( "TipoLibro=" + _ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.SelectedIndex.ToString() ) ;

				// The list is emptied locally instead of reloaded, since no row of the deleted
				// type can remain.
				VectRigoInput.Clear();
				_ptrDlgWinDeleteRegistrazioniLibri.grdElencoRegistrazioni.ItemsSource	= VectRigoInput ;
				_ptrDlgWinDeleteRegistrazioniLibri.grdElencoRegistrazioni.RefreshData() ;

                DXMessageBox.Show("Cancellazione completa del libro [ " + _ptrDlgWinDeleteRegistrazioniLibri.cmbBoxTipoLibro.Text + " ] completata", "Avviso", MessageBoxButton.OK, MessageBoxImage.Information);

            }
        }
		//---------------------------------------------------------
		// Viene gestita la cancellazione delle registrazioni
		//---------------------------------------------------------
		public void EliminaRegistrazioni( ObservableCollectionCore<object> rowsSelected )
		{
			List<int> indiciEliminati = new List<int>() ;
			// Selected rows are matched to VectRigoInput by registration number, not by reference;
			// a selected row with no match is skipped and deletes nothing.
			foreach( RigoDatiModificaCodiceRipartizioni rig in rowsSelected )
			{
				for( int i = 0 ; i < VectRigoInput.Count ; i++ )
				{
					if( VectRigoInput[i].NumeroRegistrazione == rig.NumeroRegistrazione )
					{
						// Each match is deleted from both files by registration number, its index
						// is recorded, and the search stops at the first match.
						PtrLavoro.PtrFileCreg.Delete( "NRegistrazione=" + rig.NumeroRegistrazione.ToString() ) ;
						PtrLavoro.PtrFileCdes.Delete( "NRegistrazione=" + rig.NumeroRegistrazione.ToString() ) ;
						indiciEliminati.Add( i ) ;
						break ;
					}
				}
			}

			// Rimozione dal fondo per non alterare gli indici ancora da rimuovere
			indiciEliminati.Sort() ;
			// E.g. matches found at 4 and then 1 are sorted to [1, 4] and removed as 4, then 1.
			for( int i = indiciEliminati.Count - 1 ; i >= 0 ; i-- )
				VectRigoInput.RemoveAt( indiciEliminati[i] ) ;

			// The grid is rebound only when at least one entry was removed.
			if( indiciEliminati.Count != 0 )
			{
				_ptrDlgWinDeleteRegistrazioniLibri.grdElencoRegistrazioni.ItemsSource	= VectRigoInput ;
				_ptrDlgWinDeleteRegistrazioniLibri.grdElencoRegistrazioni.RefreshData() ;
			}
		}
	}
}
