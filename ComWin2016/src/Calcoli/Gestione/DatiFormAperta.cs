/*
 * Holds the name, title and interface objects (document panel, window, page, user control) of one
 * open form, and clears them all to empty strings and nulls on construction, in the finalizer and
 * on DisposeDati. EseguiDisposeForm passes disposal on to the stored user control only for the
 * registrations form.
 */
using System;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using ComWin2016.Dialoghi.Registrazioni;

namespace ComWin2016.Calcoli.Gestione
{
  internal class DatiFormAperta
  {
    private String _nForm;
    private String _tForm;
    private DocumentPanel _pDPnl;
    private DXWindow _pForm;
    private Page _pPage;
    private UserControl _pUCtrl;
    public String NomeForm { get { return _nForm; } set { _nForm = value; } }
    public String TitoloForm { get { return _tForm; } set { _tForm = value; } }
    public DocumentPanel PtrDocumentPanel { get { return _pDPnl; } set { _pDPnl = value; } }
    public DXWindow PtrForm { get { return _pForm; } set { _pForm = value; } }
    public Page PtrPage { get { return _pPage; } set { _pPage = value; } }
    public UserControl PtrUserControl { get { return _pUCtrl; } set { _pUCtrl = value; } }
    public DatiFormAperta()
    {
      Init();
    }
    ~DatiFormAperta()
    {
      Init();
    }
    private void Init()
    {
      NomeForm = "";
      TitoloForm = "";
      PtrDocumentPanel = null;
      PtrForm = null;
      PtrPage = null;
      PtrUserControl = null;
    }
    public void DisposeDati()
    {
      Init();
    }
    public void EseguiDisposeForm()
    {
      // The cast runs only when NomeForm matches that name, so whoever sets that name must store a
      // UCtrlMainRegistrazioni in PtrUserControl, or the cast throws.
      if ((PtrUserControl != null) && (String.Compare(NomeForm, "UCtrlMainRegistrazioni") == 0))
        ((UCtrlMainRegistrazioni)PtrUserControl).DisposeDati();
    }
  }
}
