/*
 * Opens and tracks the work's screens inside a DevExpress dock layout. Docked screens are added as
 * DocumentPanels to the DocumentGroup held in PtrMdiContainer, and other screens are shown as
 * modal dialogs built on PtrLavoro. Each docked screen gets an entry in VettoreFormAperte keyed by
 * its form name, so asking for it again activates the existing panel instead of creating a second
 * one. AddPtrForm and AddPtrUserControl attach a window or control to an entry by name, and
 * RimuoviFormDaVettore disposes an entry and drops it once its panel goes. PtrDockManager and
 * PtrMdiContainer must be set before any docked screen is opened, because the constructor leaves
 * them null.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using System.Windows;

namespace ComWin2016.Calcoli.Gestione
{
  internal class GestoreDialoghiLavoro:Lavoro
  {
    /// <summary>
    /// Dock manager whose DockController creates, activates and closes every panel opened here.
    /// </summary>
    private DockLayoutManager _ptrDlm;
    /// <summary>
    /// Document group that receives each new DocumentPanel, passed as the target of
    /// AddDocumentPanel.
    /// </summary>
    private DocumentGroup _dGrp;
    /// <summary>
    /// One entry per open docked screen. NomeForm is the key for the lookups by name, and
    /// RimuoviFormDaVettore finds entries by their panel instead.
    /// </summary>
    private List<DatiFormAperta> _vFormAperte;

    internal DockLayoutManager PtrDockManager
    {
      get => _ptrDlm;
      set => _ptrDlm = value;
    }

    internal DocumentGroup PtrMdiContainer
    {
      get => _dGrp;
      set => _dGrp = value;
    }

    public List<DatiFormAperta> VettoreFormAperte => _vFormAperte;

    /// <summary>
    /// Init nulls all three references and Alloca then creates the empty list. After construction
    /// the list is ready to use, while the dock manager and group stay null until they are
    /// assigned.
    /// </summary>
    public GestoreDialoghiLavoro()
    {
      Init();
      Alloca();
    }

    private void Init()
    {
      PtrDockManager = null;
      PtrMdiContainer = null;
      _vFormAperte = null;
    }

    private void Alloca()
    {
      _vFormAperte = new List<DatiFormAperta>();
    }

    /// <summary>
    /// Reads the recent-works file and appends NomeLavoroCompleto only if no stored name matches
    /// it. The file is rewritten only in that case, so reopening a known work leaves the order
    /// unchanged.
    /// </summary>
    private void AggiornaElencoUltimiLavoriAperti()
    {
      List<string> vNomiLavori=new List<string>();
      Files.LavoriRecenti.FileElencoLavoriRecenti f = new ComWin2016.Files.LavoriRecenti.FileElencoLavoriRecenti();
      f.LeggiElenco(vNomiLavori);
      bool bPresente = false;
      foreach (string s in vNomiLavori)
      {
        // Both sides are uppercased before comparing, so "Lavoro1" and "LAVORO1" count as the same
        // work.
        if (string.Compare(s.ToUpper(),NomeLavoroCompleto.ToUpper())==0)
        {
          bPresente = true;
          break;
        }
      }
      if (!bPresente)
      {
        // With more than 15 names the oldest one, at index 0, is dropped first. A list of 16 goes
        // to 15 and back to 16 after the append, while a list of 15 simply grows to 16.
        if (vNomiLavori.Count > 15)
          vNomiLavori.RemoveAt(0);
        vNomiLavori.Add(NomeLavoroCompleto);
        f.ScriviRecord(vNomiLavori);
      }
      f = null;
      vNomiLavori.Clear();
      vNomiLavori = null;
    }

    /// <summary>
    /// Returns the panel of the first entry whose NomeForm equals nForm, using a case-sensitive
    /// comparison, or null when none matches. Every docked-screen opener takes null as the signal
    /// to create a new panel.
    /// </summary>
    internal DocumentPanel VerificaFormGiaAperta(string nForm)
    {
      for (int i = 0; i < VettoreFormAperte.Count; i++)
      {
        if (string.Compare(VettoreFormAperte[i].NomeForm, nForm) == 0)
          return VettoreFormAperte[i].PtrDocumentPanel;
      }
      return null;
    }

    /// <summary>
    /// Activates through the controller's IActiveItemOwner interface. The opener methods call it
    /// both for a newly created panel and for one that was already open, which brings that panel to
    /// the front.
    /// </summary>
    internal void ActivateItem(BaseLayoutItem item)
    {
      ((IActiveItemOwner)PtrDockManager.DockController).Activate(item);
    }

    /// <summary>
    /// Opens the main registration screen only when the global parameters load. On first opening it
    /// registers the entry, creates the panel from its XAML and captions it with the selected
    /// work's name in capitals. Any exception on the way is shown in a message box instead of
    /// propagating.
    /// </summary>
    internal void ApriMascheraLavoro()
    {
      if (MainWindow.GlobalSettaggi.LeggiParametri())
      {
        try
        {
          DocumentPanel dcPnl = VerificaFormGiaAperta("UCtrlMainRegistrazioni");
          if (dcPnl == null)
          {
            // The entry is appended and then addressed by the last index, so it carries its name
            // before the panel is created and assigned to it.
            VettoreFormAperte.Add(new DatiFormAperta());
            int i = VettoreFormAperte.Count - 1;
            VettoreFormAperte[i].NomeForm = "UCtrlMainRegistrazioni";
            // The chained assignment stores the new panel in the entry and also in dcPnl, which
            // the final ActivateItem call uses.
            dcPnl = VettoreFormAperte[i].PtrDocumentPanel = PtrDockManager.DockController.AddDocumentPanel(PtrMdiContainer, new Uri("Dialoghi\\Registrazioni\\UCtrlMainRegistrazioni.xaml", UriKind.Relative));
            VettoreFormAperte[i].PtrDocumentPanel.Caption = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].NomeLavoro.ToUpper();
            VettoreFormAperte[i].PtrDocumentPanel.ShowBorder = false;
            VettoreFormAperte[i].PtrDocumentPanel.AllowContextMenu = false;
            // ImmediatelyRemove removes a closed panel from the layout rather than hiding it. A
            // later request therefore builds a fresh panel, but only once the entry has also left
            // the list.
            VettoreFormAperte[i].PtrDocumentPanel.ClosingBehavior = ClosingBehavior.ImmediatelyRemove;
            // The recent-works list is updated only when the screen is newly created, not when an
            // open panel is reactivated.
            AggiornaElencoUltimiLavoriAperti();
          }
          ActivateItem(dcPnl);
        }
        catch (Exception eccp)
        {
          DXMessageBox.Show(eccp.Message, "Errroe", MessageBoxButton.OK, MessageBoxImage.Error);
        }
      }
    }

    /// <summary>
    /// Attaches a window to the first entry named nForm and returns that entry's index. It returns
    /// -1 and stores nothing when no entry has the name.
    /// </summary>
    internal int AddPtrForm(DXWindow ptr, string nForm)
    {
      for (int i = 0; i < VettoreFormAperte.Count; i++)
      {
        if (string.Compare(VettoreFormAperte[i].NomeForm, nForm) == 0)
        {
          VettoreFormAperte[i].PtrForm = ptr;
          return i;
        }
      }
      return -1;
    }

    /// <summary>
    /// Same lookup as AddPtrForm, but stores a user control. AggiornaDialoghiCambioDtg later reads
    /// that control back for the main registration entry.
    /// </summary>
    internal int AddPtrUserControl(System.Windows.Controls.UserControl ptr, string nForm)
    {
      for (int i = 0; i < VettoreFormAperte.Count; i++)
      {
        if (string.Compare(VettoreFormAperte[i].NomeForm, nForm) == 0)
        {
          VettoreFormAperte[i].PtrUserControl = ptr;
          return i;
        }
      }
      return -1;
    }

    /// <summary>
    /// Closes the panel only when an entry holds this exact window instance and also has the name
    /// nForm; if no entry meets both it does nothing. The entry itself stays in the list here, and
    /// RimuoviFormDaVettore is the method that removes entries.
    /// </summary>
    public void CloseWindowMDI(DXWindow ptr, string nForm)
    {
      for (int i = 0; i < VettoreFormAperte.Count; i++)
      {
        if (VettoreFormAperte[i].PtrForm == ptr)
        {
          if (string.Compare(VettoreFormAperte[i].NomeForm, nForm) == 0)
          {
            PtrDockManager.DockController.Close(VettoreFormAperte[i].PtrDocumentPanel);
            return;
          }
        }
      }
    }

    /// <summary>
    /// Finds the entry that owns docPnl, skipping entries that have no panel yet, then disposes its
    /// form, then its data, and removes it. Returning right after RemoveAt stops the loop before it
    /// reaches shifted indices; a panel with no matching entry is ignored.
    /// </summary>
    public void RimuoviFormDaVettore(DocumentPanel docPnl)
    {
      for (int i = 0; i < VettoreFormAperte.Count; i++)
      {
        if (VettoreFormAperte[i].PtrDocumentPanel != null)
        {
          if (VettoreFormAperte[i].PtrDocumentPanel==docPnl)
          {
            VettoreFormAperte[i].EseguiDisposeForm();
            VettoreFormAperte[i].DisposeDati();
            VettoreFormAperte.RemoveAt(i);
            return;
          }
        }
      }
    }

    /// <summary>
    /// Opens the print options screen in a panel without minimize or maximize buttons, and only
    /// when the global parameters load.
    /// </summary>
    internal void ApriElencoStampe()
    {
      if (MainWindow.GlobalSettaggi.LeggiParametri())
      {
        DocumentPanel dcPnl = null;
        dcPnl = VerificaFormGiaAperta("DlgWinOpzioniStampa");
        if (dcPnl == null)
        {
          VettoreFormAperte.Add(new DatiFormAperta());
          int i = VettoreFormAperte.Count - 1;
          VettoreFormAperte[i].NomeForm = "DlgWinOpzioniStampa";
          dcPnl = VettoreFormAperte[i].PtrDocumentPanel = PtrDockManager.DockController.AddDocumentPanel(PtrMdiContainer, new Uri("Dialoghi\\Stampe\\DlgWinOpzioniStampa.xaml", UriKind.Relative));
          VettoreFormAperte[i].PtrDocumentPanel.Caption = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].NomeLavoro.ToUpper();
          VettoreFormAperte[i].PtrDocumentPanel.ShowBorder = false;
          VettoreFormAperte[i].PtrDocumentPanel.ShowMinimizeButton = false;
          VettoreFormAperte[i].PtrDocumentPanel.ShowMaximizeButton = false;
          VettoreFormAperte[i].PtrDocumentPanel.AllowContextMenu = false;
          VettoreFormAperte[i].PtrDocumentPanel.ClosingBehavior = ClosingBehavior.ImmediatelyRemove;
          // appo runs from 1 to 999, giving 999 Invoke calls of an empty delegate at Background
          // priority. Each call returns only after the dispatcher has run the work queued at
          // higher priority, such as loading and layout of the new panel, before ActivateItem
          // runs.
          int appo = 0;
          while ((++appo) < 1000)
          {
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate { }));
          }
        }
        ActivateItem(dcPnl);
      }
    }

    /// <summary>
    /// Opens the attachments list, gated on the global parameters like the print screen, in a panel
    /// capped at 1000 wide by 520 high.
    /// </summary>
    internal void ApriElencoAllegati()
    {
      if (MainWindow.GlobalSettaggi.LeggiParametri())
      {
        DocumentPanel dcPnl = null;
        dcPnl = VerificaFormGiaAperta("UCtrlElencoAllegati");
        if (dcPnl == null)
        {
          VettoreFormAperte.Add(new DatiFormAperta());
          int i = VettoreFormAperte.Count - 1;
          VettoreFormAperte[i].NomeForm = "UCtrlElencoAllegati";
          dcPnl = VettoreFormAperte[i].PtrDocumentPanel = PtrDockManager.DockController.AddDocumentPanel(PtrMdiContainer, new Uri("Dialoghi\\Stampe\\UCtrlElencoAllegati.xaml", UriKind.Relative));
          VettoreFormAperte[i].PtrDocumentPanel.Caption = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].NomeLavoro.ToUpper();
          VettoreFormAperte[i].PtrDocumentPanel.MaxHeight = 520;
          VettoreFormAperte[i].PtrDocumentPanel.MaxWidth = 1000;
          VettoreFormAperte[i].PtrDocumentPanel.ShowBorder = false;
          VettoreFormAperte[i].PtrDocumentPanel.ShowMinimizeButton = false;
          VettoreFormAperte[i].PtrDocumentPanel.ShowMaximizeButton = false;
          VettoreFormAperte[i].PtrDocumentPanel.AllowContextMenu = false;
          VettoreFormAperte[i].PtrDocumentPanel.ClosingBehavior = ClosingBehavior.ImmediatelyRemove;
        }
        ActivateItem(dcPnl);
      }
    }

    /// <summary>
    /// Shown modally on the current work; control returns here only after the dialog closes.
    /// </summary>
    internal void ApriArchiviBaseLavoro()
    {
      ComWin2016.Dialoghi.ABaseLavoro.DlgPageWinArchiviBaseLavoro D = new ComWin2016.Dialoghi.ABaseLavoro.DlgPageWinArchiviBaseLavoro(PtrLavoro);
      D.ShowDialog();
    }

    /// <summary>
    /// After the general-data dialog closes, an essential change reloads the general data. A change
    /// of labour calculation mode is then applied to the store, and the open registration screens
    /// are refreshed. Errors go to a message box.
    /// </summary>
    internal void ApriDatiGeneraliLavoro()
    {
      try
      {
        ComWin2016.Dialoghi.DatiGenLavoro.DlgWinDatiGeneraliLavoro D = new ComWin2016.Dialoghi.DatiGenLavoro.DlgWinDatiGeneraliLavoro(PtrLavoro);
        D.ShowDialog();
        if (D.IsModifyEssential)
        {
          CaricaDatiGeneraliLavoro();
          // The warning about recalculating work-progress statements appears only when
          // CambiaCalcoloManoOperaScorporata returns true for the current file and price column.
          if (D.ModifyTipoCalcoloManoOperaScorporata)
            if (PtrMagazzino.CambiaCalcoloManoOperaScorporata(PtrLavoro.PtrFileCreg, PtrLavoro.ColonnaPrezziContabilita))
              DXMessageBox.Show("ATTENZIONE : Se avete dei S.A.L. in corso dovete ricalcolarli !", "Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
          AggiornaDialoghiCambioDtg();
        }
        D = null;
      }
      catch (Exception eccp)
      {
        DXMessageBox.Show(eccp.Message, "Errore - ApriDatiGeneraliLavoro", MessageBoxButton.OK, MessageBoxImage.Error);
      }
      // Sits after the catch, so memory is released whether or not the dialog threw.
      MainWindow.ForzaLiberaMemoria();
    }

    /// <summary>
    /// Passes the general-data change to every open main registration screen. The cast needs each
    /// such entry's PtrUserControl to be a UCtrlMainRegistrazioni, as stored by AddPtrUserControl.
    /// </summary>
    private void AggiornaDialoghiCambioDtg()
    {
      foreach (DatiFormAperta f in VettoreFormAperte)
      {
        if (string.Compare(f.NomeForm, "UCtrlMainRegistrazioni") == 0)
        {
          ((ComWin2016.Dialoghi.Registrazioni.UCtrlMainRegistrazioni)f.PtrUserControl).AggiornaDialogoCambioDtg();
        }
      }
    }

    /// <summary>
    /// This opener and the next three each show a modal dialog on PtrLavoro and call
    /// MainWindow.ForzaLiberaMemoria once it closes.
    /// </summary>
    internal void ApriModificaPrezziElencoPrezzi()
    {
      ComWin2016.Dialoghi.EpElaborazioni.DlgWinModificaPrezziArticoliEP D = new ComWin2016.Dialoghi.EpElaborazioni.DlgWinModificaPrezziArticoliEP(PtrLavoro);
      D.ShowDialog();
      MainWindow.ForzaLiberaMemoria();
    }

    internal void ApriVariazionePercPrzElencoPrezzi()
    {
      ComWin2016.Dialoghi.EpElaborazioni.DlgWinVariazPercentualePrzEP D = new ComWin2016.Dialoghi.EpElaborazioni.DlgWinVariazPercentualePrzEP(PtrLavoro);
      D.ShowDialog();
      MainWindow.ForzaLiberaMemoria();
    }

    internal void ApriCancellazioneArticoliElencoPrezzi()
    {
      ComWin2016.Dialoghi.EpElaborazioni.DlgWinCancellazioneArticoliEP D = new ComWin2016.Dialoghi.EpElaborazioni.DlgWinCancellazioneArticoliEP(PtrLavoro);
      D.ShowDialog();
      MainWindow.ForzaLiberaMemoria();
    }

    internal void ApriImportaDaAltroElencoPrezzi()
    {
      ComWin2016.Dialoghi.EpElaborazioni.DlgWinImportaArticoliAltroEP D = new ComWin2016.Dialoghi.EpElaborazioni.DlgWinImportaArticoliAltroEP(PtrLavoro);
      D.ShowDialog();
      MainWindow.ForzaLiberaMemoria();
    }

    /// <summary>
    /// Uses the same open-or-activate pattern as the other docked screens, with the panel capped at
    /// 1100 by 860. It makes no global-parameter check.
    /// </summary>
    internal void ApriSommeDisposizioneComputo()
    {
      DocumentPanel dcPnl = null;
      dcPnl = VerificaFormGiaAperta("DlgWinSommeDisposizioneComputo");
      if (dcPnl == null)
      {
        VettoreFormAperte.Add(new DatiFormAperta());
        int i = VettoreFormAperte.Count - 1;
        VettoreFormAperte[i].NomeForm = "DlgWinSommeDisposizioneComputo";
        dcPnl = VettoreFormAperte[i].PtrDocumentPanel = PtrDockManager.DockController.AddDocumentPanel(PtrMdiContainer, new Uri("Dialoghi\\Somme\\DlgWinSommeDisposizioneComputo.xaml", UriKind.Relative));
        VettoreFormAperte[i].PtrDocumentPanel.Caption = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].NomeLavoro.ToUpper();
        VettoreFormAperte[i].PtrDocumentPanel.ShowBorder = false;
        VettoreFormAperte[i].PtrDocumentPanel.ShowMinimizeButton = false;
        VettoreFormAperte[i].PtrDocumentPanel.ShowMaximizeButton = false;
        VettoreFormAperte[i].PtrDocumentPanel.AllowContextMenu = false;
        VettoreFormAperte[i].PtrDocumentPanel.MaxWidth = 1100;
        VettoreFormAperte[i].PtrDocumentPanel.MaxHeight = 860;
        VettoreFormAperte[i].PtrDocumentPanel.ClosingBehavior = ClosingBehavior.ImmediatelyRemove;
      }
      ActivateItem(dcPnl);
    }

    /// <summary>
    /// Has its own form name, so it can stay open beside the DlgWinSommeDisposizioneComputo panel,
    /// and each is activated on its own.
    /// </summary>
    internal void ApriSommeDisposizioneContabilita()
    {
      DocumentPanel dcPnl = null;
      dcPnl = VerificaFormGiaAperta("DlgSommeDisposizioneContabilita");
      if (dcPnl == null)
      {
        VettoreFormAperte.Add(new DatiFormAperta());
        int i = VettoreFormAperte.Count - 1;
        VettoreFormAperte[i].NomeForm = "DlgSommeDisposizioneContabilita";
        dcPnl = VettoreFormAperte[i].PtrDocumentPanel = PtrDockManager.DockController.AddDocumentPanel(PtrMdiContainer, new Uri("Dialoghi\\Somme\\DlgSommeDisposizioneContabilita.xaml", UriKind.Relative));
        VettoreFormAperte[i].PtrDocumentPanel.Caption = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].NomeLavoro.ToUpper();
        VettoreFormAperte[i].PtrDocumentPanel.ShowBorder = false;
        VettoreFormAperte[i].PtrDocumentPanel.ShowMinimizeButton = false;
        VettoreFormAperte[i].PtrDocumentPanel.ShowMaximizeButton = false;
        VettoreFormAperte[i].PtrDocumentPanel.AllowContextMenu = false;
        VettoreFormAperte[i].PtrDocumentPanel.MaxWidth = 1100;
        VettoreFormAperte[i].PtrDocumentPanel.MaxHeight = 860;
        VettoreFormAperte[i].PtrDocumentPanel.ClosingBehavior = ClosingBehavior.ImmediatelyRemove;
      }
      ActivateItem(dcPnl);
    }

    /// <summary>
    /// The Elaborazioni dialogs from here to ApriEliminaRegistrazioni are shown modally on
    /// PtrLavoro, with no memory release afterwards.
    /// </summary>
    internal void ApriModificaCodiceRipartizioni()
    {
      ComWin2016.Dialoghi.Elaborazioni.DlgWinModifyCodiceRipartizioni D = new ComWin2016.Dialoghi.Elaborazioni.DlgWinModifyCodiceRipartizioni(PtrLavoro);
      D.ShowDialog();
    }

    internal void ApriModificaNumeroLibroData()
    {
      ComWin2016.Dialoghi.Elaborazioni.DlgWinModifyNumeroLibroData D = new ComWin2016.Dialoghi.Elaborazioni.DlgWinModifyNumeroLibroData(PtrLavoro);
      D.ShowDialog();
    }

    internal void ApriGestionePerizia()
    {
      ComWin2016.Dialoghi.Elaborazioni.DlgWinGestionePerizia D = new ComWin2016.Dialoghi.Elaborazioni.DlgWinGestionePerizia(PtrLavoro);
      D.ShowDialog();
    }

    internal void ApriRicalcoloImportiSicurezzaAuRibAsta()
    {
      ComWin2016.Dialoghi.Elaborazioni.DlgWinRicalcoloImportiSicurezzaAuRibassoAsta D = new ComWin2016.Dialoghi.Elaborazioni.DlgWinRicalcoloImportiSicurezzaAuRibassoAsta(PtrLavoro);
      D.ShowDialog();
    }

    internal void ApriCreaComputoDefinitivo()
    {
      ComWin2016.Dialoghi.Elaborazioni.DlgWinCreazioneComputoDefinitivo D = new ComWin2016.Dialoghi.Elaborazioni.DlgWinCreazioneComputoDefinitivo(PtrLavoro);
      D.ShowDialog();
    }

    internal void ApriCopiaRegistrazioniComputo()
    {
      ComWin2016.Dialoghi.Elaborazioni.DlgWinCopyRegistrazioniComputo D = new ComWin2016.Dialoghi.Elaborazioni.DlgWinCopyRegistrazioniComputo(PtrLavoro);
      D.ShowDialog();
    }

    internal void ApriEliminaRegistrazioni()
    {
      ComWin2016.Dialoghi.Elaborazioni.DlgWinDeleteRegistrazioniLibri D = new ComWin2016.Dialoghi.Elaborazioni.DlgWinDeleteRegistrazioniLibri(PtrLavoro);
      D.ShowDialog();
    }

    /// <summary>
    /// Docked screen without minimize or maximize buttons. Repeated requests reactivate the one
    /// open panel, keyed by its form name.
    /// </summary>
    internal void ApriCalcoloSal()
    {
      DocumentPanel dcPnl = null;
      dcPnl = VerificaFormGiaAperta("DlgWinCreazioneRCCalcoloSAL");
      if (dcPnl == null)
      {
        VettoreFormAperte.Add(new DatiFormAperta());
        int i = VettoreFormAperte.Count - 1;
        VettoreFormAperte[i].NomeForm = "DlgWinCreazioneRCCalcoloSAL";
        dcPnl = VettoreFormAperte[i].PtrDocumentPanel = PtrDockManager.DockController.AddDocumentPanel(PtrMdiContainer, new Uri("Dialoghi\\Contabilizza\\DlgWinCreazioneRCCalcoloSAL.xaml", UriKind.Relative));
        VettoreFormAperte[i].PtrDocumentPanel.Caption = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].NomeLavoro.ToUpper();
        VettoreFormAperte[i].PtrDocumentPanel.ShowBorder = false;
        VettoreFormAperte[i].PtrDocumentPanel.ShowMinimizeButton = false;
        VettoreFormAperte[i].PtrDocumentPanel.ShowMaximizeButton = false;
        VettoreFormAperte[i].PtrDocumentPanel.AllowContextMenu = false;
        VettoreFormAperte[i].PtrDocumentPanel.ClosingBehavior = ClosingBehavior.ImmediatelyRemove;
      }
      ActivateItem(dcPnl);
    }

    /// <summary>
    /// This screen and the three that follow keep the default minimize and maximize buttons and set
    /// only the border, the context menu and the closing behavior.
    /// </summary>
    internal void ApriDefinizioneDateSospensioneRipresaLavori()
    {
      DocumentPanel dcPnl = null;
      dcPnl = VerificaFormGiaAperta("DlgWinDateSospensioneRipresaLavori");
      if (dcPnl == null)
      {
        VettoreFormAperte.Add(new DatiFormAperta());
        int i = VettoreFormAperte.Count - 1;
        VettoreFormAperte[i].NomeForm = "DlgWinDateSospensioneRipresaLavori";
        dcPnl = VettoreFormAperte[i].PtrDocumentPanel = PtrDockManager.DockController.AddDocumentPanel(PtrMdiContainer, new Uri("Dialoghi\\Modulistica\\DlgWinDateSospensioneRipresaLavori.xaml", UriKind.Relative));
        VettoreFormAperte[i].PtrDocumentPanel.Caption = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].NomeLavoro.ToUpper();
        VettoreFormAperte[i].PtrDocumentPanel.ShowBorder = false;
        VettoreFormAperte[i].PtrDocumentPanel.AllowContextMenu = false;
        VettoreFormAperte[i].PtrDocumentPanel.ClosingBehavior = ClosingBehavior.ImmediatelyRemove;
      }
      ActivateItem(dcPnl);
    }

    /// <summary>
    /// Same docked pattern, keyed by the name DlgWinDatiVerbaliNuoviPrezzi.
    /// </summary>
    internal void ApriDatiVerbaliNewPrezzi()
    {
      DocumentPanel dcPnl = null;
      dcPnl = VerificaFormGiaAperta("DlgWinDatiVerbaliNuoviPrezzi");
      if (dcPnl == null)
      {
        VettoreFormAperte.Add(new DatiFormAperta());
        int i = VettoreFormAperte.Count - 1;
        VettoreFormAperte[i].NomeForm = "DlgWinDatiVerbaliNuoviPrezzi";
        dcPnl = VettoreFormAperte[i].PtrDocumentPanel = PtrDockManager.DockController.AddDocumentPanel(PtrMdiContainer, new Uri("Dialoghi\\Modulistica\\DlgWinDatiVerbaliNuoviPrezzi.xaml", UriKind.Relative));
        VettoreFormAperte[i].PtrDocumentPanel.Caption = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].NomeLavoro.ToUpper();
        VettoreFormAperte[i].PtrDocumentPanel.ShowBorder = false;
        VettoreFormAperte[i].PtrDocumentPanel.AllowContextMenu = false;
        VettoreFormAperte[i].PtrDocumentPanel.ClosingBehavior = ClosingBehavior.ImmediatelyRemove;
      }
      ActivateItem(dcPnl);
    }

    /// <summary>
    /// Same docked pattern, keyed by the name DlgWinDatiPerStatoFinale.
    /// </summary>
    internal void ApriDatiPerStatoFinaleLavori()
    {
      DocumentPanel dcPnl = null;
      dcPnl = VerificaFormGiaAperta("DlgWinDatiPerStatoFinale");
      if (dcPnl == null)
      {
        VettoreFormAperte.Add(new DatiFormAperta());
        int i = VettoreFormAperte.Count - 1;
        VettoreFormAperte[i].NomeForm = "DlgWinDatiPerStatoFinale";
        dcPnl = VettoreFormAperte[i].PtrDocumentPanel = PtrDockManager.DockController.AddDocumentPanel(PtrMdiContainer, new Uri("Dialoghi\\Modulistica\\DlgWinDatiPerStatoFinale.xaml", UriKind.Relative));
        VettoreFormAperte[i].PtrDocumentPanel.Caption = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].NomeLavoro.ToUpper();
        VettoreFormAperte[i].PtrDocumentPanel.ShowBorder = false;
        VettoreFormAperte[i].PtrDocumentPanel.AllowContextMenu = false;
        VettoreFormAperte[i].PtrDocumentPanel.ClosingBehavior = ClosingBehavior.ImmediatelyRemove;
      }
      ActivateItem(dcPnl);
    }

    /// <summary>
    /// Same docked pattern, keyed by the name DlgWinMenuModuli.
    /// </summary>
    internal void ApriGestioneModulistica()
    {
      DocumentPanel dcPnl = null;
      dcPnl = VerificaFormGiaAperta("DlgWinMenuModuli");
      if (dcPnl == null)
      {
        VettoreFormAperte.Add(new DatiFormAperta());
        int i = VettoreFormAperte.Count - 1;
        VettoreFormAperte[i].NomeForm = "DlgWinMenuModuli";
        dcPnl = VettoreFormAperte[i].PtrDocumentPanel = PtrDockManager.DockController.AddDocumentPanel(PtrMdiContainer, new Uri("Dialoghi\\Modulistica\\DlgWinMenuModuli.xaml", UriKind.Relative));
        VettoreFormAperte[i].PtrDocumentPanel.Caption = MainWindow.VectGestioneLavori[MainWindow.IDLavoroSelezionato].NomeLavoro.ToUpper();
        VettoreFormAperte[i].PtrDocumentPanel.ShowBorder = false;
        VettoreFormAperte[i].PtrDocumentPanel.AllowContextMenu = false;
        VettoreFormAperte[i].PtrDocumentPanel.ClosingBehavior = ClosingBehavior.ImmediatelyRemove;
      }
      ActivateItem(dcPnl);
    }

    /// <summary>
    /// Asks for a password in a modal dialog and opens the table editor only when the dialog was
    /// confirmed and the uppercased entry equals the fixed string. A wrong entry shows a warning,
    /// and a cancelled dialog does nothing further.
    /// </summary>
    internal void ApriEditingTabelleLavoro()
    {
      ComWin2016.Dialoghi.Utility.DlgRichiestaPassword D= new ComWin2016.Dialoghi.Utility.DlgRichiestaPassword();
      D.ShowDialog();
      if (D.DialogResult.Value)
      {
        if (D.Password.ToUpper()=="PASSWORD_PLACEHOLDER")
        {
          ComWin2016.Dialoghi.Utility.DlgWinEditTabelleLavoro W = new ComWin2016.Dialoghi.Utility.DlgWinEditTabelleLavoro();
          W.ShowDialog();
        }
        else
          DXMessageBox.Show("NON avete inserito correttamente la password !","Avviso", MessageBoxButton.OK, MessageBoxImage.Warning);
      }
      D = null;
    }

    /// <summary>
    /// Shows the data export dialog modally for the current work.
    /// </summary>
    internal void ApriExportDatiLavoro()
    {
      ComWin2016.Dialoghi.Utility.DlgWinEsportaDatiLavoro d = new ComWin2016.Dialoghi.Utility.DlgWinEsportaDatiLavoro(PtrLavoro);
      d.ShowDialog();
    }
  }
}
