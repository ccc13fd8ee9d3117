using System;

namespace ElreDex.Arrotondamenti
{
    /// <summary>
    /// Classe che si occuoa di un puro arrotondamento
    /// Il valore  viene arrotondato di una decimo superiore solo se la differenza tra il valore e il suo floor é maggiore o uguale a .5
    /// </summary>
    public class ValoreArrotondato
    {
        private Decimal _vOriginario;
        private Decimal _vArrotondato;
        protected Int32 numeroCifreDecimali;

        public Decimal ValoreOriginario
        {
            get { return _vOriginario; }
            set { _vOriginario = value; }
        }
        public Decimal ValoreArrotondatoDecimal
        {
            get { return _vArrotondato; }
            set { _vArrotondato = value; }
        }
        public Double ValoreArrotondatoDouble
        {
            get { return ((Double)_vArrotondato); }
        }

        private void Init()
        {
            this.ValoreOriginario = 0.0m;
            this.ValoreArrotondatoDecimal = 0.0m;
            this.numeroCifreDecimali = 0;
        }
        /// <summary>
        /// Rounds half away from zero on the absolute value and restores the sign at the end. With
        /// 2 decimals, 2.345 becomes 234.5, then 235, then 2.35, and -2.345 becomes -2.35. A
        /// negative number of decimals copies the value unrounded.
        /// </summary>
        protected virtual void Arrotonda()
        {
            if (this.numeroCifreDecimali <= -1)
            {
                this.ValoreArrotondatoDecimal = ValoreOriginario;
                return;
            }

            // Math.Pow works in double and is cast to decimal. With many decimals the product can
            // exceed the decimal range and throw OverflowException.
            this.ValoreArrotondatoDecimal = Math.Abs(this.ValoreOriginario) * (Decimal)Math.Pow(10, this.numeroCifreDecimali);

            if ((this.ValoreArrotondatoDecimal - Math.Floor(this.ValoreArrotondatoDecimal)) < 0.5m)
            {
                this.ValoreArrotondatoDecimal = Math.Floor(this.ValoreArrotondatoDecimal);
            }
            else
            {
                this.ValoreArrotondatoDecimal = Math.Floor(this.ValoreArrotondatoDecimal) + 1.0m;
            }

            if (this.numeroCifreDecimali != 0)
            {
                this.ValoreArrotondatoDecimal /= (Decimal)Math.Pow(10, this.numeroCifreDecimali);
            }
            if (this.ValoreOriginario < 0.0m)
            {
                this.ValoreArrotondatoDecimal = -this.ValoreArrotondatoDecimal;
            }
        }
        /// <summary>
        /// costruttore di classe default
        /// </summary>
        public ValoreArrotondato()
        {
            Init();
        }
        /// <summary>
        /// costruttore di classe in cui si imposta il valore da arrotondare
        /// </summary>
        public ValoreArrotondato(Decimal valore)
        {
            // Init sets 0 decimals, so this constructor rounds to an integer.
            Init();
            this.ValoreOriginario = valore;
            Arrotonda();
        }

        /// <summary>
        /// arrotondamento al più vicino partendo da un valore decimal
        /// </summary>
        public virtual Decimal Arrotonda(Decimal valore)
        {
            this.ValoreOriginario = valore;
            Arrotonda();

            return (this.ValoreArrotondatoDecimal);
        }
        /// <summary>
        /// arrotondamento al più vicino partendo da un valore double
        /// </summary>
        public virtual double Arrotonda(Double valore)
        {
            // The cast throws OverflowException for NaN, infinities and values outside the decimal
            // range.
            this.ValoreOriginario = ((Decimal)valore);
            Arrotonda();

            return (this.ValoreArrotondatoDouble);
        }
        /// <summary>
        /// Imposta nuovo numero cifre decimali
        /// </summary>
        public Int32 SetNumeroCifreDecimali(Int32 cifreDecimali)
        {
            Int32 nOld = this.numeroCifreDecimali;
            this.numeroCifreDecimali = cifreDecimali;

            // Re-rounds the stored original only when the count changes; the previous count is
            // returned.
            if (nOld != this.numeroCifreDecimali)
            {
                Arrotonda();
            }
            return nOld;
        }
        /// <summary>
        /// recupero il numero delle cifre decimali
        /// </summary>
        public Int32 GetNumeroCifreDecimali()
        {
            return (this.numeroCifreDecimali);
        }
    }
}
