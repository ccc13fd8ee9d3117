/*
 * Uses the FileDt5Cla handling unchanged, only handing the string Dt5ClaAP to the base
 * constructor.
 */
using System.Data.Common;


using TalveRel.Connect;
using ComWin2016.Calcoli.FilesElencoPrezzi;


namespace ComWin2016.Calcoli.FilesAnalisiPrezzi
    {
    class FileDt5ClaAP : FileDt5Cla
        {

        public FileDt5ClaAP():base("Dt5ClaAP")
            {
            }

        } // class FileDt5ClaAP class using TalveRel.Connect
    }
