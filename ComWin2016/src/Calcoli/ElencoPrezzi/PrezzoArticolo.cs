/*
 * Keeps one article price split into safety, labour, net and total amounts, each amount paired
 * with a percentage, consistent under one of three calculation types. Types 1 and 2 derive a
 * missing amount from its percentage, or a percentage from its amount, and compute only while the
 * target is still zero. Type 3 keeps the given amounts and only rebuilds the total. After each
 * derivation AggiornaPrezzoNetto or AggiornaPrezzoTotale restores the sum. OperatorPiu,
 * VariazionePercentuale and RielaboraManoOperaScorporata zero values first, so that those zero
 * guards let the Elabora methods recompute.
 */
using ComWin2016.Calcoli.Definizioni;
using ComWin2016.Files.ABase;
using ElreDex.Arrotondamenti;
namespace ComWin2016.Calcoli.ElencoPrezzi
{
    class PrezzoArticolo
    {
        private int _tipoCalcoloMOperaScorporata; // 1 => % rispetto al netto | 2 => % rispetto al totale
        private string sglValuta;
        private double percSicurezza;
        private double przSicurezza;
        private double percManoOpera;
        private double przManoOpera;
        private double przNetto;
        private double przTotale;
        private int decValuta;
        private double przCalcolatoTabAp;

        public int TipoCalcoloMOperaScorporata { get => _tipoCalcoloMOperaScorporata; set => _tipoCalcoloMOperaScorporata = value; }
        public string SiglaValuta { get => sglValuta; set => sglValuta = value; }
        public double PercentualeSicurezza { get => percSicurezza; set => percSicurezza = value; }
        public double PrezzoSicurezza { get => przSicurezza; set => przSicurezza = value; }
        public double PercentualeManoOpera { get => percManoOpera; set => percManoOpera = value; }
        public double PrezzoManoOpera { get => przManoOpera; set => przManoOpera = value; }
        public double PrezzoNetto { get => przNetto; set => przNetto = value; }
        public double PrezzoTotale { get => przTotale; set => przTotale = value; }
        public int DecimaliValuta { get => decValuta; set => decValuta = value; }
        public double PrezzoCalcolatoTabAp { get => przCalcolatoTabAp; set => przCalcolatoTabAp = value; }

        /// <summary>
        /// Init resets the type to 1, so the given type has to be assigned after it, as done here.
        /// </summary>
        public PrezzoArticolo(int tipo)
        {
            Init();
            _tipoCalcoloMOperaScorporata = tipo;
        }

        private void Init()
        {
            _tipoCalcoloMOperaScorporata = 1;
            SiglaValuta = "";
            PercentualeSicurezza = 0;
            PrezzoSicurezza = 0;
            PercentualeManoOpera = 0;
            PrezzoManoOpera = 0;
            PrezzoNetto = 0;
            PrezzoTotale = 0;
            DecimaliValuta = 0;
            PrezzoCalcolatoTabAp = 0;
        }

        /// <summary>
        /// For type 1 labour is part of the net, so only safety comes off the total. Example for
        /// type 2: total 100, safety 3 and labour 20 give a net of 77. Any other type leaves the
        /// net unchanged.
        /// </summary>
        private void AggiornaPrezzoNetto()
        {
            if (_tipoCalcoloMOperaScorporata == 1)
            {
                PrezzoNetto = PrezzoTotale - PrezzoSicurezza;
            }
            else if (_tipoCalcoloMOperaScorporata == 2 || _tipoCalcoloMOperaScorporata == 3)
            {
                PrezzoNetto = PrezzoTotale - PrezzoSicurezza - PrezzoManoOpera;
            }
        }

        /// <summary>
        /// Inverse of AggiornaPrezzoNetto: for type 1 the total is safety plus net, with labour
        /// already inside the net.
        /// </summary>
        internal void AggiornaPrezzoTotale()
        {
            if (_tipoCalcoloMOperaScorporata == 1)
            {
                PrezzoTotale = PrezzoSicurezza + PrezzoNetto;
            }
            else if (_tipoCalcoloMOperaScorporata == 2 || _tipoCalcoloMOperaScorporata == 3)
            {
                PrezzoTotale = PrezzoNetto + PrezzoSicurezza + PrezzoManoOpera;
            }
        }

        public void MakeZero()
        {
            Init();
        }


        /// <summary>
        /// A negative perc, the default, keeps the stored percentage. The amount is computed only
        /// while it is zero, so a non-zero safety amount set earlier is kept until it is cleared.
        /// </summary>
        public void ElaboraPrezzoSicurezza(double perc = -1.0)
        {
            if (perc >= 0) PercentualeSicurezza = perc;
            if (this.TipoCalcoloMOperaScorporata != 3 && PercentualeSicurezza != 0)
            {
                if (PrezzoSicurezza == 0)
                {
                    ValoreArrotondato valArrotondato = new ValoreArrotondato();
                    valArrotondato.SetNumeroCifreDecimali(DecimaliValuta);
                    // Example with two currency decimals: a total of 200 at 2.5% gives safety
                    // 5.00, and for type 1 a net of 195.
                    valArrotondato.Arrotonda(PrezzoTotale / 100.0 * PercentualeSicurezza);
                    PrezzoSicurezza = valArrotondato.ValoreArrotondatoDouble;
                    AggiornaPrezzoNetto();
                }
            }
            else if (TipoCalcoloMOperaScorporata == 3 || PercentualeSicurezza == 0)
            {
                // Type 3 never derives safety from a percentage and only rebuilds the total.
                // Outside type 3, a zero percentage clears the amount.
                if (TipoCalcoloMOperaScorporata != 3 && PercentualeSicurezza == 0) PrezzoSicurezza = 0;
                else AggiornaPrezzoTotale();
            }
        }

        /// <summary>
        /// Safety is added on top of the net instead of being taken out of the total, whatever the
        /// type, and labour is ignored. Example: net 100 at 4% gives safety 4 and total 104. With a
        /// zero percentage the existing safety amount is kept.
        /// </summary>
        public void ElaboraPrezzoSicurezzaInPiu(double percentuale)
        {
            ValoreArrotondato valArrotondato = new ValoreArrotondato();
            valArrotondato.SetNumeroCifreDecimali(DecimaliValuta);
            if (percentuale != 0)
            {
                valArrotondato.Arrotonda(PrezzoNetto / 100.0 * percentuale);
                PrezzoSicurezza = valArrotondato.ValoreArrotondatoDouble;
                PrezzoTotale = PrezzoNetto + PrezzoSicurezza;
            }
            else
            {
                PrezzoTotale = PrezzoSicurezza + PrezzoNetto;
            }
        }

        /// <summary>
        /// Inverse of ElaboraPrezzoSicurezza, rounded to the currency decimals. Example: safety 5
        /// of a total of 200 gives 2.5. It fills the percentage only while that is zero.
        /// </summary>
        public void ElaboraPercentualeSicurezza()
        {
            if (TipoCalcoloMOperaScorporata != 3 && PrezzoSicurezza != 0)
            {
                ValoreArrotondato valArrotondato = new ValoreArrotondato();
                valArrotondato.SetNumeroCifreDecimali(DecimaliValuta);
                if (PercentualeSicurezza == 0)
                {
                    valArrotondato.Arrotonda(PrezzoSicurezza / PrezzoTotale * 100.0);
                    PercentualeSicurezza = valArrotondato.ValoreArrotondatoDouble;
                    AggiornaPrezzoNetto();
                }

            }
            else if (TipoCalcoloMOperaScorporata == 3 || PrezzoSicurezza == 0)
            {
                if (TipoCalcoloMOperaScorporata != 3 && PrezzoSicurezza == 0) PercentualeSicurezza = 0;
                else AggiornaPrezzoTotale();
            }
        }

        /// <summary>
        /// Because szNetto is total minus net, the divisor equals the net, so the percentage is
        /// safety over net. Example: total 104, net 100 and safety 4 give 4%. Unlike
        /// ElaboraPercentualeSicurezza, an existing percentage is overwritten.
        /// </summary>
        public void ElaboraPercentualeSicurezzaInPiu()
        {
            ValoreArrotondato valArrotondato = new ValoreArrotondato();
            valArrotondato.SetNumeroCifreDecimali(DecimaliValuta);
            if (PrezzoSicurezza != 0)
            {
                double szNetto = PrezzoTotale - PrezzoNetto;
                valArrotondato.Arrotonda(PrezzoSicurezza / (PrezzoTotale - szNetto) * 100.0);
                PercentualeSicurezza = valArrotondato.ValoreArrotondatoDouble;
                PrezzoNetto = PrezzoTotale - PrezzoSicurezza;
            }
        }

        /// <summary>
        /// Labour percentages are always rounded to two decimals, not to the currency decimals. The
        /// base is the net for type 1 and the total for type 2. Example for type 1: labour 30 of a
        /// net of 120 gives 25.
        /// </summary>
        public void ElaboraPercentualeManoOpera()
        {
            if (PrezzoManoOpera != 0 && PercentualeManoOpera == 0 && _tipoCalcoloMOperaScorporata != 3)
            {
                ValoreArrotondato valArrotondato = new ValoreArrotondato();
                valArrotondato.SetNumeroCifreDecimali(2);
                if (_tipoCalcoloMOperaScorporata == 1 && PrezzoNetto != 0)
                {
                    valArrotondato.Arrotonda(PrezzoManoOpera / PrezzoNetto * 100.0);
                }
                else if (_tipoCalcoloMOperaScorporata == 2 && PrezzoTotale != 0)
                {
                    valArrotondato.Arrotonda(PrezzoManoOpera / PrezzoTotale * 100.0);
                }
                PercentualeManoOpera = valArrotondato.ValoreArrotondatoDouble;
            }
            else if ((_tipoCalcoloMOperaScorporata != 3 && PrezzoManoOpera == 0) || _tipoCalcoloMOperaScorporata == 3)
            {
                // For type 3 the percentage is left untouched and only the total is rebuilt from
                // the amounts.
                if (_tipoCalcoloMOperaScorporata != 3 && PrezzoManoOpera == 0) PercentualeManoOpera = 0;
                if (this._tipoCalcoloMOperaScorporata == 3) AggiornaPrezzoTotale();
            }
        }

        /// <summary>
        /// Mirror of ElaboraPercentualeManoOpera, again with two decimals. Example for type 2: 15%
        /// of a total of 200 gives labour 30, and the net then drops by 30. For type 1 the net is
        /// unchanged, since labour sits inside it.
        /// </summary>
        public void ElaboraPrezzoManoOpera()
        {
            if (PercentualeManoOpera != 0 && PrezzoManoOpera == 0 && _tipoCalcoloMOperaScorporata != 3)
            {
                ValoreArrotondato valArrotondato = new ValoreArrotondato();
                valArrotondato.SetNumeroCifreDecimali(2);
                if (_tipoCalcoloMOperaScorporata == 1)
                {
                    valArrotondato.Arrotonda(PrezzoNetto * (PercentualeManoOpera / 100.0));
                }
                else if (_tipoCalcoloMOperaScorporata == 2)
                {
                    valArrotondato.Arrotonda(PrezzoTotale * (PercentualeManoOpera / 100.0));
                }
                PrezzoManoOpera = valArrotondato.ValoreArrotondatoDouble;
                AggiornaPrezzoNetto();
            }
            else if ((_tipoCalcoloMOperaScorporata != 3 && PercentualeManoOpera == 0) || _tipoCalcoloMOperaScorporata == 3)
            {
                if (_tipoCalcoloMOperaScorporata != 3 && PercentualeManoOpera == 0) PrezzoManoOpera = 0;
                if (this._tipoCalcoloMOperaScorporata == 3) this.AggiornaPrezzoTotale();
            }
        }

        /// <summary>
        /// Copies every field of p, including the calculation type; p must be non-null.
        /// </summary>
        public void Assign(PrezzoArticolo p)
        {
            TipoCalcoloMOperaScorporata = p.TipoCalcoloMOperaScorporata;
            SiglaValuta = p.SiglaValuta;
            PercentualeSicurezza = p.PercentualeSicurezza;
            PrezzoSicurezza = p.PrezzoSicurezza;
            PercentualeManoOpera = p.PercentualeManoOpera;
            PrezzoManoOpera = p.PrezzoManoOpera;
            PrezzoNetto = p.PrezzoNetto;
            PrezzoTotale = p.PrezzoTotale;
            DecimaliValuta = p.DecimaliValuta;
            PrezzoCalcolatoTabAp = p.PrezzoCalcolatoTabAp;
        }

        /// <summary>
        /// Sums the amounts only; percentages are then derived again from the summed amounts.
        /// </summary>
        public void OperatorPiu(PrezzoArticolo p)
        {
            // The receiver's calculation type is kept, so the sum is interpreted with this
            // object's type and not with p's.
            PrezzoSicurezza += p.PrezzoSicurezza;
            PrezzoManoOpera += p.PrezzoManoOpera;
            PrezzoNetto += p.PrezzoNetto;
            PrezzoTotale += p.PrezzoTotale;
            // Both percentages must be zero, because the two Elabora calls derive a percentage
            // only while it is zero.
            PercentualeManoOpera = PercentualeSicurezza = 0;

            ElaboraPercentualeManoOpera();
            ElaboraPercentualeSicurezza();
        }

        public void VariazionePercentuale(double perc, DatiFileArrotonda02 arrot, bool sicurezzaInPiu)
        {
            int i;
            double arrotondamento = 0;
            string tipoArrotondamento = "";

            // Example: perc 10 on a total of 200 gives 220 before rounding.
            PrezzoTotale *= 1.0 + perc / 100.0;

            //Variazione percentuale qualsiasi sia il tipo di calcolo delle manodopera scorporata
            if (arrot != null)
            {
                // The first band whose inclusive range contains the new total wins. ValoreFinale,
                // Arrotondamento and TipoArrotondamento are indexed in step with ValoreIniziale,
                // so they must be at least as long.
                for (i = 0; i < arrot.ValoreIniziale.Count; i++)
                {
                    if (PrezzoTotale >= arrot.ValoreIniziale[i] && PrezzoTotale <= arrot.ValoreFinale[i])
                    {
                        arrotondamento = arrot.Arrotondamento[i];
                        tipoArrotondamento = arrot.TipoArrotondamento[i];
                        break;
                    }
                }
            }

            ValoreArrotondatoPerTipo valArrotondato = new ValoreArrotondatoPerTipo();
            // A band step of zero counts as no band. Without a matching band the step defaults to
            // 0.01 with type "M".
            valArrotondato.Arrotondamento = arrotondamento != 0 ? (decimal)arrotondamento : (decimal)0.01;
            valArrotondato.TipoArrotondamento = !string.IsNullOrEmpty(tipoArrotondamento) ? tipoArrotondamento : "M";
            valArrotondato.Arrotonda(PrezzoTotale);
            PrezzoTotale = valArrotondato.ValoreArrotondatoDouble;

            // Zeroing the amounts, with the net back to the new total, lets the stored percentages
            // recompute them against the new total, since both methods compute only over a zero
            // amount. Type 3 has no percentages: its given amounts stay and the net takes the rest.
            if (TipoCalcoloMOperaScorporata != 3)
            {
                PrezzoSicurezza = 0;
                PrezzoManoOpera = 0;
            }
            PrezzoNetto = PrezzoTotale;
            AggiornaPrezzoNetto();
            // Called without an argument, so the stored safety percentage is reused against the
            // new total.
            ElaboraPrezzoSicurezza();
            ElaboraPrezzoManoOpera();

            //In questo controllo siamo nel caso 2 (perc sul totale)
            if (TipoCalcoloMOperaScorporata == 2)
            {
                //Se potrebbe risultare negativo il prezzo netto, lo togliamo alla sicurezza
                if (PrezzoNetto < 0 && PrezzoSicurezza != 0)
                {
                    // Example: net -2 and safety 5 become safety 3 and net 0, so the total stays
                    // the same.
                    PrezzoSicurezza += PrezzoNetto;
                    PrezzoNetto = 0;
                }
            }
            // When neither safety nor labour remains, the net is forced back to the full total,
            // whatever the type.
            if (PrezzoNetto != 0 && PrezzoSicurezza == 0 && PrezzoManoOpera == 0)
                PrezzoNetto = PrezzoTotale;
        }

        /// <summary>
        /// Labour is cleared and the net is reset to total minus safety, so ElaboraPrezzoManoOpera
        /// recomputes labour from the stored percentage. For type 2 it then takes labour out of
        /// that net.
        /// </summary>
        internal void RielaboraManoOperaScorporata()
        {
            PrezzoManoOpera = 0;
            PrezzoNetto = PrezzoTotale - PrezzoSicurezza;
            ElaboraPrezzoManoOpera();
        }
    }
}
