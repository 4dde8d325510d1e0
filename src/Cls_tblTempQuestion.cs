namespace RallaVel.iQBNet.Common
{
    /// <summary>
    /// One imported question record: a question, a sub-question or a long question's stem. Content,
    /// the answers (Avalue), the matching pairs (Pvalue) and the model answer (Answer) hold RTF;
    /// a fill-in answer holds plain text.
    /// </summary>
    public class Cls_tblTempQuestion
    {
        public int QID;
        public string QName;
        public int Complexity;
        public int ContentType;
        public int MCType;
        public int AType;
        public int NSubtask;
        public int StoreType;
        public string Content;
        public int MCAnswer;
        public int QuestionType;
        public int Timer;
        public int Dlevel;
        public int GLevel;
        public int DiLevel;
        public int a_param;
        public int IRTmodel;
        public string Answer;
        public string Solution;
        public int Dmax;
        public bool FixSubQuestion;
        public bool FixPairValue;
        public int SkillID;
        public int CCMID;
        public string Avalue1, Avalue2, Avalue3, Avalue4, Avalue5, Avalue6, Avalue7, Avalue8, Avalue9;
        public bool Acorrect1, Acorrect2, Acorrect3, Acorrect4, Acorrect5, Acorrect6, Acorrect7, Acorrect8, Acorrect9;
        public bool FixApos1, FixApos2, FixApos3, FixApos4, FixApos5, FixApos6, FixApos7, FixApos8, FixApos9;
        public string Pvalue1, Pvalue2, Pvalue3, Pvalue4, Pvalue5, Pvalue6, Pvalue7, Pvalue8, Pvalue9;
        public int isMedia;
        public string MediaFileName;
        public int ChoiceNumber;
        public int NAnswer;
        public string CorrectPos;
    }
}
