using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AxTx4oleLib;

namespace RallaVel.iQBNet.Common
{
    public partial class Cls_TextEditor
    {
        private static string _LogErr;

        /// <summary>Why the last import failed; null when it succeeded.</summary>
        public static string LogErr
        {
            get { return _LogErr; }
            set { _LogErr = value; }
        }

        private static string PathFolderDB, PathFolderWordFile;
        private static int[] PosQuestionContentArr = new int[0], PosQuestionTrueAnswerArr = new int[0], PosQuestionFixAnswerArr = new int[0];
        private static string[] _AnswerChar1;

        /// <summary>The media markers, separated by '|'; a marker's place in the list is its media type.</summary>
        public static string _MediaQuesContentChar = "(IMG:|(AUDIO:|(VIDEO:";

        /// <summary>Further folders where media files are looked for.</summary>
        public static string[] _PathsDocFile = new string[0];

        // The caller's choices, used when AutoFindQuesContent is off: 1 keeps short questions,
        // 2 long ones and their sub-questions, of the content type kieuContentType.
        private static int QuesType, kieuContentType;

        /// <summary>
        /// Checks the question document in _txSourceAllQuestion and imports it into
        /// Cls_ReadWriteTestFile._tblTestQuestion. Returns false with the reason in LogErr when a
        /// rule is broken.
        /// </summary>
        public static bool CheckLogicErrorFile(AxTXTextControl _txSourceAllQuestion, AxTXTextControl _txContentOneQuestion, AxTXTextControl _txContentOneAnswer, ProgressBar _ProgressBar, int _NumSave, int _QuesType, int _kieuContentType)
        {
            QuesType = _QuesType;
            kieuContentType = _kieuContentType;
            return CheckLogicErrorFile2(_txSourceAllQuestion, _txContentOneQuestion, _txContentOneAnswer, _ProgressBar, _NumSave);
        }

        /// <summary>
        /// Fills positions with the offset in tx.CtlText of every occurrence of text, in order, and
        /// then tx.CtlText.Length as an end bound; leaves it empty when there is none. False when
        /// the search can't be made.
        /// </summary>
        private static bool CountContent(AxTXTextControl tx, string text, ref int[] positions)
        {
            positions = new int[0];
            if (string.IsNullOrEmpty(text))
                return false;
            for (int pos = Find_CharDistinTypeQuestion(tx, text, 0); pos >= 0; pos = Find_CharDistinTypeQuestion(tx, text, pos + text.Length))
            {
                Array.Resize(ref positions, positions.Length + 1);
                positions[positions.Length - 1] = pos;
            }
            if (positions.Length > 0)
            {
                Array.Resize(ref positions, positions.Length + 1);
                positions[positions.Length - 1] = tx.CtlText.Length;
            }
            return true;
        }

        /// <summary>Offset of the first occurrence of marker at or after start; -1 when there is none.</summary>
        private static int Find_CharDistinTypeQuestion(AxTXTextControl tx, string marker, int start)
        {
            return tx.Find(marker, start, 16);
        }

        /// <summary>
        /// Where the content before the line holding pos ends: the offset of the last line break
        /// ('\n' or '\v') before pos, or pos itself when none comes before it.
        /// </summary>
        private static int getPositionEndContentOneQuestion(string text, int pos)
        {
            int lineBreak = pos > 0 ? text.LastIndexOfAny(new[] { '\n', '\v' }, Math.Min(pos, text.Length) - 1) : -1;
            return lineBreak >= 0 ? lineBreak : pos;
        }

        /// <summary>
        /// Reads the media reference that starts with marker at pos and runs to the next ")":
        /// fileName is the name in it, startObjPos the offset of the ")". Returns the marker's
        /// place in _MediaQuesContentChar (1 image, 2 audio, 3 video), or 0 when there is no ")"
        /// or no name.
        /// </summary>
        private static int getMediaTypeQuestion(string text, string marker, int pos, ref int startObjPos, ref string fileName)
        {
            int start = pos + marker.Length;
            int end = text.IndexOf(')', start);
            string name = end < 0 ? "" : text.Substring(start, end - start).Trim();
            if (name == "")
                return 0;
            fileName = name;
            startObjPos = end;
            return Array.IndexOf(_MediaQuesContentChar.Split('|'), marker) + 1;
        }

        /// <summary>
        /// Full path of fileName in the first folder that holds it: folderWordFile (when given),
        /// folderDB, then each of paths. "" when none does.
        /// </summary>
        private static string checkPathMediaFile(string fileName, string folderWordFile, string folderDB, string[] paths)
        {
            foreach (string folder in new[] { folderWordFile, folderDB }.Concat(paths))
            {
                if (!string.IsNullOrEmpty(folder) && File.Exists(Path.Combine(folder, fileName)))
                    return Path.Combine(folder, fileName);
            }
            return "";
        }

        /// <summary>A fill-in answer as one line of plain text: line breaks and tabs become spaces.</summary>
        private static string replace(string text)
        {
            return text.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace('\v', ' ').Replace('\t', ' ');
        }
    }
}
