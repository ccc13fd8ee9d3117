/*
 * Holds one row of sums at disposal: a description, a percentage, a rounded amount and a VAT
 * percentage. AssegnaDatiSomme fills the row from strings, and CalcoloSomma then derives its
 * amount and VAT at a given number of decimals. The amount lives in one ValoreArrotondato made in
 * Init and changed only through Arrotonda, so callers can read ImportoRigo but cannot replace it.
 */
using System;
using DevExpress.Xpf.Grid;
using System.Windows;
using ElreDex.Date;
using ElreDex.Arrotondamenti;
using ComWin2016.Calcoli;
using System.Diagnostics.CodeAnalysis;

namespace ComWin2016.Calcoli.Appoggio
{
    #region Classe RigoSommaDisposizione
    class RigoSommaDisposizione
    {
        private string _descrizione;
        private double _percentualex100;
        private ValoreArrotondato _importoRigo;
        private double _percentualeIvax100;

        public string Descrizione
        {
            get { return _descrizione; }
            set { _descrizione = value; }
        }

        public double Percentualex100
        {
            get { return _percentualex100; }
            set { _percentualex100 = value; }
        }
        /// <summary>
        /// There is no setter, so callers change the amount by calling Arrotonda on the instance
        /// made in Init.
        /// </summary>
        public ValoreArrotondato ImportoRigo
        {
            get { return _importoRigo; }
        }
        public double PercentualeIvax100
        {
            get { return _percentualeIvax100; }
            set { _percentualeIvax100 = value; }
        }
        public RigoSommaDisposizione()
        {
            Init();
        }
        /// <summary>
        /// The rounding object must exist before Azzera runs, because Azzera calls Arrotonda on it.
        /// </summary>
        private void Init()
        {
            _importoRigo = new ValoreArrotondato();
            Azzera();
        }
        private void Azzera()
        {
            Descrizione = "";
            Percentualex100 = 0;
            ImportoRigo.Arrotonda(0.0);
            PercentualeIvax100 = 0;
        }
        public void AssegnaDatiSomme(string descr, string perc, string impo, string iva)
        {
            // A blank or whitespace-only description leaves the whole row unchanged, and the other
            // strings are not parsed. descr must not be null.
            if (string.IsNullOrEmpty(descr.Trim()) == false)
            {
                Descrizione = descr;
                Percentualex100 = Convert.ToDouble(perc);
                ImportoRigo.Arrotonda(Convert.ToDouble(impo));
                PercentualeIvax100 = Convert.ToDouble(iva);
            }
        }
        /// <summary>
        /// When Percentualex100 is set, the amount is that percentage of totLav: totLav 10000 at 5
        /// gives 500, and VAT at 22 on that gives 110. When the percentage is zero, the amount
        /// already held is kept. VAT is taken from the rounded amount, not the raw one. nDec stays
        /// set on ImportoRigo after the call.
        /// </summary>
        public double CalcoloSomma(double totLav, int nDec, ref double impoIva)
        {
            // The VAT value is built fresh on each call and is returned only through impoIva.
            ValoreArrotondato importoIva = new ValoreArrotondato();
            ImportoRigo.SetNumeroCifreDecimali(nDec);
            importoIva.SetNumeroCifreDecimali(nDec);

            if (Percentualex100!= 0)
            {
                ImportoRigo.Arrotonda(totLav / 100 * Percentualex100);
            }
            if (PercentualeIvax100 != 0)
            {
                importoIva.Arrotonda((ImportoRigo.ValoreArrotondatoDouble / 100) * PercentualeIvax100);
            }
            else
            {
                importoIva.Arrotonda(0.0);
            }
            impoIva = importoIva.ValoreArrotondatoDouble;
            return ImportoRigo.ValoreArrotondatoDouble;
        }
    }
    #endregion
}
