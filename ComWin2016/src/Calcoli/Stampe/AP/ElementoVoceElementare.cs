//Attenzione mettere solo l'elenco delle voci (perché si confronta con con l'elemento voce di cui conosce solo il nome della voce e la suddivisione)
using System;

namespace ComWin2016.Calcoli.Stampe.AP
{
    class ElementoVoceElementare : Object
    {
        string _classe;
        int _sudd1;
        bool _voceElementare;
        bool _sicurezza;

        public string Classe { get => _classe; set => _classe = value; }
        public int Suddivisione1 { get => _sudd1; set => _sudd1 = value; }
        public bool VoceElementare { get => _voceElementare; set => _voceElementare = value; }
        public bool Sicurezza { get => _sicurezza; set => _sicurezza = value; }

        public ElementoVoceElementare()
        {
            Init();
        }
        /// <summary>
        /// Classe starts empty rather than null, so a new item compares by class without a null
        /// check.
        /// </summary>
        void Init()
        {
            Classe = "";
            Suddivisione1 = 0;
            VoceElementare = false;
            Sicurezza = false;
        }

        /// <summary>
        /// Copies all four values from elem; elem must not be null.
        /// </summary>
        public void Assign(ElementoVoceElementare elem)
        {
            Classe = elem.Classe;
            Suddivisione1 = elem.Suddivisione1;
            VoceElementare = elem.VoceElementare;
            Sicurezza = elem.Sicurezza;
        }
    }
}
