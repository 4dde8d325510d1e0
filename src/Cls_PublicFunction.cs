namespace RallaVel.iQBNet.Common
{
    public class Cls_PublicFunction
    {
        /// <summary>
        /// Carries text written in the table fromTable into the table toTable. UniCode is the only
        /// table there is, so the text comes back as it is.
        /// </summary>
        public static string convertString(string text, Cls_Font.TABLECODE fromTable, Cls_Font.TABLECODE toTable)
        {
            return text;
        }
    }
}
