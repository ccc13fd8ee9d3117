using System.Reflection;

// Letti dalla finestra di informazioni (DlgWinInfoApplicazione)
[assembly: AssemblyTitle("ComWin2016")]
[assembly: AssemblyProduct("ComWin2016")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyCopyright("Copyright © 2016")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ComWin2016.Tests")]
