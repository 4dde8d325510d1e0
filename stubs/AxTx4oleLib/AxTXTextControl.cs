// Stand-in for the interop assembly of the ActiveX word-processing control, which can't be
// had here. It is a RichTextBox with only the members the library calls. Character formatting
// is not kept: a selection is saved as the RTF of its plain text.
using System;
using System.Text;
using System.Windows.Forms;

namespace AxTx4oleLib
{
    public class AxTXTextControl : RichTextBox
    {
        /// <summary>The plain text. A CR LF pair is one line break, as in the control.</summary>
        public string CtlText
        {
            get { return Text; }
            set { Text = value.Replace("\r\n", "\n"); }
        }

        /// <summary>Start of the selection, an offset in CtlText.</summary>
        public int SelStart { get; set; }

        /// <summary>Length of the selection, in characters of CtlText.</summary>
        public int SelLength { get; set; }

        /// <summary>Empties the control.</summary>
        public void ResetContents()
        {
            Clear();
            SelStart = SelLength = 0;
        }

        /// <summary>
        /// Returns the contents as RTF (format 5), the selection alone when selectionOnly is set.
        /// Mono's RichTextBox writes characters above 255 wrongly, so the RTF is written here:
        /// a line break is \par, other characters outside printable ASCII are \uN?.
        /// </summary>
        public object SaveToMemoryBuffer(object buffer, int format, bool selectionOnly)
        {
            string text = CtlText;
            if (selectionOnly)
            {
                int start = Math.Max(0, Math.Min(SelStart, text.Length));
                text = text.Substring(start, Math.Max(0, Math.Min(SelLength, text.Length - start)));
            }
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi ");
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}')
                    rtf.Append('\\').Append(c);
                else if (c == '\n')
                    rtf.Append(@"\par ");
                else if (c < ' ' || c > '~')
                    rtf.Append(@"\u").Append((short)c).Append('?');
                else
                    rtf.Append(c);
            }
            return rtf.Append('}').ToString();
        }

        /// <summary>Replaces the contents with the RTF in data (format 5).</summary>
        public void LoadFromMemory(string data, int format, bool selectionOnly)
        {
            Rtf = data;
            SelStart = SelLength = 0;
        }

        /// <summary>
        /// Offset of the first ordinal, case-sensitive match of text at or after start, or -1.
        /// </summary>
        public int Find(string text, int start, int flags)
        {
            string all = CtlText;
            return start > all.Length ? -1 : all.IndexOf(text, Math.Max(0, start), StringComparison.Ordinal);
        }
    }
}
