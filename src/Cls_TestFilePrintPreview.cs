using System.Drawing;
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
                    int chars, lines;
                    string rest = text.Substring(printed);
                    e.Graphics.MeasureString(rest, font, e.MarginBounds.Size, StringFormat.GenericTypographic, out chars, out lines);
                    e.Graphics.DrawString(rest.Substring(0, chars), font, Brushes.Black, e.MarginBounds, StringFormat.GenericTypographic);
                    printed += chars;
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
    }
}
