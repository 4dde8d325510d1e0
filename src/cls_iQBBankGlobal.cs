namespace RallaVel.iQBNet.Common
{
    /// <summary>The question bank's kinds of question and the settings of the running session.</summary>
    public class cls_iQBBankGlobal
    {
        public enum QuestionType
        {
            SHORT_QUESTION,
            LONG_QUESTION,
            SUB_QUESTION
        }

        /// <summary>Kinds of question content. Each value is the ContentType code a record stores.</summary>
        public enum QuestionContentTypeEnum
        {
            TracNghiem = 1,
            TuLuan = 2,
            DienKhuyet = 3,
            CapDoi = 4
        }

        public enum QuestionQTypeEnum
        {
            LyThuyet
        }

        public enum DifficultyEnum
        {
            EASY,
            MEDIUM,
            DIFFICULT
        }

        /// <summary>The markers that structure a question document.</summary>
        public class TextEditorCharacters
        {
            public string StartContentChar = "[Q]";
            public string TNQuesContentChar = "(TN)";
            public string DKQuesContentChar = "(DK)";
            public string CDQuesContentChar = "(CD)";
            public string TLQuesContentChar = "(TL)";
            public string LongQuesContentChar = "(LONG)";
            public string SubQuesContentChar = "(SUB)";
            public string StartAnswerChar = "A.";
            public string TrueAnswerChar = "*";
            public string AnswerFixedPosChar = "$";
            public string StartQuesAnswerContentChar = "(DA)";
        }

        public class SkillListInfor
        {
            public int IDSkillList;
        }

        public class PhamViKienThucInfor
        {
            public int IDPvi;
        }

        /// <summary>The import's options, and the kind of the question section being read.</summary>
        public class OptionPropertiesInfor
        {
            public TextEditorCharacters TextEditorChar = new TextEditorCharacters();
            public QuestionType QuesType = QuestionType.SHORT_QUESTION;
            public QuestionContentTypeEnum QuesContentType = QuestionContentTypeEnum.TracNghiem;
            /// <summary>Drops a question's first line from its stored content.</summary>
            public bool AutoClearFisrtLine = false;
            /// <summary>Takes a section without a content-type marker as multiple choice.</summary>
            public bool AutoFindQuesContent = true;
            public QuestionQTypeEnum QuesQType = QuestionQTypeEnum.LyThuyet;
            public int TimeExcute = 1;
            public DifficultyEnum Difficulty = DifficultyEnum.MEDIUM;
            public SkillListInfor SkillList = new SkillListInfor();
            public PhamViKienThucInfor PhamViKienThuc = new PhamViKienThucInfor();
        }

        public class iQBSystemInfor
        {
            /// <summary>Path of the bank's file; its media lie in the folder "&lt;name&gt;_media" beside it.</summary>
            public string FullPathMedia = "";
        }

        public class Session
        {
            public iQBSystemInfor CurrentiQBSystemInfor = new iQBSystemInfor();
            public Cls_Font UserFont = new Cls_Font();
            public OptionPropertiesInfor OptionProperties = new OptionPropertiesInfor();
        }

        public static Session g_Session = new Session();
    }
}
