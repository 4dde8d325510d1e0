/*
 * Parses a rich-text block holding many questions into the shared
 * Cls_ReadWriteTestFile._tblTestQuestion array, one record per question segment, checking
 * formatting rules along the way. Segment bounds come from CountContent. Each segment is copied
 * into a scratch question control and classified by marker strings on its first line. Its stem,
 * options, pairs or answer are then cut out through a second scratch control and saved as
 * serialized strings. The classification is written into session OptionProperties and read back to
 * pick a branch. A rule violation writes LogErr or _LogErr and returns false, and most such paths
 * also empty the result array.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AxTx4oleLib;

namespace RallaVel.iQBNet.Common
{
    public partial class Cls_TextEditor
    {
        #region Find Method
        /// <summary>
        /// Validates and converts the questions held in _txSourceAllQuestion. _txContentOneQuestion
        /// and _txContentOneAnswer are scratch controls whose contents are replaced many times, so
        /// whatever they showed before the call is lost. _NumSave limits how many segments the
        /// outer loop starts from, and 0 means every segment. Returns true when the loop finishes,
        /// after optional filtering by kieuContentType. Rejected input returns false with the
        /// reason in LogErr or _LogErr. Unexpected exceptions surface as a new Exception that
        /// carries only the original message text.
        /// </summary>
        private static bool CheckLogicErrorFile2(AxTXTextControl _txSourceAllQuestion, AxTXTextControl _txContentOneQuestion, AxTXTextControl _txContentOneAnswer, ProgressBar _ProgressBar, int _NumSave)
        {
            // Format code handed to every SaveToMemoryBuffer and LoadFromMemory call in the
            // method. Using one value in both directions is what lets a string saved from one
            // control be loaded into another control and saved again in the same form. The stored
            // Content, Avalue, Pvalue and Answer fields are all produced this way.
            const int BufferTypeRtf = 5;
            // Flag value passed to every Find call on the controls, so the line-break searches and
            // the marker searches all run with the same options.
            const int FindFlags = 16;
            try
            {
                // The 0..100 range is only a reset. Maximum is replaced by the segment count once
                // that count is known further down.
                _ProgressBar.Minimum = 0; _ProgressBar.Maximum = 100; _ProgressBar.Value = 0;
                // Cleared so a message left by an earlier run is not mistaken for a message from
                // this one.
                LogErr = null;

                // The nine expected option labels, in order, filled from the detected label style.
                // Nine slots cap a question at nine options, matching the Avalue1..Avalue9 and
                // Pvalue1..Pvalue9 fields written later.
                string[] _AnswerChar = new string[9];
                // Records each label actually found, at the same index as in _AnswerChar. The two
                // arrays are later compared index by index to name the first expected label that
                // has no match.
                string[] _RealAnswerChar = new string[9];
                // Output buffer for CountContent, reused by almost every search below. Its
                // contents are valid only until the next CountContent call overwrites them, which
                // is why positions that must survive are copied elsewhere first.
                int[] posAnswerChar = new int[0];
                // First position of each found label inside the answer control, appended in label
                // order. After the scan one more entry, the answer text length, is added so that
                // every option, including the last, has a closing offset.
                int[] posRealAnswerChar = new int[0];
                // Per-option flags. _isTrueAnswer marks options preceded by the true-answer
                // marker. _isFixAnswer starts true and turns false when the fixed-position marker
                // precedes the option. Both arrays are reallocated for each question, so flags do
                // not leak between questions.
                bool[] _isTrueAnswer = new bool[9];
                bool[] _isFixAnswer = new bool[9];
                // nTrue and nFix are marker counts taken as array length minus one, because the
                // last entry CountContent returns is treated as an end bound. nPhu counts the
                // sub-question segments read by a long question; it is added to i at the end of
                // the pass.
                int nTrue = 0, nFix = 0, nPhu = 0;
                string strCorrectAnswer = "";
                // Scratch flag used twice per question: first to detect that no option is marked
                // correct, then to detect that every option is.
                bool nNotChar = true;
                // In the choice branches strContent holds the label style, which sets the label
                // length used when slicing. In the TuLuan branch it holds a serialized buffer.
                // startObjPos and MediaFileFound are filled by the media lookup and read when the
                // stem start is chosen.
                string strContent = "", txtPathMediaFile = "", txtUnnumberedBlank = ""; int startObjPos = -1; int MediaFileFound = 0;
                // Per-question media state. It is reset before each media search, so a media file
                // found for one question is not copied onto the next record.
                int Media = 0; string txtMediaFileName = ""; int mediaFoundPositionQues = 0;

                // Media folder built from the configured media path: its directory, plus its file
                // name without extension, plus "_media\". Example: a FullPathMedia of
                // D:\data\bank.db gives D:\data\bank_media\.
                PathFolderDB = Path.Combine(Path.GetDirectoryName(cls_iQBBankGlobal.g_Session.CurrentiQBSystemInfor.FullPathMedia), Path.GetFileNameWithoutExtension(cls_iQBBankGlobal.g_Session.CurrentiQBSystemInfor.FullPathMedia) + "_media\\");
                // The source document's folder is a second location handed to checkPathMediaFile.
                // An empty string is passed when no document path is set.
                if (Cls_PublicVariables.FullPathToWordFile != "")
                {
                    PathFolderWordFile = Path.GetDirectoryName(Cls_PublicVariables.FullPathToWordFile);
                }
                else
                {
                    PathFolderWordFile = "";
                }


                // Empties the shared result array before parsing. Records are added with
                // Array.Resize up to the current question index, so entries from a previous call
                // would otherwise stay in place and be mixed with this run's results.
                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];

                // Whitespace-only input is rejected before any segmenting is done.
                if (_txSourceAllQuestion.CtlText.Trim() == "")
                {
                    LogErr = "Chưa nhập nội dung câu hỏi.";
                    return false;
                }

                // Fills PosQuestionContentArr with the offsets of the question start marker.
                // Consecutive entries bound one segment: segment k runs from entry k up to entry k
                // + 1. The empty-result check runs only when CountContent returns true.
                if (CountContent(_txSourceAllQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.StartContentChar.Trim(), ref PosQuestionContentArr))
                {
                    if (PosQuestionContentArr.Length <= 0)
                    {
                        LogErr = "Không tìm thấy nội dung câu hỏi, hoặc nội dung câu hỏi sai định dạng!";
                        return false;
                    }
                }

                // With 0, every segment is processed. The count is length minus one because the
                // last entry only closes the final segment. Example: offsets 0, 120, 260 and 400
                // give three segments, starting at 0, 120 and 260.
                if (_NumSave == 0)
                    _NumSave = PosQuestionContentArr.Length - 1;

                // The value rises by one per outer pass. Segments skipped through nPhu add
                // nothing, which is why the bar is forced to Maximum just before the method
                // returns true.
                _ProgressBar.Maximum = _NumSave;
                string myList = "";
                // At the bottom of each pass i is also advanced by nPhu. This stops segments
                // already read as sub-questions of a long question from being parsed again as
                // standalone questions.
                for (int i = 0; i < _NumSave; i++)
                {
                    _ProgressBar.Value += 1;
                    // Holds the first "\n" and the first "\v" in the segment. The earlier of the
                    // two marks the end of the first line, and classification markers only count
                    // when they lie before it.
                    int[] posConstant = new int[2];
                    // nPhu is reset here so a sub-question count left from the previous question
                    // cannot move i a second time.
                    int startPosQues = 0; nPhu = 0;
                    // The selection covers exactly segment i, from its start offset up to the
                    // start of the next segment.
                    _txSourceAllQuestion.SelStart = PosQuestionContentArr[i];
                    _txSourceAllQuestion.SelLength = PosQuestionContentArr[i + 1] - PosQuestionContentArr[i];
                    // Saved right after the selection is set, so the serialized string holds this
                    // segment alone.
                    myList = _txSourceAllQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                    // Resetting before loading leaves only this segment in the scratch control.
                    // Every offset found in it below is therefore relative to the segment start,
                    // not to the whole source text.
                    _txContentOneQuestion.ResetContents();
                    _txContentOneQuestion.LoadFromMemory(myList, BufferTypeRtf, false);

                    // myList is also passed as the first argument of the next save call, so it is
                    // cleared between uses.
                    myList = "";

                    // Two slots, for the positions of the LONG and SUB type markers.
                    int[] posQuestion = new int[2];
                    _txContentOneQuestion.SelStart = 0;
                    // Both line-break searches start from 0, because posConstant was just
                    // allocated. SelStart is reset before each Find.
                    posConstant[0] = _txContentOneQuestion.Find("\n", posConstant[0], FindFlags);
                    _txContentOneQuestion.SelStart = 0;
                    posConstant[1] = _txContentOneQuestion.Find("\v", posConstant[1], FindFlags);

                    // Picks the end of the first line. The "\n" offset is taken when it is
                    // positive. The "\v" offset replaces it only when both are positive and "\v"
                    // comes first. Example: "\n" at 40 and "\v" at 25 give 25. If "\n" is not
                    // found, the second test also fails, startPosQues stays 0, and no marker below
                    // can count.
                    if (posConstant[0] > 0)
                    {
                        startPosQues = posConstant[0];
                    }
                    if (posConstant[1] > 0 && posConstant[0] > posConstant[1])
                    {
                        startPosQues = posConstant[1];
                    }

                    _txContentOneQuestion.SelStart = 0;
                    // Searches for the LongQuesContentChar marker from the segment start. A
                    // negative result means the marker was not found.
                    posQuestion[0] = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.LongQuesContentChar.Trim(), posQuestion[0]);

                    int nType = 0;
                    // The marker counts only when it is found after offset 0 and before the end of
                    // the first line. A LONG marker further down in the body therefore does not
                    // change the classification.
                    if (posQuestion[0] > 0)
                    {
                        if (startPosQues > posQuestion[0])
                        {
                            nType++;
                            // The type is written into the shared session options. The branch
                            // selection below reads it from there, so the value also remains set
                            // after this method returns.
                            cls_iQBBankGlobal.g_Session.OptionProperties.QuesType = cls_iQBBankGlobal.QuestionType.LONG_QUESTION;
                        }
                    }

                    _txContentOneQuestion.SelStart = 0;
                    // Same test for the SubQuesContentChar marker, using the second slot.
                    posQuestion[1] = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.SubQuesContentChar.Trim(), posQuestion[1]);

                    if (posQuestion[1] > 0)
                    {
                        if (startPosQues > posQuestion[1])
                        {
                            nType++;
                            cls_iQBBankGlobal.g_Session.OptionProperties.QuesType = cls_iQBBankGlobal.QuestionType.SUB_QUESTION;
                        }
                    }

                    // No marker gives SHORT_QUESTION. Exactly one marker keeps the type set above.
                    // Both LONG and SUB on the same first line make the classification ambiguous,
                    // so the question is rejected.
                    if (nType == 0)
                    {
                        cls_iQBBankGlobal.g_Session.OptionProperties.QuesType = cls_iQBBankGlobal.QuestionType.SHORT_QUESTION;
                    }
                    else if (nType != 1)
                    {
                        _LogErr = "Câu hỏi " + Convert.ToString(i + 1) + " không hợp lệ!\nSai quy ước phân loại câu hỏi.";
                        return false;
                    }
                    // A fresh four-slot array for the TN, DK, CD and TL content markers, which are
                    // tested one after another. nType is reused to count how many of them qualify.
                    posQuestion = new int[4];
                    nType = 0;
                    _txContentOneQuestion.SelStart = 0;
                    // Each of the four searches below applies the same rule: the marker must be
                    // found after offset 0 and before the first line end, and then it sets
                    // QuesContentType. More than one qualifying marker is rejected after the media
                    // lookup.
                    posQuestion[0] = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TNQuesContentChar.Trim(), posQuestion[0]);

                    if (posQuestion[0] > 0)
                    {
                        if (startPosQues > posQuestion[0])
                        {
                            nType++;
                            cls_iQBBankGlobal.g_Session.OptionProperties.QuesContentType = cls_iQBBankGlobal.QuestionContentTypeEnum.TracNghiem;
                        }
                    }

                    _txContentOneQuestion.SelStart = 0;
                    posQuestion[1] = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.DKQuesContentChar.Trim(), posQuestion[1]);

                    if (posQuestion[1] > 0)
                    {
                        if (startPosQues > posQuestion[1])
                        {
                            nType++;
                            cls_iQBBankGlobal.g_Session.OptionProperties.QuesContentType = cls_iQBBankGlobal.QuestionContentTypeEnum.DienKhuyet;
                        }
                    }

                    _txContentOneQuestion.SelStart = 0;
                    posQuestion[2] = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.CDQuesContentChar.Trim(), posQuestion[2]);

                    if (posQuestion[2] > 0)
                    {
                        if (startPosQues > posQuestion[2])
                        {
                            nType++;
                            cls_iQBBankGlobal.g_Session.OptionProperties.QuesContentType = cls_iQBBankGlobal.QuestionContentTypeEnum.CapDoi;
                        }
                    }

                    _txContentOneQuestion.SelStart = 0;
                    posQuestion[3] = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TLQuesContentChar.Trim(), posQuestion[3]);

                    if (posQuestion[3] > 0)
                    {
                        if (startPosQues > posQuestion[3])
                        {
                            nType++;
                            cls_iQBBankGlobal.g_Session.OptionProperties.QuesContentType = cls_iQBBankGlobal.QuestionContentTypeEnum.TuLuan;
                        }
                    }

                    // Finds where the marker header ends. It takes the first content marker that
                    // was found, moves on to a LONG or SUB marker after it when there is one, and
                    // returns the offset just past the next ")". Example: marker at 3 and ")" at
                    // 10 give 11.
                    int posEndCharQues = 0;
                    for (int j = 0; j < posQuestion.Length; j++)
                    {
                        if (posQuestion[j] > -1)
                        {
                            // Starting point for the ")" search. It moves forward when a LONG or
                            // SUB marker follows the content marker, so the ")" found is the one
                            // after the last marker on the line.
                            int posChar = posQuestion[j];
                            int posStartCharMedia = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.LongQuesContentChar.Trim(), posChar);
                            if (posStartCharMedia <= -1)
                            {
                                posStartCharMedia = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.SubQuesContentChar.Trim(), posChar);
                            }

                            if (posStartCharMedia > -1)
                            {
                                posChar = posStartCharMedia;
                            }

                            // Plus one makes the header end point just past the ")". If none is
                            // found, the Find result plus one is at or below 0, and the media
                            // search below then starts at or near the segment start.
                            posEndCharQues = _txContentOneQuestion.Find(")", posChar, FindFlags) + 1;
                            break;
                        }
                    }

                    // Media state is cleared before each question's search.
                    Media = 0;
                    txtMediaFileName = "";
                    mediaFoundPositionQues = 0;
                    // _MediaQuesContentChar holds several media markers separated by '|'. Each one
                    // is tried in order, and the loop stops at the first marker found at or after
                    // the header end. When none matches, the loop ends with the position back at
                    // 0, so the media block below is skipped.
                    for (MediaFileFound = 0; MediaFileFound < _MediaQuesContentChar.Split('|').Length; MediaFileFound++)
                    {
                        mediaFoundPositionQues = Find_CharDistinTypeQuestion(_txContentOneQuestion, _MediaQuesContentChar.Split('|')[MediaFileFound], posEndCharQues);
                        if (mediaFoundPositionQues > 0 && mediaFoundPositionQues >= posEndCharQues)
                        {
                            break;
                        }
                        mediaFoundPositionQues = 0;
                    }

                    if (mediaFoundPositionQues > 0)
                    {
                        // getMediaTypeQuestion gives a nonzero type when a media reference is
                        // present, and fills startObjPos and txtMediaFileName. MediaFileFound
                        // still holds the index of the marker that matched, so the same marker
                        // string is passed.
                        Media = getMediaTypeQuestion(_txContentOneQuestion.CtlText, _MediaQuesContentChar.Split('|')[MediaFileFound], mediaFoundPositionQues, ref startObjPos, ref txtMediaFileName);

                        if (Media != 0)
                        {
                            // The file name is checked against the document folder, the media
                            // folder and _PathsDocFile. An empty result stops the whole run with a
                            // message that names the file.
                            txtPathMediaFile = checkPathMediaFile(txtMediaFileName, PathFolderWordFile, PathFolderDB, _PathsDocFile);
                            if (txtPathMediaFile == "")
                            {
                                // When no document folder is known, the message shows the full
                                // path under the media folder. Otherwise it shows only the file
                                // name.
                                if ((PathFolderWordFile == null || PathFolderWordFile.Length <= 0) && (PathFolderDB != null || PathFolderDB != ""))
                                {
                                    _LogErr = "File Media \"" + Path.Combine(PathFolderDB, txtMediaFileName) + "\" không đúng.\n\r" + "Bạn hãy kiểm tra lại đường dẫn hoặc định dạng.";
                                }
                                else
                                {
                                    _LogErr = "File Media \"" + txtMediaFileName + "\" không đúng.\r\n" + "Bạn hãy kiểm tra lại đường dẫn hoặc định dạng.";
                                }
                                return false;
                            }
                        }
                        // Reset after use so this hit is not read as a match on the next question.
                        mediaFoundPositionQues = -1;
                    }

                    // No content marker: with AutoFindQuesContent set, the question is treated as
                    // TracNghiem; otherwise the kieuContentType value is cast to the enum and
                    // used. Two or more markers reject the question.
                    if (nType == 0)
                    {
                        if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoFindQuesContent)
                        {
                            cls_iQBBankGlobal.g_Session.OptionProperties.QuesContentType = cls_iQBBankGlobal.QuestionContentTypeEnum.TracNghiem;
                        }
                        else
                        {
                            cls_iQBBankGlobal.g_Session.OptionProperties.QuesContentType = (cls_iQBBankGlobal.QuestionContentTypeEnum)kieuContentType;
                        }
                    }
                    else if (nType != 1)
                    {
                        _LogErr = "Câu hỏi " + Convert.ToString(i + 1) + " không hợp lệ!\nSai quy ước phân loại câu hỏi.";
                        return false;
                    }

                    // The default label style is the configured StartAnswerChar. The detection
                    // below replaces it only when that marker is absent from the segment.
                    strContent = cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.StartAnswerChar;

                    // Branch selection reads back the two session values set above. Each content
                    // branch handles its own SHORT and LONG forms.
                    if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesContentType == cls_iQBBankGlobal.QuestionContentTypeEnum.TracNghiem)
                    {
                        if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesType == cls_iQBBankGlobal.QuestionType.SHORT_QUESTION)
                        {
                            // Label style detection: the configured start marker is tried first,
                            // then "A.", "a." and "1.". The first style found in the segment wins
                            // and is stored in strContent. If none is present, the run stops.
                            posAnswerChar = new int[0];
                            CountContent(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.StartAnswerChar.Trim(), ref posAnswerChar);

                            if (posAnswerChar.Length <= 0)
                            {
                                CountContent(_txContentOneQuestion, "A.", ref posAnswerChar);
                                if (posAnswerChar.Length <= 0)
                                {
                                    posAnswerChar = new int[0];
                                    CountContent(_txContentOneQuestion, "a.", ref posAnswerChar);
                                    if (posAnswerChar.Length <= 0)
                                    {
                                        posAnswerChar = new int[0];
                                        CountContent(_txContentOneQuestion, "1.", ref posAnswerChar);
                                        if (posAnswerChar.Length > 0)
                                        {
                                            strContent = "1.";
                                        }
                                        else
                                        {
                                            LogErr = "Không tự động nhận dạng đc phương án trả lời của câu hỏi này!";
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        strContent = "a.";
                                    }
                                }
                                else
                                {
                                    strContent = "A.";
                                }
                            }

                            // Fills the nine labels for the chosen style. Example: "a." gives "a."
                            // through "i.". Only these three styles have a case, so any other
                            // configured start marker leaves _AnswerChar as it was.
                            switch (strContent.Trim())
                            {
                                case "A.":
                                    _AnswerChar[0] = "A.";
                                    _AnswerChar[1] = "B.";
                                    _AnswerChar[2] = "C.";
                                    _AnswerChar[3] = "D.";
                                    _AnswerChar[4] = "E.";
                                    _AnswerChar[5] = "F.";
                                    _AnswerChar[6] = "G.";
                                    _AnswerChar[7] = "H.";
                                    _AnswerChar[8] = "I.";
                                    break;
                                case "a.":
                                    _AnswerChar[0] = "a.";
                                    _AnswerChar[1] = "b.";
                                    _AnswerChar[2] = "c.";
                                    _AnswerChar[3] = "d.";
                                    _AnswerChar[4] = "e.";
                                    _AnswerChar[5] = "f.";
                                    _AnswerChar[6] = "g.";
                                    _AnswerChar[7] = "h.";
                                    _AnswerChar[8] = "i.";
                                    break;
                                case "1.":
                                    _AnswerChar[0] = "1.";
                                    _AnswerChar[1] = "2.";
                                    _AnswerChar[2] = "3.";
                                    _AnswerChar[3] = "4.";
                                    _AnswerChar[4] = "5.";
                                    _AnswerChar[5] = "6.";
                                    _AnswerChar[6] = "7.";
                                    _AnswerChar[7] = "8.";
                                    _AnswerChar[8] = "9.";
                                    break;
                            }

                            // Arrays are reference types, so _AnswerChar1 now names the same array
                            // and sees any later write to _AnswerChar.
                            _AnswerChar1 = _AnswerChar;

                            posAnswerChar = new int[0];

                            // Catches a segment that holds only whitespace. The first question
                            // gets its own wording in the message.
                            if (_txContentOneQuestion.CtlText.Trim() == "")
                            {
                                if (i == 0)
                                    LogErr = "Câu hỏi đầu tiên Không có nội dung.";
                                else
                                    LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có nội dung.";
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            nTrue = 0;

                            // The marker count is length minus one, because the final entry is a
                            // bound. Example: three entries mean two markers. A false return from
                            // CountContent aborts the run.
                            if (CountContent(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TrueAnswerChar.Trim(), ref PosQuestionTrueAnswerArr))
                            {
                                if (PosQuestionTrueAnswerArr.Length == 0)
                                    nTrue = 0;
                                else
                                    nTrue = PosQuestionTrueAnswerArr.Length - 1;
                            }
                            else
                            {
                                LogErr = "Lỗi trong khi kiểm tra nội dung Phương án trả lời của câu hỏi " + Convert.ToString(i + 1);
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }
                            nFix = 0;

                            // Same counting for the fixed-position marker. nFix only decides
                            // whether the per-option search for that marker runs below.
                            if (CountContent(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.AnswerFixedPosChar.Trim(), ref PosQuestionFixAnswerArr))
                            {
                                if (PosQuestionFixAnswerArr.Length == 0)
                                    nFix = 0;
                                else
                                    nFix = PosQuestionFixAnswerArr.Length - 1;
                            }
                            else
                            {
                                LogErr = "Lỗi trong khi kiểm tra phương án cố định câu hỏi " + Convert.ToString(i + 1);
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            // Collects every occurrence of the chosen label style in the segment.
                            // Entry 0 is the first label, which is where the option block begins.
                            if (!CountContent(_txContentOneQuestion, strContent.Trim(), ref posAnswerChar)) 
                            {
                                LogErr = "Lỗi trong khi kiểm tra nội dung Phương án trả lời của câu hỏi " + Convert.ToString(i + 1);
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            // No label found: this is allowed only if a true-answer marker exists,
                            // and the search is then repeated for the marker followed directly by
                            // the label.
                            if (posAnswerChar.Length <= 0)
                            {

                                if (nTrue == 0)
                                {
                                    LogErr = "Câu hỏi " + Convert.ToString(i + 1) + " Chưa có phương án trả lời đầu tiên";
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }

                                if (!CountContent(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TrueAnswerChar.Trim() + strContent.Trim(), ref posAnswerChar))
                                {
                                    LogErr = "Lỗi trong khi tìm phương án trả lời của câu hỏi thứ " + Convert.ToString(i + 1);
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }

                                if (posAnswerChar.Length == 0)
                                {
                                    LogErr = "Không tìm thấy phương án trả lời của câu hỏi thứ " + Convert.ToString(i + 1);
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }
                            }
                            else if (posAnswerChar.Length < 2)
                            {
                                // A single entry means only the end bound came back, so no label
                                // occurrence exists in the segment.
                                LogErr = "Lỗi trong khi tìm phương án trả lời của câu hỏi thứ " + Convert.ToString(i + 1);
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            // The answer block starts at the line start found before the first
                            // label and runs to the end bound after the last label hit. It is
                            // copied into the answer editor so labels can be searched in isolation.
                            _txContentOneQuestion.SelStart = getPositionEndContentOneQuestion(_txContentOneQuestion.CtlText, posAnswerChar[0]);
                            _txContentOneQuestion.SelLength = posAnswerChar[posAnswerChar.Length - 1] - _txContentOneQuestion.SelStart;

                            // Serializes the option block. After loading, _txContentOneAnswer
                            // holds only the options, so label positions found in it start from 0.
                            myList = _txContentOneQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                            _txContentOneAnswer.ResetContents();
                            _txContentOneAnswer.LoadFromMemory(myList, BufferTypeRtf, false);

                            myList = "";

                            // A whitespace-only option block rejects the question.
                            if (_txContentOneAnswer.CtlText.Trim() == "")
                            {
                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời";
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            // Stem start: just after the TN marker when present, otherwise just
                            // after StartContentChar. Example: a four-character marker at offset 2
                            // gives SelStart 6.
                            int pos = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TNQuesContentChar.Trim(), 0);

                            if (pos != -1)
                            {
                                _txContentOneQuestion.SelStart = pos + cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TNQuesContentChar.Trim().Length;
                            }
                            else
                            {
                                int pos1 = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.StartContentChar, 0);
                                _txContentOneQuestion.SelStart = pos1 + cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.StartContentChar.Trim().Length;
                            }

                            // A media object overrides the marker-based start, so the stem begins
                            // right after the object.
                            if (Media != 0)
                            {
                                _txContentOneQuestion.SelStart = startObjPos + 1;
                            }

                            // The stem ends where getPositionEndContentOneQuestion places the
                            // first label. SelLength is measured from whichever start was chosen
                            // above.
                            _txContentOneQuestion.SelLength = getPositionEndContentOneQuestion(_txContentOneQuestion.CtlText, posAnswerChar[0]) - _txContentOneQuestion.SelStart;

                            // AutoClearFisrtLine drops the whole first line. The stem starts one
                            // past the earlier of "\n" and "\v", replacing the marker or media
                            // start. Find results of -1 and -2 are both treated as not found.
                            if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                            {
                                int nPos1 = 0, nPos2 = 0;
                                nPos1 = _txContentOneQuestion.Find("\n", nPos1, FindFlags);
                                nPos2 = _txContentOneQuestion.Find("\v", nPos2, FindFlags);
                                if (nPos2 != -1 && nPos2 != -2 && nPos1 > nPos2)
                                    nPos1 = nPos2;

                                if (nPos1 != -1 && nPos1 != -2)
                                {
                                    _txContentOneQuestion.SelStart = nPos1 + 1;
                                    _txContentOneQuestion.SelLength = getPositionEndContentOneQuestion(_txContentOneQuestion.CtlText, posAnswerChar[0]) - _txContentOneQuestion.SelStart;

                                    // A length of zero or less means the first line runs straight
                                    // into the options, leaving no stem text.
                                    if (_txContentOneQuestion.SelLength <= 0)
                                    {
                                        LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời\nHoặc thuộc tính tự động xóa dòng đầu tiên đang được chọn\nKiểm tra lại!";
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }
                                }
                            }
                            // Per-question resets. The flag arrays are new, so values from the
                            // previous question do not carry over.
                            posRealAnswerChar = new int[0];

                            _isTrueAnswer = new bool[10];
                            _isFixAnswer = new bool[10];

                            nNotChar = true;
                            strCorrectAnswer = "";

                            // Scans the labels in order in the option control and stops at the
                            // first missing one, so options must be labeled without gaps from the
                            // first. Example: A., B. and D. present give two options, and D. is
                            // then part of B.'s text.
                            for (int j = 0; j < _AnswerChar.Length; j++)
                            {
                                if (!CountContent(_txContentOneAnswer, _AnswerChar[j], ref posAnswerChar))
                                {
                                    LogErr = "Lỗi trong khi tìm phương án trả lời thứ " + Convert.ToString(j + 1);
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }

                                if (posAnswerChar.Length != 0)
                                {
                                    // posAnswerChar is about to be overwritten by the marker
                                    // searches, so the label's first position is copied into
                                    // posRealAnswerChar first.
                                    _RealAnswerChar[j] = _AnswerChar[j];
                                    Array.Resize(ref posRealAnswerChar, posRealAnswerChar.Length + 1);
                                    posRealAnswerChar[posRealAnswerChar.Length - 1] = posAnswerChar[0];
                                    _isTrueAnswer[j] = false;
                                    _isFixAnswer[j] = true;
                                }
                                else
                                {
                                    // A missing label ends the scan. Its flags are still set so
                                    // that slot holds defined values.
                                    _isTrueAnswer[j] = false;
                                    _isFixAnswer[j] = true;
                                    break;
                                }
                                // An option is correct when a true-answer marker lies before its
                                // label with only characters from "*$\t " in between. Any other
                                // character breaks the run, so in practice only a marker just
                                // before the label qualifies. Example: marker at 10, label at 12,
                                // a space at 11: correct.
                                if (nTrue != 0)
                                {
                                    if (CountContent(_txContentOneAnswer, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TrueAnswerChar.Trim(), ref posAnswerChar))
                                    {
                                        if (posAnswerChar.Length != 0)
                                        {
                                            for (int h = 0; h < posAnswerChar.Length; h++)
                                            {
                                                // Compared against posRealAnswerChar[j], the label's
                                                // position in the answer control, not against a
                                                // position in the question control.
                                                if (posAnswerChar[h] < posRealAnswerChar[j])
                                                {
                                                    bool bOk = true; string strNull = "*$\t ";
                                                    for (int p = posAnswerChar[h] + 1; p < posRealAnswerChar[j]; p++)
                                                    {
                                                        if (!strNull.Contains(_txContentOneAnswer.CtlText[p].ToString()))
                                                        {
                                                            bOk = false;
                                                            break;
                                                        }
                                                    }
                                                    if (bOk == true)
                                                    {
                                                        _isTrueAnswer[j] = true;
                                                        // Correct labels are concatenated in order. Example:
                                                        // the first and third options marked give "A.C.".
                                                        strCorrectAnswer += _AnswerChar[j];
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A false return from the marker search ends the run.
                                        LogErr = "Lỗi!";                                        
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }
                                }

                                // Same adjacency test for the fixed-position marker. A match sets
                                // the option's flag to false, so the stored FixApos value stays
                                // true for every option without the marker.
                                if (nFix != 0)
                                {
                                    if (CountContent(_txContentOneAnswer, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.AnswerFixedPosChar.Trim(), ref posAnswerChar))
                                    {
                                        if (posAnswerChar.Length != 0)
                                        {
                                            for (int h = 0; h < posAnswerChar.Length; h++)
                                            {
                                                if (posAnswerChar[h] < posRealAnswerChar[j])
                                                {
                                                    bool bOk = true; string strNull = "*$\t ";
                                                    for (int p = posAnswerChar[h] + 1; p < posRealAnswerChar[j]; p++)
                                                    {
                                                        if (!strNull.Contains(_txContentOneAnswer.CtlText[p].ToString()))
                                                        {
                                                            bOk = false;
                                                            break;
                                                        }
                                                    }
                                                    if (bOk == true)
                                                    {
                                                        _isFixAnswer[j] = false;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        LogErr = "Lỗi!";                                        
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }
                                }
                            }

                            // At least two labeled options are required.
                            if (posRealAnswerChar.Length < 2)
                            {
                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " số lượng phương án trả lời chưa đủ";
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            // If no option was marked, the first option becomes the correct one by
                            // default.
                            nNotChar = true;
                            for (int j = 0; j < posRealAnswerChar.Length; j++)
                            {
                                if (_isTrueAnswer[j] == true)
                                {
                                    nNotChar = false;
                                    break;
                                }
                            }

                            if (nNotChar == true)
                            {
                                _isTrueAnswer[0] = true;
                            }

                            // The question is rejected when no option is left false, that is, when
                            // every option was marked correct.
                            nNotChar = true;
                            for (int j = 0; j < posRealAnswerChar.Length; j++)
                            {
                                if (_isTrueAnswer[j] == false)
                                {
                                    nNotChar = false;
                                }
                            }

                            if (nNotChar == true)
                            {
                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " có tất cả các phương án đều đúng!";
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            // Compares each index against the expected label. A mismatch names the
                            // expected label that is missing.
                            for (int j = 0; j < posRealAnswerChar.Length; j++)
                            {
                                if (_AnswerChar[j] != _RealAnswerChar[j])
                                {
                                    LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " chưa có phương án " + _AnswerChar[j];
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }
                            }

                            // Appends the answer text length as a closing bound so the last option
                            // has an end offset.
                            if (posRealAnswerChar.Length > 0)
                            {
                                Array.Resize(ref posRealAnswerChar, posRealAnswerChar.Length + 1);
                                posRealAnswerChar[posRealAnswerChar.Length - 1] = _txContentOneAnswer.CtlText.Length;
                            }

                            // First positions must not decrease in label order. Example: A. at 0,
                            // B. at 40 and C. at 20 fail, because 40 is greater than 20.
                            for (int j = 0; j < posRealAnswerChar.Length - 1; j++)
                            {
                                for (int h = j + 1; h < posRealAnswerChar.Length; h++)
                                {
                                    if (posRealAnswerChar[j] > posRealAnswerChar[h])
                                    {
                                        LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không hợp lệ!";
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }
                                }
                            }

                            // Slices option j. It starts just after its label; the label length
                            // comes from strContent, since all labels of one style have the same
                            // two characters. It ends at the line start before the next label, or
                            // at the closing bound for the last option. Example: label at 30 gives
                            // SelStart 32.
                            for (int j = 0; j < posRealAnswerChar.Length - 1; j++)
                            {
                                _txContentOneAnswer.SelStart = posRealAnswerChar[j] + strContent.Trim().Length;
                                if (j != posRealAnswerChar.Length - 2)
                                {
                                    _txContentOneAnswer.SelLength = getPositionEndContentOneQuestion(_txContentOneAnswer.CtlText, posRealAnswerChar[j + 1]) - _txContentOneAnswer.SelStart;
                                }
                                else
                                {
                                    _txContentOneAnswer.SelLength = posRealAnswerChar[posRealAnswerChar.Length - 1] - _txContentOneAnswer.SelStart;
                                }

                                // Case 0 builds the record. The stem selection set earlier is
                                // still active in the question control, so it is saved here before
                                // that control is reused to check each option.
                                switch (j)
                                {
                                    case 0:
                                        myList = "";
                                        myList = _txContentOneQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                        // Reloading the saved stem on its own lets the emptiness
                                        // check test the stem text rather than the whole segment.
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(myList, BufferTypeRtf, false);

                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có nội dung!";
                                            if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                                            {
                                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có nội dung \nhoặc thuộc tính tự động xóa dòng đầu tiên đang được chọn\nKiểm tra lại!";
                                            }
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }

                                        // Grows the array so index i exists. Earlier entries are
                                        // kept by the resize.
                                        Array.Resize(ref Cls_ReadWriteTestFile._tblTestQuestion, i + 1);

                                        Cls_ReadWriteTestFile._tblTestQuestion[i] = new Cls_tblTempQuestion();
                                        // QID is (i + 1) times a random value below 200, plus 1.
                                        // Example: i = 2 with a draw of 57 gives 172. A new Random
                                        // is created for each call.
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].QID = (i + 1) * new Random().Next(200) + 1;
                                        // The display name is built from the QID, not from the
                                        // question's position.
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].QName = "Câu " + Convert.ToString(Cls_ReadWriteTestFile._tblTestQuestion[i].QID);
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Complexity = 1;

                                        if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesContentType == cls_iQBBankGlobal.QuestionContentTypeEnum.TracNghiem)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].ContentType = 1;
                                        }
                                        else
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].ContentType = 2;
                                        }

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].MCType = 2;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].AType = 1;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].NSubtask = 1;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].StoreType = 2;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Content = myList;
                                        myList = "";

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].MCAnswer = 0;
                                        // QuestionType is 1 for LyThuyet and 2 for any other
                                        // QuesQType.
                                        if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesQType == cls_iQBBankGlobal.QuestionQTypeEnum.LyThuyet)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].QuestionType = 1;
                                        }
                                        else
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].QuestionType = 2;
                                        }

                                        // Timer comes from the session. Dlevel maps EASY to 1,
                                        // DIFFICULT to 3 and anything else to 2.
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Timer = cls_iQBBankGlobal.g_Session.OptionProperties.TimeExcute;
                                        if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.EASY)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 1;
                                        }
                                        else if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.DIFFICULT)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 3;
                                        }
                                        else
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 2;
                                        }

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].GLevel = 2;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].DiLevel = 2;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].a_param = 1;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].IRTmodel = 3;

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Answer = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Solution = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Dmax = 0;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].FixSubQuestion = false;

                                        // SkillID and CCMID are set only for nonzero session ids.
                                        // Otherwise the fields keep whatever a new
                                        // Cls_tblTempQuestion holds.
                                        if (cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList != 0)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].SkillID = cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList;
                                        }
                                        if (cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi != 0)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].CCMID = cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi;
                                        }

                                        // The option slice selected at the top of this pass is
                                        // saved from the answer control. It is then loaded into
                                        // the question control only to check that the option is
                                        // not blank.
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue1 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect1 = _isTrueAnswer[j];
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos1 = _isFixAnswer[j];

                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue1, BufferTypeRtf, false);

                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }

                                        break;
                                    // Cases 1 to 8 repeat the same save, store and blank check for
                                    // the remaining option fields. Each uses the slice selected at
                                    // the top of its own pass.
                                    case 1:
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue2 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect2 = _isTrueAnswer[j];
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos2 = _isFixAnswer[j];

                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue2, BufferTypeRtf, false);

                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                    case 2:
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue3 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect3 = _isTrueAnswer[j];
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos3 = _isFixAnswer[j];

                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue3, BufferTypeRtf, false);

                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                    case 3:
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue4 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect4 = _isTrueAnswer[j];
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos4 = _isFixAnswer[j];

                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue4, BufferTypeRtf, false);

                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                    case 4:
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue5 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect5 = _isTrueAnswer[j];
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos5 = _isFixAnswer[j];

                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue5, BufferTypeRtf, false);

                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                    case 5:
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue6 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect6 = _isTrueAnswer[j];
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos6 = _isFixAnswer[j];

                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue6, BufferTypeRtf, false);

                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                    case 6:
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue7 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect7 = _isTrueAnswer[j];
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos7 = _isFixAnswer[j];

                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue7, BufferTypeRtf, false);

                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                    case 7:
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue8 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect8 = _isTrueAnswer[j];
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos8 = _isFixAnswer[j];

                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue8, BufferTypeRtf, false);

                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                    // The ninth option uses the last slot. Labels stop at "I.",
                                    // "i." or "9.", so j stays at 8 or below.
                                    case 8:
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue9 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect9 = _isTrueAnswer[j];
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos9 = _isFixAnswer[j];

                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue9, BufferTypeRtf, false);

                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                }
                            }

                            // NAnswer is the entry count minus one, because of the closing bound.
                            // Example: labels A. to D. give five entries and NAnswer 4.
                            Cls_ReadWriteTestFile._tblTestQuestion[i].isMedia = Media;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].MediaFileName = txtMediaFileName;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].ChoiceNumber = 0;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].NAnswer = (posRealAnswerChar.Length - 1);
                        }
                        else
                        {
                            // Long form: the first segment is a passage with no options, and the
                            // segments after it are read as its sub-questions.
                            myList = "";

                            // With AutoClearFisrtLine the passage runs from just after the first
                            // line break to the end. Otherwise it starts after the TN marker or
                            // the media object. Either selection is serialized below.
                            if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                            {
                                int nPos1 = 0, nPos2 = 0;
                                nPos1 = _txContentOneQuestion.Find("\n", nPos1, FindFlags);
                                nPos2 = _txContentOneQuestion.Find("\v", nPos2, FindFlags);
                                if (nPos2 != -1 && nPos2 != -2 && nPos1 > nPos2)
                                    nPos1 = nPos2;

                                if (nPos1 != -1 && nPos1 != -2)
                                {
                                    // Starts one past the earlier line break. A length of zero or
                                    // less means nothing follows the first line.
                                    _txContentOneQuestion.SelStart = nPos1 + 1;
                                    _txContentOneQuestion.SelLength = _txContentOneQuestion.CtlText.Length - _txContentOneQuestion.SelStart;
                                    if (_txContentOneQuestion.SelLength <= 0)
                                    {
                                        LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời\nHoặc thuộc tính tự động xóa dòng đầu tiên đang được chọn\nKiểm tra lại!";
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                _txContentOneQuestion.SelStart = 0;
                                _txContentOneQuestion.SelLength = _txContentOneQuestion.CtlText.Length - _txContentOneQuestion.SelStart;

                                // The whole segment is copied to the answer control. This copy is
                                // replaced by the save below before it is read.
                                myList = _txContentOneQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                _txContentOneAnswer.ResetContents();
                                _txContentOneAnswer.LoadFromMemory(myList, BufferTypeRtf, false);

                                int pos = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TNQuesContentChar.Trim(), 0);
                                // The passage starts just after the TN marker.
                                _txContentOneQuestion.SelStart = pos + cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TNQuesContentChar.Trim().Length;

                                if (Media != 0)
                                {
                                    _txContentOneQuestion.SelStart = startObjPos + 1;
                                }

                                _txContentOneQuestion.SelLength = _txContentOneQuestion.CtlText.Length - _txContentOneQuestion.SelStart;
                            }

                            // Serializes the passage selection and loads it into the answer
                            // control only to confirm that it is not blank.
                            myList = _txContentOneQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                            _txContentOneAnswer.ResetContents();
                            _txContentOneAnswer.LoadFromMemory(myList, BufferTypeRtf, false);

                            if (_txContentOneAnswer.CtlText.Trim() == "")
                            {
                                LogErr = "Câu hỏi dài thứ " + Convert.ToString(i + 1) + " không có nội dung!";
                                if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                                {
                                    LogErr = "Câu hỏi dài thứ " + Convert.ToString(i + 1) + " không có nội dung \nhoặc thuộc tính tự động xóa dòng đầu tiên đang được chọn\nKiểm tra lại!";
                                }
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            // Parent record: it has no options, every Acorrect flag is false and
                            // every FixApos flag is true.
                            Array.Resize(ref Cls_ReadWriteTestFile._tblTestQuestion, i + 1);

                            Cls_ReadWriteTestFile._tblTestQuestion[i] = new Cls_tblTempQuestion();
                            Cls_ReadWriteTestFile._tblTestQuestion[i].QID = (i + 1) * new Random().Next(200) + 1;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].QName = "Câu " + Convert.ToString(Cls_ReadWriteTestFile._tblTestQuestion[i].QID);
                            // Complexity 2 marks the passage record. Short questions use 1, and
                            // the filter at the end of the method depends on that difference.
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Complexity = 2;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].ContentType = 1;

                            Cls_ReadWriteTestFile._tblTestQuestion[i].Content = myList;
                            myList = "";

                            Cls_ReadWriteTestFile._tblTestQuestion[i].StoreType = 2;
                            if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesQType == cls_iQBBankGlobal.QuestionQTypeEnum.LyThuyet)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].QuestionType = 1;
                            }
                            else
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].QuestionType = 2;
                            }

                            // Timer is 1 for the passage record instead of the session value.
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Timer = 1;
                            // Here the difficulty maps MEDIUM to 2 and any other value besides
                            // EASY to 3.
                            if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.EASY)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 1;
                            }
                            else if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.MEDIUM)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 2;
                            }
                            else
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 3;
                            }

                            Cls_ReadWriteTestFile._tblTestQuestion[i].Solution = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Dmax = 0;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixSubQuestion = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos1 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos2 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos3 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos4 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos5 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos6 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos7 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos8 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos9 = true;

                            if (cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList != 0)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].SkillID = cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList;
                            }
                            if (cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi != 0)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].CCMID = cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi;
                            }

                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue1 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue2 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue3 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue4 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue5 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue6 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue7 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue8 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue9 = "";

                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect1 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect2 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect3 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect4 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect5 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect6 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect7 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect8 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect9 = false;

                            Cls_ReadWriteTestFile._tblTestQuestion[i].isMedia = Media;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].MediaFileName = txtMediaFileName;

                            // Reads the following segments as sub-questions. nIndex moves one
                            // segment at a time, and each segment whose first line holds the SUB
                            // marker becomes its own record at index nIndex.
                            int nIndex = i;
                            bool quit = false;
                            nPhu = 0;
                            while (!quit)
                            {
                                nIndex++;
                                // Stops when no segment is left. The last segment index is the
                                // array length minus two.
                                if (nIndex >= PosQuestionContentArr.Length - 1)
                                {
                                    quit = true;
                                    break;
                                }

                                // Loads segment nIndex into the question control the same way the
                                // outer loop loads segment i.
                                _txSourceAllQuestion.SelStart = PosQuestionContentArr[nIndex];
                                _txSourceAllQuestion.SelLength = PosQuestionContentArr[nIndex + 1] - PosQuestionContentArr[nIndex];

                                myList = _txSourceAllQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                _txContentOneQuestion.ResetContents();
                                _txContentOneQuestion.LoadFromMemory(myList, BufferTypeRtf, false);

                                myList = "";
                                // The first line end is recomputed for this segment with the same
                                // "\n" and "\v" rule.
                                posConstant = new int[2];
                                startPosQues = 0;

                                _txContentOneQuestion.SelStart = 0;
                                posConstant[0] = _txContentOneQuestion.Find("\n", posConstant[0], FindFlags);
                                _txContentOneQuestion.SelStart = 0;
                                posConstant[1] = _txContentOneQuestion.Find("\v", posConstant[1], FindFlags);

                                if (posConstant[0] > 0)
                                {
                                    startPosQues = posConstant[0];
                                }

                                if (posConstant[1] > 0 && posConstant[0] > posConstant[1])
                                {
                                    startPosQues = posConstant[1];
                                }

                                // A plain Find for the SUB marker. It must lie after offset 0 and
                                // before the first line end; otherwise the loop ends and that
                                // segment is left for the outer loop.
                                int pos = _txContentOneQuestion.Find(cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.SubQuesContentChar.Trim(), 0, FindFlags);
                                if (pos > 0 && pos < startPosQues)
                                {
                                    // Each accepted sub-question raises nPhu. This count later
                                    // becomes the parent's NSubtask and the number of segments the
                                    // outer loop skips.
                                    nPhu++;
                                }
                                else
                                {
                                    quit = false;
                                    break;
                                }
                                posAnswerChar = new int[0];

                                // Label style detection is repeated for each sub-question, so
                                // sub-questions of one passage can use different label styles.
                                CountContent(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.StartAnswerChar.Trim(), ref posAnswerChar);

                                if (posAnswerChar.Length <= 0)
                                {
                                    CountContent(_txContentOneQuestion, "A.", ref posAnswerChar);
                                    if (posAnswerChar.Length <= 0)
                                    {
                                        posAnswerChar = new int[0];
                                        CountContent(_txContentOneQuestion, "a.", ref posAnswerChar);
                                        if (posAnswerChar.Length <= 0)
                                        {
                                            posAnswerChar = new int[0];
                                            CountContent(_txContentOneQuestion, "1.", ref posAnswerChar);
                                            if (posAnswerChar.Length > 0)
                                            {
                                                strContent = "1.";
                                            }
                                            else
                                            {
                                                LogErr = "Không tự động nhận dạng đc phương án trả lời của câu hỏi này!";
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            strContent = "a.";
                                        }
                                    }
                                    else
                                    {
                                        strContent = "A.";
                                    }
                                }

                                switch (strContent.Trim())
                                {
                                    case "A.":
                                        _AnswerChar[0] = "A.";
                                        _AnswerChar[1] = "B.";
                                        _AnswerChar[2] = "C.";
                                        _AnswerChar[3] = "D.";
                                        _AnswerChar[4] = "E.";
                                        _AnswerChar[5] = "F.";
                                        _AnswerChar[6] = "G.";
                                        _AnswerChar[7] = "H.";
                                        _AnswerChar[8] = "I.";
                                        break;
                                    case "a.":
                                        _AnswerChar[0] = "a.";
                                        _AnswerChar[1] = "b.";
                                        _AnswerChar[2] = "c.";
                                        _AnswerChar[3] = "d.";
                                        _AnswerChar[4] = "e.";
                                        _AnswerChar[5] = "f.";
                                        _AnswerChar[6] = "g.";
                                        _AnswerChar[7] = "h.";
                                        _AnswerChar[8] = "i.";
                                        break;
                                    case "1.":
                                        _AnswerChar[0] = "1.";
                                        _AnswerChar[1] = "2.";
                                        _AnswerChar[2] = "3.";
                                        _AnswerChar[3] = "4.";
                                        _AnswerChar[4] = "5.";
                                        _AnswerChar[5] = "6.";
                                        _AnswerChar[6] = "7.";
                                        _AnswerChar[7] = "8.";
                                        _AnswerChar[8] = "9.";
                                        break;
                                }

                                _AnswerChar1 = _AnswerChar;

                                posAnswerChar = new int[0];

                                // Blank-segment check for the sub-question, numbered by its own
                                // segment.
                                if (_txContentOneQuestion.CtlText.Trim() == "")
                                {
                                    if (nIndex == 0)
                                        LogErr = "Câu hỏi Không có nội dung.";
                                    else
                                        LogErr = "Câu hỏi thứ " + Convert.ToString(nIndex + 1) + " không có nội dung.";
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }

                                nTrue = 0;

                                // Marker counts for this sub-question, with the same
                                // length-minus-one rule.
                                if (CountContent(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TrueAnswerChar.Trim(), ref PosQuestionTrueAnswerArr))
                                {
                                    if (PosQuestionTrueAnswerArr.Length == 0)
                                        nTrue = 0;
                                    else
                                        nTrue = PosQuestionTrueAnswerArr.Length - 1;
                                }
                                else
                                {
                                    LogErr = "LỗiP trong khi kiểm tra nội dung Phương án trả lời của câu hỏi " + Convert.ToString(nIndex + 1);
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }
                                nFix = 0;

                                if (CountContent(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.AnswerFixedPosChar.Trim(), ref PosQuestionFixAnswerArr))
                                {
                                    if (PosQuestionFixAnswerArr.Length == 0)
                                        nFix = 0;
                                    else
                                        nFix = PosQuestionFixAnswerArr.Length - 1;
                                }
                                else
                                {
                                    LogErr = "LỗiP trong khi kiểm tra phương án cố định câu hỏi " + Convert.ToString(nIndex + 1);
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }

                                // Label occurrences in the sub-question. Entry 0 starts its option
                                // block.
                                if (!CountContent(_txContentOneQuestion, strContent.Trim(), ref posAnswerChar))
                                {
                                    LogErr = "LỗiP trong khi kiểm tra nội dung Phương án trả lời của câu hỏi " + Convert.ToString(nIndex + 1);
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }

                                if (posAnswerChar.Length <= 0)
                                {
                                    if (nTrue == 0)
                                    {
                                        LogErr = "Câu hỏi " + Convert.ToString(nIndex + 1) + " Chưa có phương án trả lời đầu tiên";
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }

                                    if (!CountContent(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TrueAnswerChar.Trim() + strContent.Trim(), ref posAnswerChar))
                                    {
                                        LogErr = "LỗiP trong khi tìm phương án trả lời của câu hỏi thứ " + Convert.ToString(nIndex + 1);
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }

                                    if (posAnswerChar.Length == 0)
                                    {
                                        LogErr = "Không tìm thấy phương án trả lời của câu hỏi thứ " + Convert.ToString(nIndex + 1);
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }
                                }
                                else if (posAnswerChar.Length < 2)
                                {
                                    LogErr = "Lỗi trong khi tìm phương án trả lời của câu hỏi thứ " + Convert.ToString(i + 1);
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }

                                // The option block is copied into the answer control, from the
                                // line start before the first label to the end bound.
                                _txContentOneQuestion.SelStart = getPositionEndContentOneQuestion(_txContentOneQuestion.CtlText, posAnswerChar[0]);
                                _txContentOneQuestion.SelLength = posAnswerChar[posAnswerChar.Length - 1] - _txContentOneQuestion.SelStart;

                                myList = _txContentOneQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                _txContentOneAnswer.ResetContents();
                                _txContentOneAnswer.LoadFromMemory(myList, BufferTypeRtf, false);

                                myList = "";

                                if (_txContentOneAnswer.CtlText.Trim() == "")
                                {
                                    LogErr = "Câu hỏi thứ " + Convert.ToString(nIndex + 1) + " không có phương án trả lời";
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }

                                // The sub-question stem starts right after the SUB marker and ends
                                // at the line start before the first label.
                                int pos1 = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.SubQuesContentChar.Trim(), 0);

                                if (pos1 != -1)
                                {
                                    _txContentOneQuestion.SelStart = pos1 + cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.SubQuesContentChar.Trim().Length;
                                    _txContentOneQuestion.SelLength = getPositionEndContentOneQuestion(_txContentOneQuestion.CtlText, posAnswerChar[0]) - _txContentOneQuestion.SelStart;
                                }
                                else
                                {
                                    _LogErr = "Câu hỏi " + Convert.ToString(i + 1) + " không hợp lệ!\nSai quy ước phân loại câu hỏi.";
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }

                                // With AutoClearFisrtLine the stem starts at the earlier line
                                // break itself, not one past it.
                                if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                                {
                                    int nPos1 = 0, nPos2 = 0;
                                    nPos1 = _txContentOneQuestion.Find("\n", nPos1, FindFlags);
                                    nPos2 = _txContentOneQuestion.Find("\v", nPos2, FindFlags);
                                    if (nPos2 != -1 && nPos2 != -2 && nPos1 > nPos2)
                                        nPos1 = nPos2;

                                    if (nPos1 != -1 && nPos1 != -2)
                                    {
                                        _txContentOneQuestion.SelStart = nPos1;
                                        _txContentOneQuestion.SelLength = getPositionEndContentOneQuestion(_txContentOneQuestion.CtlText, posAnswerChar[0]) - _txContentOneQuestion.SelStart;
                                    }
                                }

                                // Fresh flags and positions for this sub-question.
                                _isTrueAnswer = new bool[10];
                                _isFixAnswer = new bool[10];
                                posRealAnswerChar = new int[0];
                                strCorrectAnswer = "";

                                // The same label scan and marker adjacency rules as for a short
                                // question.
                                for (int j = 0; j < _AnswerChar.Length; j++)
                                {
                                    if (!CountContent(_txContentOneAnswer, _AnswerChar[j], ref posAnswerChar))
                                    {
                                        LogErr = "LỗiP trong khi tìm phương án trả lời thứ " + Convert.ToString(j + 1);
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }

                                    if (posAnswerChar.Length != 0)
                                    {
                                        _RealAnswerChar[j] = _AnswerChar[j];
                                        Array.Resize(ref posRealAnswerChar, posRealAnswerChar.Length + 1);
                                        posRealAnswerChar[posRealAnswerChar.Length - 1] = posAnswerChar[0];
                                        _isTrueAnswer[j] = false;
                                        _isFixAnswer[j] = true;
                                    }
                                    else
                                    {
                                        _isTrueAnswer[j] = false;
                                        _isFixAnswer[j] = true;
                                        break;
                                    }
                                    if (nTrue != 0)
                                    {
                                        if (CountContent(_txContentOneAnswer, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TrueAnswerChar.Trim(), ref posAnswerChar))
                                        {
                                            if (posAnswerChar.Length != 0)
                                            {
                                                for (int h = 0; h < posAnswerChar.Length; h++)
                                                {
                                                    if (posAnswerChar[h] < posRealAnswerChar[j])
                                                    {
                                                        bool bOk = true; string strNull = "*$\t ";
                                                        for (int p = posAnswerChar[h] + 1; p < posRealAnswerChar[j]; p++)
                                                        {
                                                            if (!strNull.Contains(_txContentOneAnswer.CtlText[p].ToString()))
                                                            {
                                                                bOk = false;
                                                                break;
                                                            }
                                                        }
                                                        if (bOk == true)
                                                        {
                                                            _isTrueAnswer[j] = true;
                                                            strCorrectAnswer += _AnswerChar[j];
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            LogErr = "LỗiP!";                                            
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                    }

                                    if (nFix != 0)
                                    {
                                        if (CountContent(_txContentOneAnswer, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.AnswerFixedPosChar.Trim(), ref posAnswerChar))
                                        {
                                            if (posAnswerChar.Length != 0)
                                            {
                                                for (int h = 0; h < posAnswerChar.Length; h++)
                                                {
                                                    if (posAnswerChar[h] < posRealAnswerChar[j])
                                                    {
                                                        bool bOk = true; string strNull = "*$\t ";
                                                        for (int p = posAnswerChar[h] + 1; p < posRealAnswerChar[j]; p++)
                                                        {
                                                            if (!strNull.Contains(_txContentOneAnswer.CtlText[p].ToString()))
                                                            {
                                                                bOk = false;
                                                                break;
                                                            }
                                                        }
                                                        if (bOk == true)
                                                        {
                                                            _isFixAnswer[j] = false;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            LogErr = "LỗiP!";                                            
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                    }
                                }

                                // At least two options per sub-question.
                                if (posRealAnswerChar.Length < 2)
                                {
                                    LogErr = "Câu hỏi thứ " + Convert.ToString(nIndex + 1) + " số lượng phương án trả lời chưa đủ";
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }

                                // The default-correct and all-correct rules are applied again to
                                // the sub-question.
                                nNotChar = true;
                                for (int j = 0; j < posRealAnswerChar.Length; j++)
                                {
                                    if (_isTrueAnswer[j] == true)
                                    {
                                        nNotChar = false;
                                        break;
                                    }
                                }

                                if (nNotChar == true)
                                {
                                    _isTrueAnswer[0] = true;
                                }

                                nNotChar = true;
                                for (int j = 0; j < posRealAnswerChar.Length; j++)
                                {
                                    if (_isTrueAnswer[j] == false)
                                    {
                                        nNotChar = false;
                                    }
                                }

                                if (nNotChar == true)
                                {
                                    LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " có tất cả các phương án đều đúng!";
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }

                                for (int j = 0; j < posRealAnswerChar.Length; j++)
                                {
                                    if (_AnswerChar[j] != _RealAnswerChar[j])
                                    {
                                        LogErr = "Câu hỏi thứ " + Convert.ToString(nIndex + 1) + " chưa có phương án " + _AnswerChar[j];
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }
                                }

                                // A closing bound is appended for the last option.
                                if (posRealAnswerChar.Length > 0)
                                {
                                    Array.Resize(ref posRealAnswerChar, posRealAnswerChar.Length + 1);
                                    posRealAnswerChar[posRealAnswerChar.Length - 1] = _txContentOneAnswer.CtlText.Length;
                                }

                                for (int j = 0; j < posRealAnswerChar.Length - 1; j++)
                                {
                                    for (int h = j + 1; h < posRealAnswerChar.Length; h++)
                                    {
                                        if (posRealAnswerChar[j] > posRealAnswerChar[h])
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(nIndex + 1) + " không hợp lệ!";
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                    }
                                }

                                // Option slicing again. Case 0 saves the sub-question stem and
                                // creates its record.
                                for (int j = 0; j < posRealAnswerChar.Length - 1; j++)
                                {
                                    _txContentOneAnswer.SelStart = posRealAnswerChar[j] + strContent.Trim().Length;
                                    if (j != posRealAnswerChar.Length - 2)
                                    {
                                        _txContentOneAnswer.SelLength = getPositionEndContentOneQuestion(_txContentOneAnswer.CtlText, posRealAnswerChar[j + 1]) - _txContentOneAnswer.SelStart;
                                    }
                                    else
                                    {
                                        _txContentOneAnswer.SelLength = posRealAnswerChar[posRealAnswerChar.Length - 1] - _txContentOneAnswer.SelStart;
                                    }

                                    switch (j)
                                    {
                                        case 0:
                                            myList = "";
                                            myList = _txContentOneQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                            // Grows the array to nIndex + 1 so the sub-question
                                            // record sits at its own segment index.
                                            Array.Resize(ref Cls_ReadWriteTestFile._tblTestQuestion, nIndex + 1);

                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex] = new Cls_tblTempQuestion();
                                            // Same QID formula as for other questions, based on
                                            // nIndex.
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].QID = (nIndex + 1) * new Random().Next(200) + 1;
                                            // The name prefix is passed to convertString with
                                            // TABLECODE.UniCode and the session font's CharSet,
                                            // then numbered by segment position rather than by
                                            // QID.
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].QName = Cls_PublicFunction.convertString("Câu ", Cls_Font.TABLECODE.UniCode, cls_iQBBankGlobal.g_Session.UserFont.CharSet) + Convert.ToString(nIndex + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].ContentType = 1;
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].MCType = 2;

                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].StoreType = 2;
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Content = myList;
                                            myList = "";

                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].MCAnswer = 0;
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].AType = 1;
                                            if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesQType == cls_iQBBankGlobal.QuestionQTypeEnum.LyThuyet)
                                            {
                                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].QuestionType = 1;
                                            }
                                            else
                                            {
                                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].QuestionType = 2;
                                            }

                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Timer = cls_iQBBankGlobal.g_Session.OptionProperties.TimeExcute;
                                            if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.EASY)
                                            {
                                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Dlevel = 1;
                                            }
                                            else if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.DIFFICULT)
                                            {
                                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Dlevel = 3;
                                            }
                                            else
                                            {
                                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Dlevel = 2;
                                            }

                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].GLevel = 2;
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].DiLevel = 2;
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].a_param = 1;
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].IRTmodel = 3;

                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Answer = "";
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Solution = "";
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Dmax = 0;
                                            // Sub-question records carry no media.
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].MediaFileName = "";
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixSubQuestion = false;
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].isMedia = 0;

                                            if (cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList != 0)
                                            {
                                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].SkillID = cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList;
                                            }
                                            if (cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi != 0)
                                            {
                                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].CCMID = cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi;
                                            }

                                            // Option 1 of the sub-question, saved from the slice
                                            // currently selected in the answer control.
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue1 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect1 = _isTrueAnswer[j];
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos1 = _isFixAnswer[j];
                                            // NAnswer is set already in case 0 here, from the same
                                            // count that includes the bound.
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].NAnswer = (posRealAnswerChar.Length - 1);

                                            _txContentOneQuestion.ResetContents();
                                            _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue1, BufferTypeRtf, false);

                                            if (_txContentOneQuestion.CtlText.Trim() == "")
                                            {
                                                LogErr = "Câu hỏi thứ " + Convert.ToString(nIndex + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                                return false;
                                            }

                                            break;
                                        // Cases 1 to 8 store the remaining options of the
                                        // sub-question record.
                                        case 1:
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue2 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect2 = _isTrueAnswer[j];
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos2 = _isFixAnswer[j];

                                            _txContentOneQuestion.ResetContents();
                                            _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue2, BufferTypeRtf, false);

                                            if (_txContentOneQuestion.CtlText.Trim() == "")
                                            {
                                                LogErr = "Câu hỏi thứ " + Convert.ToString(nIndex + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                                return false;
                                            }

                                            break;
                                        case 2:
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue3 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect3 = _isTrueAnswer[j];
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos3 = _isFixAnswer[j];

                                            _txContentOneQuestion.ResetContents();
                                            _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue3, BufferTypeRtf, false);

                                            if (_txContentOneQuestion.CtlText.Trim() == "")
                                            {
                                                LogErr = "Câu hỏi thứ " + Convert.ToString(nIndex + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                                return false;
                                            }

                                            break;
                                        case 3:
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue4 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect4 = _isTrueAnswer[j];
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos4 = _isFixAnswer[j];

                                            _txContentOneQuestion.ResetContents();
                                            _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue4, BufferTypeRtf, false);

                                            if (_txContentOneQuestion.CtlText.Trim() == "")
                                            {
                                                LogErr = "Câu hỏi thứ " + Convert.ToString(nIndex + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                                return false;
                                            }

                                            break;
                                        case 4:
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue5 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect5 = _isTrueAnswer[j];
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos5 = _isFixAnswer[j];

                                            _txContentOneQuestion.ResetContents();
                                            _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue5, BufferTypeRtf, false);

                                            if (_txContentOneQuestion.CtlText.Trim() == "")
                                            {
                                                LogErr = "Câu hỏi thứ " + Convert.ToString(nIndex + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                                return false;
                                            }

                                            break;
                                        case 5:
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue6 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect6 = _isTrueAnswer[j];
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos6 = _isFixAnswer[j];

                                            _txContentOneQuestion.ResetContents();
                                            _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue6, BufferTypeRtf, false);

                                            if (_txContentOneQuestion.CtlText.Trim() == "")
                                            {
                                                LogErr = "Câu hỏi thứ " + Convert.ToString(nIndex + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                                return false;
                                            }
                                            break;
                                        case 6:
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue7 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect7 = _isTrueAnswer[j];
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos7 = _isFixAnswer[j];

                                            _txContentOneQuestion.ResetContents();
                                            _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue7, BufferTypeRtf, false);

                                            if (_txContentOneQuestion.CtlText.Trim() == "")
                                            {
                                                LogErr = "Câu hỏi thứ " + Convert.ToString(nIndex + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                                return false;
                                            }

                                            break;
                                        case 7:
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue8 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect8 = _isTrueAnswer[j];
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos8 = _isFixAnswer[j];

                                            _txContentOneQuestion.ResetContents();
                                            _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue8, BufferTypeRtf, false);

                                            if (_txContentOneQuestion.CtlText.Trim() == "")
                                            {
                                                LogErr = "Câu hỏi thứ " + Convert.ToString(nIndex + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                                return false;
                                            }

                                            break;
                                        case 8:
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue9 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect9 = _isTrueAnswer[j];
                                            Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos9 = _isFixAnswer[j];

                                            _txContentOneQuestion.ResetContents();
                                            _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue9, BufferTypeRtf, false);

                                            if (_txContentOneQuestion.CtlText.Trim() == "")
                                            {
                                                LogErr = "Câu hỏi thứ " + Convert.ToString(nIndex + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                                return false;
                                            }
                                            break;
                                    }
                                }

                                // ChoiceNumber and NAnswer for the sub-question; NAnswer counts
                                // options without the bound.
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].ChoiceNumber = 0;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].NAnswer = (posRealAnswerChar.Length - 1);
                            }
                            // A long question needs at least two sub-questions. The count is
                            // stored as the parent's NSubtask.
                            if (nPhu < 2)
                            {
                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " số lượng câu hỏi phụ chưa đủ.\n" + "<Cần có ít nhất 2 câu hỏi phụ!>";
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }
                            Cls_ReadWriteTestFile._tblTestQuestion[i].NSubtask = nPhu;
                        }
                    }
                    else if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesContentType == cls_iQBBankGlobal.QuestionContentTypeEnum.DienKhuyet)
                    {
                        // Only the short form is accepted here. The long form is rejected at the
                        // end of this branch.
                        if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesType == cls_iQBBankGlobal.QuestionType.SHORT_QUESTION)
                        {
                            // Label style detection as in the TracNghiem branch.
                            posAnswerChar = new int[0];
                            CountContent(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.StartAnswerChar.Trim(), ref posAnswerChar);

                            if (posAnswerChar.Length <= 0)
                            {
                                CountContent(_txContentOneQuestion, "A.", ref posAnswerChar);
                                if (posAnswerChar.Length <= 0)
                                {
                                    posAnswerChar = new int[0];
                                    CountContent(_txContentOneQuestion, "a.", ref posAnswerChar);
                                    if (posAnswerChar.Length <= 0)
                                    {
                                        posAnswerChar = new int[0];
                                        CountContent(_txContentOneQuestion, "1.", ref posAnswerChar);
                                        if (posAnswerChar.Length > 0)
                                        {
                                            strContent = "1.";
                                        }
                                        else
                                        {
                                            LogErr = "Không tự động nhận dạng đc phương án trả lời của câu hỏi này!";
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        strContent = "a.";
                                    }
                                }
                                else
                                {
                                    strContent = "A.";
                                }
                            }

                            switch (strContent.Trim())
                            {
                                case "A.":
                                    _AnswerChar[0] = "A.";
                                    _AnswerChar[1] = "B.";
                                    _AnswerChar[2] = "C.";
                                    _AnswerChar[3] = "D.";
                                    _AnswerChar[4] = "E.";
                                    _AnswerChar[5] = "F.";
                                    _AnswerChar[6] = "G.";
                                    _AnswerChar[7] = "H.";
                                    _AnswerChar[8] = "I.";
                                    break;
                                case "a.":
                                    _AnswerChar[0] = "a.";
                                    _AnswerChar[1] = "b.";
                                    _AnswerChar[2] = "c.";
                                    _AnswerChar[3] = "d.";
                                    _AnswerChar[4] = "e.";
                                    _AnswerChar[5] = "f.";
                                    _AnswerChar[6] = "g.";
                                    _AnswerChar[7] = "h.";
                                    _AnswerChar[8] = "i.";
                                    break;
                                case "1.":
                                    _AnswerChar[0] = "1.";
                                    _AnswerChar[1] = "2.";
                                    _AnswerChar[2] = "3.";
                                    _AnswerChar[3] = "4.";
                                    _AnswerChar[4] = "5.";
                                    _AnswerChar[5] = "6.";
                                    _AnswerChar[6] = "7.";
                                    _AnswerChar[7] = "8.";
                                    _AnswerChar[8] = "9.";
                                    break;
                            }

                            _AnswerChar1 = _AnswerChar;

                            posAnswerChar = new int[0];
                            if (_txContentOneQuestion.CtlText.Trim() == "")
                            {
                                if (i == 0)
                                    LogErr = "Câu hỏi đầu tiên Không có nội dung.";
                                else
                                    LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có nội dung.";
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }
                            string strBlankChar = "";

                            // Content that contains the unnumbered blank "<...>" is rejected,
                            // since blanks must be numbered.
                            txtUnnumberedBlank = "<...>";
                            int pos1 = _txContentOneQuestion.Find(txtUnnumberedBlank, 0, FindFlags);
                            if (pos1 >= 0)
                            {
                                LogErr = "Nội dung câu hỏi thứ " + Convert.ToString(i + 1) + " sai định dạng\r\n" + " trong nội dung không chứa chuỗi: <...>";
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            posAnswerChar = new int[0];

                            // Label occurrences. At least two entries, one label plus the bound,
                            // are required.
                            if (!CountContent(_txContentOneQuestion, strContent.Trim(), ref posAnswerChar))
                            {
                                LogErr = "Lỗi trong khi kiểm tra nội dung Phương án trả lời của câu hỏi " + Convert.ToString(i + 1);
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            if (posAnswerChar.Length < 2)
                            {
                                LogErr = "Lỗi trong khi tìm phương án trả lời của câu hỏi thứ " + Convert.ToString(i + 1);
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            // Here the option block starts exactly at the first label, not at the
                            // line start before it.
                            _txContentOneQuestion.SelStart = posAnswerChar[0];
                            _txContentOneQuestion.SelLength = posAnswerChar[posAnswerChar.Length - 1] - _txContentOneQuestion.SelStart;

                            myList = _txContentOneQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                            _txContentOneAnswer.ResetContents();
                            _txContentOneAnswer.LoadFromMemory(myList, BufferTypeRtf, false);

                            myList = "";

                            if (_txContentOneAnswer.CtlText.Trim() == "")
                            {
                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời";
                            }

                            // The stem starts after the DK marker, or after the media object when
                            // there is one.
                            int pos = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.DKQuesContentChar.Trim(), 0);
                            _txContentOneQuestion.SelStart = pos + cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.DKQuesContentChar.Trim().Length;

                            if (Media != 0)
                            {
                                _txContentOneQuestion.SelStart = startObjPos + 1;
                            }

                            // The stem ends at the line start before the first label.
                            _txContentOneQuestion.SelLength = getPositionEndContentOneQuestion(_txContentOneQuestion.CtlText, posAnswerChar[0]) - _txContentOneQuestion.SelStart;

                            // AutoClearFisrtLine start rule as in the other branches.
                            if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                            {
                                int nPos1 = 0, nPos2 = 0;
                                nPos1 = _txContentOneQuestion.Find("\n", nPos1, FindFlags);
                                nPos2 = _txContentOneQuestion.Find("\v", nPos2, FindFlags);
                                if (nPos2 != -1 && nPos2 != -2 && nPos1 > nPos2)
                                    nPos1 = nPos2;

                                if (nPos1 != -1 && nPos1 != -2)
                                {
                                    _txContentOneQuestion.SelStart = nPos1 + 1;
                                    _txContentOneQuestion.SelLength = getPositionEndContentOneQuestion(_txContentOneQuestion.CtlText, posAnswerChar[0]) - _txContentOneQuestion.SelStart;

                                    if (_txContentOneQuestion.SelLength <= 0)
                                    {
                                        LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời\nHoặc thuộc tính tự động xóa dòng đầu tiên đang được chọn\nKiểm tra lại!";
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }
                                }
                            }

                            posRealAnswerChar = new int[0];

                            nNotChar = true;
                            strCorrectAnswer = "";

                            // A simpler label scan: this branch reads no true-answer or
                            // fixed-position markers.
                            for (int j = 0; j < _AnswerChar.Length; j++)
                            {
                                if (!CountContent(_txContentOneAnswer, _AnswerChar[j], ref posAnswerChar))
                                {
                                    LogErr = "Lỗi trong khi tìm phương án trả lời thứ " + Convert.ToString(j + 1);
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }
                                if (posAnswerChar.Length == 0)
                                {
                                    break;
                                }
                                _RealAnswerChar[j] = _AnswerChar[j];
                                Array.Resize(ref posRealAnswerChar, posRealAnswerChar.Length + 1);
                                posRealAnswerChar[posRealAnswerChar.Length - 1] = posAnswerChar[0];
                            }

                            // Gap check against the expected labels.
                            for (int j = 0; j < posRealAnswerChar.Length; j++)
                            {
                                if (_AnswerChar[j] != _RealAnswerChar[j])
                                {
                                    LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " chưa có phương án " + _AnswerChar[j];
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }
                            }

                            // Closing bound for the last option.
                            if (posRealAnswerChar.Length > 0)
                            {
                                Array.Resize(ref posRealAnswerChar, posRealAnswerChar.Length + 1);
                                posRealAnswerChar[posRealAnswerChar.Length - 1] = _txContentOneAnswer.CtlText.Length;
                            }

                            // Order check on the label positions.
                            for (int j = 0; j < posRealAnswerChar.Length - 1; j++)
                            {
                                for (int h = j + 1; h < posRealAnswerChar.Length; h++)
                                {
                                    if (posRealAnswerChar[j] > posRealAnswerChar[h])
                                    {
                                        LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không hợp lệ!";
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }
                                }
                            }

                            // Option j runs from just after its label straight to the next label's
                            // position, without the line-start step used for choice options.
                            for (int j = 0; j < posRealAnswerChar.Length - 1; j++)
                            {
                                _txContentOneAnswer.SelStart = posRealAnswerChar[j] + strContent.Trim().Length;
                                _txContentOneAnswer.SelLength = posRealAnswerChar[j + 1] - _txContentOneAnswer.SelStart;
                                myList = "";

                                switch (j)
                                {
                                    // Case 0 saves the stem and checks its numbered blanks before
                                    // the record is created.
                                    case 0:
                                        myList = "";
                                        myList = _txContentOneQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(myList, BufferTypeRtf, false);

                                        strBlankChar = "";
                                        // Every blank from "<1>" to "<n>" must appear in the stem,
                                        // where n is the option count. Example: three options need
                                        // "<1>", "<2>" and "<3>".
                                        for (int k = 1; k <= posRealAnswerChar.Length - 1; k++)
                                        {
                                            strBlankChar = "<" + k + ">";
                                            int posBlank = _txContentOneQuestion.Find(strBlankChar, 0, FindFlags);
                                            if (posBlank < 0)
                                            {
                                                LogErr = "Phương án câu hỏi thứ " + (i + 1) + " chưa có vị trí trống: <" + k + ">";
                                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                                return false;
                                            }
                                        }

                                        // Plain-text search for each numbered blank; the blank's
                                        // digit is stored in posPPhan at slot k.
                                        string strQuestionContent = _txContentOneQuestion.CtlText;
                                        int[] posPPhan = new int[posRealAnswerChar.Length];

                                        string strCDong = "";
                                        string strHolderChar = "";
                                        int iPos = 0;

                                        for (int k = 0; k <= posRealAnswerChar.Length - 1; k++)
                                        {
                                            int iSO = k + 1;
                                            strCDong = "<" + iSO + ">";
                                            iPos = strQuestionContent.IndexOf(strCDong);
                                            if (iPos == -1)
                                            {
                                                break;
                                            }

                                            // Takes the three characters at the match and accepts
                                            // them only if they equal one of the valid blank
                                            // strings.
                                            string strTemp = strQuestionContent.Substring(iPos, 3);
                                            bool boolPPhan = false;
                                            for (int y = 0; y <= posRealAnswerChar.Length - 1; y++)
                                            {
                                                strHolderChar = "<" + (y + 1) + ">";
                                                if (strTemp == strHolderChar)
                                                {
                                                    boolPPhan = true;
                                                    break;
                                                }
                                            }
                                            if (boolPPhan)
                                            {
                                                // Reads the single digit after "<". One digit is
                                                // enough because options stop at nine.
                                                posPPhan[k] = Convert.ToInt32(strQuestionContent.Substring(iPos + 1, 1));
                                            }

                                        }
                                        // Each of the first n slots must hold a number from 1 to
                                        // n. Example: with two options, slots holding 1 and 2
                                        // pass.
                                        for (int k = 0; k < posRealAnswerChar.Length - 1; k++)
                                        {
                                            bool Found = false;
                                            for (int y = 1; y <= posRealAnswerChar.Length - 1; y++)
                                            {
                                                if (posPPhan[k] == y)
                                                {
                                                    Found = true;
                                                    break;
                                                }
                                            }
                                            if (!Found)
                                            {
                                                LogErr = "Thứ tự phương án điền khuyết câu hỏi thứ " + Convert.ToString(i + 1) + " không hợp lệ!";
                                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                                return false;
                                            }
                                        }

                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có nội dung!";
                                            if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                                            {
                                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có nội dung \nhoặc thuộc tính tự động xóa dòng đầu tiên đang được chọn\nKiểm tra lại!";
                                            }
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }

                                        // The record for the question. ContentType 3 marks this
                                        // branch.
                                        Array.Resize(ref Cls_ReadWriteTestFile._tblTestQuestion, i + 1);

                                        Cls_ReadWriteTestFile._tblTestQuestion[i] = new Cls_tblTempQuestion();
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].QID = (i + 1) * new Random().Next(200) + 1;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].QName = "Câu " + Convert.ToString(i + 1);
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Complexity = 1;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].ContentType = 3;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].MCType = 2;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].AType = 1;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].NSubtask = 1;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].StoreType = 2;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Content = myList;
                                        myList = "";

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].MCAnswer = 0;
                                        if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesQType == cls_iQBBankGlobal.QuestionQTypeEnum.LyThuyet)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].QuestionType = 1;
                                        }
                                        else
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].QuestionType = 2;
                                        }

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Timer = cls_iQBBankGlobal.g_Session.OptionProperties.TimeExcute;
                                        if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.EASY)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 1;
                                        }
                                        else if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.DIFFICULT)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 3;
                                        }
                                        else
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 2;
                                        }

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].GLevel = 2;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].DiLevel = 2;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].a_param = 1;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].IRTmodel = 3;

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Answer = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Solution = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Dmax = 0;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].FixSubQuestion = false;

                                        if (cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList != 0)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].SkillID = cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList;
                                        }
                                        if (cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi != 0)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].CCMID = cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi;
                                        }

                                        myList = "";
                                        // The option is saved as serialized text and reloaded. Its
                                        // trimmed plain text, passed through replace, is what is
                                        // kept, so options in this branch are stored as plain
                                        // text.
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue1 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue1, BufferTypeRtf, false);

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue1 = replace(_txContentOneQuestion.CtlText.Trim());
                                        if (Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue1 == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }

                                        break;
                                    // Cases 1 to 8 store the same plain-text form for the
                                    // remaining options.
                                    case 1:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue2 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue2, BufferTypeRtf, false);

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue2 = replace(_txContentOneQuestion.CtlText.Trim());
                                        if (Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue2 == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                    case 2:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue3 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue3, BufferTypeRtf, false);

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue3 = replace(_txContentOneQuestion.CtlText.Trim());
                                        if (Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue3 == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                    case 3:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue4 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue4, BufferTypeRtf, false);

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue4 = replace(_txContentOneQuestion.CtlText.Trim());
                                        if (Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue4 == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                    case 4:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue5 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue5, BufferTypeRtf, false);

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue5 = replace(_txContentOneQuestion.CtlText.Trim());
                                        if (Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue5 == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                    case 5:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue6 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue6, BufferTypeRtf, false);

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue6 = replace(_txContentOneQuestion.CtlText.Trim());
                                        if (Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue6 == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                    case 6:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue7 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue7, BufferTypeRtf, false);

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue7 = replace(_txContentOneQuestion.CtlText.Trim());
                                        if (Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue7 == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                    case 7:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue8 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue8, BufferTypeRtf, false);

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue8 = replace(_txContentOneQuestion.CtlText.Trim());
                                        if (Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue8 == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                    case 8:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue9 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue9, BufferTypeRtf, false);

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue9 = replace(_txContentOneQuestion.CtlText.Trim());
                                        if (Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue9 == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        break;
                                }
                            }

                            // Record fields set once all options are stored.
                            Cls_ReadWriteTestFile._tblTestQuestion[i].ChoiceNumber = 0;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].isMedia = Media;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].MediaFileName = txtMediaFileName;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].NAnswer = (posRealAnswerChar.Length - 1);
                        }
                        else
                        {
                            LogErr = "Câu hỏi điền khuyết không hỗ trợ loại câu hỏi dài!";
                            return false;
                        }
                    }
                    else if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesContentType == cls_iQBBankGlobal.QuestionContentTypeEnum.CapDoi)
                    {
                        // Only the short form is accepted. The long form is rejected at the end of
                        // this branch.
                        if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesType == cls_iQBBankGlobal.QuestionType.SHORT_QUESTION)
                        {
                            posAnswerChar = new int[0];
                            CountContent(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.StartAnswerChar.Trim(), ref posAnswerChar);

                            if (posAnswerChar.Length <= 0)
                            {
                                CountContent(_txContentOneQuestion, "A.", ref posAnswerChar);
                                if (posAnswerChar.Length <= 0)
                                {
                                    posAnswerChar = new int[0];
                                    CountContent(_txContentOneQuestion, "a.", ref posAnswerChar);
                                    if (posAnswerChar.Length <= 0)
                                    {
                                        posAnswerChar = new int[0];
                                        CountContent(_txContentOneQuestion, "1.", ref posAnswerChar);
                                        if (posAnswerChar.Length > 0)
                                        {
                                            strContent = "1.";
                                        }
                                        else
                                        {
                                            LogErr = "Không tự động nhận dạng đc phương án trả lời của câu hỏi này!";
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        strContent = "a.";
                                    }
                                }
                                else
                                {
                                    strContent = "A.";
                                }
                            }

                            switch (strContent.Trim())
                            {
                                case "A.":
                                    _AnswerChar[0] = "A.";
                                    _AnswerChar[1] = "B.";
                                    _AnswerChar[2] = "C.";
                                    _AnswerChar[3] = "D.";
                                    _AnswerChar[4] = "E.";
                                    _AnswerChar[5] = "F.";
                                    _AnswerChar[6] = "G.";
                                    _AnswerChar[7] = "H.";
                                    _AnswerChar[8] = "I.";
                                    break;
                                case "a.":
                                    _AnswerChar[0] = "a.";
                                    _AnswerChar[1] = "b.";
                                    _AnswerChar[2] = "c.";
                                    _AnswerChar[3] = "d.";
                                    _AnswerChar[4] = "e.";
                                    _AnswerChar[5] = "f.";
                                    _AnswerChar[6] = "g.";
                                    _AnswerChar[7] = "h.";
                                    _AnswerChar[8] = "i.";
                                    break;
                                case "1.":
                                    _AnswerChar[0] = "1.";
                                    _AnswerChar[1] = "2.";
                                    _AnswerChar[2] = "3.";
                                    _AnswerChar[3] = "4.";
                                    _AnswerChar[4] = "5.";
                                    _AnswerChar[5] = "6.";
                                    _AnswerChar[6] = "7.";
                                    _AnswerChar[7] = "8.";
                                    _AnswerChar[8] = "9.";
                                    break;
                            }

                            _AnswerChar1 = _AnswerChar;

                            posAnswerChar = new int[0];
                            if (_txContentOneQuestion.CtlText.Trim() == "")
                            {
                                if (i == 0)
                                    LogErr = "Câu hỏi đầu tiên Không có nội dung.";
                                else
                                    LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có nội dung.";
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            posAnswerChar = new int[0];

                            if (!CountContent(_txContentOneQuestion, strContent.Trim(), ref posAnswerChar))
                            {
                                LogErr = "Lỗi trong khi kiểm tra nội dung Phương án trả lời của câu hỏi " + Convert.ToString(i + 1);
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            // The first label must occur at least twice, so three entries (two
                            // occurrences plus the bound) are the minimum.
                            if (posAnswerChar.Length < 3)
                            {
                                LogErr = "Lỗi trong khi tìm phương án trả lời của câu hỏi thứ " + Convert.ToString(i + 1);
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            // The option block runs from the first label to the end bound.
                            _txContentOneQuestion.SelStart = posAnswerChar[0];
                            _txContentOneQuestion.SelLength = posAnswerChar[posAnswerChar.Length - 1] - _txContentOneQuestion.SelStart;
                            myList = _txContentOneQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                            _txContentOneAnswer.ResetContents();
                            _txContentOneAnswer.LoadFromMemory(myList, BufferTypeRtf, false);

                            myList = "";

                            if (_txContentOneAnswer.CtlText.Trim() == "")
                            {
                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời";
                            }

                            // The stem starts after the CD marker, or after the media object.
                            int pos = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.CDQuesContentChar.Trim(), 0);
                            _txContentOneQuestion.SelStart = pos + cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.CDQuesContentChar.Trim().Length;

                            if (Media != 0)
                            {
                                _txContentOneQuestion.SelStart = startObjPos + 1;
                            }

                            _txContentOneQuestion.SelLength = getPositionEndContentOneQuestion(_txContentOneQuestion.CtlText, posAnswerChar[0]) - _txContentOneQuestion.SelStart;

                            if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                            {
                                int nPos1 = 0, nPos2 = 0;
                                nPos1 = _txContentOneQuestion.Find("\n", nPos1, FindFlags);
                                nPos2 = _txContentOneQuestion.Find("\v", nPos2, FindFlags);
                                if (nPos2 != -1 && nPos2 != -2 && nPos1 > nPos2)
                                    nPos1 = nPos2;

                                if (nPos1 != -1 && nPos1 != -2)
                                {
                                    _txContentOneQuestion.SelStart = nPos1 + 1;
                                    _txContentOneQuestion.SelLength = getPositionEndContentOneQuestion(_txContentOneQuestion.CtlText, posAnswerChar[0]) - _txContentOneQuestion.SelStart;

                                    if (_txContentOneQuestion.SelLength <= 0)
                                    {
                                        LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời\nHoặc thuộc tính tự động xóa dòng đầu tiên đang được chọn\nKiểm tra lại!";
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }
                                }
                            }

                            // posRealAnswerChar holds each label's first occurrence, where the
                            // left item starts. posRealPairChar holds the second occurrence,
                            // where the paired value starts, when the label occurs at least
                            // twice (posAnswerChar ends with the end bound).
                            posRealAnswerChar = new int[9];
                            int[] posRealPairChar = new int[9];
                            // Counts labels that have a second occurrence.
                            int nPair = 0;

                            nNotChar = true;
                            strCorrectAnswer = "";

                            // For each label, the first occurrence starts the left item and the
                            // second starts the paired value. Example: "A." at 0 and 20, "B." at
                            // 40 and 60 give posRealAnswerChar [0, 40] and posRealPairChar [20,
                            // 60].
                            for (int j = 0; j < _AnswerChar.Length; j++)
                            {
                                if (!CountContent(_txContentOneAnswer, _AnswerChar[j], ref posAnswerChar))
                                {
                                    LogErr = "Lỗi trong khi tìm phương án trả lời thứ " + Convert.ToString(j + 1);
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }
                                if (posAnswerChar.Length == 0)
                                {
                                    break;
                                }
                                _RealAnswerChar[j] = _AnswerChar[j];
                                // Resizing to j + 1 shrinks the nine-slot array to the labels
                                // actually found.
                                Array.Resize(ref posRealAnswerChar, j + 1);
                                posRealAnswerChar[j] = posAnswerChar[0];
                                if (posAnswerChar.Length > 2)
                                {
                                    nPair++;
                                    Array.Resize(ref posRealPairChar, nPair);
                                    posRealPairChar[nPair - 1] = posAnswerChar[1];
                                }
                            }

                            // At least two pairs are required.
                            if (posRealPairChar.Length < 2)
                            {
                                LogErr = "Số câu cặp đôi chưa đủ trong câu hỏi thứ " + Convert.ToString(i + 1);
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }


                            // Every label must have a partner.
                            if (posRealAnswerChar.Length != posRealPairChar.Length)
                            {
                                LogErr = "Số cặp đôi chưa đủ trong câu hỏi thứ " + Convert.ToString(i + 1);
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            for (int j = 0; j < posRealAnswerChar.Length; j++)
                            {
                                if (_AnswerChar[j] != _RealAnswerChar[j])
                                {
                                    LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " chưa có phương án " + _AnswerChar[j];
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }
                            }

                            // Both arrays get the text length as a closing bound.
                            if (posRealAnswerChar.Length > 0)
                            {
                                Array.Resize(ref posRealAnswerChar, posRealAnswerChar.Length + 1);
                                posRealAnswerChar[posRealAnswerChar.Length - 1] = _txContentOneAnswer.CtlText.Length;
                                Array.Resize(ref posRealPairChar, posRealPairChar.Length + 1);
                                posRealPairChar[posRealPairChar.Length - 1] = _txContentOneAnswer.CtlText.Length;
                            }

                            // Order check on the first occurrences.
                            for (int j = 0; j < posRealAnswerChar.Length - 1; j++)
                            {
                                for (int h = j + 1; h < posRealAnswerChar.Length; h++)
                                {
                                    if (posRealAnswerChar[j] > posRealAnswerChar[h])
                                    {
                                        LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không hợp lệ!";
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }
                                }
                            }

                            // Left item j runs from just after its label to its second occurrence.
                            // Example: label at 0, second occurrence at 20: SelStart 2, length 18.
                            for (int j = 0; j < posRealAnswerChar.Length - 1; j++)
                            {
                                _txContentOneAnswer.SelStart = posRealAnswerChar[j] + strContent.Trim().Length;
                                _txContentOneAnswer.SelLength = (posRealPairChar[j] - _txContentOneAnswer.SelStart);
                                myList = "";
                                switch (j)
                                {
                                    // Case 0 saves the stem and creates the record.
                                    case 0:
                                        myList = "";
                                        myList = _txContentOneQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(myList, BufferTypeRtf, false);

                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có nội dung!";
                                            if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                                            {
                                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có nội dung \nhoặc thuộc tính tự động xóa dòng đầu tiên đang được chọn\nKiểm tra lại!";
                                            }
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }

                                        Array.Resize(ref Cls_ReadWriteTestFile._tblTestQuestion, i + 1);

                                        Cls_ReadWriteTestFile._tblTestQuestion[i] = new Cls_tblTempQuestion();
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].QID = (i + 1) * new Random().Next(200) + 1;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].QName = "Câu " + Convert.ToString(Cls_ReadWriteTestFile._tblTestQuestion[i].QID);
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Complexity = 1;
                                        // ContentType 4 and MCAnswer 1 for this branch;
                                        // FixPairValue is set true below.
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].ContentType = 4;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].MCType = 2;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].AType = 1;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].NSubtask = 1;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].StoreType = 2;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Content = myList;
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].MCAnswer = 1;

                                        if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesQType == cls_iQBBankGlobal.QuestionQTypeEnum.LyThuyet)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].QuestionType = 1;
                                        }
                                        else
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].QuestionType = 2;
                                        }

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Timer = cls_iQBBankGlobal.g_Session.OptionProperties.TimeExcute;
                                        if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.EASY)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 1;
                                        }
                                        else if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.DIFFICULT)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 3;
                                        }
                                        else
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 2;
                                        }

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].GLevel = 2;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].DiLevel = 2;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].a_param = 1;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].IRTmodel = 3;

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Answer = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Solution = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Dmax = 0;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].FixPairValue = true;
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].FixSubQuestion = false;

                                        if (cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList != 0)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].SkillID = cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList;
                                        }
                                        if (cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi != 0)
                                        {
                                            Cls_ReadWriteTestFile._tblTestQuestion[i].CCMID = cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi;
                                        }
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue1 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue1, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }

                                        myList = "";
                                        // Right item j runs from just after the second occurrence
                                        // to the next label's first occurrence, or to the closing
                                        // bound for the last pair. Example: second occurrence at
                                        // 20 and next label at 40 give SelStart 22, length 18.
                                        _txContentOneAnswer.SelStart = posRealPairChar[j] + strContent.Trim().Length;
                                        _txContentOneAnswer.SelLength = posRealAnswerChar[j + 1] - _txContentOneAnswer.SelStart;

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue1 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue1, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        // Inserts the tag "%^%1%^%" before the final character of
                                        // the saved Pvalue string. Each pair value gets its own
                                        // number, from 1 to 9.
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue1 = Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue1.Insert(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue1.Length - 1, "%^%" + 1 + "%^%");
                                        break;
                                    // Cases 1 to 8 do the same for the other pairs, each with its
                                    // own tag number.
                                    case 1:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue2 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue2, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }

                                        myList = "";
                                        _txContentOneAnswer.SelStart = posRealPairChar[j] + strContent.Trim().Length;
                                        _txContentOneAnswer.SelLength = posRealAnswerChar[j + 1] - _txContentOneAnswer.SelStart;

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue2 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue2, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue2 = Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue2.Insert(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue2.Length - 1, "%^%" + 2 + "%^%");
                                        break;
                                    case 2:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue3 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue3, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }

                                        myList = "";
                                        _txContentOneAnswer.SelStart = posRealPairChar[j] + strContent.Trim().Length;
                                        _txContentOneAnswer.SelLength = posRealAnswerChar[j + 1] - _txContentOneAnswer.SelStart;

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue3 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue3, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue3 = Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue3.Insert(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue3.Length - 1, "%^%" + 3 + "%^%");
                                        break;
                                    case 3:
                                        myList = "";

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue4 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue4, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }

                                        myList = "";
                                        _txContentOneAnswer.SelStart = posRealPairChar[j] + strContent.Trim().Length;
                                        _txContentOneAnswer.SelLength = posRealAnswerChar[j + 1] - _txContentOneAnswer.SelStart;

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue4 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue4, BufferTypeRtf, false);

                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue4 = Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue4.Insert(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue4.Length - 1, "%^%" + 4 + "%^%");
                                        break;
                                    case 4:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue5 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue5, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }

                                        myList = "";
                                        _txContentOneAnswer.SelStart = posRealPairChar[j] + strContent.Trim().Length;
                                        _txContentOneAnswer.SelLength = posRealAnswerChar[j + 1] - _txContentOneAnswer.SelStart;

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue5 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue5, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue5 = Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue5.Insert(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue5.Length - 1, "%^%" + 5 + "%^%");
                                        break;
                                    case 5:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue6 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue6, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }

                                        myList = "";
                                        _txContentOneAnswer.SelStart = posRealPairChar[j] + strContent.Trim().Length;
                                        _txContentOneAnswer.SelLength = posRealAnswerChar[j + 1] - _txContentOneAnswer.SelStart;

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue6 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue6, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue6 = Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue6.Insert(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue6.Length - 1, "%^%" + 6 + "%^%");
                                        break;
                                    case 6:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue7 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue7, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }

                                        myList = "";
                                        _txContentOneAnswer.SelStart = posRealPairChar[j] + strContent.Trim().Length;
                                        _txContentOneAnswer.SelLength = posRealAnswerChar[j + 1] - _txContentOneAnswer.SelStart;

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue7 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue7, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue7 = Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue7.Insert(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue7.Length - 1, "%^%" + 7 + "%^%");
                                        break;
                                    case 7:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue8 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue8, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }

                                        myList = "";
                                        _txContentOneAnswer.SelStart = posRealPairChar[j] + strContent.Trim().Length;
                                        _txContentOneAnswer.SelLength = posRealAnswerChar[j + 1] - _txContentOneAnswer.SelStart;

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue8 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue8, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue8 = Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue8.Insert(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue8.Length - 1, "%^%" + 8 + "%^%");
                                        break;
                                    case 8:
                                        myList = "";
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue9 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue9, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }

                                        myList = "";
                                        _txContentOneAnswer.SelStart = posRealPairChar[j] + strContent.Trim().Length;
                                        _txContentOneAnswer.SelLength = posRealAnswerChar[j + 1] - _txContentOneAnswer.SelStart;

                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue9 = _txContentOneAnswer.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();
                                        _txContentOneQuestion.ResetContents();
                                        _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue9, BufferTypeRtf, false);
                                        if (_txContentOneQuestion.CtlText.Trim() == "")
                                        {
                                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời " + Convert.ToString(j + 1);
                                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                            return false;
                                        }
                                        Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue9 = Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue9.Insert(Cls_ReadWriteTestFile._tblTestQuestion[i].Pvalue9.Length - 1, "%^%" + 9 + "%^%");
                                        break;
                                }
                            }

                            // NAnswer counts the pairs, without the bound.
                            Cls_ReadWriteTestFile._tblTestQuestion[i].ChoiceNumber = 0;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].isMedia = Media;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].MediaFileName = txtMediaFileName;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].NAnswer = (posRealAnswerChar.Length - 1);
                        }
                        else
                        {
                            LogErr = "Câu hỏi Cặp đôi không hỗ trợ loại câu hỏi dài!";
                            return false;
                        }
                    }
                    else if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesContentType == cls_iQBBankGlobal.QuestionContentTypeEnum.TuLuan)
                    {
                        // Blank content is checked before the form is chosen.
                        if (_txContentOneQuestion.CtlText.Trim() == "")
                        {
                            LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " Chưa có nội dung.";
                            if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                            {
                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có nội dung \nhoặc thuộc tính tự động xóa dòng đầu tiên đang được chọn\nKiểm tra lại!";
                            }
                            Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                            return false;
                        }
                        if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesType == cls_iQBBankGlobal.QuestionType.SHORT_QUESTION)
                        {
                            posAnswerChar = new int[0];
                            strContent = "";

                            // The short form needs StartQuesAnswerContentChar. Entry 0 is where
                            // the answer starts.
                            if (!CountContent(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.StartQuesAnswerContentChar.Trim(), ref posAnswerChar))
                            {
                                LogErr = "Lỗi khi tìm phương án trả lời câu hỏi " + Convert.ToString(i + 1);
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            if (posAnswerChar.Length == 0)
                            {
                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " chưa có phương án trả lời.";
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            // The stem starts after the TL marker, or after the media object.
                            int pos = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TLQuesContentChar.Trim(), 0);
                            _txContentOneQuestion.SelStart = pos + cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TLQuesContentChar.Trim().Length;

                            if (Media != 0)
                            {
                                _txContentOneQuestion.SelStart = startObjPos + 1;
                            }


                            // The stem ends at the line start before the answer marker.
                            _txContentOneQuestion.SelLength = getPositionEndContentOneQuestion(_txContentOneQuestion.CtlText, posAnswerChar[0]) - _txContentOneQuestion.SelStart;

                            if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                            {
                                int nPos1 = 0, nPos2 = 0;
                                nPos1 = _txContentOneQuestion.Find("\n", nPos1, FindFlags);
                                nPos2 = _txContentOneQuestion.Find("\v", nPos2, FindFlags);
                                if (nPos2 != -1 && nPos2 != -2 && nPos1 > nPos2)
                                    nPos1 = nPos2;

                                if (nPos1 != -1 && nPos1 != -2)
                                {
                                    _txContentOneQuestion.SelStart = nPos1 + 1;
                                    _txContentOneQuestion.SelLength = getPositionEndContentOneQuestion(_txContentOneQuestion.CtlText, posAnswerChar[0]) - _txContentOneQuestion.SelStart;

                                    if (_txContentOneQuestion.SelLength <= 0)
                                    {
                                        LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời\nHoặc thuộc tính tự động xóa dòng đầu tiên đang được chọn\nKiểm tra lại!";
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }
                                }
                            }

                            // strContent is reused as the serialization buffer and starts empty.
                            strContent = _txContentOneQuestion.SaveToMemoryBuffer(strContent, BufferTypeRtf, true).ToString();

                            _txContentOneAnswer.ResetContents();
                            _txContentOneAnswer.LoadFromMemory(strContent, BufferTypeRtf, false);

                            if (_txContentOneAnswer.CtlText.Trim() == "")
                            {
                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có nội dung!";
                                if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                                {
                                    LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có nội dung \nhoặc thuộc tính tự động xóa dòng đầu tiên đang được chọn\nKiểm tra lại!";
                                }
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            // Record: Complexity 1, AType 2, MCAnswer 1, no options.
                            Array.Resize(ref Cls_ReadWriteTestFile._tblTestQuestion, i + 1);

                            Cls_ReadWriteTestFile._tblTestQuestion[i] = new Cls_tblTempQuestion();
                            Cls_ReadWriteTestFile._tblTestQuestion[i].QID = (i + 1) * new Random().Next(200) + 1;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].QName = "Câu " + Convert.ToString(Cls_ReadWriteTestFile._tblTestQuestion[i].QID);
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Complexity = 1;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].CorrectPos = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].ContentType = 2;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].MCType = 2;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].AType = 2;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].NSubtask = 1;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].StoreType = 2;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Content = strContent;
                            strContent = "";

                            Cls_ReadWriteTestFile._tblTestQuestion[i].MCAnswer = 1;
                            if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesQType == cls_iQBBankGlobal.QuestionQTypeEnum.LyThuyet)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].QuestionType = 1;
                            }
                            else
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].QuestionType = 2;
                            }

                            Cls_ReadWriteTestFile._tblTestQuestion[i].Timer = 1;
                            if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.EASY)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 1;
                            }
                            else if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.DIFFICULT)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 3;
                            }
                            else
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 2;
                            }

                            Cls_ReadWriteTestFile._tblTestQuestion[i].GLevel = 2;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].DiLevel = 2;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].a_param = 1;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].IRTmodel = 3;

                            // The answer runs from just after the answer marker to the final
                            // entry. Example: marker at 80, three characters long, final entry
                            // 150: SelStart 83, length 67.
                            _txContentOneQuestion.SelStart = posAnswerChar[0] + cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.StartQuesAnswerContentChar.Trim().Length;
                            _txContentOneQuestion.SelLength = posAnswerChar[posAnswerChar.Length - 1] - (posAnswerChar[0] + cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.StartQuesAnswerContentChar.Trim().Length);

                            // Saved while the question control still holds the full segment. The
                            // control is reloaded only afterwards.
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Answer = _txContentOneQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                            Cls_ReadWriteTestFile._tblTestQuestion[i].Solution = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Dmax = 0;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixSubQuestion = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos1 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos2 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos3 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos4 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos5 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos6 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos7 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos8 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos9 = true;

                            if (cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList != 0)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].SkillID = cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList;
                            }
                            if (cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi != 0)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].CCMID = cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi;
                            }

                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue1 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue2 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue3 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue4 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue5 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue6 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue7 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue8 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue9 = "";

                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect1 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect2 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect3 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect4 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect5 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect6 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect7 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect8 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect9 = false;

                            Cls_ReadWriteTestFile._tblTestQuestion[i].isMedia = Media;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].MediaFileName = txtMediaFileName;

                            // Reloads Answer to check that it is not blank.
                            _txContentOneQuestion.ResetContents();
                            _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[i].Answer, BufferTypeRtf, false);
                            if (_txContentOneQuestion.CtlText.Trim() == "")
                            {
                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời";
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }
                        }
                        else
                        {
                            // Long form: a passage followed by sub-questions, handled like the
                            // long TracNghiem form.
                            strContent = "";
                            if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                            {
                                int nPos1 = 0, nPos2 = 0;
                                nPos1 = _txContentOneQuestion.Find("\n", nPos1, FindFlags);
                                nPos2 = _txContentOneQuestion.Find("\v", nPos2, FindFlags);
                                if (nPos2 != -1 && nPos2 != -2 && nPos1 > nPos2)
                                    nPos1 = nPos2;

                                if (nPos1 != -1 && nPos1 != -2)
                                {
                                    _txContentOneQuestion.SelStart = nPos1 + 1;
                                    _txContentOneQuestion.SelLength = _txContentOneQuestion.CtlText.Length - _txContentOneQuestion.SelStart;
                                    if (_txContentOneQuestion.SelLength <= 0)
                                    {
                                        LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời\nHoặc thuộc tính tự động xóa dòng đầu tiên đang được chọn\nKiểm tra lại!";
                                        Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                _txContentOneQuestion.SelStart = 0;
                                _txContentOneQuestion.SelLength = _txContentOneQuestion.CtlText.Length - _txContentOneQuestion.SelStart;

                                strContent = _txContentOneQuestion.SaveToMemoryBuffer(strContent, BufferTypeRtf, true).ToString();

                                _txContentOneAnswer.ResetContents();
                                _txContentOneAnswer.LoadFromMemory(strContent, BufferTypeRtf, false);

                                // A raw Find for the TL marker sets the passage start.
                                _txContentOneQuestion.SelStart = _txContentOneQuestion.Find(cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TLQuesContentChar.Trim(), 0, FindFlags) + cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.TLQuesContentChar.Trim().Length;
                                if (Media != 0)
                                {
                                    _txContentOneQuestion.SelStart = startObjPos + 1;
                                }

                                _txContentOneQuestion.SelLength = _txContentOneQuestion.CtlText.Length - _txContentOneQuestion.SelStart;
                            }

                            strContent = _txContentOneQuestion.SaveToMemoryBuffer(strContent, BufferTypeRtf, true).ToString();

                            _txContentOneAnswer.ResetContents();
                            _txContentOneAnswer.LoadFromMemory(strContent, BufferTypeRtf, false);

                            if (_txContentOneAnswer.CtlText.Trim() == "")
                            {
                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có nội dung!";
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }

                            Array.Resize(ref Cls_ReadWriteTestFile._tblTestQuestion, i + 1);

                            Cls_ReadWriteTestFile._tblTestQuestion[i] = new Cls_tblTempQuestion();
                            Cls_ReadWriteTestFile._tblTestQuestion[i].QID = (i + 1) * new Random().Next(200) + 1;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].QName = "Câu " + Convert.ToString(Cls_ReadWriteTestFile._tblTestQuestion[i].QID);
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Complexity = 2;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].CorrectPos = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].ContentType = 2;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].MCType = 2;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].AType = 2;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].NSubtask = 1;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].StoreType = 2;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Content = strContent;
                            strContent = "";

                            Cls_ReadWriteTestFile._tblTestQuestion[i].MCAnswer = 1;
                            if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesQType == cls_iQBBankGlobal.QuestionQTypeEnum.LyThuyet)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].QuestionType = 1;
                            }
                            else
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].QuestionType = 2;
                            }

                            Cls_ReadWriteTestFile._tblTestQuestion[i].Timer = 1;
                            if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.EASY)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 1;
                            }
                            else if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.DIFFICULT)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 3;
                            }
                            else
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].Dlevel = 2;
                            }

                            Cls_ReadWriteTestFile._tblTestQuestion[i].GLevel = 2;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].DiLevel = 2;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].a_param = 1;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].IRTmodel = 3;

                            Cls_ReadWriteTestFile._tblTestQuestion[i].Answer = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Solution = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Dmax = 0;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixSubQuestion = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos1 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos2 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos3 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos4 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos5 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos6 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos7 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos8 = true;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].FixApos9 = true;

                            if (cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList != 0)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].SkillID = cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList;
                            }
                            if (cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi != 0)
                            {
                                Cls_ReadWriteTestFile._tblTestQuestion[i].CCMID = cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi;
                            }

                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue1 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue2 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue3 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue4 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue5 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue6 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue7 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue8 = "";
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Avalue9 = "";

                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect1 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect2 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect3 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect4 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect5 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect6 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect7 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect8 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].Acorrect9 = false;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].isMedia = Media;
                            Cls_ReadWriteTestFile._tblTestQuestion[i].MediaFileName = txtMediaFileName;

                            // Sub-question loop, with the same stop rules as the long choice form.
                            int nIndex = i;
                            bool quit = false;
                            nPhu = 0;
                            while (!quit)
                            {
                                nIndex++;
                                if (nIndex >= PosQuestionContentArr.Length - 1)
                                {
                                    quit = true;
                                    break;
                                }

                                _txSourceAllQuestion.SelStart = PosQuestionContentArr[nIndex];
                                _txSourceAllQuestion.SelLength = PosQuestionContentArr[nIndex + 1] - PosQuestionContentArr[nIndex];

                                myList = _txSourceAllQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                _txContentOneQuestion.ResetContents();
                                _txContentOneQuestion.LoadFromMemory(myList, BufferTypeRtf, false);

                                myList = "";
                                posConstant = new int[2];
                                startPosQues = 0;

                                _txContentOneQuestion.SelStart = 0;
                                posConstant[0] = _txContentOneQuestion.Find("\n", posConstant[0], FindFlags);
                                _txContentOneQuestion.SelStart = 0;
                                posConstant[1] = _txContentOneQuestion.Find("\v", posConstant[1], FindFlags);

                                if (posConstant[0] > 0)
                                {
                                    startPosQues = posConstant[0];
                                }

                                if (posConstant[1] > 0 && posConstant[0] > posConstant[1])
                                {
                                    startPosQues = posConstant[1];
                                }

                                int pos = _txContentOneQuestion.Find(cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.SubQuesContentChar.Trim(), 0, FindFlags);
                                if (pos > 0 && pos < startPosQues)
                                {
                                    nPhu++;
                                }
                                else
                                {
                                    quit = false;
                                    break;
                                }

                                posAnswerChar = new int[0];
                                strContent = "";

                                // Each sub-question must contain the answer marker.
                                if (!CountContent(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.StartQuesAnswerContentChar.Trim(), ref posAnswerChar))
                                {
                                    LogErr = "Lỗi khi tìm phương án trả lời câu hỏi " + Convert.ToString(i + 1);
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }

                                if (posAnswerChar.Length == 0)
                                {
                                    LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " chưa có phương án trả lời.";
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }

                                // The stem starts after the SUB marker. A missing marker rejects
                                // the question.
                                int pos1 = Find_CharDistinTypeQuestion(_txContentOneQuestion, cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.SubQuesContentChar.Trim(), 0);
                                if (pos1 != -1)
                                {
                                    _txContentOneQuestion.SelStart = pos1 + cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.SubQuesContentChar.Trim().Length;
                                    _txContentOneQuestion.SelLength = getPositionEndContentOneQuestion(_txContentOneQuestion.CtlText, posAnswerChar[0]) - _txContentOneQuestion.SelStart;
                                }
                                else
                                {
                                    _LogErr = "Câu hỏi " + Convert.ToString(i + 1) + " không hợp lệ!\nSai quy ước phân loại câu hỏi.";
                                    return false;
                                }

                                if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                                {
                                    int nPos1 = 0, nPos2 = 0;
                                    nPos1 = _txContentOneQuestion.Find("\n", nPos1, FindFlags);
                                    nPos2 = _txContentOneQuestion.Find("\v", nPos2, FindFlags);
                                    if (nPos2 != -1 && nPos2 != -2 && nPos1 > nPos2)
                                        nPos1 = nPos2;

                                    if (nPos1 != -1 && nPos1 != -2)
                                    {
                                        // Starts at the line break itself.
                                        _txContentOneQuestion.SelStart = nPos1;
                                        _txContentOneQuestion.SelLength = getPositionEndContentOneQuestion(_txContentOneQuestion.CtlText, posAnswerChar[0]) - _txContentOneQuestion.SelStart;
                                    }
                                }

                                // The sub-question stem is serialized.
                                strContent = _txContentOneQuestion.SaveToMemoryBuffer(strContent, BufferTypeRtf, true).ToString();

                                _txContentOneAnswer.ResetContents();
                                _txContentOneAnswer.LoadFromMemory(strContent, BufferTypeRtf, false);

                                Array.Resize(ref Cls_ReadWriteTestFile._tblTestQuestion, nIndex + 1);
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex] = new Cls_tblTempQuestion();
                                // QID is copied from the previous record. The first sub-question
                                // takes the parent's QID and each later one takes the one before
                                // it, so all share the parent's value. Example: parent 172 gives
                                // every sub-question 172.
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].QID = Cls_ReadWriteTestFile._tblTestQuestion[nIndex - 1].QID;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].QName = "Câu " + Convert.ToString(Cls_ReadWriteTestFile._tblTestQuestion[nIndex].QID);
                                // Complexity 0 and MCType 0 for sub-question records. The final
                                // filter places Complexity 0 in the QuesType 2 group.
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Complexity = 0;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].CorrectPos = "";
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].ContentType = 2;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].MCType = 0;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].AType = 2;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].StoreType = 2;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Content = strContent;
                                strContent = "";
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].MCAnswer = 1;
                                if (cls_iQBBankGlobal.g_Session.OptionProperties.QuesQType == cls_iQBBankGlobal.QuestionQTypeEnum.LyThuyet)
                                {
                                    Cls_ReadWriteTestFile._tblTestQuestion[nIndex].QuestionType = 1;
                                }
                                else
                                {
                                    Cls_ReadWriteTestFile._tblTestQuestion[nIndex].QuestionType = 2;
                                }

                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Timer = 1;
                                if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.EASY)
                                {
                                    Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Dlevel = 1;
                                }
                                else if (cls_iQBBankGlobal.g_Session.OptionProperties.Difficulty == cls_iQBBankGlobal.DifficultyEnum.DIFFICULT)
                                {
                                    Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Dlevel = 3;
                                }
                                else
                                {
                                    Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Dlevel = 2;
                                }

                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].GLevel = 2;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].DiLevel = 2;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].a_param = 1;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].IRTmodel = 3;

                                // The answer slice, from after the marker to the final entry.
                                _txContentOneQuestion.SelStart = posAnswerChar[0] + cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.StartQuesAnswerContentChar.Trim().Length;
                                _txContentOneQuestion.SelLength = posAnswerChar[posAnswerChar.Length - 1] - (posAnswerChar[0] + cls_iQBBankGlobal.g_Session.OptionProperties.TextEditorChar.StartQuesAnswerContentChar.Trim().Length);

                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Answer = _txContentOneQuestion.SaveToMemoryBuffer(myList, BufferTypeRtf, true).ToString();

                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Solution = "";
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Dmax = 0;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].MediaFileName = "";
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixSubQuestion = false;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].isMedia = 0;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos1 = true;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos2 = true;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos3 = true;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos4 = true;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos5 = true;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos6 = true;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos7 = true;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos8 = true;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].FixApos9 = true;

                                if (cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList != 0)
                                {
                                    Cls_ReadWriteTestFile._tblTestQuestion[nIndex].SkillID = cls_iQBBankGlobal.g_Session.OptionProperties.SkillList.IDSkillList;
                                }
                                if (cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi != 0)
                                {
                                    Cls_ReadWriteTestFile._tblTestQuestion[nIndex].CCMID = cls_iQBBankGlobal.g_Session.OptionProperties.PhamViKienThuc.IDPvi;
                                }

                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue1 = "";
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue2 = "";
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue3 = "";
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue4 = "";
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue5 = "";
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue6 = "";
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue7 = "";
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue8 = "";
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Avalue9 = "";

                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect1 = false;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect2 = false;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect3 = false;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect4 = false;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect5 = false;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect6 = false;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect7 = false;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect8 = false;
                                Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Acorrect9 = false;

                                _txContentOneQuestion.ResetContents();
                                _txContentOneQuestion.LoadFromMemory(Cls_ReadWriteTestFile._tblTestQuestion[nIndex].Answer, BufferTypeRtf, false);
                                // Blank answer check.
                                if (_txContentOneQuestion.CtlText.Trim() == "")
                                {
                                    LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có phương án trả lời";
                                    if (cls_iQBBankGlobal.g_Session.OptionProperties.AutoClearFisrtLine)
                                    {
                                        LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " không có nội dung \nhoặc thuộc tính tự động xóa dòng đầu tiên đang được chọn\nKiểm tra lại!";
                                    }
                                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                    return false;
                                }
                            }
                            // At least two sub-questions are required.
                            if (nPhu < 2)
                            {
                                LogErr = "Câu hỏi thứ " + Convert.ToString(i + 1) + " số lượng câu hỏi phụ chưa đủ.\n" + "<Cần có ít nhất 2 câu hỏi phụ!>";
                                Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[0];
                                return false;
                            }
                            Cls_ReadWriteTestFile._tblTestQuestion[i].NSubtask = nPhu;
                        }
                    }

                    // Skips the segments read as sub-questions. Example: a long question at i = 3
                    // with two sub-questions makes i 5, and the loop then moves to 6.
                    if (nPhu > 0)
                    {
                        i = i + nPhu;
                    }
                }

                // Filtering only applies when AutoFindQuesContent is off.
                Cls_tblTempQuestion[] AllQues = new Cls_tblTempQuestion[0];
                if (!cls_iQBBankGlobal.g_Session.OptionProperties.AutoFindQuesContent)
                {
                    for (int i = 0; i < Cls_ReadWriteTestFile._tblTestQuestion.Length; i++)
                    {
                        // QuesType 1 keeps Complexity 1 records. QuesType 2 keeps every other
                        // Complexity. In both cases ContentType must equal kieuContentType. Any
                        // other QuesType gives an empty result.
                        if (QuesType == 1)
                        {
                            if (Cls_ReadWriteTestFile._tblTestQuestion[i].Complexity == 1 && Cls_ReadWriteTestFile._tblTestQuestion[i].ContentType == kieuContentType)
                            {
                                Array.Resize(ref AllQues, AllQues.Length + 1);
                                AllQues[AllQues.Length - 1] = Cls_ReadWriteTestFile._tblTestQuestion[i];
                            }
                        }
                        else if (QuesType == 2)
                        {
                            if (Cls_ReadWriteTestFile._tblTestQuestion[i].Complexity != 1 && Cls_ReadWriteTestFile._tblTestQuestion[i].ContentType == kieuContentType)
                            {
                                Array.Resize(ref AllQues, AllQues.Length + 1);
                                AllQues[AllQues.Length - 1] = Cls_ReadWriteTestFile._tblTestQuestion[i];
                            }
                        }
                    }
                    Cls_ReadWriteTestFile._tblTestQuestion = new Cls_tblTempQuestion[AllQues.Length];
                    // The filtered list replaces the shared array.
                    Cls_ReadWriteTestFile._tblTestQuestion = AllQues;
                }

                // Sets the bar to its end, since skipped sub-question segments never incremented
                // it.
                if (_ProgressBar.Value != _ProgressBar.Maximum)
                    _ProgressBar.Value = _ProgressBar.Maximum;

                return true;
            }
            catch (Exception exp)
            {
                // Only the message text is carried into the new exception, with a prefix added.
                throw new Exception("Lỗi xử lý câu hỏi: " + exp.Message);
            }
        }
        #endregion
    }
}
