using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using AxTx4oleLib;
using RallaVel.iQBNet.Common;
using Xunit;

public class PrintTests
{
    // The default printer is cups-pdf, which writes each job as a PDF into ~/PDF.
    static readonly string PdfFolder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");

    static string Run(string tool, string arguments, out int exitCode)
    {
        using (Process process = Process.Start(new ProcessStartInfo(tool, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
        {
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            exitCode = process.ExitCode;
            return output;
        }
    }

    [Fact]
    public void ProcPrinter_PrintsTheWholeTextOnTheDefaultPrinter()
    {
        DateTime start = DateTime.UtcNow.AddSeconds(-1);
        AxTXTextControl tx = new AxTXTextControl
        {
            // Paragraphs wider than the page, so that every one of them is wrapped.
            CtlText = "FIRSTWORD " + string.Join("\n", Enumerable.Range(1, 60).Select(n => "Paragraph " + n + string.Concat(Enumerable.Repeat(" runs on past the right margin of the page", 5)))) + " LASTWORD"
        };

        new Cls_TestFilePrintPreview().ProcPrinter(ref tx, 1);

        string info = null, pdf = null;
        for (int waited = 0; info == null && waited < 90; waited++)
        {
            Thread.Sleep(1000);
            pdf = Directory.Exists(PdfFolder) ? new DirectoryInfo(PdfFolder).GetFiles("*.pdf").Where(f => f.LastWriteTimeUtc >= start).Select(f => f.FullName).FirstOrDefault() : null;
            int exitCode = 1;
            string output = pdf == null ? null : Run("pdfinfo", "\"" + pdf + "\"", out exitCode);
            if (exitCode == 0)
                info = output;
        }
        Assert.NotNull(info);

        int unused;
        string text = Run("pdftotext", "\"" + pdf + "\" -", out unused);
        // Every word is on the pages: none is lost past a margin or at a page break.
        Assert.Equal(Regex.Replace(tx.CtlText, @"\s+", " "), Regex.Replace(text, @"\s+", " ").Trim());
        Assert.True(int.Parse(Regex.Match(info, @"Pages:\s+(\d+)").Groups[1].Value) >= 2, info);
    }
}
