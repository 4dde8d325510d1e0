// The library's start: a caller that imports a question file, prints its records or the error,
// and prints or previews the file when asked.
// Usage: Example.exe FILE [--preview|--print]
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using AxTx4oleLib;
using RallaVel.iQBNet.Common;

static class Program
{
    /// <summary>
    /// One control reused by PlainText for every conversion; each load replaces whatever the
    /// previous call left in it.
    /// </summary>
    static AxTXTextControl reader = new AxTXTextControl();

    [STAThread]
    static int Main(string[] args)
    {
        // UTF8Encoding(false) writes no byte-order mark, so the output starts directly with the
        // first printed line.
        Console.OutputEncoding = new UTF8Encoding(false);
        if (args.Length == 0)
        {
            Console.WriteLine("Usage: Example.exe FILE [--preview|--print]");
            // Exit codes: 2 for missing arguments, 1 for a failed import, 0 otherwise.
            return 2;
        }
        string path = Path.GetFullPath(args[0]);
        string data = File.ReadAllText(path);
        AxTXTextControl source = new AxTXTextControl();
        // A file beginning with "{\rtf" is loaded as RTF (format 5); any other file is taken as
        // plain text.
        if (data.StartsWith(@"{\rtf"))
            source.LoadFromMemory(data, 5, false);
        else
            source.CtlText = data;

        // Both paths point at the document itself, so media are looked for beside it and in a
        // "<name>_media" folder next to it.
        Cls_PublicVariables.FullPathToWordFile = path;
        cls_iQBBankGlobal.g_Session.CurrentiQBSystemInfor.FullPathMedia = path;
        // The last two arguments, 1 and 1, count only when AutoFindQuesContent is off, which it is
        // not by default.
        if (!Cls_TextEditor.CheckLogicErrorFile(source, new AxTXTextControl(), new AxTXTextControl(), new ProgressBar(), 0, 1, 1))
        {
            Console.WriteLine(Cls_TextEditor.LogErr);
            return 1;
        }

        foreach (Cls_tblTempQuestion q in Cls_ReadWriteTestFile._tblTestQuestion)
        {
            Console.WriteLine("{0}: ContentType {1}, Complexity {2}, NSubtask {3}, NAnswer {4}, isMedia {5}, MediaFileName {6}",
                q.QName, q.ContentType, q.Complexity, q.NSubtask, q.NAnswer, q.isMedia, q.MediaFileName);
            Console.WriteLine("  Content: " + PlainText(q.Content));
            // Answers are numbered from 1, matching the fields Avalue1 to Avalue9.
            for (int k = 1; k <= q.NAnswer; k++)
            {
                Console.WriteLine("  Answer {0} (Acorrect {1}, FixApos {2}): {3}", k, Field(q, "Acorrect", k), Field(q, "FixApos", k), PlainText((string)Field(q, "Avalue", k)));
                // Content type 4 is matching; each answer's partner is in the Pvalue field of the
                // same number.
                if (q.ContentType == 4)
                    Console.WriteLine("  Pair {0}: {1}", k, PlainText((string)Field(q, "Pvalue", k)));
            }
            if (!string.IsNullOrEmpty(q.Answer))
                Console.WriteLine("  Model answer: " + PlainText(q.Answer));
        }

        if (args.Length > 1 && (args[1] == "--preview" || args[1] == "--print"))
            new Cls_TestFilePrintPreview().ProcPrinter(ref source, args[1] == "--preview" ? 0 : 1);
        return 0;
    }

    static object Field(Cls_tblTempQuestion q, string name, int k)
    {
        // Reads a numbered field by name, for example "Avalue" and 2 give q.Avalue2; k must stay
        // within 1 to 9, the numbered fields declared.
        return typeof(Cls_tblTempQuestion).GetField(name + k).GetValue(q);
    }

    // Stored RTF read back as plain text; a fill-in answer is plain text already.
    static string PlainText(string value)
    {
        if (value == null || !value.StartsWith(@"{\rtf"))
            return value;
        reader.LoadFromMemory(value, 5, false);
        return reader.CtlText.Trim();
    }
}
