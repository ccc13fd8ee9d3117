/*
 * Holds one entry of a form vector: a key, the macro's start position and length, and its value.
 * The constructor starts both strings as "" and both numbers at 0, so unset entries have no null
 * fields.
 */
namespace ComWin2016.Calcoli.Modulistica
{
    class RigoVettoreModulo
    {
        // Private
        private string _chiave;
        private int _posIniziale;
        private int _lunghMacro;
        private string _valMacro;

        // Public
        public string Chiave { get => _chiave; set => _chiave = value; }
        public int PosizioneIniziale { get => _posIniziale; set => _posIniziale = value; }
        public int LunghezzaMacro { get => _lunghMacro; set => _lunghMacro = value; }
        public string ValoreMacro { get => _valMacro; set => _valMacro = value; }

        // Metodi
        public RigoVettoreModulo()
        {
            Init();
        }

        // Private
        private void Init()
        {
            Chiave = "";
            PosizioneIniziale = 0;
            LunghezzaMacro = 0;
            ValoreMacro = "";
        }
    }
}
