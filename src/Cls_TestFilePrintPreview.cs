using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace RallaVel.iQBNet.Common
{
    public partial class Cls_TestFilePrintPreview
    {
        /// <summary>
        /// Lays out the editor's text in its font on as many pages as it takes, wrapped to the
        /// page margins. intKieuIn 0 shows a print preview; any other value prints on the
        /// default printer.
        /// </summary>
        public void ProcPrinter(ref AxTx4oleLib.AxTXTextControl _txMain, int intKieuIn)
        {
            string text = _txMain.CtlText;
            Font font = _txMain.Font;
            int printed = 0;
            using (PrintDocument document = new PrintDocument())
            {
                // Each run of the document, a preview or a printout, starts from the top.
                document.BeginPrint += (sender, e) => printed = 0;
                document.PrintPage += (sender, e) =>
                {
                    // Mono's printer graphics draw text in points, not in the hundredths of an
                    // inch the page is laid out in; this scale puts the text in its place.
                    if (Type.GetType("Mono.Runtime") != null && !document.PrintController.IsPreview)
                        e.Graphics.Transform = new Matrix(0.72f, 0, 0, 0.72f, 0, 0);
                    float lineHeight = font.GetHeight(e.Graphics);
                    for (float y = e.MarginBounds.Top; printed < text.Length && y + lineHeight <= e.MarginBounds.Bottom; y += lineHeight)
                    {
                        int length = LineLength(e.Graphics, text, printed, font, e.MarginBounds.Width);
                        e.Graphics.DrawString(text.Substring(printed, length).TrimEnd('\n'), font, Brushes.Black, e.MarginBounds.Left, y);
                        printed += length;
                    }
                    e.HasMorePages = printed < text.Length;
                };
                if (intKieuIn == 0)
                {
                    using (PrintPreviewDialog preview = new PrintPreviewDialog())
                    {
                        preview.Document = document;
                        preview.ShowDialog();
                    }
                }
                else
                {
                    document.Print();
                }
            }
        }

        /// <summary>
        /// Length of the line that starts at start: the rest of its paragraph with the line break,
        /// or as many whole words of it as fit in width.
        /// </summary>
        private static int LineLength(Graphics graphics, string text, int start, Font font, float width)
        {
            int paragraphEnd = text.IndexOf('\n', start);
            int length = (paragraphEnd < 0 ? text.Length : paragraphEnd) - start;
            while (length > 1 && graphics.MeasureString(text.Substring(start, length), font).Width > width)
            {
                int space = text.LastIndexOf(' ', start + length - 2, length - 1);
                length = space > start ? space - start + 1 : length - 1;
            }
            return start + length == paragraphEnd ? length + 1 : length;
        }
    }
}
