/*
 * Two page managers copy data between the general work file (FileDatiGeneraliLavoro) and the
 * controls of two dialog pages. Each one keeps the page and the Lavoro passed to its constructor,
 * fills the controls in FileToForm, writes them back in FormToFile, and drops its references in
 * DisposeDati. The price-analysis manager also loads the rounding table from the database into a
 * lookup editor, and keeps six rounding rows in vectArrot between the load and the save. When any
 * deduction, advance or deposit amount is nonzero and no withholdings exist yet, the contract
 * manager creates one withholding row per SAL, stores them, and reloads the withholdings page.
 */
using ComWin2016.Calcoli.Appoggio;
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Dialoghi.DatiGenLavoro;
using ComWin2016.Files.ABase;
using ComWin2016.GestoriInput;
using ComWin2016.GestoriInput.DtgLavoro;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using System;
using TsLibreriaGenericaCSharp.ConversioneValori;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ElreDex.Date;
using ElreDex.ProgressDialog;
using TsPvtDevExCSharp4.GestoreInput;


namespace ComWin2016.GestoreDialoghi.DtgLavoro
{
    /// <summary>
    /// Drives the price-analysis page: the two percentage surcharges with their descriptions, and
    /// six rounding rules, each a rounding-table code plus a FinoA threshold.
    /// </summary>
    internal class GestorePaginaDlgPageDtgAnalisiPrezzi
    {
        DlgPageDtgAnalisiPrezzi ptrDlgPageDtgAnalisiPrezzi = null;
        Lavoro _ptrLavoroAttuale = null;
        private Lavoro PtrLavoroAttuale
        {
            get
            {
                return _ptrLavoroAttuale;
            }
        }

        /// <summary>
        /// The index equals the input row number, so slot 0 is null and rows 1 and 2 map to the
        /// brdFinoA and brdArrotA borders.
        /// </summary>
        List<Border> vectStatic;                            //static sono le righe con colore di sfondo

        /// <summary>
        /// Built once in AllocaGestoreInput on the page's group box and canvas; DisposeDati removes
        /// its controls.
        /// </summary>
        GestoreInputArrotondaPrezziAP inputArrotondaPrezziAP= null;
        /// <summary>
        /// Slot 0 is a null placeholder and slots 1 to 6 hold the rules, so FormToFile can index it
        /// directly by rule number.
        /// </summary>
        List<RigoArrotondaPrezzoCalcolatoAP> vectArrot= null;

        public GestorePaginaDlgPageDtgAnalisiPrezzi(DlgPageDtgAnalisiPrezzi ptr,Lavoro ptrLav)
        {
            _ptrLavoroAttuale = ptrLav;
            ptrDlgPageDtgAnalisiPrezzi = ptr;
            // Must run before any other method, because FileToForm and FormToFile both use
            // inputArrotondaPrezziAP.
            AllocaGestoreInput();
            vectArrot = new List<RigoArrotondaPrezzoCalcolatoAP>();   
        }
        /// <summary>
        /// Fills vectStatic first, because the input handler is built on that list of row borders.
        /// </summary>
        private void AllocaGestoreInput()
        {
            vectStatic = new List<Border>();

            //inizializzo vettore bordi
            vectStatic.Add(null);   //(rigo 0)
            vectStatic.Add(ptrDlgPageDtgAnalisiPrezzi.brdFinoA);              //(rigo 1)
            vectStatic.Add(ptrDlgPageDtgAnalisiPrezzi.brdArrotA);              //(rigo 2)

            // The handler receives the border list, not copies, so the null in slot 0 and the
            // order of the rows matter to it.
            inputArrotondaPrezziAP = new GestoreInputArrotondaPrezziAP(ptrDlgPageDtgAnalisiPrezzi.grpBoxInput,ptrDlgPageDtgAnalisiPrezzi.canvasInput,vectStatic);
        }
        //   Nel codice sorgente di File to Form
        //   Form to File faccio riferimento a campi di tabelle direttamente e 
        //   non faccio riferimeno all'entit√† dato di base
        //
        //   TfileArrotonda01, che deriva da TfileBase
        private void AssegnaDataSourceArrotonda()
        {
            // Reads every row returned by the default query of the rounding table and gives that
            // list to the lookup editor, all while the database is open.
            PtrLavoroAttuale.OpenDataBase();

            // This local list shadows the vectArrot field and only carries the rounding-table
            // records for the lookup.
            List<DatiFileArrotonda01> vectArrot = new List<DatiFileArrotonda01>();

            FileArrotonda01 _fileArrotonda01 = PtrLavoroAttuale.PtrMagazzino.PtrFileArrotonda01;
            _fileArrotonda01.QueryDefault();


            // The transaction on connection 0 is registered before the command and reader that use
            // slot 0.
            _fileArrotonda01.AddTransazione(PtrLavoroAttuale.PtrAllocaDB.GetPtrConnessioneSQLiteNetCSharp(0).StartTransazione());


            _fileArrotonda01.AddCommand(0, _fileArrotonda01.StringaQueryDefault);
            _fileArrotonda01.AddSQLiteDataReader(0);

            // Each Read advances reader 0. A new record is appended and LeggiRecord fills that
            // last element, so an empty table leaves the list empty.
            while (_fileArrotonda01.VectSQLiteDataReader[0].Read())
            {
                vectArrot.Add(new DatiFileArrotonda01());
                _fileArrotonda01.LeggiRecord(vectArrot[vectArrot.Count - 1], 0);
            }

            // Releases the query resources for slot 0 before the list is handed on and the
            // database is closed.
            _fileArrotonda01.DisposeQuery(0, true, true, true, true);

            //Assegno direttamente alla griglia 
            //perchÈ posso passare direttamente al
            //metodo SetDataSourceLookUpEdit
            inputArrotondaPrezziAP.SetDataSourceLookUpEdit(vectArrot);

            // Pairs with the OpenDataBase at the start of the method. An exception in between
            // skips this call.
            PtrLavoroAttuale.CloseDataBase();

        }
        /// <summary>
        /// Loads the lookup rows, the two surcharge fields and the six rounding rules, then passes
        /// the rules to the input handler.
        /// </summary>
        public void FileToForm()
        {
            // Runs first, so the list of rounding codes is already in the lookup editor when
            // SetDati assigns codes below.
            AssegnaDataSourceArrotonda();
            string stringaCodi = "";
            double finoA = 0;

            FileDatiGeneraliLavoro _datiGenLav = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;

            ptrDlgPageDtgAnalisiPrezzi.txtEditDescrSpeseGenerali.Text = _datiGenLav.GetDescrizioneSpeseGeneraliAp();
            // The percentage is shown in the current culture's format, and FormToFile parses that
            // text back.
            ptrDlgPageDtgAnalisiPrezzi.txtPercMaggSpeseGen.Text = _datiGenLav.GetPercentualeSpeseGeneraliAp().ToString();

            ptrDlgPageDtgAnalisiPrezzi.txtEdirDescrUtiliImpresa.Text = _datiGenLav.GetDescrizioneUtiliImpresaAp();
            ptrDlgPageDtgAnalisiPrezzi.txtPercMaggUtiliImpresa.Text = _datiGenLav.GetPercentualeUtiliImpresaAp().ToString();

            // Appends to the field without clearing it, so the placeholder and rows 1 to 6 land at
            // indexes 0 to 6 only when the list starts empty.
            vectArrot.Add(null);
            for(int i=1; i<=6; i++)
            {
                vectArrot.Add(new RigoArrotondaPrezzoCalcolatoAP());
                // stringaCodi and finoA are reused on each pass. Their values are copied into row
                // i before the next call overwrites them.
                _datiGenLav.GetCodiceArrotondamentoPrezziAp(i, ref  stringaCodi, ref  finoA);
                vectArrot[i].CodiceTabArrotonda = stringaCodi;
                vectArrot[i].FinoA = finoA;
            }
            inputArrotondaPrezziAP.SetDati(vectArrot);
        }
        /// <summary>
        /// Writes the texts and percentages first, then reads the six rules back from the handler
        /// and stores them by rule number.
        /// </summary>
        public void FormToFile()    
        {
            FileDatiGeneraliLavoro _datiGenLav = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;

            _datiGenLav.SetDescrizioneSpeseGeneraliAp(ptrDlgPageDtgAnalisiPrezzi.txtEditDescrSpeseGenerali.Text);
            _datiGenLav.SetPercentualeSpeseGeneraliAp(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgAnalisiPrezzi.txtPercMaggSpeseGen.Text)));

            _datiGenLav.SetDescrizioneUtiliImpresaAp(ptrDlgPageDtgAnalisiPrezzi.txtEdirDescrUtiliImpresa.Text);
            _datiGenLav.SetPercentualeUtiliImpresaAp(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgAnalisiPrezzi.txtPercMaggUtiliImpresa.Text)));

            // Reads the edited rules into vectArrot. The loop then reads indexes 1 to 6, which the
            // list holds after FileToForm has run.
            inputArrotondaPrezziAP.GetDati(vectArrot);
            for(int i=1; i<=6; i++)
            {
                _datiGenLav.SetCodiceArrotondamentoPrezziAp(i, vectArrot[i].CodiceTabArrotonda, vectArrot[i].FinoA);
            }
        }
        /// <summary>
        /// After this call the manager cannot be reused. Every field is null, so any later
        /// FileToForm or FormToFile fails.
        /// </summary>
        public void DisposeDati()
        {
            ptrDlgPageDtgAnalisiPrezzi = null;
            _ptrLavoroAttuale = null;
            vectArrot.Clear();
            vectArrot = null;
            vectStatic.Clear();
            vectStatic = null;
            // Runs after the lists are cleared but before its own reference is dropped, so the
            // handler can still remove its controls from the page.
            inputArrotondaPrezziAP.RemoveControlli();
            inputArrotondaPrezziAP = null;
        }
    }
    /// <summary>
    /// Drives the contract page: contract and registration data, people in charge, deduction and
    /// VAT percentages, advance and deposit data. When needed it also seeds the withholdings for
    /// each SAL.
    /// </summary>
    internal class GestorePaginaDlgPageDtgDatiContratto
    {
        DlgPageDtgDatiContratto ptrDlgPageDtgDatiContratto = null;
        Lavoro _ptrLavoroAttuale = null;
        private Lavoro PtrLavoroAttuale
        {
            get
            {
                return _ptrLavoroAttuale;
            }
        }
        public GestorePaginaDlgPageDtgDatiContratto(DlgPageDtgDatiContratto ptr, Lavoro ptrLav)
        {
            _ptrLavoroAttuale = ptrLav;
            ptrDlgPageDtgDatiContratto = ptr;
        }
        /// <summary>
        /// Dates go through AssegnaDataDXDateEdit and numbers through ToString with the current
        /// culture, which FormToFile reads back after turning dots into its decimal separator.
        /// </summary>
        public void FileToForm()
        {
            // Every getter that takes an index is called with 0 here, and FormToFile writes back
            // to the same slot 0.
            FileDatiGeneraliLavoro _datiGenLav = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;
        
            //Modifica del 08/09/2011 inizio dati contrattuali
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgDatiContratto.dtEdDataContra, _datiGenLav.GetDataContratto(0));            
            // Text fields are copied as they are. Dates go through AssegnaDataDXDateEdit, which
            // sets the date editors.
            ptrDlgPageDtgDatiContratto.txtEdNContra.Text = _datiGenLav.GetNumeroContratto(0);
            //Modifica del 25/05/2015
            ptrDlgPageDtgDatiContratto.txtEdResoEsecut.Text = _datiGenLav.GetResoEsecutivo(0);
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgDatiContratto.dtEdVistoInData, _datiGenLav.GetVistoInData(0));
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgDatiContratto.dtEdDataRegistr, _datiGenLav.GetDataRegistrContr(0));
            ptrDlgPageDtgDatiContratto.txtEdLocaRegistr.Text = _datiGenLav.GetLocRegistrContr(0);
            ptrDlgPageDtgDatiContratto.txtEdSerie.Text = _datiGenLav.GetSerie(0);
            ptrDlgPageDtgDatiContratto.txtEdNumero.Text = _datiGenLav.GetNumero(0);
            ptrDlgPageDtgDatiContratto.txtEdVolume.Text = _datiGenLav.GetVolume(0);

            //Modifica del 08/09/2011 fine dati contrattuali
            ptrDlgPageDtgDatiContratto.txtEdDirLav.Text = _datiGenLav.GetDirettoreLav();
            ptrDlgPageDtgDatiContratto.txtEdIngCapo.Text = _datiGenLav.GetIngCapo();
            ptrDlgPageDtgDatiContratto.txtEdRespProc.Text = _datiGenLav.GetResponsabileProcedimento();

            // A value of 0 is shown as "0", and FormToFile parses it back as zero.
            ptrDlgPageDtgDatiContratto.txtEdPercTrattLegge.Text = _datiGenLav.GetTrLeggeSal().ToString();
            ptrDlgPageDtgDatiContratto.txtEdPercTrattInfo.Text = _datiGenLav.GetTrInfortunioSal().ToString();
            ptrDlgPageDtgDatiContratto.txtEdPercTrattCauz.Text = _datiGenLav.GetTrCauzioneSal().ToString();
            ptrDlgPageDtgDatiContratto.txtEdPercIva.Text = _datiGenLav.GetPercIvaSal().ToString();
            ptrDlgPageDtgDatiContratto.txtEdPercAnticipa.Text = _datiGenLav.GetPercAnticipazione().ToString();
            ptrDlgPageDtgDatiContratto.txtEdImpoAnticipa.Text = _datiGenLav.GetImpoAnticipazione().ToString();

            //modifica del 13/11/2013
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgDatiContratto.dtEdDataAnticipa, _datiGenLav.GetDataPagAnticipazione());   
            ptrDlgPageDtgDatiContratto.txtEdAnticipaTipoAttoAmm.Text= _datiGenLav.GetAnticipazioneTipoAttoAmministrativo();
            ptrDlgPageDtgDatiContratto.txtEdAnticipaNAttoAmm.Text = _datiGenLav.GetAnticipazioneNumeroAttoAmministrativo();
            //modifica del 02/07/2013
            ptrDlgPageDtgDatiContratto.txtEdArtContrApp.Text= _datiGenLav.GetNumeroArticoloCauzione();
            // The deposit amount is also one of the six values FormToFile checks before it creates
            // withholdings.
            ptrDlgPageDtgDatiContratto.txtImpoCauz.Text = _datiGenLav.GetImportoCauzione(0).ToString();
            //Modifica del 05/03/2010
            ptrDlgPageDtgDatiContratto.txtEdTipoCauz.Text = _datiGenLav.GetTipoNumeroDataCauzione(0);
            ptrDlgPageDtgDatiContratto.txtEdStipulaCauz.Text = _datiGenLav.GetNomeDittaStipulaPolizzaCauzione(0);            
        }
        /// <summary>
        /// Writes every field back, then, when at least one deduction or amount is nonzero, may
        /// create the default withholdings for all SALs.
        /// </summary>
        public void FormToFile()
        {
            // One TsCsDate is reused for every date. Each Set replaces the previous value before
            // the next setter receives the object.
            TsCsDate _dataCsharp = new TsCsDate();
            FileDatiGeneraliLavoro _datiGenLav = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;
            //Modifica del 08/09/2011 inizio dati contrattuali
            _datiGenLav.SetDataOfferta(_dataCsharp, 0);

            // Each date editor is read with GetData, copied into the shared object, and passed on
            // at once.
            _dataCsharp.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiContratto.dtEdDataContra));
            _datiGenLav.SetDataContratto(_dataCsharp, 0);
                                                
            _datiGenLav.SetNumeroContratto(ptrDlgPageDtgDatiContratto.txtEdNContra.Text, 0);
                        
            ///Modifica del 25/05/2015    
            _datiGenLav.SetResoEsecutivo(ptrDlgPageDtgDatiContratto.txtEdResoEsecut.Text,0);

            _dataCsharp.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiContratto.dtEdVistoInData));
            _datiGenLav.SetVistoInData(_dataCsharp, 0);

            _dataCsharp.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiContratto.dtEdDataRegistr));
            _datiGenLav.SetDataRegistrContr(_dataCsharp, 0);

            _datiGenLav.SetLocRegistrContr(ptrDlgPageDtgDatiContratto.txtEdLocaRegistr.Text, 0);
            _datiGenLav.SetSerie(ptrDlgPageDtgDatiContratto.txtEdSerie.Text, 0);            
            _datiGenLav.SetNumero(ptrDlgPageDtgDatiContratto.txtEdNumero.Text, 0);
            _datiGenLav.SetVolume(ptrDlgPageDtgDatiContratto.txtEdVolume.Text, 0);
            //Modifica del 08/09/2011 fine dati contrattuali
            _datiGenLav.SetDirettoreLav(ptrDlgPageDtgDatiContratto.txtEdDirLav.Text);
            _datiGenLav.SetIngCapo(ptrDlgPageDtgDatiContratto.txtEdIngCapo.Text);
            _datiGenLav.SetResponsabileProcedimento(ptrDlgPageDtgDatiContratto.txtEdRespProc.Text);

            // As in the other numeric fields, dots become the current decimal separator; an empty
            // field throws here, after the text and date fields above have already been written.
            _datiGenLav.SetTrLeggeSal(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdPercTrattLegge.Text)));
            _datiGenLav.SetTrInfortunioSal(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdPercTrattInfo.Text)));
            _datiGenLav.SetTrCauzioneSal(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdPercTrattCauz.Text)));
            _datiGenLav.SetPercIvaSal(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdPercIva.Text)));
            _datiGenLav.SetPercAnticipazione(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdPercAnticipa.Text)));
            _datiGenLav.SetImpoAnticipazione(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdImpoAnticipa.Text)));
            
            //modifica del 13/11/2013
            _dataCsharp.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiContratto.dtEdDataAnticipa));
            _datiGenLav.SetDataPagAnticipazione(_dataCsharp);
            _datiGenLav.SetAnticipazioneTipoAttoAmministrativo(ptrDlgPageDtgDatiContratto.txtEdAnticipaTipoAttoAmm.Text);
            _datiGenLav.SetAnticipazioneNumeroAttoAmministrativo(ptrDlgPageDtgDatiContratto.txtEdAnticipaNAttoAmm.Text);
            //modifica del 02/07/2013           
            _datiGenLav.SetNumeroArticoloCauzione(ptrDlgPageDtgDatiContratto.txtEdArtContrApp.Text);
            // The deposit amount is parsed the same way as the percentages, with the dots replaced
            // first.
            _datiGenLav.SetImportoCauzione(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtImpoCauz.Text)), 0);
            //Modifica del 05/03/2010
            _datiGenLav.SetTipoNumeroDataCauzione(ptrDlgPageDtgDatiContratto.txtEdTipoCauz.Text, 0);
            _datiGenLav.SetNomeDittaStipulaPolizzaCauzione(ptrDlgPageDtgDatiContratto.txtEdStipulaCauz.Text, 0);


            // Parses the same six fields again, but not VAT. For example, with every field at 0
            // and VAT at 22, nothing below runs.
            if (Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdPercTrattLegge.Text)) != 0.0 ||
            Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdPercTrattInfo.Text)) != 0.0 ||
            Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdPercTrattCauz.Text)) != 0.0 ||
            Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdPercAnticipa.Text)) != 0.0 ||
            Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdImpoAnticipa.Text)) != 0.0 ||
            Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtImpoCauz.Text)) != 0.0)
            {
                // The collection is tied to the current work so that IsExistsRitenute and
                // MemorizzaRitenute act on its data.
                VettoreDatiRitenute _vectRitenute = new VettoreDatiRitenute();
                _vectRitenute.PtrLavoro = _ptrLavoroAttuale;
                // Runs only when no withholdings are stored yet, so existing ones are never
                // overwritten.
                if (_vectRitenute.IsExistsRitenute() == false)
                {
                    // Slot 0 stays null so that index k equals the SAL number, from 1 to
                    // NUMERO_MAX_SAL.
                    _vectRitenute.VettoreRitenute.Add(null);
                    for(int k=1; k<=DefinizioniGenerali.NUMERO_MAX_SAL; k++)
                    {   
                        // Every SAL gets the same six values taken from the form. With
                        // NUMERO_MAX_SAL at 3, for example, rows 1 to 3 would be identical apart
                        // from NumeroProgressivo.
                        _vectRitenute.VettoreRitenute.Add(new DatiRitenuteSal() {NumeroProgressivo = k,
                            TrattenutaLeggex100 = Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdPercTrattLegge.Text)),
                            TrattenutaInfortuniox100 = Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdPercTrattInfo.Text)),
                            TrattenutaCauzionex100 = Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdPercTrattCauz.Text)),
                            AnticipazioneSuiLavorix100 = Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdPercAnticipa.Text)),
                            ImportoForfetarioAnticipazione = Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtEdImpoAnticipa.Text)), 
                            ImportoPolizzaFidejussoria = Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiContratto.txtImpoCauz.Text)) });     
                    }

                    // Runs the storage inside a progress dialog with a sub-label and no owner. The
                    // lambda uses the collection built above.
                    ProgressDialog.Execute(null, "Attendere: Memorizzazione ritenute S.a.l.", (bw) =>
                        {
                            _vectRitenute.MemorizzaRitenute(false);
                        }, ProgressDialogSettings.WithSubLabel);

                    // The collection is released once the rows are stored.
                    _vectRitenute.DisposeDati();
                    // Reloads the withholdings page through the parent window so that it shows the
                    // rows just stored.
                    ptrDlgPageDtgDatiContratto.PtrDlgWinDatiGeneraliLavoro.PtrDlgPageDtgRitenuteSal.FileToForm();
                }
            }
            
            
        }
        /// <summary>
        /// Drops only the two references. No controls are removed, unlike the price-analysis
        /// manager.
        /// </summary>
        public void DisposeDati()
        {   
            _ptrLavoroAttuale=null;
            ptrDlgPageDtgDatiContratto=null;
        }
    }

}
