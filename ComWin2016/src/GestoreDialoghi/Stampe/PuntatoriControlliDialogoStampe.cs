using System.Windows.Controls;
using DevExpress.Xpf.Editors;

namespace ComWin2016.GestoreDialoghi.Stampe
{
    /// <summary>
    /// Controlli della pagina "A" degli estremi delle registrazioni, che la pagina "DA" aggiorna
    /// dopo la ricerca delle registrazioni.
    /// </summary>
    public class PuntatoriControlliDialogoStampe
    {
        public SpinEdit PtrSpEDNumeroLibro { get; set; }
        public ComboBox PtrComboBoxRipa1 { get; set; }
        public ComboBox PtrComboBoxRipa2 { get; set; }
        public ComboBox PtrComboBoxRipa3 { get; set; }
        public ComboBox PtrLkEditDataLibro { get; set; }
        public TextEdit PtrTextBlockClasse { get; set; }
    }
}
