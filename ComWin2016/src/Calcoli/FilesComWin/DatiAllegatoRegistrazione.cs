/*
 * Holds the data of one attachment tied to a registration row: book type, registration and row
 * numbers, progressive numbers, description, attachment type, file name and an optional image.
 * Construction and reset both go through Init, and the copy constructor runs Init and then Assign
 * to copy another instance.
 */
using System;
using System.Data.SQLite;


namespace ComWin2016.Calcoli.FilesComWin
{
  class DatiAllegatoRegistrazione
  {
    private Int32 _tLibro;
    public Int32 TipoLibro
    {
      get { return _tLibro; }
      set { _tLibro = value; }
    }

    private Int32 _nRegistraz;
    public Int32 NumeroRegistrazione
    {
      get { return _nRegistraz; }
      set { _nRegistraz = value; }
    }

    private Int32 _nRigoReg;
    public Int32 NumeroRigoRegistrazione
    {
      get { return _nRigoReg; }
      set { _nRigoReg = value; }
    }

    private Int32 _nProgrAll;
    public Int32 NumeroProgressivoAllegato
    {
      get { return _nProgrAll; }
      set { _nProgrAll = value; }
    }

    private Int32 _nProgr;
    public Int32 NumeroProgressivo
    {
      get { return _nProgr; }
      set { _nProgr = value; }
    }

    private string _descr;
    public String Descrizione
    {
      get { return _descr; }
      set { _descr = value; }
    }

    private Int32 _tAllega;
    internal Int32 TipoAllegato
    {
      get { return _tAllega; }
      set { _tAllega = value; }
    }

    private string _nFile;
    public String NomeFileAllegato
    {
      get { return _nFile; }
      set { _nFile = value; }
    }

    /// <summary>
    /// Assign does not copy this property, so a copy made through the copy constructor keeps it
    /// null.
    /// </summary>
    public System.Drawing.Image Immagine { get; set; }

    public DatiAllegatoRegistrazione()
    {
      Init();
    }

    public DatiAllegatoRegistrazione(DatiAllegatoRegistrazione all)
    {
      // Init runs first so that the field Assign skips, Immagine, starts out null.
      Init();
      Assign(all); 
    }

    public void Init()
    {
      // Book type and attachment type reset to -1, while the numeric identifiers reset to 0.
      TipoLibro = -1;
      NumeroRegistrazione = 0;
      NumeroRigoRegistrazione = 0;
      NumeroProgressivoAllegato = 0;
      NumeroProgressivo = 0;
      Descrizione = "";
      TipoAllegato = -1;
      NomeFileAllegato = "";
      Immagine = null;
    }

    public void MakeZero()
    {
      Init();
    }

    /// <summary>
    /// Reads every member of the argument, so a null argument throws NullReferenceException.
    /// </summary>
    internal void Assign( DatiAllegatoRegistrazione all )
    {
      TipoLibro = all.TipoLibro;
      NumeroRegistrazione = all.NumeroRegistrazione;
      NumeroRigoRegistrazione = all.NumeroRigoRegistrazione;
      NumeroProgressivoAllegato = all.NumeroProgressivoAllegato;
      NumeroProgressivo = all.NumeroProgressivo;
      Descrizione = all.Descrizione;
      TipoAllegato = all.TipoAllegato;
      NomeFileAllegato = all.NomeFileAllegato;
    }
  }
}
