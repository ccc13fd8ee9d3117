/*
 * Loads article price rows for one price column at a time into cached DataTables, binds them to
 * the edit grid, recalculates a row's related price fields after each cell edit, and writes the
 * changed rows back to the store. RiempiTabellaQueryArticoli fills a column's table from the
 * database only on first use and rebinds grid columns 3 to 9 to that column's field names, so
 * edits made in one column stay in memory when the user switches to another. RielaboraRigoInput
 * works on the column loaded last and flags the edited row. AvviaSalvataggio then saves every row
 * flagged in any column and reloads the article shown in the open registration panels of the
 * selected work.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;
using ComWin2016.Dialoghi.EpElaborazioni;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.ElencoPrezzi;
using ComWin2016.Calcoli.FilesElencoPrezzi;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Dialoghi.Registrazioni;
using DevExpress.Xpf.Editors;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Dialoghi.Libri;

namespace ComWin2016.GestoreDialoghi.EpElaborazioni
{
    /// <summary>
    /// Holds one cached table per price column plus the column currently being edited, both shared
    /// by the load, recalculation and save steps.
    /// </summary>
    class GestioneDlgWinModificaPrezziArticoliEP
    {
        private Lavoro _ptrLavoro;
        private DlgWinModificaPrezziArticoliEP _ptrDlgWinModificaPrezziArticoliEP;
        
        /// <summary>
        /// Indexed by price column number; slot 0 is allocated but the loops here start at 1.
        /// </summary>
        private List<DataTable> _vectTable;
        /// <summary>
        /// Suffix used to build field names such as PrezzoNetto2; set on every load, including
        /// loads made without display.
        /// </summary>
        private int _colonnaPrezzi;

        public GestioneDlgWinModificaPrezziArticoliEP(DlgWinModificaPrezziArticoliEP _ptrDlg, Lavoro ptr)
        {
            _ptrDlgWinModificaPrezziArticoliEP = _ptrDlg;

            _ptrLavoro = ptr;
            
            Alloca();
        }


        /// <summary>
        /// Uses &lt;= so there are NUMEROPREZZI + 1 slots and each index equals its price column
        /// number, e.g. NUMEROPREZZI of 3 gives slots 0 to 3.
        /// </summary>
        private void Alloca()
        {
            _colonnaPrezzi = 1;
            _vectTable = new List<DataTable>();
            
            for (int i = 0; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
            {
                _vectTable.Add(null);
            }
           

        }

        /// <summary>
        /// Returns true when the slot already holds a table, disposing it and emptying the slot
        /// only if forceDispose is set. A null slot instead gets a new empty table and false is
        /// returned, which callers read as "this table still has to be filled".
        /// </summary>
        private bool DisposeDataTable(int colPrz, bool forceDispose = false)
        {

            bool ret = false;

            if (_vectTable[colPrz] != null)
            {
                if (forceDispose)
                {

                    _vectTable[colPrz].Dispose();
                    _vectTable[colPrz] = null;

                }

                ret = true;
            }
            else
            {
                _vectTable[colPrz] = new DataTable();
            }

            return ret;

        }

        private void RiempiTabellaQueryArticoli(int colPrz, bool displayDati)
        {

            _colonnaPrezzi = colPrz;

            FileDt5Cla ptrFileDt5 = _ptrLavoro.PtrMagazzino.PtrFileDt5Cla;

            // On false the slot now holds an empty table that must be filled. On true the cached
            // table, with any unsaved edits, is reused without touching the database.
            bool esito = DisposeDataTable(colPrz);

            if (!esito)
            {

                // The database is opened only for a fill and is closed further down under the same
                // condition, so opens and closes stay paired.
                _ptrLavoro.OpenDataBase();
                
                ptrFileDt5.ElencoArticoliModificaPrezzi(_vectTable[colPrz], _ptrLavoro.SuddivisioniNumeriche, colPrz);
            }
            


            if (displayDati)
            {
                // Rebinds the fixed grid columns to the chosen price column, e.g. colPrz 2 binds
                // column 3 to PREZZONETTO2 and column 8 to PREZZOTOT2.
                _ptrDlgWinModificaPrezziArticoliEP.grdCtrlModificaPrezzi.Columns[3].FieldName = "PREZZONETTO" + colPrz.ToString();
                _ptrDlgWinModificaPrezziArticoliEP.grdCtrlModificaPrezzi.Columns[4].FieldName = "PERCSICUREZZA" + colPrz.ToString();
                _ptrDlgWinModificaPrezziArticoliEP.grdCtrlModificaPrezzi.Columns[5].FieldName = "PREZZOSICUREZZA" + colPrz.ToString();
                _ptrDlgWinModificaPrezziArticoliEP.grdCtrlModificaPrezzi.Columns[6].FieldName = "PERCMANOOPERA" + colPrz.ToString();
                _ptrDlgWinModificaPrezziArticoliEP.grdCtrlModificaPrezzi.Columns[7].FieldName = "PREZZOMANOOPERA" + colPrz.ToString();
                _ptrDlgWinModificaPrezziArticoliEP.grdCtrlModificaPrezzi.Columns[8].FieldName = "PREZZOTOT" + colPrz.ToString();
                _ptrDlgWinModificaPrezziArticoliEP.grdCtrlModificaPrezzi.Columns[9].FieldName = "DECIMALIPREZZO" + colPrz.ToString();

                _ptrDlgWinModificaPrezziArticoliEP.grdCtrlModificaPrezzi.ItemsSource = _vectTable[colPrz];
                _ptrDlgWinModificaPrezziArticoliEP.grdCtrlModificaPrezzi.RefreshData();
                _ptrDlgWinModificaPrezziArticoliEP.grdCtrlModificaPrezzi.ClearGrouping();
                _ptrDlgWinModificaPrezziArticoliEP.treeListViewEArticoli.ExpandAllNodes();
            }

            if (!esito)
            {

                _ptrLavoro.CloseDataBase();
            }
        }

        /// <summary>
        /// Maps an edited field name to the recalculation case by substring, ignoring the column
        /// suffix, e.g. PERCSICUREZZA3 gives 2. It returns -1 for names it does not know. The match
        /// is case-sensitive, so it relies on the uppercase field names bound in
        /// RiempiTabellaQueryArticoli.
        /// </summary>
        private int TipoCampoInEsame(string nCampo)
        {



            if (nCampo.IndexOf("PREZZONETTO") != -1)
            {
                return 1;
            }
            if (nCampo.IndexOf("PERCMANOOPERA") != -1)
            {
                return 4;
            }
            if (nCampo.IndexOf("PREZZOMANOOPERA") != -1)
            {
                return 5;
            }
            if (nCampo.IndexOf("PERCSICUREZZA") != -1)
            {
                return 2;
            }
            if (nCampo.IndexOf("PREZZOSICUREZZA") != -1)
            {
                return 3;
            }
            if (nCampo.IndexOf("PREZZOTOT") != -1)
            {
                return 6;
            }
            if (nCampo.IndexOf("DECIMALIPREZZO") != -1)
            {
                return 7;
            }

            return -1;
        }

        private void RielaboraRigoInput(CellValue cella)
        {
            // ho modificato la cella del prezzo elenco ora implemento il calcolo di tutto il rigo
            DataRow rigoPrezzi = ((DataRowView)(cella.Row)).Row;
            // Values are read with mixed-case names while the grid binds uppercase ones; DataRow
            // lookup by column name falls back to a case-insensitive match, so both refer to the
            // same columns.
            string misura = rigoPrezzi["ClasseBreve"].ToString();

            // The work's labour calculation type is passed so that the PrezzoArticolo
            // recalculations follow the work's settings.
            PrezzoArticolo prezzi = new PrezzoArticolo(_ptrLavoro.TipoCalcoloManoOperaScorporata);

            prezzi.PrezzoNetto = Convert.ToDouble(rigoPrezzi["PrezzoNetto" + _colonnaPrezzi.ToString()]);
            prezzi.PercentualeManoOpera = Convert.ToDouble(rigoPrezzi["PercManoOpera" + _colonnaPrezzi.ToString()]);
            prezzi.PrezzoManoOpera = Convert.ToDouble(rigoPrezzi["PrezzoManoOpera" + _colonnaPrezzi.ToString()]);
            prezzi.PercentualeSicurezza = Convert.ToDouble(rigoPrezzi["PercSicurezza" + _colonnaPrezzi.ToString()]);
            prezzi.PrezzoSicurezza = Convert.ToDouble(rigoPrezzi["PrezzoSicurezza" + _colonnaPrezzi.ToString()]);
            prezzi.PrezzoTotale = Convert.ToDouble(rigoPrezzi["PrezzoTot" + _colonnaPrezzi.ToString()]);

      
            prezzi.DecimaliValuta = Convert.ToInt32(rigoPrezzi["DecimaliPrezzo" + _colonnaPrezzi.ToString()]);

            // AvviaSalvataggio uses this flag to pick the rows to save. It is set before the
            // switch, so an edit to DecimaliPrezzo, which has no case below, still flags the row
            // and writes its values back unchanged.
            rigoPrezzi["NVerbNewPrezzo"] = 1;  // sono stati modificati i valori

            switch (TipoCampoInEsame(cella.Property))
            {
                case 1:
                    
                    // The total is rebuilt from the new net price and the safety amount read from
                    // the row, before any safety recalculation below.
                    prezzi.PrezzoTotale = prezzi.PrezzoNetto + prezzi.PrezzoSicurezza;
                    if (prezzi.PercentualeSicurezza != 0)
                    {

                        // SommaOneriSicurezza picks which of the two safety calculations is
                        // applied; the same choice repeats in cases 2, 3 and 6.
                        if (!_ptrLavoro.SommaOneriSicurezza)
                        {
                            prezzi.ElaboraPrezzoSicurezza(prezzi.PercentualeSicurezza);
                        }
                        else
                        {
                            prezzi.ElaboraPrezzoSicurezzaInPiu(prezzi.PercentualeSicurezza);
                        }

                    }

                    if (prezzi.PercentualeManoOpera != 0)
                    {
                        prezzi.ElaboraPrezzoManoOpera();
                      
                    }

                    break;

                case 2:

                    if (prezzi.PercentualeSicurezza != 0)
                    {

                        if (!_ptrLavoro.SommaOneriSicurezza)
                        {
                            prezzi.ElaboraPrezzoSicurezza(prezzi.PercentualeSicurezza);
                        }
                        else
                        {
                            prezzi.ElaboraPrezzoSicurezzaInPiu(prezzi.PercentualeSicurezza);
                        }

                    }
                    else
                    {
                        // A zero percentage clears the safety amount so that the two values stay
                        // consistent.
                        prezzi.PrezzoSicurezza = 0;
                    }

                    if (prezzi.PercentualeManoOpera != 0)
                    {
                        prezzi.ElaboraPrezzoManoOpera();
                      
                    }

                    break;

                case 3:

                    // The edited safety amount drives the percentage here, the reverse of case 2;
                    // a zero amount zeroes the percentage.
                    if (prezzi.PrezzoSicurezza != 0)
                    {

                        if (!_ptrLavoro.SommaOneriSicurezza)
                        {
                            prezzi.ElaboraPercentualeSicurezza();
                        }
                        else
                        {
                            prezzi.ElaboraPercentualeSicurezzaInPiu();
                        }

                    }
                    else
                    {
                        prezzi.PercentualeSicurezza = 0;
                    }

                    if (prezzi.PercentualeManoOpera != 0)
                    {
                        prezzi.ElaboraPrezzoManoOpera();
                    }

                    break;

                case 4:
                    // A zero labour percentage clears the labour amount; any other value
                    // recalculates it.
                    if (prezzi.PercentualeManoOpera != 0)
                    {
                        prezzi.ElaboraPrezzoManoOpera();
                    }
                    else
                    {
                        prezzi.PrezzoManoOpera = 0;
                    }
          
                    break;
                case 5:
                    // The edited labour amount derives the percentage back; a zero amount zeroes
                    // it.
                    if (prezzi.PrezzoManoOpera != 0)
                    {
                        prezzi.ElaboraPercentualeManoOpera();
                    }
                    else
                    {
                        prezzi.PercentualeManoOpera = 0;
                    }

                    break;
                case 6: // prezzotot modifica il prezzo del netto, mentre debbo calcolare il prezzo a meno della percentuale dela sicurezza

                    if (prezzi.PercentualeSicurezza != 0)
                    {

                        if (!_ptrLavoro.SommaOneriSicurezza)
                        {
                            prezzi.ElaboraPrezzoSicurezza(prezzi.PercentualeSicurezza);
                        }
                        else
                        {
                            prezzi.ElaboraPrezzoSicurezzaInPiu(prezzi.PercentualeSicurezza);
                        }

                    }
                    else
                    {

                        // With no safety percentage the whole total becomes the net price.
                        prezzi.PrezzoNetto = prezzi.PrezzoTotale;

                    }

                    if (prezzi.PercentualeManoOpera != 0)
                    {
                        prezzi.ElaboraPrezzoManoOpera();
                   
                    }


                    break;
            }

            // All seven values are written back, even those the chosen case left unchanged.
            rigoPrezzi["PrezzoNetto" + _colonnaPrezzi.ToString()] = prezzi.PrezzoNetto;
            rigoPrezzi["PercManoOpera" + _colonnaPrezzi.ToString()] = prezzi.PercentualeManoOpera;
            rigoPrezzi["PrezzoManoOpera" + _colonnaPrezzi.ToString()] = prezzi.PrezzoManoOpera;
            rigoPrezzi["PercSicurezza" + _colonnaPrezzi.ToString()] = prezzi.PercentualeSicurezza;
            rigoPrezzi["PrezzoSicurezza" + _colonnaPrezzi.ToString()] = prezzi.PrezzoSicurezza;
            rigoPrezzi["PrezzoTot" + _colonnaPrezzi.ToString()] = prezzi.PrezzoTotale;
            rigoPrezzi["DecimaliPrezzo" + _colonnaPrezzi.ToString()] = prezzi.DecimaliValuta;
           
        }

        #region Metodi Richiamabili Esternamente
        /// <summary>
        /// Metodo di inizializzazione campi di editazione
        /// </summary>
        public void InitCampiEdit(int colPrz, bool displayDati)
        {
            // Switching to a column that is already cached only rebinds the grid, keeping its
            // pending edits.
            RiempiTabellaQueryArticoli(colPrz, displayDati);
           


        }
        
        /// <summary>
        /// Metodo che forza la pulizia delle datatable temporanee
        /// </summary>
        public void DisposeDati()
        {

            // Loaded slots are disposed and set to null, while slots that were never loaded get an
            // empty table, because DisposeDataTable creates one for a null slot.
            for (int i = 1; i <= DefinizioniGenerali.NUMEROPREZZI; i++)
            {
                DisposeDataTable(i, true);
            }
        }


        /// <summary>
        /// Refreshing after the recalculation makes the grid show the derived cells as well as the
        /// edited one.
        /// </summary>
        public void ElaboraRigo(CellValue cella)
        {

            RielaboraRigoInput(cella);
            _ptrDlgWinModificaPrezziArticoliEP.grdCtrlModificaPrezzi.RefreshData();

        }

        /// <summary>
        /// Metodo di avvio della routine di salvataggio
        /// </summary>
        public void AvviaSalvataggio()
        {
            // The save loop runs inside a progress dialog that shows the given message.
            ElreDex.ProgressDialog.ProgressDialog.Execute(null, "Attendere : Aggiornamento dei prezzi in corso", (bw) =>
            {
                int nRig, nPrz;

                bool trovato;

                // A single instance is reused: every saved row overwrites its keys and all of its
                // price columns before AggiornaPrezziUnitari is called.
                DatiFileDt5Cla newDati = new DatiFileDt5Cla(_ptrLavoro.TipoCalcoloManoOperaScorporata);



                // Rows are matched across columns by index, so every table from 1 to NUMEROPREZZI
                // must be loaded and hold the same rows in the same order as table 1.
                for (nRig = 0; nRig < _vectTable[1].Rows.Count; nRig++)
                {
                    trovato = false;

                    for (nPrz = 1; nPrz <= DefinizioniGenerali.NUMEROPREZZI; nPrz++)
                    {
                        // A flag in any column saves the whole row, e.g. a row edited only in
                        // column 2 still has every column's prices sent.
                        if (Convert.ToInt32(_vectTable[nPrz].Rows[nRig]["NVerbNewPrezzo"]) == 1)
                        {
                            trovato = true;
                            break;
                        }
                    }

                    if (trovato)
                    {


                        // Article keys are taken from table 1 only, since the rows line up across
                        // the tables.
                        newDati.ClasseLunga = _vectTable[1].Rows[nRig]["ClasseLunga"].ToString();
                        newDati.Suddivisione1 = Convert.ToInt32(_vectTable[1].Rows[nRig]["Suddivisione1"]);

                        for (nPrz = 1; nPrz <= DefinizioniGenerali.NUMEROPREZZI; nPrz++)
                        {
                            newDati.AssignPrezzo((_vectTable[nPrz].Rows[nRig]), nPrz);
                        }

                        _ptrLavoro.PtrMagazzino.PtrFileDt5Cla.AggiornaPrezziUnitari(newDati);


                    }
                }
            }, ElreDex.ProgressDialog.ProgressDialogSettings.WithSubLabel);

            // occorre modificare il prezzo anche nella form aperta
            bool isDirect = false;

            // ricerca sul vettore delle pagine aperte per questo lavoro
            foreach (DatiFormAperta datiForm in MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].VettoreFormAperte)
            {

                // Only open forms with exactly this name are refreshed.
                if (string.Compare(datiForm.NomeForm, "UCtrlMainRegistrazioni") == 0)
                {

                    
                    // The article code shown in the price list panel; an empty code means nothing
                    // is reloaded there.
                    string displayText = ((UCtrlMainRegistrazioni)datiForm.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.txtEDClasse.Text.Trim();
                    
                    if (!string.IsNullOrEmpty(displayText))
                    {
                        if (((UCtrlMainRegistrazioni)datiForm.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.PtrGstDlgElencoPrezzi.FlagVociElementari && isDirect)
                        {
                            ((UCtrlMainRegistrazioni)datiForm.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.PtrGstDlgElencoPrezzi.EditDatiArticolo(displayText, true);
                        }
                        else
                        {
                            if (!((UCtrlMainRegistrazioni)datiForm.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.PtrGstDlgElencoPrezzi.FlagVociElementari && !isDirect)
                            {
                                ((UCtrlMainRegistrazioni)datiForm.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUCtrlElencoPrezzi.PtrGstDlgElencoPrezzi.EditDatiArticolo(displayText, false);
                            }
                        }
                    }
                   

                    // The same panel's book registrations control refreshes its item display.
                    displayText = ((UCtrlMainRegistrazioni)datiForm.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtBlockClasseArticolo.Text.Trim();

                    if (!string.IsNullOrEmpty(displayText))
                    {

                        string displaySudd = ((UCtrlMainRegistrazioni)datiForm.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtBlockDescrSuddArticolo.Text.Trim();

                        if (!string.IsNullOrEmpty(displaySudd))
                        {
                            // Keeps the text before the first " - ", e.g. "3 - text" gives "3".
                            // Non-empty text must contain that separator, otherwise Substring
                            // receives -1 and throws.
                            displaySudd = displaySudd.Substring(0, displaySudd.IndexOf(" - ")).Trim();
                        }

                        int nSudd = UtilityDialoghiVari.NumeroSuddivisione(displaySudd);
                        // An empty book number field gives 0; any other text must be numeric, or
                        // Convert.ToInt32 throws.
                        int nLib = string.IsNullOrEmpty(((UCtrlMainRegistrazioni)datiForm.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtEdNumeroLibro.Text) ? 0 : Convert.ToInt32(((UCtrlMainRegistrazioni)datiForm.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.txtEdNumeroLibro.Text);

                        ((UCtrlMainRegistrazioni)datiForm.PtrUserControl).PTRGestioneDlgInputEpAndMisure.PTRUcRegistrazioniLibro.PtrGestioneDialogoRedazLibro.DisplayDatiRegistrazione(displayText, nSudd, displaySudd, nLib, true);


                    }
                }
            }
        }

        #endregion
    }
}
