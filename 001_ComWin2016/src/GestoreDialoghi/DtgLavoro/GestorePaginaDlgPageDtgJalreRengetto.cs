using ComWin2016.Calcoli.FilesComWin;
using ComWin2016.Calcoli.Gestione;
using ComWin2016.Calcoli.SospRipreLavori;
using ComWin2016.Calcoli.Utility;
using ComWin2016.Dialoghi.DatiGenLavoro;
using ComWin2016.GestoriInput.DtgLavoro;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace ComWin2016.GestoreDialoghi.DtgLavoro
{
    /// <summary>
    /// Links the project-data dialog page to the current job. It also owns the input grid for the
    /// partial handover dates and the collection that loads and stores those dates in the job file.
    /// </summary>
    internal class GestorePaginaDlgPageDtgJalreRengetto
    {
        private Calcoli.Gestione.Lavoro PtrLavoroAttuale { get { return _ptrLavoroAttuale; } }
        private DlgPageDtgJalreRengetto ptrDlgPageDtgJalreRengetto;
        private Lavoro _ptrLavoroAttuale;
        private VettoreDataInizioLavoriParziale _vectDataILavoriParziale;
        private List<Border> vectStatic;
        private GestoreInputDateConsegnaParziale inputDateConsegnaParziale;

        /// <summary>
        /// The input manager is built from the page's controls, so the page must be non-null here.
        /// The date collection starts empty and is filled only by FileToForm.
        /// </summary>
        public GestorePaginaDlgPageDtgJalreRengetto(DlgPageDtgJalreRengetto ptr, Lavoro ptrLav) {
            _ptrLavoroAttuale = ptrLav;
            ptrDlgPageDtgJalreRengetto = ptr;
            AllocaGestoreInput();
            _vectDataILavoriParziale = new VettoreDataInizioLavoriParziale();
        }
        /// <summary>
        /// Builds the list of header borders passed to the input manager. Slot 0 is null, so the
        /// two borders sit at indices 1 and 2. Keep this order, because the list is passed by
        /// position.
        /// </summary>
        private void AllocaGestoreInput()
        {
            vectStatic = new List<Border>();
            vectStatic.Add(null);
            vectStatic.Add(ptrDlgPageDtgJalreRengetto.brdNProgrData);
            vectStatic.Add(ptrDlgPageDtgJalreRengetto.brdDataConsParz);
            inputDateConsegnaParziale = new GestoreInputDateConsegnaParziale(ptrDlgPageDtgJalreRengetto.grpBoxInput, ptrDlgPageDtgJalreRengetto.cnvInput, vectStatic);
        }
        /// <summary>
        /// Loads the project, approval, tender and contract data into the page, then reloads the
        /// partial handover dates from the job file into the input grid.
        /// </summary>
        public void FileToForm()
        {
            FileDatiGeneraliLavoro ptrFileDati = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;

            ptrDlgPageDtgJalreRengetto.txtEdNomeProg.Text = ptrFileDati.GetNomeProgettista();
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgJalreRengetto.dtEdDataProgetto, ptrFileDati.GetDataProgetto());
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgJalreRengetto.dtEdDataConsLav, ptrFileDati.GetDataConsegnaLavori());
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgJalreRengetto.dtEdDataIniLav, ptrFileDati.GetDataInizioLavori());

            ptrDlgPageDtgJalreRengetto.txtEdValidProgettoTipoAtto.Text = ptrFileDati.GetValidazioneProgettoTipoAtto();
            ptrDlgPageDtgJalreRengetto.txtEdValidProgettoNumero.Text   = ptrFileDati.GetValidazioneProgettoNumeroAtto();
            // This approval date is shown as plain text, not through a date editor.
            ptrDlgPageDtgJalreRengetto.txtEdValidProgettoData.Text     = ptrFileDati.GetValidazioneProgettoDataAtto().ToString();
            ptrDlgPageDtgJalreRengetto.txtEdDurataGgLav.Text           = ptrFileDati.GetGiorniDurataOpera().ToString();
            // The work deadline is shown as text. It is read back in FormToFile and can be
            // overwritten by CalcolaDataFineLavori.
            ptrDlgPageDtgJalreRengetto.txtEdDataScadUtLav.Text         = ptrFileDati.GetDataScadenzaLavori().ToStringa;
            ptrDlgPageDtgJalreRengetto.txtNProtocolloProgetto.Text     = ptrFileDati.GetNumeroProtocolloPresentazioneProgetto();
            ptrDlgPageDtgJalreRengetto.txtEdArtContoFinale.Text        = ptrFileDati.GetArtContoFinale();
            ptrDlgPageDtgJalreRengetto.txtEdArtCertPagam.Text          = ptrFileDati.GetArtCertifPagamento();
            ptrDlgPageDtgJalreRengetto.txtEdNewPrz.Text                = ptrFileDati.GetArtNuoviPrezzi();
            ptrDlgPageDtgJalreRengetto.txtEdArtPrgEsec.Text            = ptrFileDati.GetArtProgrammaEsecutivo();
            ptrDlgPageDtgJalreRengetto.txtEdArtSubappalto.Text         = ptrFileDati.GetArtSubappalto();
            ptrDlgPageDtgJalreRengetto.txtEdArtCollaudo.Text           = ptrFileDati.GetArtCollaudo();
            ptrDlgPageDtgJalreRengetto.txtEdArtTermineLavori.Text      = ptrFileDati.GetArtTermineLavori();
            ptrDlgPageDtgJalreRengetto.txtEdArtProgrammaLavori.Text    = ptrFileDati.GetArtProgrammaLavori();
            ptrDlgPageDtgJalreRengetto.txtEdArtAccertaFineLavori.Text  = ptrFileDati.GetArtAccertamentoFineLavori();
            ptrDlgPageDtgJalreRengetto.txtEdArtNuoviPrezzi.Text        = ptrFileDati.GetArtNuoviPrezzi();
            ptrDlgPageDtgJalreRengetto.txtEdGgContoFinale.Text         = ptrFileDati.GetGiorniContoFinale().ToString();
            ptrDlgPageDtgJalreRengetto.txtEdGgCollaudo.Text            = ptrFileDati.GetGiorniCollaudo().ToString();
            ptrDlgPageDtgJalreRengetto.txtEdImpoRitardo.Text           = ptrFileDati.GetImportoPenale().ToString();
            ptrDlgPageDtgJalreRengetto.txtEdPercRitardo.Text           = ptrFileDati.GetPercentualePenale().ToString();
            ptrDlgPageDtgJalreRengetto.txtEdDeliberaApprProgetto.Text  = ptrFileDati.GetApprovazioneProgettoNumero();
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgJalreRengetto.dtEdDataApprovProg, ptrFileDati.GetApprovazioneProgettoData());

            ptrDlgPageDtgJalreRengetto.txtEdAttoDiGaraTipoAppalto.Text = ptrFileDati.GetTipoVerbaleGara();
            ptrDlgPageDtgJalreRengetto.txtEdAttoDiGaraNVerbale.Text    = ptrFileDati.GetNumeroVerbaleGara();
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgJalreRengetto.dtEdAttoDiGaraDataVerb, ptrFileDati.GetDataVerbaleGara());
            
            ptrDlgPageDtgJalreRengetto.txtEdAggiudLavoriTipoAppalto.Text = ptrFileDati.GetApprovazioneContrattoCon();
            ptrDlgPageDtgJalreRengetto.txtEdAggiudLavoriNVerbale.Text    = ptrFileDati.GetApprovazioneContrattoNumero();
            UtilityDialoghiVari.AssegnaDataDXDateEdit(ptrDlgPageDtgJalreRengetto.dtEdAggiudLavoriDataVerb, ptrFileDati.GetApprovazioneContrattoData());
            // The collection must point at the current file before loading, because it reads its
            // dates from there.
            _vectDataILavoriParziale.PtrFileDatiGeneraliLavoro = ptrFileDati;
            _vectDataILavoriParziale.CaricaDateSospensioneRipresaLavori();
            inputDateConsegnaParziale.SetDati(_vectDataILavoriParziale.DatiSospRipre);
        }
        /// <summary>
        /// Writes the page back into the job file. The integer and decimal boxes throw on empty or
        /// non-numeric text, and fields before the failing one are already stored.
        /// </summary>
        public void FormToFile()
        {
            // One date object is refilled for each date field, so each Set must come before its
            // matching setter.
            ElreDex.Date.TsCsDate ptrDate = new ElreDex.Date.TsCsDate();
            FileDatiGeneraliLavoro            ptrFileDati = PtrLavoroAttuale.PtrFileDatiGeneraliLavoro;

            ptrFileDati.SetNomeProgettista(ptrDlgPageDtgJalreRengetto.txtEdNomeProg.Text);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgJalreRengetto.dtEdDataProgetto));
            ptrFileDati.SetDataProgetto(ptrDate);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgJalreRengetto.dtEdDataConsLav));
            ptrFileDati.SetDataConsegnaLavori(ptrDate);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgJalreRengetto.dtEdDataIniLav));
            ptrFileDati.SetDataInizioLavori(ptrDate);

            ptrFileDati.SetGiorniDurataOpera(Convert.ToInt32(ptrDlgPageDtgJalreRengetto.txtEdDurataGgLav.Text));
            // The deadline is parsed from the text box, whether typed by the user or filled by
            // CalcolaDataFineLavori.
            ptrDate.Set(ptrDlgPageDtgJalreRengetto.txtEdDataScadUtLav.Text);
            ptrFileDati.SetDataScadenzaLavori (ptrDate);
            ptrFileDati.SetNumeroProtocolloPresentazioneProgetto(ptrDlgPageDtgJalreRengetto.txtNProtocolloProgetto.Text);

            ptrFileDati.SetValidazioneProgettoTipoAtto(ptrDlgPageDtgJalreRengetto.txtEdValidProgettoTipoAtto.Text);
            ptrFileDati.SetValidazioneProgettoNumeroAtto(ptrDlgPageDtgJalreRengetto.txtEdValidProgettoNumero.Text);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgJalreRengetto.txtEdValidProgettoData));
            ptrFileDati.SetValidazioneProgettoDataAtto(ptrDate);
            ptrFileDati.SetArtContoFinale(ptrDlgPageDtgJalreRengetto.txtEdArtContoFinale.Text);
            ptrFileDati.SetArtCertifPagamento(ptrDlgPageDtgJalreRengetto.txtEdArtCertPagam.Text);
            string sArtNuoviPrezziPrec = ptrFileDati.GetArtNuoviPrezzi();
            ptrFileDati.SetArtNuoviPrezzi(ptrDlgPageDtgJalreRengetto.txtEdNewPrz.Text);
            ptrFileDati.SetArtProgrammaEsecutivo(ptrDlgPageDtgJalreRengetto.txtEdArtPrgEsec.Text);
            ptrFileDati.SetArtSubappalto(ptrDlgPageDtgJalreRengetto.txtEdArtSubappalto.Text);
            ptrFileDati.SetArtCollaudo(ptrDlgPageDtgJalreRengetto.txtEdArtCollaudo.Text);
            ptrFileDati.SetArtTermineLavori(ptrDlgPageDtgJalreRengetto.txtEdArtTermineLavori.Text);
            ptrFileDati.SetArtProgrammaLavori(ptrDlgPageDtgJalreRengetto.txtEdArtProgrammaLavori.Text);
            ptrFileDati.SetArtAccertamentoFineLavori(ptrDlgPageDtgJalreRengetto.txtEdArtAccertaFineLavori.Text);
            if (ptrDlgPageDtgJalreRengetto.txtEdArtNuoviPrezzi.Text != sArtNuoviPrezziPrec)
                ptrFileDati.SetArtNuoviPrezzi(ptrDlgPageDtgJalreRengetto.txtEdArtNuoviPrezzi.Text);
            ptrFileDati.SetGiorniContoFinale(Convert.ToInt32(ptrDlgPageDtgJalreRengetto.txtEdGgContoFinale.Text));
            ptrFileDati.SetGiorniCollaudo(Convert.ToInt32(ptrDlgPageDtgJalreRengetto.txtEdGgCollaudo.Text));
            // Dots are turned into the current decimal separator, so that either separator is
            // accepted when the current culture uses a comma for decimals.
            ptrFileDati.SetImportoPenale(Convert.ToDouble(ptrDlgPageDtgJalreRengetto.txtEdImpoRitardo.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)));
            ptrFileDati.SetPercentualePenale(Convert.ToDouble(ptrDlgPageDtgJalreRengetto.txtEdPercRitardo.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)));
            ptrFileDati.SetApprovazioneProgettoNumero(ptrDlgPageDtgJalreRengetto.txtEdDeliberaApprProgetto.Text);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgJalreRengetto.dtEdDataApprovProg));
            ptrFileDati.SetApprovazioneProgettoData(ptrDate);

            ptrFileDati.SetTipoVerbaleGara(ptrDlgPageDtgJalreRengetto.txtEdAttoDiGaraTipoAppalto.Text);
            ptrFileDati.SetNumeroVerbaleGara(ptrDlgPageDtgJalreRengetto.txtEdAttoDiGaraNVerbale.Text);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgJalreRengetto.dtEdAttoDiGaraDataVerb));
            ptrFileDati.SetDataVerbaleGara(ptrDate);

            ptrFileDati.SetApprovazioneContrattoCon(ptrDlgPageDtgJalreRengetto.txtEdAggiudLavoriTipoAppalto.Text);
            ptrFileDati.SetApprovazioneContrattoNumero(ptrDlgPageDtgJalreRengetto.txtEdAggiudLavoriNVerbale.Text);
            ptrDate.Set(UtilityDialoghiVari.GetData(ptrDlgPageDtgJalreRengetto.dtEdAggiudLavoriDataVerb));
            ptrFileDati.SetApprovazioneContrattoData(ptrDate);

            // The grid is read into the collection first, then the collection is stored into the
            // file. Reversing these steps would save the dates loaded earlier instead of the
            // edited ones.
            inputDateConsegnaParziale.GetDati(_vectDataILavoriParziale.DatiSospRipre);
            _vectDataILavoriParziale.PtrFileDatiGeneraliLavoro = ptrFileDati; 
            _vectDataILavoriParziale.MemorizzaDateSospensioneRipresaLavori();
        }
        /// <summary>
        /// Fills the deadline from the handover date and the duration in days. The handover day
        /// counts as day one, so a handover on 1 March with 10 days gives 10 March.
        /// </summary>
        public void CalcolaDataFineLavori()
        {
            // The field is cleared first, so it stays empty when there is no handover date or the
            // duration is zero.
            ptrDlgPageDtgJalreRengetto.txtEdDataScadUtLav.Text = "";
            if (!String.IsNullOrEmpty(ptrDlgPageDtgJalreRengetto.dtEdDataConsLav.Text)) {
                ElreDex.Date.TsCsDate ptrDate = new ElreDex.Date.TsCsDate();
                ptrDate.Set (ptrDlgPageDtgJalreRengetto.dtEdDataConsLav.DateTime);
                // An empty or non-integer duration throws FormatException here, after the deadline
                // has already been cleared.
                int iGiorni = Convert.ToInt32(ptrDlgPageDtgJalreRengetto.txtEdDurataGgLav.Text);
                // A duration of zero leaves the deadline empty instead of putting it the day
                // before the handover.
                if (iGiorni != 0)
                {
                   ptrDate = ptrDate + iGiorni - 1;
                   ptrDlgPageDtgJalreRengetto.txtEdDataScadUtLav.Text = ptrDate.ToStringa;
                }
                
            }
        }
        /// <summary>
        /// Frees the date collection and removes the input grid's controls from the page. After
        /// this, every other method throws NullReferenceException.
        /// </summary>
        public void DisposeDati()
        {
            ptrDlgPageDtgJalreRengetto = null;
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
