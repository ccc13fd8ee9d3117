// Stand-in for Stimulsoft Reports, written from this project's callers. No renderer and no windows: the report
// keeps its template path and the business objects given to it; Render, ShowWithRibbonGUI and Design write that
// data as plain text to the temporary folder (<template name>.txt), SaveDocument to the file it is given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace Stimulsoft.Base
{
    public static class StiLicense
    {
        public static string Key { get; set; }
    }
}

namespace Stimulsoft.Report.Viewer
{
    public class StiViewerConfigService
    {
        public bool OpenEnabled { get; set; }
        public bool SendEMailEnabled { get; set; }
    }
}

namespace Stimulsoft.Report
{
    public static class StiConfig
    {
        public static StiServices Services { get; } = new StiServices();
    }

    /// <summary>One shared instance of each service type, made on its first request.</summary>
    public class StiServices
    {
        private readonly Dictionary<Type, object> _servizi = new Dictionary<Type, object>();

        public object GetService(Type tipo)
        {
            if (!_servizi.TryGetValue(tipo, out object servizio)) _servizi[tipo] = servizio = Activator.CreateInstance(tipo);
            return servizio;
        }
    }

    public class StiReport : IDisposable
    {
        private readonly List<KeyValuePair<string, object>> _businessObjects = new List<KeyValuePair<string, object>>();

        private string ReportFile;

        public void Load(string path) => ReportFile = path;

        /// <summary>Kept under "category.name"; the data is read when the report is written, not now.</summary>
        public void RegBusinessObject(string category, string name, object value) => _businessObjects.Add(new KeyValuePair<string, object>(category + "." + name, value));

        /// <summary>
        /// The template path, then each business object: "[category.name]", one line per item with its simple
        /// properties as name=value between tabs, its lists and own objects indented below it.
        /// </summary>
        private string GetText()
        {
            StringBuilder testo = new StringBuilder("Report: " + ReportFile + Environment.NewLine);
            foreach (var bo in _businessObjects)
            {
                testo.Append("[" + bo.Key + "]" + Environment.NewLine);
                Scrivi(testo, bo.Value, "", 0);
            }
            return testo.ToString();
        }

        private static bool Semplice(object v) => v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is decimal
            || (!(v is IEnumerable) && (v.GetType().Namespace ?? "").StartsWith("System"));

        private static string Testo(object v) => (Convert.ToString(v, CultureInfo.InvariantCulture) ?? "").Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');

        private static void Scrivi(StringBuilder testo, object valore, string rientro, int livello)
        {
            if (livello > 4) return;
            if (valore is IEnumerable elenco && !(valore is string))
            {
                foreach (object v in elenco) Scrivi(testo, v, rientro, livello + 1);
                return;
            }
            if (Semplice(valore))
            {
                testo.Append(rientro + Testo(valore) + Environment.NewLine);
                return;
            }
            List<string> campi = new List<string>();
            List<PropertyInfo> figli = new List<PropertyInfo>();
            foreach (PropertyInfo p in valore.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0) continue;
                object v = p.GetValue(valore);
                if (Semplice(v)) campi.Add(p.Name + "=" + Testo(v)); else figli.Add(p);
            }
            testo.Append(rientro + string.Join("\t", campi) + Environment.NewLine);
            foreach (PropertyInfo p in figli)
            {
                testo.Append(rientro + "  " + p.Name + ":" + Environment.NewLine);
                Scrivi(testo, p.GetValue(valore), rientro + "    ", livello + 1);
            }
        }

        /// <summary>The temporary folder's file for this report: the template's name (either slash) with .txt.</summary>
        private void ScriviTemporaneo()
        {
            string nome = ReportFile ?? "Report";
            nome = Path.GetFileNameWithoutExtension(nome.Substring(nome.LastIndexOfAny(new[] { '\\', '/' }) + 1));
            File.WriteAllText(Path.Combine(Path.GetTempPath(), nome + ".txt"), GetText());
        }

        public void Render() => ScriviTemporaneo();
        public void ShowWithRibbonGUI() => ScriviTemporaneo();
        public void Design() => ScriviTemporaneo();

        /// <summary>The text in one XML element, as the caller reads the saved document as XML.</summary>
        public void SaveDocument(string path) => new XElement("Report", GetText()).Save(path);

        public void Dispose() => _businessObjects.Clear();
    }
}
