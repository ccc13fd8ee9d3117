/*
 * Holds the retention percentages, the advance settings and the surety amount for a progress
 * payment. AssegnaDatiRitenute reads them from two fixed-width strings and CreaStringaPerFile
 * writes them back with the same widths. The two Calcola methods apply them to an amount, rounded
 * to the given number of decimals.
 */
using System;
using TsLibreriaGenericaCSharp.ConversioneValori;
using ElreDex.Arrotondamenti;
using ElreDex.Stringhe;

namespace ComWin2016.Calcoli.Gestione
{
  internal class DatiRitenuteSal
  {
    private int _nProg;
    private double _trLeggex100;
    private double _trInfortuniox100;
    private double _trCauzionex100;
    private double _antSuiLavorix100;
    private double _iForfetarioAnticipazione;
    private double _iPolizzaFidejussoria;
    public int NumeroProgressivo { get { return _nProg; } set { _nProg = value; } }
    public double TrattenutaLeggex100 { get { return _trLeggex100; } set { _trLeggex100 = value; } }
    public double TrattenutaInfortuniox100 { get { return _trInfortuniox100; } set { _trInfortuniox100 = value; } }
    public double TrattenutaCauzionex100 { get { return _trCauzionex100; } set { _trCauzionex100 = value; } }
    public double AnticipazioneSuiLavorix100 { get { return _antSuiLavorix100; } set { _antSuiLavorix100 = value; } }
    public double ImportoForfetarioAnticipazione { get { return _iForfetarioAnticipazione; } set { _iForfetarioAnticipazione = value; } }
    public double ImportoPolizzaFidejussoria { get { return _iPolizzaFidejussoria; } set { _iPolizzaFidejussoria = value; } }
    public DatiRitenuteSal()
    {
      Init();
    }
    private void Init()
    {
      NumeroProgressivo = 0;
      TrattenutaLeggex100 = 0;
      TrattenutaInfortuniox100 = 0;
      TrattenutaCauzionex100 = 0;
      AnticipazioneSuiLavorix100 = 0;
      ImportoForfetarioAnticipazione = 0;
      ImportoPolizzaFidejussoria = 0;
    }
    /// <summary>
    /// Computes importo / 100 * perc, rounded to arr decimals. With importo 2500 and perc 2 this
    /// gives 50, and a zero percentage gives a rounded zero.
    /// </summary>
    private double Ritenuta(double importo, double perc, int arr)
    {
      ValoreArrotondato valoreArrotondato = new ValoreArrotondato();
      valoreArrotondato.SetNumeroCifreDecimali(arr);
      if (perc != 0)
        valoreArrotondato.Arrotonda(importo / 100 * perc);
      else
        valoreArrotondato.Arrotonda(0.0);
      return valoreArrotondato.ValoreArrotondatoDouble;
    }
    /// <summary>
    /// str1 is read as fields of 10, 10, 10, 12 and 16 characters at offsets 0, 10, 20, 30 and 42.
    /// These are the same widths CreaStringaPerFile writes.
    /// </summary>
    public void AssegnaDatiRitenute(String str1, String str2)
    {
      // Resetting first means any field absent from a shorter string, or a null or empty argument,
      // stays zero.
      Init();
      if (!String.IsNullOrEmpty(str1))
      {
        String valore = str1;
        // Dots become commas before parsing, and a comma is always the decimal separator.
        TrattenutaLeggex100 = Convert.ToDouble(valore.Substring(0, 10).Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
        // Each later field is read only when the string is long enough to reach it, so a truncated
        // record keeps the trailing values at zero.
        if (valore.Length > 11)
          TrattenutaInfortuniox100 = Convert.ToDouble(valore.Substring(10, 10).Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
        if (valore.Length > 21)
          TrattenutaCauzionex100 = Convert.ToDouble(valore.Substring(20, 10).Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
        if (valore.Length > 31)
          AnticipazioneSuiLavorix100 = Convert.ToDouble(valore.Substring(30, 12).Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
        if (valore.Length > 43)
          ImportoForfetarioAnticipazione = Convert.ToDouble(valore.Substring(42, 16).Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
      }
      if (!String.IsNullOrEmpty(str2))
      {
        String valore = str2;
        // str2 holds a single value, so the whole string is trimmed and parsed rather than cut at
        // fixed offsets.
        ImportoPolizzaFidejussoria = Convert.ToDouble(valore.Trim().Replace('.', ','), ConvertiStringheAndNumeri.FormatoVirgola);
      }
    }
    /// <summary>
    /// Each of the three retentions is rounded on its own before summing. For example, 1000 at 0.5,
    /// 1 and 0.5 percent with two decimals gives 5 + 10 + 5 = 20.
    /// </summary>
    public double CalcolaRitenute(double importo, int arr)
    {
      double ritenute;
      ritenute = 0;
      ritenute = ritenute + Ritenuta(importo, TrattenutaLeggex100, arr);
      ritenute = ritenute + Ritenuta(importo, TrattenutaInfortuniox100, arr);
      ritenute = ritenute + Ritenuta(importo, TrattenutaCauzionex100, arr);
      return ritenute;
    }
    /// <summary>
    /// A zero percentage falls back to the flat advance amount. Otherwise the percentage applies to
    /// the smaller of importo and impoContratto: with 120000, 100000 and 10 percent the advance is
    /// 10000.
    /// </summary>
    public double CalcolaAnticipazione(double importo, double impoContratto, int arr)
    {
      double anticipazione;
      if (AnticipazioneSuiLavorix100 == 0)
        anticipazione = ImportoForfetarioAnticipazione;
      else
      {
        if (importo < impoContratto)
          anticipazione = Ritenuta(importo, AnticipazioneSuiLavorix100, arr);
        else
          anticipazione = Ritenuta(impoContratto, AnticipazioneSuiLavorix100, arr);
      }
      return anticipazione;
    }
    /// <summary>
    /// The widths must match the offsets AssegnaDatiRitenute reads, or a saved record will not
    /// parse back into the same fields.
    /// </summary>
    public void CreaStringaPerFile(ref String str1, ref String str2)
    {
      NumToString numToString = new NumToString();
      str1 = numToString.NumeroToStringa(10, TrattenutaLeggex100, "P######.###", true);
      str1 += numToString.NumeroToStringa(10, TrattenutaInfortuniox100, "P######.###", true);
      str1 += numToString.NumeroToStringa(10, TrattenutaCauzionex100, "P######.###", true);
      str1 += numToString.NumeroToStringa(12, AnticipazioneSuiLavorix100, "P###.########", true);
      str1 += numToString.NumeroToStringa(16, ImportoForfetarioAnticipazione, "P############.###", true);

      str2 = numToString.NumeroToStringa(16, ImportoPolizzaFidejussoria, "P############.###", true);
    }
  }
}
