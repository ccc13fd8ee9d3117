/*
 * Holds the data of one summary entry for a report: an entry number, an article class, two
 * subdivision numbers, three split strings, a SAL number and two dates. The constructor creates
 * the two date objects once and then calls Init to blank every field. MakeZero runs the same Init,
 * so an instance can be reset and refilled.
 */
using System.Windows;

using ElreDex.Date;

namespace ComWin2016.Calcoli.Stampe.RC {
  /// <summary>
  /// Classe che definisce i dati di una particolare voce di sommario
  /// </summary>
  internal class DatiVociSommario {
    #region Variabili di classe
    private int _nProgressivoVoce;
    private string _classeArticolo;
    private int _nSuddivisione1;
    private int _nSuddivisione2;
    private string _ripa1;
    private string _ripa2;
    private string _ripa3;
    private int _numeroSal;
    private TsCsDate _dataVoce;
    private TsCsDate _dataRegistro;
    #endregion Variabili di classe

    #region Proprieta'
    public int NumeroProgressivoVoce { get => _nProgressivoVoce; set => _nProgressivoVoce = value; }

    public string ClasseArticolo { get => _classeArticolo; set => _classeArticolo = value; }

    public int NumeroSuddivisione1 { get => _nSuddivisione1; set => _nSuddivisione1 = value; }

    public int NumeroSuddivisione2 { get => _nSuddivisione2; set => _nSuddivisione2 = value; }

    public string Ripartizione1 { get => _ripa1; set => _ripa1 = value; }
    public string Ripartizione2 { get => _ripa2; set => _ripa2 = value; }
    public string Ripartizione3 { get => _ripa3; set => _ripa3 = value; }

    public int NumeroSal { get => _numeroSal; set => _numeroSal = value; }

    /// <summary>
    /// The setter calls Set on the object already held in _dataVoce instead of replacing the
    /// reference. The getter returns that same object, so callers work on the instance stored here.
    /// </summary>
    public TsCsDate DataVoce { get => _dataVoce; set => _dataVoce.Set(value); }

    public TsCsDate DataRegistro { get => _dataRegistro; set => _dataRegistro.Set(value); }
    #endregion Proprieta'

    #region Costruttore
    public DatiVociSommario() {
      // Both dates must exist before Init runs, because Init calls MakeZero on them.
      _dataVoce = new TsCsDate();
      _dataRegistro = new TsCsDate();
      Init();
    }

    void Init() {
      NumeroProgressivoVoce = 0;
      ClasseArticolo = "";

      NumeroSuddivisione1 = 0;
      NumeroSuddivisione2 = 0;

      Ripartizione1 = "";
      Ripartizione2 = "";
      Ripartizione3 = "";
      NumeroSal = 0;
      DataVoce.MakeZero();
      DataRegistro.MakeZero();
    }
    #endregion Costruttore

    /// <summary>
    /// Resets an existing instance through the same Init as the constructor, keeping the date
    /// objects it already holds.
    /// </summary>
    public void MakeZero() {
      Init();
    }
  }
}
