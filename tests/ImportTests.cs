/*
 * Runs the importer end to end: each test writes a question document as plain text, passes it to
 * CheckLogicErrorFile, and checks either the records left in
 * Cls_ReadWriteTestFile._tblTestQuestion or the reason in LogErr. The session, the records and
 * LogErr are static, so the constructor resets the session and both paths before every test, and
 * tests that switch an option rely on that reset. Media lookups go to one shared temporary folder,
 * where the bank file name bank.mdb leads to a bank_media folder beside it.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AxTx4oleLib;
using RallaVel.iQBNet.Common;
using Xunit;

// The library keeps its state in statics: the session, the records and LogErr.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ImportTests
{
    /// <summary>
    /// Seven records are expected: one each for the multiple-choice, fill-in, matching and essay
    /// questions, one for the long stem and one for each of its two sub-questions.
    /// </summary>
    const string Sample =
        "[Q] (TN) Thủ đô của Việt Nam là thành phố nào?\n" +
        "A. Huế\n" +
        "*B. Hà Nội\n" +
        "$C. Đà Nẵng\n" +
        "[Q] (DK) Thủ đô của Việt Nam là <1>, của Pháp là <2>.\n" +
        "A. Hà Nội\n" +
        "B. Paris\n" +
        "[Q] (CD) Nối mỗi nước với thủ đô của nó.\n" +
        "A. Việt Nam\n" +
        "A. Hà Nội\n" +
        "B. Pháp\n" +
        "B. Paris\n" +
        "[Q] (TL) Nêu ba đặc điểm của khí hậu nhiệt đới gió mùa.\n" +
        "(DA) Nóng, ẩm, mưa nhiều theo mùa.\n" +
        "[Q] (LONG) (TN) Đọc đoạn văn sau rồi trả lời các câu hỏi.\n" +
        "Sông Hồng chảy qua Hà Nội.\n" +
        "[Q] (SUB) Sông nào chảy qua Hà Nội?\n" +
        "A. Sông Hồng\n" +
        "B. Sông Hương\n" +
        "[Q] (SUB) Hà Nội là thủ đô của nước nào?\n" +
        "*A. Việt Nam\n" +
        "B. Lào";

    static readonly string Folder = Path.Combine(Path.GetTempPath(), "iqb-import-tests");

    public ImportTests()
    {
        Directory.CreateDirectory(Folder);
        // A new Session restores the default options, such as AutoFindQuesContent on and
        // AutoClearFisrtLine off, that single tests switch.
        cls_iQBBankGlobal.g_Session = new cls_iQBBankGlobal.Session();
        cls_iQBBankGlobal.g_Session.CurrentiQBSystemInfor.FullPathMedia = Path.Combine(Folder, "bank.mdb");
        Cls_PublicVariables.FullPathToWordFile = Path.Combine(Folder, "questions.txt");
    }

    /// <summary>
    /// The defaults 1 and 1 matter only when AutoFindQuesContent is off; fresh controls are passed
    /// on each call.
    /// </summary>
    static bool Import(string document, int quesType = 1, int kieuContentType = 1)
    {
        AxTXTextControl source = new AxTXTextControl { CtlText = document };
        return Cls_TextEditor.CheckLogicErrorFile(source, new AxTXTextControl(), new AxTXTextControl(), new ProgressBar(), 0, quesType, kieuContentType);
    }

    // A stored RTF value as the plain text a control shows for it.
    static string Text(string rtf)
    {
        AxTXTextControl tx = new AxTXTextControl();
        tx.LoadFromMemory(rtf, 5, false);
        return tx.CtlText.Trim();
    }

    static Cls_tblTempQuestion[] Records
    {
        get { return Cls_ReadWriteTestFile._tblTestQuestion; }
    }

    [Fact]
    public void SampleDocument_GivesARecordForEachQuestionSubQuestionAndLongStem()
    {
        Assert.True(Import(Sample), Cls_TextEditor.LogErr);

        // In the expected values the long stem has Complexity 2 and NSubtask 2, one for each
        // sub-question after it, while its sub-questions carry 0 and 0.
        Cls_tblTempQuestion[] r = Records;
        // ContentType, Complexity, NSubtask, NAnswer
        Assert.Equal(new[] { "1 1 1 3", "3 1 1 2", "4 1 1 2", "2 1 1 0", "1 2 2 0", "1 0 0 2", "1 0 0 2" },
            r.Select(q => q.ContentType + " " + q.Complexity + " " + q.NSubtask + " " + q.NAnswer));
        // The long stem keeps both of its lines, and every stem loses its [Q] and type markers.
        Assert.Equal(new[]
        {
            "Thủ đô của Việt Nam là thành phố nào?",
            "Thủ đô của Việt Nam là <1>, của Pháp là <2>.",
            "Nối mỗi nước với thủ đô của nó.",
            "Nêu ba đặc điểm của khí hậu nhiệt đới gió mùa.",
            "Đọc đoạn văn sau rồi trả lời các câu hỏi.\nSông Hồng chảy qua Hà Nội.",
            "Sông nào chảy qua Hà Nội?",
            "Hà Nội là thủ đô của nước nào?"
        }, r.Select(q => Text(q.Content)));

        Assert.Equal(new[] { "Huế", "Hà Nội", "Đà Nẵng" }, new[] { Text(r[0].Avalue1), Text(r[0].Avalue2), Text(r[0].Avalue3) });
        Assert.Equal(new[] { false, true, false }, new[] { r[0].Acorrect1, r[0].Acorrect2, r[0].Acorrect3 });
        Assert.Equal(new[] { true, true, false }, new[] { r[0].FixApos1, r[0].FixApos2, r[0].FixApos3 });

        // A fill-in answer is stored as plain text.
        Assert.Equal(new[] { "Hà Nội", "Paris" }, new[] { r[1].Avalue1, r[1].Avalue2 });

        // A matching pair carries the number of the item it belongs to.
        Assert.Equal(new[] { "Việt Nam", "Pháp" }, new[] { Text(r[2].Avalue1), Text(r[2].Avalue2) });
        // Line breaks are dropped before comparing, so only the partner text and its %^%N%^% tag
        // are checked: Hà Nội belongs to item 1, Paris to item 2.
        Assert.Equal(new[] { "Hà Nội%^%1%^%", "Paris%^%2%^%" }, new[] { Text(r[2].Pvalue1).Replace("\n", ""), Text(r[2].Pvalue2).Replace("\n", "") });

        // The essay's (DA) line becomes the model answer.
        Assert.Equal("Nóng, ẩm, mưa nhiều theo mùa.", Text(r[3].Answer));

        // A sub-question with no answer marked correct takes its first answer as correct.
        Assert.Equal(new[] { "Sông Hồng", "Sông Hương", "Việt Nam", "Lào" }, new[] { Text(r[5].Avalue1), Text(r[5].Avalue2), Text(r[6].Avalue1), Text(r[6].Avalue2) });
        Assert.Equal(new[] { true, false, true, false }, new[] { r[5].Acorrect1, r[5].Acorrect2, r[6].Acorrect1, r[6].Acorrect2 });
        Assert.All(r, q => Assert.Equal(0, q.isMedia));
    }

    /// <summary>
    /// Each row breaks one rule, for example a blank document, no [Q] marker, two type markers,
    /// every answer correct, a skipped answer letter, more fill-in answers than blanks, an absent
    /// media file, or too few sub-questions; the reason is matched as a substring of LogErr.
    /// </summary>
    [Theory]
    [InlineData("  \n", "Chưa nhập nội dung câu hỏi.")]
    [InlineData("What is 2+2?\nA. 3\n*B. 4", "Không tìm thấy nội dung câu hỏi")]
    [InlineData("[Q] (TN) (TL) Which kind?\nA. 3\n*B. 4", "Sai quy ước phân loại câu hỏi.")]
    [InlineData("[Q] (TN) All right?\n*A. 3\n*B. 4", "có tất cả các phương án đều đúng!")]
    [InlineData("[Q] (TN) What is 2+2?\nA. 3\n*C. 4", "số lượng phương án trả lời chưa đủ")]
    [InlineData("[Q] (DK) The capital of France is <1>.\nA. Paris\nB. Rome", "chưa có vị trí trống: <2>")]
    [InlineData("[Q] (TN) (IMG: missing.png) Where is it?\nA. Here\n*B. There", "File Media \"missing.png\" không đúng.")]
    [InlineData("[Q] (LONG) (TN) Read this.\n[Q] (SUB) Which?\nA. 3\n*B. 4", "số lượng câu hỏi phụ chưa đủ.")]
    [InlineData("[Q] (SUB) (TL) Why?\n(DA) Because.\n[Q] (TL) How?\n(DA) So.", "số lượng câu hỏi phụ chưa đủ.")]
    public void BrokenRule_FailsWithItsReasonAndNoRecords(string document, string reason)
    {
        Assert.False(Import(document));
        Assert.Contains(reason, Cls_TextEditor.LogErr);
        // A failed import leaves the record list empty.
        Assert.Empty(Records);
    }

    [Fact]
    public void MediaReference_IsFoundInTheBanksMediaFolder()
    {
        // The bank file is bank.mdb, so its media folder is bank_media beside it.
        Directory.CreateDirectory(Path.Combine(Folder, "bank_media"));
        File.WriteAllText(Path.Combine(Folder, "bank_media", "map.png"), "");

        Assert.True(Import("[Q] (TN) (IMG: map.png) Where is it?\nA. Here\n*B. There"), Cls_TextEditor.LogErr);

        Assert.Equal(1, Records[0].isMedia);
        Assert.Equal("map.png", Records[0].MediaFileName);
        // The (IMG: ...) reference is removed from the stored stem.
        Assert.Equal("Where is it?", Text(Records[0].Content));
    }

    [Fact]
    public void SectionWithoutTypeMarker_IsMultipleChoiceKeepingItsWholeStem()
    {
        Assert.True(Import("[Q] What is 2+2?\nA. 3\n*B. 4"), Cls_TextEditor.LogErr);

        Assert.Equal(1, Records[0].ContentType);
        Assert.Equal("What is 2+2?", Text(Records[0].Content));
        Assert.Equal(new[] { "3", "4" }, new[] { Text(Records[0].Avalue1), Text(Records[0].Avalue2) });
    }

    [Fact]
    public void AutoFindQuesContentOff_TakesTheChosenTypeAndKeepsOnlyIt()
    {
        // With the option off, quesType 1 and kieuContentType 3 select short fill-in questions:
        // the (TN) section is dropped and the unmarked one is imported as fill-in.
        cls_iQBBankGlobal.g_Session.OptionProperties.AutoFindQuesContent = false;

        Assert.True(Import("[Q] (TN) What is 2+2?\nA. 3\n*B. 4\n[Q] The capital of France is <1>.\nA. Paris", 1, 3), Cls_TextEditor.LogErr);

        Assert.Single(Records);
        Assert.Equal(3, Records[0].ContentType);
        // Fill-in answers are plain text, so no RTF conversion is needed.
        Assert.Equal("Paris", Records[0].Avalue1);
    }

    [Fact]
    public void AutoClearFisrtLine_DropsTheFirstLineOfTheStem()
    {
        cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine = true;

        // "Chapter 1" shares the first line with the markers and is dropped; the stem starts at
        // the next line.
        Assert.True(Import("[Q] (TN) Chapter 1\nWhat is 2+2?\nA. 3\n*B. 4"), Cls_TextEditor.LogErr);

        Assert.Equal("What is 2+2?", Text(Records[0].Content));
    }
}
