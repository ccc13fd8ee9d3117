/*
 * Manages the perizie of the current job: it shows the job titles and counts, creates a new
 * perizia, deletes one or all, and lets the user browse and edit the contract data stored for each
 * perizia number. The number on screen lives in txtBlockNContrAttuale; FileToForm, FormToFile and
 * the Prev/Next methods read it to choose which record of PtrFileDatiGeneraliLavoro to load or
 * save. _nTotalePerizie caches the count read at start and is updated by hand after each creation
 * or deletion. InitTextBlockNumeroTotalePerizie and EnabledBottoni redraw counters, spinner limits
 * and buttons from that count. Creation and deletion run inside ProgressDialog.Execute, with a
 * PeriziaGenerica subclass doing the work.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;

using TsPvtDevExCSharp4 ;
using ElreDex.ProgressDialog;

using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Perizia ;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Dialoghi.Elaborazioni;
using ComWin2016.GestoriInput.Perizia;
using DevExpress.Xpf.Core;



namespace ComWin2016.GestoreDialoghi.Elaborazioni
{
	internal class GestioneDialogoGestionePerizia 
	{
		//-----------------------------------------------------------------
		// Dichiarazioni di variabili e costanti
		//-----------------------------------------------------------------
		private Lavoro							_ptrLavoro ;	
		private DlgWinGestionePerizia			_ptrDlgWinGestionePerizia;
		/// <summary>
		/// Cached perizia count; the display and button states are computed from it, while
		/// FileToFormNext instead rereads the count from the file.
		/// </summary>
		private int								_nTotalePerizie ;	

		/// <summary>
		/// Borders handed to the input manager; index 0 holds null, so the first real border sits
		/// at index 1.
		/// </summary>
		private List<Border>					vectStVarNorm ;

		private GestoreInputDatiContrattoPerizia	inputDatiContrattoPerizia ;
		//-------------------------------------------------------------------
		// Costruttore
		//-------------------------------------------------------------------
		public GestioneDialogoGestionePerizia( DlgWinGestionePerizia ptrW, Lavoro ptr )
		{
			// Order matters: Init nulls the fields before they are assigned,
			// InitTitoliLavoroCorrente sets the current number that FileToForm parses, and
			// InitGestoreInput must create inputDatiContrattoPerizia before FileToForm calls
			// SetDati on it.
			Init();
			_ptrDlgWinGestionePerizia		= ptrW ;
			_ptrLavoro						=	ptr ;

			InitTitoliLavoroCorrente() ;
			InitGestoreInput();			
			FileToForm();
		}
		//-----------------------------------------------------------------
		// Inizializzazioni
		//-----------------------------------------------------------------
		private void Init()
		{
			_ptrDlgWinGestionePerizia		= null ;
			_ptrLavoro						= null ;
			_nTotalePerizie					= 0 ;
		}
		//--------------------------------------------------------------
		private void InitTitoliLavoroCorrente()
		{
			// The four name parts are joined with no separator.
			string stringa = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera1();
			stringa += _ptrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera2();
			stringa += _ptrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera3();
			stringa += _ptrLavoro.PtrFileDatiGeneraliLavoro.GetNomeOpera4();
			_ptrDlgWinGestionePerizia.txtBlockNomeLavoro.Text = _ptrLavoro.NomeLavoro ;
			_ptrDlgWinGestionePerizia.txtBlockDescrLavoro.Text = stringa ;
		
			// Read from the file only here; afterwards GeneraNuovaPerizia and EliminaPerizia keep
			// this field up to date themselves.
			_nTotalePerizie = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie();

			int nSal = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotaleSal() ;

			// The SAL spinner spans 1..nSal with nSal preselected, or 0..0 when there is no SAL;
			// e.g. nSal 3 gives 1–3 showing 3.
			_ptrDlgWinGestionePerizia.spnEditNSalNewPerizia.MinValue = ( nSal == 0 ) ? 0 : 1 ;
			_ptrDlgWinGestionePerizia.spnEditNSalNewPerizia.MaxValue = nSal ;
			_ptrDlgWinGestionePerizia.spnEditNSalNewPerizia.Value =  nSal ;

			InitTextBlockNumeroTotalePerizie( _nTotalePerizie ) ;

			EnabledBottoni();
		}
		//--------------------------------------------------------------
		private void InitTextBlockNumeroTotalePerizie( int nPeri )
		{
			_ptrDlgWinGestionePerizia.txtBlkNTotPerizie.Text = nPeri.ToString() ;
			_ptrDlgWinGestionePerizia.txtBlockNTotPerizie.Text			= nPeri.ToString() ;
			// Each redraw resets the current number to 1, or 0 when there is none; e.g. nPeri 4
			// shows current 1 and a delete spinner of 1..4 preset to 4.
			_ptrDlgWinGestionePerizia.txtBlockNContrAttuale.Text			= ( nPeri == 0 ) ? "0" : "1" ;

			_ptrDlgWinGestionePerizia.spnEDEliminaNPerizia.MinValue = ( nPeri == 0 ) ? 0 : 1 ;
			_ptrDlgWinGestionePerizia.spnEDEliminaNPerizia.MaxValue = nPeri ;
			_ptrDlgWinGestionePerizia.spnEDEliminaNPerizia.Value =  nPeri ;
		}
		//--------------------------------------------------------------
		private void EnabledBottoni()
		{
			// Browsing and delete-all are enabled only when the cached count is above zero.
			_ptrDlgWinGestionePerizia.btnDatiNewContrPrev.IsEnabled = ( _nTotalePerizie == 0 ) ? false : true ;
			_ptrDlgWinGestionePerizia.btnDatiNewContrNext.IsEnabled = ( _nTotalePerizie == 0 ) ? false : true ;

			_ptrDlgWinGestionePerizia.chkBoxEliminaTuttePerizie.IsEnabled = ( _nTotalePerizie == 0 ) ? false : true ;
		}
		//-----------------------------------------------------------------
		// GestoreInput
		//-----------------------------------------------------------------
		private void InitGestoreInput()
		{
			vectStVarNorm = new List<Border>() ;
			vectStVarNorm.Add( null ) ;
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdDataAggContr ) ;
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdDataContr ) ;
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdNumeroaContr ) ;
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdResoEsecutivoDa ) ;
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdVistoInData ) ;
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdDataRegistrazione ) ;
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdLocRegistrContratto ) ;
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdModello ) ;
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdNumero );
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdVolume ) ;
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdTipoAtto ) ;
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdNumeroAtto ) ;
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdDataAtto);
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdImportoCauzione ) ;
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdPolizza ) ;
			vectStVarNorm.Add( _ptrDlgWinGestionePerizia.brdStipPolizza);

			// The group box, canvas and border list are passed as built; FileToForm and FormToFile
			// then use this manager to show and read the contract data.
			inputDatiContrattoPerizia = new GestoreInputDatiContrattoPerizia( _ptrDlgWinGestionePerizia.grpBoxDatiNewContratto , _ptrDlgWinGestionePerizia.cnvNewContratto , vectStVarNorm ) ;
		}
		//-----------------------------------------------------------------
		// Programma
		//-----------------------------------------------------------------
		//------------------------------------
		// FILE TO FORM
		//------------------------------------
		private void FileToForm()
		{
			DatiNuovoContrattoPerizia	d = new DatiNuovoContrattoPerizia() ;

			// The on-screen number selects the record; it is 0 only when the counters were drawn
			// with no perizia.
			int nContratto = Convert.ToInt32( _ptrDlgWinGestionePerizia.txtBlockNContrAttuale.Text ) ;

			// Solo se siamo sopra 0 vanno visualizzati i dati
			if( nContratto != 0 )
			{
				FileDatiGeneraliLavoro dg = _ptrLavoro.PtrFileDatiGeneraliLavoro ;
				d.DataOfferta						= dg.GetDataOfferta( nContratto );
				d.DataContratto						= dg.GetDataContratto( nContratto );
				d.NumeroContratto					= dg.GetNumeroContratto( nContratto ) ;
				d.ResoEsecutivo						= dg.GetResoEsecutivo( nContratto ) ;
				d.VistoInData						= dg.GetVistoInData( nContratto ) ;
				d.DataRegistrazioneContratto		= dg.GetDataRegistrContr( nContratto ) ;
				d.LocalitaRegistrazione				= dg.GetLocRegistrContr( nContratto ) ;
				d.Modello							= dg.GetSerie( nContratto ) ;
				d.Numero							= dg.GetNumero( nContratto ) ;
				d.Volume							= dg.GetVolume( nContratto ) ;
				d.ImportoCauzione					= dg.GetImportoCauzione( nContratto ) ;
				d.TipoNumeroDataCauzione			= dg.GetTipoNumeroDataCauzione( nContratto ) ;
				d.NomeDittaStipulaPolizzaCauzione	= dg.GetNomeDittaStipulaPolizzaCauzione( nContratto ) ;
				d.TipoAttoApprovazionePerizia		= dg.GetTipoAttoApprovazionePerizia( nContratto ) ;
				d.NumeroAttoApprovazionePerizia		= dg.GetNumeroAttoApprovazionePerizia( nContratto ) ;
				d.DataAttoApprovazionePerizia		= dg.GetDataAttoApprovazionePerizia( nContratto ) ;
			}

			// With number 0 the new DatiNuovoContrattoPerizia is passed unfilled, so the inputs
			// receive its default values.
			inputDatiContrattoPerizia.SetDati( d ) ;
		}
		//-------------------------------------------------------
		// Viene aggiunta una nuova perizia
		//-------------------------------------------------------
		public void GeneraNuovaPerizia()
		{
			
			// Creation is refused once the cached count equals the limit, because count plus one
			// then exceeds it; the method returns before asking for confirmation.
			if( _nTotalePerizie + 1 > ComWin2016.Calcoli.Definizioni.DefinizioniGenerali.NUMERO_MAX_PERIZIE )
			{
				DXMessageBox.Show( "N.o massimo di perizie che si possono creare è " + ComWin2016.Calcoli.Definizioni.DefinizioniGenerali.NUMERO_MAX_PERIZIE .ToString()+ " !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning) ;
				return ;
			}

			if( DXMessageBox.Show( "Desiderate continuare con la generazione della perizia n.o " + ( _nTotalePerizie + 1 ).ToString() + " ?", "Conferma", MessageBoxButton.YesNo, MessageBoxImage.Question ) == MessageBoxResult.Yes )
            {

				int nSal ;
				PeriziaGenerica perizia = null ;
				// The radio button and spinner are read here, before Execute, and the lambda uses
				// only these locals and _ptrLavoro.
				bool periziaFraComputi = _ptrDlgWinGestionePerizia.rdBrnPeriziaFraComputi.IsChecked.Value ;

				// Se è una perizia Fra computi il numeri di Sal è 0
				if( periziaFraComputi == true )
					nSal = 0 ;
				else
					nSal = ( int ) _ptrDlgWinGestionePerizia.spnEditNSalNewPerizia.Value ;

				ProgressDialog.Execute( null, "Creazione della Perizia n. " + ( _nTotalePerizie + 1 ).ToString() , ( bw ) => 
				{
					// Variant among computi builds a PeriziaVariante with nSal 0; otherwise a
					// PeriziaSuppletiva gets the spinner's SAL number. Both receive the progress
					// worker, the job and the next perizia number.
					if( periziaFraComputi == true )
						perizia = new PeriziaVariante() ;
					else
						perizia = new PeriziaSuppletiva() ;

					perizia.PTRWorker						= bw ;
					perizia.PtrLavoro						= _ptrLavoro ;

					perizia.NumeroPeriziaDaGenerare			= _nTotalePerizie + 1 ;
					perizia.GeneraNuovaPerizia( nSal ) ;

                }, ProgressDialogSettings.WithSubLabel );
				
				// The cached count is raised after Execute returns, without rereading the file,
				// and the counters and buttons are redrawn from it.
				_nTotalePerizie++;
				InitTextBlockNumeroTotalePerizie( _nTotalePerizie ) ;
				EnabledBottoni() ;

				// The message uses the incremented count, which is the number just created.
				DXMessageBox.Show("La perizia N.o " + _nTotalePerizie.ToString() + " è stata creata !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Information);
			}
		}
		//-------------------------------------------------------
		// Viene eliminata il contratto selezionato
		//-------------------------------------------------------
		public void EliminaPerizia()
		{
			// Deletion is refused when the cached count is zero or when, for a single deletion,
			// the spinner is at 0.
			int nPeriz ;
			int nuovoTotalePerizie ;
			// Controlli personalizzati
			if( _nTotalePerizie == 0 || ( _ptrDlgWinGestionePerizia.chkBoxEliminaTuttePerizie.IsChecked.Value == false && _ptrDlgWinGestionePerizia.spnEDEliminaNPerizia.Value == 0 ) )
			{
                DXMessageBox.Show("Non vi sono perizie da eliminare !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning );
                return ;
			}

			string d1 ;
			string d2 ;
			if( _ptrDlgWinGestionePerizia.chkBoxEliminaTuttePerizie.IsChecked.Value == true )
			{
				// For delete-all, 100 is passed as the number to RipristinaLavoroPerizia, and the
				// same 100 is tested below to show a total of 0.
				nPeriz		= 100 ;
				nuovoTotalePerizie = 0 ; 
				d1			= "Desiderate continuare con l'eliminazione di tutte le perizie ?" ;
				d2			= "Eliminazione delle perizie terminata !" ;
			}
			else
			{
				nPeriz		= ( int ) _ptrDlgWinGestionePerizia.spnEDEliminaNPerizia.Value ;
				// Single deletion sets the cached total to the picked number minus one.
				nuovoTotalePerizie = nPeriz - 1 ;
				d1			= "Desiderate continuare con l'eliminazione della perizia n. " + nPeriz.ToString() + " ?"  ;
				d2			= "Eliminazione della perizia n. " + nPeriz.ToString() + " terminata !" ;
			}

			if( DXMessageBox.Show( d1, "Conferma", MessageBoxButton.YesNo, MessageBoxImage.Question ) == MessageBoxResult.Yes )
            {
				// The cached count changes as soon as the user confirms, before the deletion runs.
				_nTotalePerizie = nuovoTotalePerizie ;

				PeriziaGenerica	perizia = null ;
				ProgressDialog.Execute( null, "Eliminazione delle perizie", ( bw ) => 
				{
					// RipristinaLavoroPerizia does the deletion and receives the chosen number, or
					// 100, through NumeroPeriziaDaGenerare.
					perizia								= new ComWin2016.Calcoli.Perizia.RipristinaLavoroPerizia() ;
					perizia.PTRWorker					= bw ;
					perizia.PtrLavoro					= _ptrLavoro ;

					perizia.NumeroPeriziaDaGenerare		= nPeriz ;

					perizia.EliminaPerizia() ;
                }, ProgressDialogSettings.WithSubLabel );
			
				// Displayed total after a single delete is the deleted number minus one, e.g.
				// deleting number 2 of 3 shows 1; this matches the cached total set above.
				InitTextBlockNumeroTotalePerizie( ( nPeriz == 100 ) ? 0 : nPeriz - 1 ) ;
				// Button states use the already updated cached count; e.g. after delete-all they
				// are all disabled.
				EnabledBottoni();

				DXMessageBox.Show( d2, "Avviso", MessageBoxButton.OK, MessageBoxImage.Information );
			}
			
			return ;
		}
		//---------------------------------------------------------------
		// Viene salvato l'oggetto
		//---------------------------------------------------------------
		public void FormToFile()
        {
			// Saves into the record whose number is on screen, mirroring FileToForm field by
			// field; a field added to one method needs the matching Get or Set call in the other.
			int nContr = Convert.ToInt32( _ptrDlgWinGestionePerizia.txtBlockNContrAttuale.Text ) ;
			FileDatiGeneraliLavoro dg = _ptrLavoro.PtrFileDatiGeneraliLavoro  ;

			DatiNuovoContrattoPerizia	d = new DatiNuovoContrattoPerizia() ;
			inputDatiContrattoPerizia.GetDati( d ) ;

			dg.SetDataOfferta( d.DataOfferta , nContr );
			dg.SetDataContratto( d.DataContratto , nContr );
			dg.SetNumeroContratto( d.NumeroContratto, nContr );
			dg.SetResoEsecutivo( d.ResoEsecutivo , nContr );
			dg.SetVistoInData( d.VistoInData , nContr );
			dg.SetDataRegistrContr( d.DataRegistrazioneContratto , nContr );
			dg.SetLocRegistrContr( d.LocalitaRegistrazione , nContr );
			dg.SetSerie( d.Modello , nContr );
			dg.SetNumero( d.Numero, nContr );
			dg.SetVolume( d.Volume , nContr );
			dg.SetImportoCauzione( d.ImportoCauzione , nContr );
			dg.SetTipoNumeroDataCauzione( d.TipoNumeroDataCauzione , nContr );
			dg.SetNomeDittaStipulaPolizzaCauzione( d.NomeDittaStipulaPolizzaCauzione , nContr );
			dg.SetTipoAttoApprovazionePerizia( d.TipoAttoApprovazionePerizia , nContr );
			dg.SetNumeroAttoApprovazionePerizia( d.NumeroAttoApprovazionePerizia , nContr );
			dg.SetDataAttoApprovazionePerizia( d.DataAttoApprovazionePerizia , nContr );
		}
		//-------------------------------------------------------
		// Funzioni di spostamento in avanti e indietro fra
		// le varie perizie
		//-------------------------------------------------------
        public void FileToFormPrev()
		{
			// Steps back and clamps at 1; e.g. from 1 it goes to 0, is set back to 1, and the same
			// perizia is reloaded.
			int nContr = Convert.ToInt32( _ptrDlgWinGestionePerizia.txtBlockNContrAttuale.Text ) ;
			nContr -- ;
			if( nContr <= 0 )
				nContr = 1 ;
			_ptrDlgWinGestionePerizia.txtBlockNContrAttuale.Text = nContr.ToString() ;
			FileToForm();
		}
        //-------------------------------------------------------
        public void FileToFormNext()
		{
			int nContr = Convert.ToInt32( _ptrDlgWinGestionePerizia.txtBlockNContrAttuale.Text ) ;
			// The upper bound is reread from the file, not taken from _nTotalePerizie; e.g. at 3
			// of 3 the number becomes 4 and is clamped back to 3.
			int nCMax = _ptrLavoro.PtrFileDatiGeneraliLavoro.GetNumeroTotalePerizie() ;
			nContr ++ ;
			if( nContr > nCMax )
				nContr = nCMax ;

			_ptrDlgWinGestionePerizia.txtBlockNContrAttuale.Text = nContr.ToString() ;
			FileToForm();
		}
	}
}
