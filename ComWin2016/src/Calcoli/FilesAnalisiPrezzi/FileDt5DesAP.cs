/*
 * Uses the FileDt5Des handling unchanged, only handing the string Dt5DesAP to the base
 * constructor.
 */
using System.Data.Common;


using TalveRel.Connect;
using ComWin2016.Calcoli.FilesElencoPrezzi;

namespace ComWin2016.Calcoli.FilesAnalisiPrezzi
    {
    class FileDt5DesAP : FileDt5Des
        {

        public FileDt5DesAP():base("Dt5DesAP")
            {
            }

        } // class FileDt5DesAP
    }
