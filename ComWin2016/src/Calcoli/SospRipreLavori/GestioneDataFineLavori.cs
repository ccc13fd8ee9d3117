/*
 * Computes an end-of-works date shifted by suspensions and extensions, and parses and writes the
 * fixed-position text lines that hold such periods. GestioneDataFineLavori gives a general-data
 * file object to its three period collections and loads them. It then reads the start date, the
 * duration in days and the scheduled end date from the same file. GetDataFineLavori and
 * GetNumeroGiorniInPiu walk the three collections with the same filters: one returns the shifted
 * end date, the other only the added days. RigoDataSospensioneRipresaLavori holds one period,
 * filled by AssegnaDati from a line and written back by CreaStringaPerFile.
 */
using ComWin2016.Calcoli.FilesComWin;
using System;
using TsLibreriaGenericaCSharp.ConversioneValori;
using ElreDex.Date;
using ElreDex.Stringhe;

namespace ComWin2016.Calcoli.SospRipreLavori
{
    /// <summary>
    /// Call CaricaDati only after PtrFileDatiGeneraliLavoro is set, because the dates and
    /// collections read by the methods below are filled there and nowhere else.
    /// </summary>
    class GestioneDataFineLavori
    {
         TsCsDate _dtInitLav;
        int _nGgLav;
        TsCsDate _dtEndLav;
        FileDatiGeneraliLavoro _ptrFDtg;
        VettoreDataSospensioneRipresaLavori _vectDataSospRipre;
        VettoreProroghe _vectProroghe;
        VettoreProroghePerizia _vectProroghePerizia;

        public FileDatiGeneraliLavoro PtrFileDatiGeneraliLavoro
        {
            get
            { return _ptrFDtg; }
            set
            { _ptrFDtg = value; }
        }
        /// <summary>
        /// The setter writes the value into the existing date through Set instead of replacing the
        /// field, as DataFineLavori does too.
        /// </summary>
        public TsCsDate DataInizioLavori
        {
            get
            { return _dtInitLav; }
            set
            { _dtInitLav.Set(value); }
        }
        public int NumeroGiorniLavoro
        {
            get
            { return _nGgLav; }
            set
            { _nGgLav = value; }
        }
        public TsCsDate DataFineLavori
        {
            get
            { return _dtEndLav; }
            set
            { _dtEndLav.Set(value); }
        }
        public VettoreDataSospensioneRipresaLavori VectDataSospRipre
        { get => _vectDataSospRipre; }
        public VettoreProroghe VectProroghe
        { get => _vectProroghe; }
        public VettoreProroghePerizia VectProroghePerizia
        { get => _vectProroghePerizia; }

        public GestioneDataFineLavori()
        {
            Init();
        }
        private void Init()
        {
            _dtEndLav = new TsCsDate();
            _dtInitLav = new TsCsDate();
            PtrFileDatiGeneraliLavoro = null;
            NumeroGiorniLavoro = 0;
            _vectDataSospRipre = new VettoreDataSospensioneRipresaLavori();
            _vectProroghe = new VettoreProroghe();
            _vectProroghePerizia = new VettoreProroghePerizia();
        }

        /// <summary>
        /// PtrFileDatiGeneraliLavoro must be non-null here. Each collection gets it before it
        /// loads, and the start date, the duration and the end date are read from it afterwards.
        /// </summary>
        public void CaricaDati()
        {
            _vectDataSospRipre.PtrFileDatiGeneraliLavoro = PtrFileDatiGeneraliLavoro;
            _vectProroghe.PtrFileDatiGeneraliLavoro = PtrFileDatiGeneraliLavoro;
            _vectProroghePerizia.PtrFileDatiGeneraliLavoro = PtrFileDatiGeneraliLavoro;

            _vectDataSospRipre.CaricaDateSospensioneRipresaLavori();
            _vectProroghe.CaricaProroghe();
            _vectProroghePerizia.CaricaProroghePerizia();
            DataInizioLavori = PtrFileDatiGeneraliLavoro.GetDataConsegnaLavori();
            NumeroGiorniLavoro = PtrFileDatiGeneraliLavoro.GetGiorniDurataOpera();
            DataFineLavori = PtrFileDatiGeneraliLavoro.GetDataScadenzaLavori();
        }

        /// <summary>
        /// Starts from a separate date set from the loaded end date, so DataFineLavori itself is
        /// left as loaded. An empty or incorrect reference date returns that end date unchanged.
        /// Example: a 10-day suspension that both started and ended before the reference, plus a
        /// 30-day extension dated before it, push the end 40 days later. A suspension resumed after
        /// the reference adds nothing.
        /// </summary>
        public TsCsDate GetDataFineLavori(TsCsDate dataRiferimento)
        {
            TsCsDate dataFine = new TsCsDate();
            dataFine.Set(DataFineLavori);
            if (!dataRiferimento.IsEmpty() && dataRiferimento.IsDataCorrect)
            {
                for (int i = 0; i < _vectDataSospRipre.DatiSospRipre.Count; i++)
                {
                    // A suspension counts only when both its start and its resumption fall on or
                    // before the reference date. Rows without a suspension date are skipped.
                    if (!_vectDataSospRipre.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() && _vectDataSospRipre.DatiSospRipre[i].DataSospensioneLavori <= dataRiferimento && _vectDataSospRipre.DatiSospRipre[i].DataRipresaLavori <= dataRiferimento)
                    {
                        dataFine += _vectDataSospRipre.DatiSospRipre[i].NumeroGiorniSospesi;
                    }
                }
                for (int i = 0; i < _vectProroghe.DatiSospRipre.Count; i++)
                {
                    // Extensions need only their own date on or before the reference. No
                    // resumption date is checked here or in the second extension collection below.
                    if (!_vectProroghe.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() && _vectProroghe.DatiSospRipre[i].DataSospensioneLavori <= dataRiferimento)
                    {
                        dataFine += _vectProroghe.DatiSospRipre[i].NumeroGiorniSospesi;
                    }
                }
                for (int i = 0; i < _vectProroghePerizia.DatiSospRipre.Count; i++)
                {
                    if (!_vectProroghePerizia.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() && _vectProroghePerizia.DatiSospRipre[i].DataSospensioneLavori <= dataRiferimento)
                    {
                        dataFine += _vectProroghePerizia.DatiSospRipre[i].NumeroGiorniSospesi;
                    }
                }
            }
            return dataFine;
        }

        /// <summary>
        /// Sums the same day counts, with the same per-row filters, that GetDataFineLavori adds to
        /// the end date. Unlike it, there is no prior check that the reference date is non-empty
        /// and correct. Returns 0 when no row qualifies.
        /// </summary>
        public int GetNumeroGiorniInPiu(TsCsDate dataRiferimento)
        {
            int nGgSosp;
            nGgSosp = 0;
            for (int i = 0; i < _vectDataSospRipre.DatiSospRipre.Count; i++)
            {
                if (!_vectDataSospRipre.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() && _vectDataSospRipre.DatiSospRipre[i].DataSospensioneLavori <= dataRiferimento && _vectDataSospRipre.DatiSospRipre[i].DataRipresaLavori <= dataRiferimento)
                {
                    nGgSosp += _vectDataSospRipre.DatiSospRipre[i].NumeroGiorniSospesi;
                }
            }
            for (int i = 0; i < _vectProroghe.DatiSospRipre.Count; i++)
            {
                if (!_vectProroghe.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() && _vectProroghe.DatiSospRipre[i].DataSospensioneLavori <= dataRiferimento)
                {
                    nGgSosp += _vectProroghe.DatiSospRipre[i].NumeroGiorniSospesi;
                }
            }  
            for (int i = 0; i < _vectProroghePerizia.DatiSospRipre.Count; i++)
            {
                if (!_vectProroghePerizia.DatiSospRipre[i].DataSospensioneLavori.IsEmpty() && _vectProroghePerizia.DatiSospRipre[i].DataSospensioneLavori <= dataRiferimento)
                {
                    nGgSosp += _vectProroghePerizia.DatiSospRipre[i].NumeroGiorniSospesi;
                }
            }
            return nGgSosp;
        }

    }
    /// <summary>
    /// One suspension or extension period: progressive number, the two dates, the suspended days
    /// and a reduction factor. All of them are zero or empty after construction.
    /// </summary>
    class RigoDataSospensioneRipresaLavori
    {
        int _nProg;
        TsCsDate dtSospensioneLavori;
        TsCsDate dtRipresaLavori;
        int nGiorniSospesi;
        double coeffRiduttivo;

        public int NumeroProgressivo
        {
            get
            { return _nProg; }
            set
            { _nProg = value; }
        }
        public TsCsDate DataSospensioneLavori
        {
            get
            { return dtSospensioneLavori; }
            set
            { dtSospensioneLavori.Set(value); }
        }
        public TsCsDate DataRipresaLavori
        {
            get
            { return dtRipresaLavori; }
            set
            { dtRipresaLavori.Set(value); }
        }
        public int NumeroGiorniSospesi
        {
            get
            { return nGiorniSospesi;}
            set
            { nGiorniSospesi = value; }
        }
        public double CoefficienteRiduttivo
        {
            get
            { return coeffRiduttivo; }
            set
            { coeffRiduttivo = value; }
        }

        public RigoDataSospensioneRipresaLavori()
        {
            Init();
        }
        private void Init()
        {
            NumeroProgressivo = 0;
            dtSospensioneLavori = new TsCsDate();
            dtRipresaLavori = new TsCsDate();
            NumeroGiorniSospesi = 0;
            CoefficienteRiduttivo = 0;
        }

        /// <summary>
        /// Reads one stored line by position. Lines over 20 characters hold the suspension date in
        /// chars 0–9 and the resumption date in 10–19, then the days, optionally followed by '|'
        /// and the factor. Example: 20 date chars, "  12", '|', "   0.50" gives nPos 24, days 12
        /// and factor 0.5. Without '|' the factor keeps its previous value.
        /// </summary>
        public void AssegnaDati(string s)
        {
            string vLineaDaConvertire;
            TsCsDate a1 = new TsCsDate();
            TsCsDate a2 = new TsCsDate();
            vLineaDaConvertire = s;
            if (vLineaDaConvertire.Length > 20)
            {
                if (!string.IsNullOrWhiteSpace(vLineaDaConvertire))
                {
                    a1.Set(vLineaDaConvertire.Substring(0, 10));
                    DataSospensioneLavori = a1;

                    a1.Set(vLineaDaConvertire.Substring(10, 10));
                    DataRipresaLavori = a1;
                    int nPos;
                    nPos = vLineaDaConvertire.IndexOf('|');
                    if (nPos != -1)
                    {
                        // nPos - 1 - 19 equals nPos - 20, the length from char 20 up to the first
                        // '|'.
                        NumeroGiorniSospesi = Convert.ToInt32(vLineaDaConvertire.Substring(20, nPos - 1 - 19));
                        // Swapping '.' for ',' lets a dot-written factor parse under
                        // FormatoVirgola.
                        CoefficienteRiduttivo = Convert.ToDouble(vLineaDaConvertire.Substring(nPos + 1).Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
                    }
                    else
                    {
                        NumeroGiorniSospesi = Convert.ToInt32(vLineaDaConvertire.Substring(20));
                    }
                }
            }
            else // coeff = 0 
            {
            // Short lines carry no resumption date and no factor. A blank line, or exactly
            // "0|0.00", leaves the row as it was. Otherwise the first 10 chars are the suspension
            // date and the resumption date is set to the empty a2. The days run from char 10 to
            // the '|' or the end, so a 14-char line ending "  30" gives 30. The factor is reset to
            // 0 whenever this branch runs.
            if (!string.IsNullOrWhiteSpace(vLineaDaConvertire) && string.Compare(vLineaDaConvertire, "0|0.00") != 0)
            {
                NumeroGiorniSospesi = 0;
                if (vLineaDaConvertire.Length >= 10)
                {
                    a1.Set(vLineaDaConvertire.Substring(0, 10));
                    DataSospensioneLavori = a1;
                    DataRipresaLavori = a2;

                    int nPos;
                    nPos = vLineaDaConvertire.IndexOf('|');
                    if (nPos == -1)
                    {
                        if (vLineaDaConvertire.Length > 10)
                            NumeroGiorniSospesi = Convert.ToInt32(vLineaDaConvertire.Substring(10));
                        else
                            NumeroGiorniSospesi = 0;
                    }
                    else
                    {
                        NumeroGiorniSospesi = Convert.ToInt32(vLineaDaConvertire.Substring(10, nPos - 10));
                    }
                }
                CoefficienteRiduttivo = 0;
            }
            }
        }

        /// <summary>
        /// Writes the layout that AssegnaDati reads: both dates, days in 4 chars, '|', then the
        /// factor in 7 chars with 2 decimals; without resumption date, the date and the days.
        /// </summary>
        public void CreaStringaPerFile(ref string s1)
        {
            NumToString nts = new NumToString();
            s1 = DataSospensioneLavori.ToStringa;
            // A row without resumption date (an extension, an empty row) takes the short form, empty when undated.
            if (DataRipresaLavori.IsEmpty())
            {
                // With a 10-char date this form is 14 characters long, so AssegnaDati reads it
                // back through its short-line branch.
                if (!DataSospensioneLavori.IsEmpty()) s1 += nts.NumeroToStringa(4, NumeroGiorniSospesi, "####");
                return;
            }
            s1 += DataRipresaLavori.ToStringa;
            // The days fill chars 20–23 and the '|' lands at 24, where AssegnaDati's Substring(20,
            // nPos - 20) reads them back. That reader cuts both dates at fixed 10-char slices, so
            // the round trip relies on ToStringa giving 10 characters.
            s1 = s1 + nts.NumeroToStringa(4, NumeroGiorniSospesi, "####");
            s1 = s1 + '|' + nts.NumeroToStringa(7, CoefficienteRiduttivo, "####.##", true);
        }

    }
}
