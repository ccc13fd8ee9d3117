/*
 * Holds one macro row: a name, a description and a flag for an empty value. The constructor sets
 * both strings to "" and the flag to false, so no property starts null.
 */
namespace ComWin2016.Calcoli.Modulistica
{
    class RigoMacro
    {
        // Private
        private string _nomeMacro;
        private bool _valoreVuoto;
        private string _descrizioneMacro;

        // Public
        public string NomeMacro { get => _nomeMacro; set => _nomeMacro = value; }
        public bool ValoreVuoto { get => _valoreVuoto; set => _valoreVuoto = value; }
        public string DescrizioneMacro { get => _descrizioneMacro; set => _descrizioneMacro = value; }

        // Metodi
        public RigoMacro()
        {
            Init();
        }

        // Private
        private void Init()
        {
            NomeMacro = "";
            ValoreVuoto = false;
            DescrizioneMacro = "";
        }
    }
}
