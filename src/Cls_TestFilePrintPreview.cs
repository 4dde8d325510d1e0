using System.Windows.Forms;
 
using prj_BH_BC;

namespace RallaVel.iQBNet.Common
{
    public partial class Cls_TestFilePrintPreview
    {
        /// <summary>
        /// Empty body: nothing is printed, and both arguments are ignored.
        /// </summary>
        public void ProcPrinter(ref AxTx4oleLib.AxTXTextControl _txMain, int intKieuIn)
        {     }

    }
}
