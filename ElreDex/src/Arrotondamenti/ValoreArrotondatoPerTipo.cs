using System;

namespace ElreDex.Arrotondamenti
{
    /// <summary>
    /// Classe di arrotondamento in cui si può impostare per quanto e per quale tipo di arrotondamento
    /// Il tipo può essere I (arrotondamento per  difetto), S (arrotondamento per eccesso), "M" (arrotondamento al più vicino)
    /// </summary>
    public class ValoreArrotondatoPerTipo
    {
        private decimal _arrot;
        private string _tArrot;

        private decimal _vOriginario;
        private decimal _vArrotondato;

        /// <summary>
        /// impostazione a quanto
        /// </summary>
        public Decimal Arrotondamento
        {
            get { return _arrot; }
            set { _arrot = value; }
        }
        /// <summary>
        /// impostazione tipo di arrotondamento
        /// I per difetto
        /// S per superiore
        /// M per più vicino
        /// </summary>
        public string TipoArrotondamento
        {
            get { return _tArrot; }
            set { _tArrot = value; }
        }
        /// <summary>
        /// Recupero valore originario
        /// </summary>
        public Decimal ValoreOriginario
        {
            get { return _vOriginario; }
            set { _vOriginario = value; }
        }
        /// <summary>
        /// recupero valore arrotondato
        /// </summary>
        public Decimal ValoreArrotondatoDecimal
        {
            get { return _vArrotondato; }
            set { _vArrotondato = value; }
        }
        /// <summary>
        /// recupero valore arrotondato in formato double
        /// </summary>
        public double ValoreArrotondatoDouble
        {
            get { return ((Double)_vArrotondato); }
        }

        private void Init()
        {
            this.Arrotondamento = 1.0m;
            this.TipoArrotondamento = "M";
            this.ValoreOriginario = 0.0m;
            this.ValoreArrotondatoDecimal = 0.0m;
        }
        /// <summary>
        /// Works on the absolute value and restores the sign at the end, so "I" rounds toward zero
        /// and "S" away from zero: -7.3 with step 1 gives -7 for "I" and -8 for "S". A zero step
        /// throws DivideByZeroException.
        /// </summary>
        private void Arrotonda()
        {
            Decimal d1;

            this.ValoreArrotondatoDecimal = Math.Abs(this.ValoreOriginario) / Arrotondamento;
            // d1 is the fractional part of the quotient. 12.30 with step 0.25 gives 49.2 and d1 =
            // 0.2, so "I" and "M" give 12.25 and "S" gives 12.50.
            d1 = this.ValoreArrotondatoDecimal - Math.Floor(this.ValoreArrotondatoDecimal);


            // A zero quotient skips rounding and leaves 0.
            if (this.ValoreArrotondatoDecimal != 0.0m)
            {
                // The type comparison is case-sensitive; any other string, including lowercase or
                // null, rounds to nearest.
                if (this.TipoArrotondamento == "I")
                {
                    this.ValoreArrotondatoDecimal = Math.Floor(this.ValoreArrotondatoDecimal) * this.Arrotondamento;
                }
                else if (this.TipoArrotondamento == "S")
                {
                    // An exact multiple stays as it is instead of moving up one step.
                    if (d1 != 0.0m)
                    {
                        this.ValoreArrotondatoDecimal = (Math.Floor(this.ValoreArrotondatoDecimal) + 1.0m) * this.Arrotondamento;
                    }
                    else
                    {
                        this.ValoreArrotondatoDecimal = Math.Floor(this.ValoreArrotondatoDecimal) * this.Arrotondamento;
                    }
                }
                else
                {
                    // A half rounds up in magnitude: quotient 2.5 with step 1 gives 3.
                    if ((d1) < 0.5m)
                    {
                        this.ValoreArrotondatoDecimal = Math.Floor(this.ValoreArrotondatoDecimal) * this.Arrotondamento;
                    }
                    else
                    {
                        this.ValoreArrotondatoDecimal = (Math.Floor(this.ValoreArrotondatoDecimal) + 1.0m) * this.Arrotondamento;
                    }
                }
            }
            if (this.ValoreOriginario < 0.0m)
            {
                this.ValoreArrotondatoDecimal = -this.ValoreArrotondatoDecimal;
            }
        }

        /// <summary>
        /// Costruttore di classe
        /// </summary>
        public ValoreArrotondatoPerTipo()
        {
            Init();
        }

        /// <summary>
        /// Arrotondamento di un valore decimal per un valore arrotondante e un tipologia di arrotondamento
        /// </summary>
        public void Arrotonda(decimal valore)
        {
            this.ValoreOriginario = valore;
            Arrotonda();
        }
        /// <summary>
        /// Arrotondamento di un valore double per un valore arrotondante e un tipologia di arrotondamento
        /// </summary>
        public void Arrotonda(Double valore)
        {
            // The cast throws OverflowException for NaN, infinities and values outside the decimal
            // range.
            this.ValoreOriginario = ((Decimal)valore);
            Arrotonda();
        }
    }
}
