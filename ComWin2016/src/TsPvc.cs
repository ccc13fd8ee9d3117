using System;
using System.Globalization;

namespace ComWin2016
{
    /// <summary>
    /// Calcolo di un'espressione di misura o di formula: [COMMENTO:]espressione.
    /// Il testo prima del primo ':' è un commento e non entra nel calcolo; l'espressione ammette
    /// numeri con la virgola o il punto decimale, + - * /, il segno davanti a un numero o a una
    /// parentesi, e le parentesi tonde. Un'espressione vuota vale 0.
    /// </summary>
    public class TsPvc
    {
        #region Dichiarazioni Variabili

        private string _espressione;
        private int _pos;
        private double _risultato;
        private string _lastError;

        #endregion

        #region Costruttori & Distruttori

        /// <summary>
        /// Costruttore
        /// </summary>
        public TsPvc()
        {
            this.Assign("");
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Assegna l'espressione e la calcola; l'esito si legge con IsError, Risultato e GetLastError
        /// </summary>
        public void Assign(string espressione)
        {
            this._risultato = 0.0;
            this._lastError = "";
            this._espressione = espressione ?? "";
            if (this._espressione.IndexOf(":") != -1)
                this._espressione = this._espressione.Substring(this._espressione.IndexOf(":") + 1);
            this._pos = 0;

            try
            {
                if (this._espressione.Trim().Length == 0)
                    return;
                double valore = this.Somma();
                if (this.Carattere() != '\0')
                    throw new FormatException("carattere non valido '" + this.Carattere() + "' in posizione " + (this._pos + 1));
                if (double.IsInfinity(valore) || double.IsNaN(valore))
                    throw new FormatException("Risultato fuori dai limiti");
                this._risultato = valore;
            }
            catch (FormatException ex)
            {
                this._lastError = "Errore nella formula : " + ex.Message;
            }
        }

        /// <summary>
        /// Vero se l'ultima espressione assegnata non è calcolabile
        /// </summary>
        public bool IsError()
        {
            return this._lastError.Length != 0;
        }

        /// <summary>
        /// Risultato dell'ultima espressione assegnata (0 se in errore)
        /// </summary>
        public double Risultato()
        {
            return this._risultato;
        }

        /// <summary>
        /// Messaggio dell'ultimo errore ("" se nessun errore)
        /// </summary>
        public string GetLastError()
        {
            return this._lastError;
        }

        /// <summary>
        /// Carattere corrente saltando gli spazi, '\0' a fine espressione
        /// </summary>
        private char Carattere()
        {
            while (this._pos < this._espressione.Length && char.IsWhiteSpace(this._espressione[this._pos]))
                this._pos++;
            return this._pos < this._espressione.Length ? this._espressione[this._pos] : '\0';
        }

        /// <summary>
        /// somma := prodotto { (+|-) prodotto }
        /// </summary>
        private double Somma()
        {
            double valore = this.Prodotto();
            for (char c = this.Carattere(); c == '+' || c == '-'; c = this.Carattere())
            {
                this._pos++;
                valore = (c == '+') ? valore + this.Prodotto() : valore - this.Prodotto();
            }
            return valore;
        }

        /// <summary>
        /// prodotto := fattore { (*|/) fattore }
        /// </summary>
        private double Prodotto()
        {
            double valore = this.Fattore();
            for (char c = this.Carattere(); c == '*' || c == '/'; c = this.Carattere())
            {
                this._pos++;
                double f = this.Fattore();
                if (c == '/' && f == 0.0)
                    throw new FormatException("divisione per zero");
                valore = (c == '*') ? valore * f : valore / f;
            }
            return valore;
        }

        /// <summary>
        /// fattore := (+|-) fattore | ( somma ) | numero
        /// </summary>
        private double Fattore()
        {
            char c = this.Carattere();
            if (c == '+' || c == '-')
            {
                this._pos++;
                return (c == '-') ? -this.Fattore() : this.Fattore();
            }
            if (c == '(')
            {
                this._pos++;
                double valore = this.Somma();
                if (this.Carattere() != ')')
                    throw new FormatException("manca la parentesi chiusa");
                this._pos++;
                return valore;
            }
            if (c == '\0')
                throw new FormatException("espressione incompleta");

            // numero: cifre con un solo separatore decimale (',' o '.') ed esponente facoltativo (1E-05)
            int inizio = this._pos;
            while (this._pos < this._espressione.Length &&
                   (char.IsDigit(this._espressione[this._pos]) || this._espressione[this._pos] == ',' || this._espressione[this._pos] == '.'))
                this._pos++;
            if (this._pos > inizio && this._pos < this._espressione.Length && char.ToUpper(this._espressione[this._pos]) == 'E')
            {
                int esp = this._pos + 1;
                if (esp < this._espressione.Length && (this._espressione[esp] == '+' || this._espressione[esp] == '-'))
                    esp++;
                if (esp < this._espressione.Length && char.IsDigit(this._espressione[esp]))
                {
                    this._pos = esp;
                    while (this._pos < this._espressione.Length && char.IsDigit(this._espressione[this._pos]))
                        this._pos++;
                }
            }
            string numero = this._espressione.Substring(inizio, this._pos - inizio).Replace(',', '.');
            double ris;
            if (numero.Length == 0 ||
                !double.TryParse(numero, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out ris))
                throw new FormatException(numero.Length == 0 ? "carattere non valido '" + c + "' in posizione " + (inizio + 1)
                                                            : "numero non valido '" + numero + "'");
            return ris;
        }

        #endregion
    }
}
