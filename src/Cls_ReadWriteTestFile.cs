namespace RallaVel.iQBNet.Common
{
    public class Cls_ReadWriteTestFile
    {
        /// <summary>The records that the last import left for its caller, in document order.</summary>
        public static Cls_tblTempQuestion[] _tblTestQuestion = new Cls_tblTempQuestion[0];
    }
}
