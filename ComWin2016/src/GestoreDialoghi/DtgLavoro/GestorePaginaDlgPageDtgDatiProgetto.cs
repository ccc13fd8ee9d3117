/*
 * Copies a work's project data between its general-data file and the controls of the project page.
 * FileToForm fills the page from the file, and FormToFile writes the page back.
 * CalcolaDataFineLavori recomputes the deadline text from the delivery date and the duration. The
 * partial delivery dates take their own path: the date vector loads them from the same file
 * object, SetDati hands its DatiSospRipre collection to the input manager built in the
 * constructor, and FormToFile pulls them back with GetDati before the vector stores them.
 * DisposeDati drops every reference, so nothing can be called after it.
 */
using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.SospRipreLavori;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Dialoghi.DatiGenLavoro;
using ComWin2016.GestoriInput.DtgLavoro;
using System;
using TsLibreriaGenericaCSharp.ConversioneValori;
using System.Collections.Generic;
using System.Windows.Controls;

namespace ComWin2016.GestoreDialoghi.DtgLavoro
{
    internal class GestorePaginaDlgPageDtgDatiProgetto
    {
        /// <summary>
        /// Read-only access to _ptrLavoroAttuale, used by FileToForm and FormToFile; it is null
        /// after DisposeDati.
        /// </summary>
        private Calcoli.Gestione.Lavoro PtrLavoroAttuale { get { return _ptrLavoroAttuale; } }
        private DlgPageDtgDatiProgetto ptrDlgPageDtgDatiProgetto;
        private Lavoro _ptrLavoroAttuale;
        /// <summary>
        /// Holds the suspension and resumption dates; its DatiSospRipre collection is the one the
        /// input manager shows and fills back.
        /// </summary>
        private VettoreDataInizioLavoriParziale _vectDataILavoriParziale;
        /// <summary>
        /// Borders passed to the input manager; entry 0 is null, so the two borders sit at
        /// positions 1 and 2 of the list.
        /// </summary>
        private List<Border> vectStatic;
        private GestoreInputDateConsegnaParziale inputDateConsegnaParziale;

        /// <summary>
        /// ptrDlgPageDtgDatiProgetto is assigned before AllocaGestoreInput runs, because that
        /// method reads the page's borders, group box and canvas.
        /// </summary>
        public GestorePaginaDlgPageDtgDatiProgetto(DlgPageDtgDatiProgetto ptr, Lavoro ptrLav) {
            _ptrLavoroAttuale = ptrLav;
            ptrDlgPageDtgDatiProgetto = ptr;
            AllocaGestoreInput();
            _vectDataILavoriParziale = new VettoreDataInizioLavoriParziale();
        }
        private void AllocaGestoreInput()
        {
            vectStatic = new List<Border>();
            vectStatic.Add(null);
            vectStatic.Add(ptrDlgPageDtgDatiProgetto.brdNProgrData);
            vectStatic.Add(ptrDlgPageDtgDatiProgetto.brdDataConsParz);
            inputDateConsegnaParziale = new GestoreInputDateConsegnaParziale(ptrDlgPageDtgDatiProgetto.grpBoxInput, ptrDlgPageDtgDatiProgetto.cnvInput, vectStatic);
        }
        public void FileToForm()
        {
            // Every value shown on the page is read through this single file object of the current
            // work.
            FileDatiGeneraliLavoro ptrFileDati = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;

            ptrDlgPageDtgDatiProgetto.txtEdNomeProg.Text = ptrFileDati.GetNomeProgettista();
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgDatiProgetto.dtEdDataProgetto, ptrFileDati.GetDataProgetto());
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgDatiProgetto.dtEdDataConsLav, ptrFileDati.GetDataConsegnaLavori());
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgDatiProgetto.dtEdDataIniLav, ptrFileDati.GetDataInizioLavori());

            ptrDlgPageDtgDatiProgetto.txtEdValidProgettoTipoAtto.Text = ptrFileDati.GetValidazioneProgettoTipoAtto();
            ptrDlgPageDtgDatiProgetto.txtEdValidProgettoNumero.Text   = ptrFileDati.GetValidazioneProgettoNumeroAtto();
            // The validation date goes into a plain text box through ToString, while most other
            // dates go through AssegnaDataDXDateEdit into date editors.
            ptrDlgPageDtgDatiProgetto.txtEdValidProgettoData.Text     = ptrFileDati.GetValidazioneProgettoDataAtto().ToString();
            ptrDlgPageDtgDatiProgetto.txtEdDurataGgLav.Text           = ptrFileDati.GetGiorniDurataOpera().ToString();
            ptrDlgPageDtgDatiProgetto.txtEdDataScadUtLav.Text         = ptrFileDati.GetDataScadenzaLavori().ToStringa;
            ptrDlgPageDtgDatiProgetto.txtNProtocolloProgetto.Text     = ptrFileDati.GetNumeroProtocolloPresentazioneProgetto();
            ptrDlgPageDtgDatiProgetto.txtEdArtContoFinale.Text        = ptrFileDati.GetArtContoFinale();
            ptrDlgPageDtgDatiProgetto.txtEdArtCertPagam.Text          = ptrFileDati.GetArtCertifPagamento();
            ptrDlgPageDtgDatiProgetto.txtEdNewPrz.Text                = ptrFileDati.GetArtNuoviPrezzi();
            ptrDlgPageDtgDatiProgetto.txtEdArtPrgEsec.Text            = ptrFileDati.GetArtProgrammaEsecutivo();
            ptrDlgPageDtgDatiProgetto.txtEdArtSubappalto.Text         = ptrFileDati.GetArtSubappalto();
            ptrDlgPageDtgDatiProgetto.txtEdArtCollaudo.Text           = ptrFileDati.GetArtCollaudo();
            ptrDlgPageDtgDatiProgetto.txtEdArtTermineLavori.Text      = ptrFileDati.GetArtTermineLavori();
            ptrDlgPageDtgDatiProgetto.txtEdArtProgrammaLavori.Text    = ptrFileDati.GetArtProgrammaLavori();
            ptrDlgPageDtgDatiProgetto.txtEdArtAccertaFineLavori.Text  = ptrFileDati.GetArtAccertamentoFineLavori();
            // txtEdNewPrz and txtEdArtNuoviPrezzi both show the same stored new-prices article;
            // FormToFile decides which of the two edits is kept.
            ptrDlgPageDtgDatiProgetto.txtEdArtNuoviPrezzi.Text        = ptrFileDati.GetArtNuoviPrezzi();
            ptrDlgPageDtgDatiProgetto.txtEdGgContoFinale.Text         = ptrFileDati.GetGiorniContoFinale().ToString();
            ptrDlgPageDtgDatiProgetto.txtEdGgCollaudo.Text            = ptrFileDati.GetGiorniCollaudo().ToString();
            ptrDlgPageDtgDatiProgetto.txtEdImpoRitardo.Text           = ptrFileDati.GetImportoPenale().ToString();
            ptrDlgPageDtgDatiProgetto.txtEdPercRitardo.Text           = ptrFileDati.GetPercentualePenale().ToString();
            ptrDlgPageDtgDatiProgetto.txtEdDeliberaApprProgetto.Text  = ptrFileDati.GetApprovazioneProgettoNumero();
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgDatiProgetto.dtEdDataApprovProg, ptrFileDati.GetApprovazioneProgettoData());

            ptrDlgPageDtgDatiProgetto.txtEdAttoDiGaraTipoAppalto.Text = ptrFileDati.GetTipoVerbaleGara();
            ptrDlgPageDtgDatiProgetto.txtEdAttoDiGaraNVerbale.Text    = ptrFileDati.GetNumeroVerbaleGara();
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgDatiProgetto.dtEdAttoDiGaraDataVerb, ptrFileDati.GetDataVerbaleGara());
            
            ptrDlgPageDtgDatiProgetto.txtEdAggiudLavoriTipoAppalto.Text = ptrFileDati.GetApprovazioneContrattoCon();
            ptrDlgPageDtgDatiProgetto.txtEdAggiudLavoriNVerbale.Text    = ptrFileDati.GetApprovazioneContrattoNumero();
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgDatiProgetto.dtEdAggiudLavoriDataVerb, ptrFileDati.GetApprovazioneContrattoData());
            // The vector must get the file before CaricaDateSospensioneRipresaLavori, which loads
            // from it. SetDati then passes the loaded dates to the input manager.
            _vectDataILavoriParziale.PtrFileDatiGeneraliLavoro = ptrFileDati;
            _vectDataILavoriParziale.CaricaDateSospensioneRipresaLavori();
            inputDateConsegnaParziale.SetDati(_vectDataILavoriParziale.DatiSospRipre);
        }
        public void FormToFile()
        {
            // One date object is reused for every date field, and each Set is followed at once by
            // the setter that takes it.
            ElreDex.Date.TsCsDate ptrDate = new ElreDex.Date.TsCsDate();
            FileDatiGeneraliLavoro            ptrFileDati = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;

            ptrFileDati.SetNomeProgettista(ptrDlgPageDtgDatiProgetto.txtEdNomeProg.Text);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiProgetto.dtEdDataProgetto));
            ptrFileDati.SetDataProgetto(ptrDate);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiProgetto.dtEdDataConsLav));
            ptrFileDati.SetDataConsegnaLavori(ptrDate);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiProgetto.dtEdDataIniLav));
            ptrFileDati.SetDataInizioLavori(ptrDate);

            // Convert.ToInt32 throws FormatException on empty or non-numeric text, so the fields
            // after this one stay unwritten. The same holds for the day counts and the penalty
            // values below.
            ptrFileDati.SetGiorniDurataOpera(Convert.ToInt32(ptrDlgPageDtgDatiProgetto.txtEdDurataGgLav.Text));
            // The deadline is parsed back from text, which FileToForm and CalcolaDataFineLavori
            // fill with ToStringa.
            ptrDate.Set(ptrDlgPageDtgDatiProgetto.txtEdDataScadUtLav.Text);
            ptrFileDati.SetDataScadenzaLavori (ptrDate);
            ptrFileDati.SetNumeroProtocolloPresentazioneProgetto(ptrDlgPageDtgDatiProgetto.txtNProtocolloProgetto.Text);

            ptrFileDati.SetValidazioneProgettoTipoAtto(ptrDlgPageDtgDatiProgetto.txtEdValidProgettoTipoAtto.Text);
            ptrFileDati.SetValidazioneProgettoNumeroAtto(ptrDlgPageDtgDatiProgetto.txtEdValidProgettoNumero.Text);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiProgetto.txtEdValidProgettoData));
            ptrFileDati.SetValidazioneProgettoDataAtto(ptrDate);
            ptrFileDati.SetArtContoFinale(ptrDlgPageDtgDatiProgetto.txtEdArtContoFinale.Text);
            ptrFileDati.SetArtCertifPagamento(ptrDlgPageDtgDatiProgetto.txtEdArtCertPagam.Text);
            // The stored value is captured before txtEdNewPrz overwrites it, so the check further
            // down can tell whether txtEdArtNuoviPrezzi was edited.
            string sArtNuoviPrezziPrec = ptrFileDati.GetArtNuoviPrezzi();
            ptrFileDati.SetArtNuoviPrezzi(ptrDlgPageDtgDatiProgetto.txtEdNewPrz.Text);
            ptrFileDati.SetArtProgrammaEsecutivo(ptrDlgPageDtgDatiProgetto.txtEdArtPrgEsec.Text);
            ptrFileDati.SetArtSubappalto(ptrDlgPageDtgDatiProgetto.txtEdArtSubappalto.Text);
            ptrFileDati.SetArtCollaudo(ptrDlgPageDtgDatiProgetto.txtEdArtCollaudo.Text);
            ptrFileDati.SetArtTermineLavori(ptrDlgPageDtgDatiProgetto.txtEdArtTermineLavori.Text);
            ptrFileDati.SetArtProgrammaLavori(ptrDlgPageDtgDatiProgetto.txtEdArtProgrammaLavori.Text);
            ptrFileDati.SetArtAccertamentoFineLavori(ptrDlgPageDtgDatiProgetto.txtEdArtAccertaFineLavori.Text);
            // Example: the stored value is "A". If the user changes only txtEdNewPrz to "B", the
            // other box still shows "A" and "B" is kept. If txtEdArtNuoviPrezzi is changed to "C",
            // it differs from "A" and "C" replaces whatever txtEdNewPrz wrote.
            if (ptrDlgPageDtgDatiProgetto.txtEdArtNuoviPrezzi.Text != sArtNuoviPrezziPrec)
                ptrFileDati.SetArtNuoviPrezzi(ptrDlgPageDtgDatiProgetto.txtEdArtNuoviPrezzi.Text);
            ptrFileDati.SetGiorniContoFinale(Convert.ToInt32(ptrDlgPageDtgDatiProgetto.txtEdGgContoFinale.Text));
            ptrFileDati.SetGiorniCollaudo(Convert.ToInt32(ptrDlgPageDtgDatiProgetto.txtEdGgCollaudo.Text));
            // Dots are turned into the current decimal separator, so that either separator is
            // accepted when the current culture uses a comma for decimals.
            ptrFileDati.SetImportoPenale(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiProgetto.txtEdImpoRitardo.Text)));
            // The percentage gets the same separator handling as the penalty amount.
            ptrFileDati.SetPercentualePenale(Convert.ToDouble(ConvertiStringheAndNumeri.SeparatoreDecimale(ptrDlgPageDtgDatiProgetto.txtEdPercRitardo.Text)));
            ptrFileDati.SetApprovazioneProgettoNumero(ptrDlgPageDtgDatiProgetto.txtEdDeliberaApprProgetto.Text);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiProgetto.dtEdDataApprovProg));
            ptrFileDati.SetApprovazioneProgettoData(ptrDate);

            ptrFileDati.SetTipoVerbaleGara(ptrDlgPageDtgDatiProgetto.txtEdAttoDiGaraTipoAppalto.Text);
            ptrFileDati.SetNumeroVerbaleGara(ptrDlgPageDtgDatiProgetto.txtEdAttoDiGaraNVerbale.Text);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiProgetto.dtEdAttoDiGaraDataVerb));
            ptrFileDati.SetDataVerbaleGara(ptrDate);

            ptrFileDati.SetApprovazioneContrattoCon(ptrDlgPageDtgDatiProgetto.txtEdAggiudLavoriTipoAppalto.Text);
            ptrFileDati.SetApprovazioneContrattoNumero(ptrDlgPageDtgDatiProgetto.txtEdAggiudLavoriNVerbale.Text);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgDatiProgetto.dtEdAggiudLavoriDataVerb));
            ptrFileDati.SetApprovazioneContrattoData(ptrDate);

            // GetDati copies the edited dates into DatiSospRipre before anything is stored. The
            // file is then set on the vector again, as in FileToForm, because
            // MemorizzaDateSospensioneRipresaLavori writes through it.
            inputDateConsegnaParziale.GetDati(_vectDataILavoriParziale.DatiSospRipre);
            _vectDataILavoriParziale.PtrFileDatiGeneraliLavoro = ptrFileDati; 
            _vectDataILavoriParziale.MemorizzaDateSospensioneRipresaLavori();
        }
        /// <summary>
        /// Fills the deadline text box from the delivery date and the duration in days.
        /// </summary>
        public void CalcolaDataFineLavori()
        {
            // The box is cleared first, so it stays empty when there is no delivery date or the
            // duration is zero.
            ptrDlgPageDtgDatiProgetto.txtEdDataScadUtLav.Text = "";
            if (!String.IsNullOrEmpty(ptrDlgPageDtgDatiProgetto.dtEdDataConsLav.Text)) {
                ElreDex.Date.TsCsDate ptrDate = new ElreDex.Date.TsCsDate();
                ptrDate.Set (ptrDlgPageDtgDatiProgetto.dtEdDataConsLav.DateTime);
                // An empty or non-numeric duration throws FormatException here, after the box has
                // already been cleared.
                int iGiorni = Convert.ToInt32(ptrDlgPageDtgDatiProgetto.txtEdDurataGgLav.Text);
                if (iGiorni != 0)
                {
                   // The delivery day counts as the first day of work, hence the minus one.
                   // Example: delivery on the 1st with 30 days ends on the 30th.
                   ptrDate = ptrDate + iGiorni - 1;
                   ptrDlgPageDtgDatiProgetto.txtEdDataScadUtLav.Text = ptrDate.ToStringa;
                }
                
            }
        }
        /// <summary>
        /// Must be the last call: every other method then fails on a null reference. The input
        /// manager's RemoveControlli runs before its reference is dropped.
        /// </summary>
        public void DisposeDati()
        {
            ptrDlgPageDtgDatiProgetto = null;
            _ptrLavoroAttuale         = null;
            _vectDataILavoriParziale.DisposeDati();
            _vectDataILavoriParziale  = null;
            vectStatic.Clear();
            vectStatic                = null;
            inputDateConsegnaParziale.RemoveControlli();
            inputDateConsegnaParziale = null;
        }

    }
}
