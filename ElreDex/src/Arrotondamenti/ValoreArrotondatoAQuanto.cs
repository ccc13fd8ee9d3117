/*
 * Rounds a value to the nearest multiple of AQuanto, 1 by default, by dividing by it, letting the
 * base rounding with zero decimals pick whole units, then multiplying back.
 */
using System;

namespace ElreDex.Arrotondamenti
{
    /// <summary>
    /// Arrotondamento a quanto
    /// </summary>
    public class ValoreArrotondatoAQuanto : ValoreArrotondato
    {
        private Decimal _quanto = 1m;

        /// <summary>
        /// impostazione a quanto per cui verrà arrotondato
        /// </summary>
        public decimal AQuanto
        {
            get { return _quanto; }
            set { _quanto = value; }
        }

        public ValoreArrotondatoAQuanto()
        {
            Init();
        }
        public ValoreArrotondatoAQuanto(decimal valore)
            : base(valore)
        {
            Init();
            this.ValoreOriginario = valore;
            Arrotonda();
        }

        private void Init()
        {
            _quanto = 1m;
            SetNumeroCifreDecimali(0);
        }
        protected override void Arrotonda()
        {
            var originario = this.ValoreOriginario;
            // With AQuanto 0.25 and value 1.3: 1.3/0.25 = 5.2 rounds to 5, times 0.25 gives 1.25;
            // the original value is put back afterwards.
            this.ValoreOriginario = originario / _quanto;

            base.Arrotonda();

            this.ValoreOriginario = originario;

            this.ValoreArrotondatoDecimal *= _quanto;
        }
    }
}
