namespace RallaVel.iQBNet.Common
{
    public class Cls_Font
    {
        /// <summary>The character tables that text can be written in.</summary>
        public enum TABLECODE
        {
            UniCode
        }

        /// <summary>The table the font's text is written in.</summary>
        public TABLECODE CharSet = TABLECODE.UniCode;
    }
}
