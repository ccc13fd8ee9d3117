namespace TsPvtDevExCSharp4.Dati
{
    /// <summary>
    /// Nomi dei tipi di controllo che AddColPvt riconosce per una colonna
    /// </summary>
    public static class Tipo_pvc
    {
        /// <summary>
        /// Testo
        /// </summary>
        public const string Pvt = "Pvt";
        /// <summary>
        /// Numero reale
        /// </summary>
        public const string Pvr = "Pvr";
        /// <summary>
        /// Numero intero
        /// </summary>
        public const string Pvi = "Pvi";
        /// <summary>
        /// Data
        /// </summary>
        public const string Pvd = "Pvd";
    }
}
