namespace RallaVel.iQBNet.Common
{
    public class Cls_PublicVariables
    {
        /// <summary>Full path of the question document being imported; media files are looked for beside it.</summary>
        public static string FullPathToWordFile = "";
    }
}
