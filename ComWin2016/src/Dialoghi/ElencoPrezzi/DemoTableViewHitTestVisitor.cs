using DevExpress.Xpf.Grid;

namespace ComWin2016.Dialoghi.ElencoPrezzi
{
    /// <summary>
    /// Voce dell'anteprima dell'articolo: nome e testo, mostrati nel popup della pagina di importazione
    /// </summary>
    public class HitTestInfo
    {
        public HitTestInfo(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Name { get; private set; }
        public string Text { get; private set; }
    }

    /// <summary>
    /// Visita il punto del grid degli articoli sotto il mouse e ne aggiunge la riga all'anteprima della pagina
    /// </summary>
    public class DemoTableViewHitTestVisitor : GridViewHitTestVisitorBase
    {
        private DlgPageImportaArticoloEP _ptrPage;

        public DemoTableViewHitTestVisitor(DlgPageImportaArticoloEP ptr)
        {
            _ptrPage = ptr;
        }

        public override void VisitRow(int rowHandle)
        {
            _ptrPage.AddHitInfo("Riga :", (rowHandle + 1).ToString());
        }
    }
}
