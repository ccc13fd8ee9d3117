/*
 * Binds one row of seven text editors to a FileDatiGeneraliLavoro object. The constructor builds
 * the editors through CreateEdit; SetDati copies the object's fields into a one-row buffer and
 * shows them, and GetDati reads the edited text back through the object's setters. Buffer cells
 * are addressed as row 1 and columns 1 to 7.
 */
using System.Collections.Generic;
using System.Windows.Controls;


using TsPvtDevExCSharp4.GestoreInput;
using TsPvtDevExCSharp4.Dati;

using ComWin2016.Calcoli.FilesComWin;

namespace ComWin2016.GestoriInput.DtgLavoro
{
    /// <summary>
    /// Single-row form for the cover data: seven text fields of up to 64 characters.
    /// </summary>
    class GestoreInputDtgCopertina : GestoreInputFisso
	{
        public GestoreInputDtgCopertina(GroupBox ptrGrpBox, Canvas ptrCanvas, List<Border> ptrVectBorder)
        : base(ptrGrpBox, ptrCanvas, ptrVectBorder)
        {
            // The editors are built here, so they exist before SetDati first fills them.
            CreateEdit();
        }

        public override void CreateEdit()
        {
            NumeroRighePvt = 1;
            NumeroColonnePvt = 7;

            AllocaRigheColonnePvt();

            // Column numbers start at 1 and match the buffer column indices used in SetDati and
            // GetDati.
            AddColPvt(1, "Pvt", 64, 0);
            AddColPvt(2, "Pvt", 64, 0);
            AddColPvt(3, "Pvt", 64, 0);
            AddColPvt(4, "Pvt", 64, 0);
            AddColPvt(5, "Pvt", 64, 0);
            AddColPvt(6, "Pvt", 64, 0);
            AddColPvt(7, "Pvt", 64, 0);

            GenerateOrder(true);
        }

        /// <summary>
        /// The buffer always has exactly one row, and each column maps to one getter of
        /// FileDatiGeneraliLavoro.
        /// </summary>
        public override void SetDati(object v)
        {
            FileDatiGeneraliLavoro ptrDati = (FileDatiGeneraliLavoro)v;

            ColonnaAttiva = 1;
            RigaIniziale = 1;

            // The first call creates the buffer and later calls resize the same one, so GetDati
            // reads the buffer that the latest SetDati filled.
            if (BufferCol != null)
                BufferCol.RedimBuffer(1, NumeroColonnePvt);
            else
                BufferCol = new PvtStructVirtual(1, NumeroColonnePvt);

            BufferCol.MatriceDati[1][1].Assign(ptrDati.GetComittente());
            BufferCol.MatriceDati[1][2].Assign(ptrDati.GetEnteAppaltante());
            BufferCol.MatriceDati[1][3].Assign(ptrDati.GetComuneEnteApp());
            BufferCol.MatriceDati[1][4].Assign(ptrDati.GetProvincia());
            BufferCol.MatriceDati[1][5].Assign(ptrDati.GetLocalitaLavori());
            BufferCol.MatriceDati[1][6].Assign(ptrDati.GetTipoOpera());
            BufferCol.MatriceDati[1][7].Assign(ptrDati.GetLegge());

            CaricaDati();
            Display();
        }

        /// <summary>
        /// Writes the seven fields back in the same column order that SetDati used.
        /// </summary>
        public override void GetDati(object v)
        {
            FileDatiGeneraliLavoro ptrDati = (FileDatiGeneraliLavoro)v;
            
            // LeggiDati runs first, so the buffer holds the editors' current text before the cells
            // are cast to string and stored.
            LeggiDati();

            ptrDati.SetComittente((string)BufferCol.GetBufferPointerDate(1,1));
            ptrDati.SetEnteAppaltante((string)BufferCol.GetBufferPointerDate(1, 2));
            ptrDati.SetComuneEnteApp((string)BufferCol.GetBufferPointerDate(1, 3));
            ptrDati.SetProvincia((string)BufferCol.GetBufferPointerDate(1, 4));
            ptrDati.SetLocalitaLavori((string)BufferCol.GetBufferPointerDate(1, 5));
            ptrDati.SetTipoOpera((string)BufferCol.GetBufferPointerDate(1, 6));
            ptrDati.SetLegge((string)BufferCol.GetBufferPointerDate(1, 7));
        }
   }
}
