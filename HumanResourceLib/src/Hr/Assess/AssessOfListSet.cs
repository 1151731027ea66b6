/*
 * Builds and scores assessment score sheets stored in Hr_AssessOfList. The three select methods
 * run the same T-SQL depth-first walk over the hr_AssessSetList item tree of one AssessID and
 * return one row per item: blank for a new sheet, or joined to saved scores for an edit. Formula
 * then fills ListScore for each row that has a formula. FormulaValue parses the formula, markCount
 * applies its constant operations, SumAssessScore sums the stored scores of a referenced ListID
 * over a date range, and FatherArrange pushes each change up to the ancestor rows. The add, update
 * and delete methods queue values in the inherited Parameters and call base.submit.
 */
using System;
using System.Data;

using System.Data.SqlClient;

using COSystemLib.Base;
using COSystemLib;

namespace Hr.Assess
{
    /// <summary>
    /// 考核得分表
    /// </summary>
    public class AssessOfListSet : BusinessBase
    {
        /// <summary>
        /// Binds this object to the Hr_AssessOfList table, which the add, update and delete methods
        /// write to through base.submit.
        /// </summary>
        public AssessOfListSet()
            : base("Hr_AssessOfList")
        {
        }
        /// <summary>
        /// 选择各种考核种类并生成框架表
        /// </summary>
        /// <returns></returns>
        public DataTable selectAssess(string AssessID)
        {
            // The batch emulates recursion with #stack. It starts from a single '' node at level
            // 0. On each pass it takes a node at the current level, copies it into #FileList with
            // its depth, removes it, and pushes its children (FatherID equal to that node,
            // inserted in descending AssessListID order) at the next level, going down a level
            // when any were pushed. When a level has no nodes left it climbs back up, and the loop
            // ends at level -1. LayerID in the result comes from hr_AssessSetList, not from the
            // computed depth. Blank ID and zero scores are placeholders for an unsaved sheet.
            string strSql = "DECLARE @lvl smallint          --层次关系  \n"
                          + " DECLARE @c_ID int \n"
                          + " DECLARE @title varchar(250)    --标题 \n"
                          + " DECLARE @Child_node varchar(50) \n"
                          + " select @Child_node=''\n"
                          + " DECLARE @AssessID int\n"
                          + " select @AssessID=@AssessIDValue \n"
                          + " --create temporary table  \n"
                          + " CREATE TABLE #stack (Child_node varchar(50),Lvl smallint) \n "
                          + " --create target table \n"
                          + " CREATE TABLE #FileList( \n"
                          + " LayerID smallint, \n"
                          + " FatherID varchar(250),\n"
                          + " ID int, \n"
                          + " ) \n"
                          + " --initial \n "
                          + " INSERT INTO #stack VALUES(@Child_node,0) \n"
                          + " SELECT @Lvl = 0 \n "
                          + " --main loop \n"
                          + " WHILE @Lvl > -1\n"
                          + " BEGIN \n "
                          + " IF EXISTS(SELECT * FROM #stack WHERE Lvl = @Lvl) \n "
                          + " BEGIN \n "
                          + "\n SELECT @Child_node = Child_node \n"
                          + " FROM #stack \n"
                          + " WHERE Lvl = @Lvl \n"
                          + " INSERT INTO #FileList"
                          + " (LayerID,FatherID,ID ) \n "
                          + " ( SELECT @lvl,FatherID,AssessListID FROM hr_AssessSetList WHERE AssessListID = @Child_node And AssessID=@AssessID ) \n"
                          + " DELETE FROM #stack \n"
                          + " WHERE Lvl = @Lvl AND Child_node = @Child_node \n"
                          + " INSERT INTO #stack \n"
                          + " SELECT AssessListID,@Lvl +1 \n"
                          + " FROM hr_AssessSetList \n"
                          + " WHERE (FatherID = @Child_node And  AssessID= @AssessID)  Order by AssessListID Desc \n"
                          + " IF @@ROWCOUNT > 0 \n"
                          + "  SELECT @Lvl = @Lvl + 1 \n"
                          + " END \n "
                          + " ELSE \n"
                          + " SELECT @Lvl = @Lvl - 1 \n "
                          + " END \n"
                          + " SELECT C.IsDefault,C.Config,B.AssessID,B.ListID,B.AssessListID,B.AssessScore as MaxAssessScore,B.Remark As AssessDepict,B.FatherID,B.LayerID,B.IsAdd,C.AssessListName \n"
                          + " ,B.Formula,'' AS ID,0 AS ListScore,0 As OwnScore,0 As AssessScore,'' AS Remark FROM #FileList A LEFT JOIN hr_AssessSetList B ON A.ID=B.ASSESSLISTID AND B.ASSESSID=@AssessID \n"
                          + " Left join Hr_AssessOfSet C on B.AssessListID=C.AssessListID  \n "
                          + " DROP Table #FileList \n"
                          + " DROP Table #stack \n";
            // AssessID is bound as text and copied into the int @AssessID inside the batch, so the
            // string must convert to an int on the server.
            ParameterList pl = new ParameterList();
            pl.addParameter("@AssessIDValue", SqlDbType.VarChar, 0, AssessID);
            DataTable dt = new DataTable();
            // DataSource.Query fills dt in place. The columns named in the final SELECT (Formula,
            // ListScore, LayerID, Config and others) are what Formula, FatherArrange and
            // SearchAssess later read.
            DataSource.Query(strSql, pl, dt);
            return dt;
        }
        /// <summary>
        /// 编辑时选择各种考核种类并生成框架表.
        /// </summary>
        /// <returns></returns>
        public DataTable selectAssessEdit(string AssessID, string AssessOfID)
        {
            // Same tree walk as selectAssess, but the final SELECT also left-joins Hr_AssessOfList
            // on ListID for the given AssessOfID. Items already scored carry their saved ID,
            // scores and Remark, while unscored items get nulls in those columns.
            string strSql = "DECLARE @lvl smallint          --层次关系  \n"
                          + " DECLARE @c_ID int \n"
                          + " DECLARE @title varchar(250)    --标题 \n"
                          + " DECLARE @Child_node varchar(50) \n"
                          + " select @Child_node=''\n"
                          + " DECLARE @AssessID int\n"
                          + " select @AssessID=@AssessIDValue \n"
                          + " --create temporary table  \n"
                          + " CREATE TABLE #stack (Child_node varchar(50),Lvl smallint) \n "
                          + " --create target table \n"
                          + " CREATE TABLE #FileList( \n"
                          + " LayerID smallint, \n"
                          + " FatherID varchar(250),\n"
                          + " ID int, \n"
                          + " ) \n"
                          + " --initial \n "
                          + " INSERT INTO #stack VALUES(@Child_node,0) \n"
                          + " SELECT @Lvl = 0 \n "
                          + " --main loop \n"
                          + " WHILE @Lvl > -1\n"
                          + " BEGIN \n "
                          + " IF EXISTS(SELECT * FROM #stack WHERE Lvl = @Lvl) \n "
                          + " BEGIN \n "
                          + "\n SELECT @Child_node = Child_node \n"
                          + " FROM #stack \n"
                          + " WHERE Lvl = @Lvl \n"
                          + " INSERT INTO #FileList"
                          + " (LayerID,FatherID,ID ) \n "
                          + " ( SELECT @lvl,FatherID,AssessListID FROM hr_AssessSetList WHERE AssessListID = @Child_node And AssessID=@AssessID ) \n"
                          + " DELETE FROM #stack \n"
                          + " WHERE Lvl = @Lvl AND Child_node = @Child_node \n"
                          + " INSERT INTO #stack \n"
                          + " SELECT AssessListID,@Lvl +1 \n"
                          + " FROM hr_AssessSetList \n"
                          + " WHERE (FatherID = @Child_node And  AssessID= @AssessID)  Order by AssessListID Desc \n"
                          + " IF @@ROWCOUNT > 0 \n"
                          + "  SELECT @Lvl = @Lvl + 1 \n"
                          + " END \n "
                          + " ELSE \n"
                          + " SELECT @Lvl = @Lvl - 1 \n "
                          + " END \n"
                          + " SELECT C.IsDefault,C.Config,B.AssessID,B.ListID,B.AssessListID,B.AssessScore as MaxAssessScore,B.Remark As AssessDepict,B.FatherID,B.LayerID,B.IsAdd,C.AssessListName \n"
                          + " ,B.Formula,D.ID,D.ListScore,D.OwnScore,D.AssessScore ,D.Remark \n"
                          + " FROM #FileList A LEFT JOIN hr_AssessSetList B ON ( A.ID=B.ASSESSLISTID AND B.ASSESSID=@AssessID ) \n"
                          + " Left join Hr_AssessOfSet C on B.AssessListID=C.AssessListID \n"
                          + " Left join Hr_AssessOfList D ON ( B.ListID=D.ListID And D.AssessOfID=@AssessOfID)\n"
                          + " DROP Table #FileList \n"
                          + " DROP Table #stack \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@AssessIDValue", SqlDbType.VarChar, 0, AssessID);
            // @AssessOfID is used directly in the join condition, so a value matching no sheet
            // leaves every D column null.
            pl.addParameter("@AssessOfID", SqlDbType.VarChar, 0, AssessOfID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }
        /// <summary>
        /// 外来的相同测评试题集编辑[有ID]
        /// </summary>
        /// <returns></returns>
        public DataTable selectAssessOwnEdit(string AssessID, string AssessOfID)
        {
            // Identical to selectAssessEdit except that C.Config is not selected, so rows from
            // this method cannot be handed to SearchAssess, which reads dr["Config"].
            string strSql = "DECLARE @lvl smallint          --层次关系  \n"
                          + " DECLARE @c_ID int \n"
                          + " DECLARE @title varchar(250)    --标题 \n"
                          + " DECLARE @Child_node varchar(50) \n"
                          + " select @Child_node=''\n"
                          + " DECLARE @AssessID int\n"
                          + " select @AssessID=@AssessIDValue \n"
                          + " --create temporary table  \n"
                          + " CREATE TABLE #stack (Child_node varchar(50),Lvl smallint) \n "
                          + " --create target table \n"
                          + " CREATE TABLE #FileList( \n"
                          + " LayerID smallint, \n"
                          + " FatherID varchar(250),\n"
                          + " ID int, \n"
                          + " ) \n"
                          + " --initial \n "
                          + " INSERT INTO #stack VALUES(@Child_node,0) \n"
                          + " SELECT @Lvl = 0 \n "
                          + " --main loop \n"
                          + " WHILE @Lvl > -1\n"
                          + " BEGIN \n "
                          + " IF EXISTS(SELECT * FROM #stack WHERE Lvl = @Lvl) \n "
                          + " BEGIN \n "
                          + "\n SELECT @Child_node = Child_node \n"
                          + " FROM #stack \n"
                          + " WHERE Lvl = @Lvl \n"
                          + " INSERT INTO #FileList"
                          + " (LayerID,FatherID,ID ) \n "
                          + " ( SELECT @lvl,FatherID,AssessListID FROM hr_AssessSetList WHERE AssessListID = @Child_node And AssessID=@AssessID ) \n"
                          + " DELETE FROM #stack \n"
                          + " WHERE Lvl = @Lvl AND Child_node = @Child_node \n"
                          + " INSERT INTO #stack \n"
                          + " SELECT AssessListID,@Lvl +1 \n"
                          + " FROM hr_AssessSetList \n"
                          + " WHERE (FatherID = @Child_node And  AssessID= @AssessID)  Order by AssessListID Desc \n"
                          + " IF @@ROWCOUNT > 0 \n"
                          + "  SELECT @Lvl = @Lvl + 1 \n"
                          + " END \n "
                          + " ELSE \n"
                          + " SELECT @Lvl = @Lvl - 1 \n "
                          + " END \n"
                          + " SELECT C.IsDefault,B.AssessID,B.ListID,B.AssessListID,B.AssessScore as MaxAssessScore,B.Remark As AssessDepict,B.FatherID,B.LayerID,B.IsAdd,C.AssessListName \n"
                          + " ,B.Formula,D.ID,D.ListScore,D.OwnScore,D.AssessScore ,D.Remark \n"
                          + " FROM #FileList A LEFT JOIN hr_AssessSetList B ON ( A.ID=B.ASSESSLISTID AND B.ASSESSID=@AssessID ) \n"
                          + " Left join Hr_AssessOfSet C on B.AssessListID=C.AssessListID \n"
                          + " Left join Hr_AssessOfList D ON ( B.ListID=D.ListID And D.AssessOfID=@AssessOfID)\n"
                          + " DROP Table #FileList \n"
                          + " DROP Table #stack \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@AssessIDValue", SqlDbType.VarChar, 0, AssessID);
            pl.addParameter("@AssessOfID", SqlDbType.VarChar, 0, AssessOfID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }
		 /// <summary>
        /// 查询生成的考核框架表
        /// </summary>
		/// <param name="UserID"></param>
		/// <param name="BeginDate"></param>
		/// <param name="EndDate"></param>
		/// <param name="dr"></param>
        /// <returns></returns>
        public DataTable SearchAssess(string UserID, string BeginDate, string EndDate, DataRow dr)
        {
            // Config holds '|'-separated name=value pairs read by position. Pair 0 is the source
            // table; pairs 1 and 2 are the columns compared with @EndDate and @BeginDate; pair 3
            // is the column compared with @UserID; pairs 4 to 6 are expressions selected under
            // their names. Fewer than seven pairs, or a pair without '=', makes an index lookup
            // throw.
            string strSql = dr["Config"].ToString();
            string sql = string.Empty;
            string[] sqlarry;
            sqlarry = strSql.Split('|');
            // For each of pairs 4 to 6, the text after '=' becomes the expression and the text
            // before it the alias; for example a pair Score=SUM(X) yields SUM(X) As Score. Only
            // rows with IsAssess=1 are kept.
            sql = @"Select ID," + sqlarry[4].Split('=')[1] + " As " + sqlarry[4].Split('=')[0] + ",\n"      //查询得分
                        + sqlarry[5].Split('=')[1] + " As " + sqlarry[5].Split('=')[0] + ", \n"
                        + sqlarry[6].Split('=')[1] + " As " + sqlarry[6].Split('=')[0] + ", \n * FROM "
                        + sqlarry[0].Split('=')[1] + " Where IsAssess=1 And \n"
                        + sqlarry[1].Split('=')[1] + "<=@EndDate And \n"
                        + sqlarry[2].Split('=')[1] + ">=@BeginDate And \n"
                        + sqlarry[3].Split('=')[1] + "=@UserID \n";
            // Results are ordered by the two date columns named in pairs 1 and 2.
            string strSql1 = sql + " Order by " + sqlarry[1].Split('=')[1] + "," + sqlarry[2].Split('=')[1] + " ";
            ParameterList pl = new ParameterList();
            // Null arguments are bound as empty strings rather than left out, so all three
            // placeholders always have values.
            pl.addParameter("@EndDate", SqlDbType.VarChar, 0, EndDate ?? "");
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 0, BeginDate ?? "");
            pl.addParameter("@UserID", SqlDbType.VarChar, 0, UserID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql1, pl, dt);
            return dt;
        }
         /// <summary>
        /// 选择添加的标识信息
        /// </summary>
        /// <returns></returns>
        public DataTable SearchAssessOwnEdit(string AssessOfID, string ListID)
        {
            // Selects the rows of one sheet whose ListID is '0' and whose FatherID equals the
            // given ListID; both ids are bound as text, with null treated as empty.
            string s = "Select * from Hr_AssessOfList Where  ListID='0' And AssessOfID=@AssessOfID And FatherID=@ListID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@AssessOfID", SqlDbType.VarChar, 0, AssessOfID ?? "");
            pl.addParameter("@ListID", SqlDbType.VarChar, 0, ListID ?? "");
          
            DataTable dt = new DataTable();
            DataSource.Query(s, pl, dt);
            return dt;
        }
		/// <summary>
        /// 公式计算s
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="UserID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public DataTable Formula(DataTable dt, string UserID,string DepartmentID,string PostID, string BeginDate, string EndDate)
        {
            // Each row's old and new values form the delta that FatherArrange adds to that row's
            // ancestors.
            decimal oldListScore = 0,newListScore = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // A DBNull Formula turns into an empty string through ToString, so rows without a
                // formula are skipped and keep their ListScore.
                if (dt.Rows[i]["Formula"] != null && !dt.Rows[i]["Formula"].ToString().Equals(""))
                {
                    // The previous score is read before it is overwritten, so FatherArrange can
                    // apply only the difference; for example old 5 and new 8 lift a parent holding
                    // 20 to 23.
                    oldListScore = Convert.ToDecimal(dt.Rows[i]["ListScore"]);
                    newListScore = FormulaValue(dt.Rows[i]["Formula"].ToString(), UserID,DepartmentID,PostID, BeginDate, EndDate);
                    // ListScore is stored back as a string. A later row's formula never sees this
                    // value, because FormulaValue reads scores from the database, not from dt.
                    dt.Rows[i]["ListScore"] = newListScore.ToString();
                    // Rows are processed top to bottom, so an ancestor already raised by one child
                    // keeps adding the deltas of later children.
                    dt = FatherArrange(dt, i, oldListScore, newListScore);
                   
                }
            }
            return dt;
        }
		 /// <summary>
        /// 外循环
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="i"></param>
		/// <param name="oldListScore"></param>
		/// <param name="newListScore"></param>
        /// <returns></returns>
        private DataTable FatherArrange(DataTable dt, int i, decimal oldListScore, decimal newListScore)
        {
            // Lv tracks the smallest LayerID met so far. Walking upward, each row with a LayerID
            // smaller than Lv is treated as the next ancestor, which assumes the rows are in tree
            // order with every parent above its children.
            long Lv = Convert.ToInt64(dt.Rows[i]["LayerID"]);
            // The loop stops at the first row, or once the row just examined has LayerID 1. Trace
            // with LayerIDs 1,2,3,3 and i=3: row 2 (layer 3) is skipped, while row 1 (layer 2) and
            // row 0 (layer 1) get the delta. A starting row with LayerID 1 changes nothing.
            while (i > 0 && Convert.ToInt64(dt.Rows[i]["LayerID"]) != 1)
            {
                i--;
                if (Convert.ToInt64(dt.Rows[i]["LayerID"]) < Lv)
                {
                    // The ancestor's score becomes itself minus the old child score plus the new
                    // one.
                    dt.Rows[i]["ListScore"] = (Convert.ToDecimal(dt.Rows[i]["ListScore"]) - oldListScore + newListScore).ToString();
                    Lv = Convert.ToInt64(dt.Rows[i]["LayerID"]);
                }
            }
            return dt;
        }
        /// <summary>
        /// 公式加减乘除运算
        /// </summary>
        /// <param name="Formula"></param>
        /// <param name="UserID"></param>
        /// <param name="DepartmentID"></param>
        /// <param name="PostID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public decimal FormulaValue(string Formula, string UserID, string DepartmentID, string PostID, string BeginDate, string EndDate)
        {
            // Parentheses are dropped, so the formula has no grouping and is evaluated strictly
            // left to right.
            Formula = Formula.Replace(")", "").Replace("(", "");
            // The three two-character bracket pairs become single marker characters so Split(char)
            // can cut on them. A term written {[X][12]} thus becomes start marker, X, middle
            // marker, 12, end marker.
            Formula = Formula.Replace("]}", "ж");       //本行取名不重复
            Formula = Formula.Replace("][", "з");
            Formula = Formula.Replace("{[", "и");
            // Each piece before an end marker is one list term, optionally preceded by constant
            // operations; a piece after the last end marker holds only constant operations.
            string[] strArr = Formula.Split('ж');
            // SumScore is the running result, starting at 0; Sum is the score of the ListID
            // referenced by the current term.
            decimal SumScore = 0,Sum=0;
            for (int i = 0; i < strArr.Length; i++)
            {
                string[] strArrr = strArr[i].Split('з');
                // Two parts mean a list term. Part 1 is the ListID passed to SumAssessScore; part
                // 0 is the prefix plus the term's first field, which is never used.
                if (strArrr.Length == 2)
                {
                    string[] strf = strArrr[0].Split('и');
                    // An empty prefix, as for a leading term, simply adds the list score. Example:
                    // {[X][12]}[乘]2 adds SumAssessScore for 12 to 0, then the trailing piece
                    // multiplies the result by 2.
                    if (strf[0].Equals(""))
                    {
                        Sum = SumAssessScore(strArrr[1], UserID, DepartmentID, PostID, BeginDate, EndDate);
                        SumScore = SumScore + Sum;
                    }
                    else
                    {
                        // A non-empty prefix is first applied as constant operations; its last
                        // [op] then decides how the list score joins SumScore. Example prefix
                        // [加]10[减]: markCount adds 10, then the final 减 subtracts the list score.
                        SumScore = markCount(SumScore, strf[0]);
                        string[] strsss = strf[0].Split(']');
                        // Splitting the prefix on ']' leaves the final operator in the
                        // second-to-last piece, after its last '['. For [加]10[减] that piece is
                        // 10[减], giving 减.
                        if (strsss[strsss.Length - 2].Split('[')[strsss[strsss.Length - 2].Split('[').Length - 1] == "加")
                        {
                            Sum = SumAssessScore(strArrr[1], UserID, DepartmentID, PostID, BeginDate, EndDate);
                            SumScore = SumScore + Sum;
                        }
                        if (strsss[strsss.Length - 2].Split('[')[strsss[strsss.Length - 2].Split('[').Length - 1] == "减")
                        {
                            Sum = SumAssessScore(strArrr[1], UserID, DepartmentID, PostID, BeginDate, EndDate);
                            SumScore = SumScore - Sum;
                        }
                        if (strsss[strsss.Length - 2].Split('[')[strsss[strsss.Length - 2].Split('[').Length - 1] == "乘")
                        {
                            Sum = SumAssessScore(strArrr[1], UserID, DepartmentID, PostID, BeginDate, EndDate);
                            SumScore = SumScore * Sum;
                        }
                        if (strsss[strsss.Length - 2].Split('[')[strsss[strsss.Length - 2].Split('[').Length - 1] == "除")
                        {
                            Sum = SumAssessScore(strArrr[1], UserID, DepartmentID, PostID, BeginDate, EndDate);
                            // A zero list score skips the division and leaves SumScore unchanged.
                            if (Sum != 0)
                            {
                                SumScore = SumScore / Sum;
                            }
                        }
                    }
                }
                else if(strArrr.Length==1)
                {
                    SumScore = markCount(SumScore, strArrr[0]);
                }
            }
            // Math.Round with no mode rounds to a whole number with midpoints going to the even
            // value, so 2.5 becomes 2 and 3.5 becomes 4.
            return Math.Round(SumScore,0);
        }
        /// <summary>
        /// Reads a run of [op]number pairs and applies each to SumScore in order; for SumScore 10
        /// and text [乘]3[减]4 it returns 26. Only 加, 减, 乘 and 除 are recognised, other pieces are
        /// ignored, and an op with no number after it does nothing.
        /// </summary>
        public decimal markCount(decimal SumScore, string Formula_i)
        {
            string[] strArr = Formula_i.Split('[');
            for (int i = 0; i < strArr.Length; i++)
            {
                string[] strAr = strArr[i].Split(']');
                if (strAr[0] == "加")
                {
                    if (strAr[1] != null && !strAr[1].Equals(""))
                    {
                        SumScore = SumScore + PublicFuction.CStrToDec(strAr[1]);
                    }
                }
                if (strAr[0] == "减")
                {
                    if (strAr[1] != null && !strAr[1].Equals(""))
                    {
                        SumScore = SumScore - PublicFuction.CStrToDec(strAr[1]);
                    }
                }
                if (strAr[0] == "乘")
                {
                    if (strAr[1] != null && !strAr[1].Equals(""))
                    {
                        SumScore = SumScore * PublicFuction.CStrToDec(strAr[1]);
                    }
                }
                if (strAr[0] == "除")
                {
                    // Division is skipped when the number text is empty or exactly "0".
                    if (strAr[1] != null && !strAr[1].Equals("") && !strAr[1].Equals("0"))
                    {
                        SumScore = SumScore / PublicFuction.CStrToDec(strAr[1]);
                    }
                }
            }
            return SumScore;

        }
		 /// <summary>
        /// 求考核得分
        /// </summary>
        /// <param name="ListID"></param>
		/// <param name="UserID"></param>
		/// <param name="DepartmentID"></param>
		/// <param name="PostID"></param>
		/// <param name="BeginDate"></param>
		/// <param name="EndDate"></param>
        /// <returns></returns>
        public decimal SumAssessScore(string ListID, string UserID, string DepartmentID, string PostID, string BeginDate, string EndDate)
        {
            string s = "";
            ParameterList pl = new ParameterList();
            // The CASE turns the SUM over no rows, which is NULL, into 0. A.ListID=@ListID sits in
            // the LEFT JOIN condition, but the B filter added below discards rows whose join
            // failed, so only rows of that ListID are summed.
            s = s + "SELECT CASE " +
                 " WHEN Sum(A.ListScore) IS NULL THEN 0" +
                 " ELSE  Sum(A.ListScore)" +
                 " END AS SumAssessScore" +
                 " FROM Hr_AssessOfList A LEFT JOIN Hr_AssessOf B On (A.AssessOfID=B.AssessOfID And A.ListID=@ListID)" +
                 " Where 1=1 \n";
            pl.addParameter("@ListID", SqlDbType.VarChar, 0, ListID);
            // Exactly one scope filter is applied, in priority UserID, then PostID, then
            // DepartmentID. Empty or "0" counts as absent; with no scope the method returns 0
            // without querying.
            if (UserID != null && !UserID.Equals("") && !UserID.Equals("0"))
            {
                s = s + " And B.UserID=@UserID";
                pl.addParameter("@UserID", SqlDbType.VarChar, 0, UserID);
            }
            else if (PostID != null && !PostID.Equals("") && !PostID.Equals("0"))
            {
                s = s + " And B.PostID=@PostID";
                pl.addParameter("@PostID", SqlDbType.VarChar, 0, PostID);
            }
            else if (DepartmentID != null && !DepartmentID.Equals("") && !DepartmentID.Equals("0"))
            {
                s = s + " And B.DepartmentID=@DepartmentID";
                pl.addParameter("@DepartmentID", SqlDbType.VarChar, 0, DepartmentID);
            }
            else return 0;
            // BeginDate is required, otherwise 0 is returned. DATEDIFF(day, AssessDate,
            // @BeginDate) <= 0 keeps sheets dated on or after that day.
            if (BeginDate != null && !BeginDate.Equals(""))
            {
                s = s + " And DATEDIFF(day,B.AssessDate,@BeginDate)<=0 \n";
                pl.addParameter("@BeginDate", SqlDbType.VarChar, 0, BeginDate);
            }
            else return 0;
            // EndDate is optional; when given, sheets dated after that day are dropped. Both date
            // checks compare whole days only.
            if (EndDate != null && !EndDate.Equals(""))
            {
                s = s + " And DATEDIFF(day,B.AssessDate,@EndDate)>=0 \n";
                pl.addParameter("@EndDate", SqlDbType.VarChar, 0, EndDate);
            }
            DataTable dt = new DataTable();
            DataSource.Query(s, pl, dt);
            // The first column of the single aggregate row is the sum; an empty table gives 0.
            if (dt != null && dt.Rows.Count > 0) return Convert.ToDecimal(dt.Rows[0].ItemArray[0]);
            else return 0;
        }
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="AssessOfID"></param>
        /// <param name="ListID"></param>
        /// <param name="ListScore"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public int add(string AssessOfID, string ListID, string ListScore, string Remark)
        {
            // This short form sets only AssessOfID, ListID, ListScore and Remark, passing null or
            // empty values through unchanged, unlike the long overload.
            Parameters.addParameter("@AssessOfID", AssessOfID);
            Parameters.addParameter("@ListID", ListID);
            Parameters.addParameter("@ListScore", ListScore);
            Parameters.addParameter("@Remark", Remark);
            return base.submit(OperatorType.Add, LoggerType.WithMessage);
        }   
		 /// <summary>
        /// 新增2
        /// </summary>
        /// <param name="AssessOfID"></param>
        /// <param name="ListID"></param>
		/// <param name="ListName"></param>
		/// <param name="Account"></param>
		/// <param name="OwnScore"></param>
		/// <param name="AssessScore"></param>
		/// <param name="ListScore"></param>
		/// <param name="FatherID"></param>
		/// <param name="SourceID"></param>
		/// <param name="MaxScore"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public int add(string AssessOfID, string ListID, string ListName, string Account,string OwnScore,string AssessScore, string ListScore, string FatherID, string SourceID, string MaxScore, string Remark)
        {
            // AssessOfID is always set. The three score fields default to "0" when null or empty,
            // and every other null or empty field gets no parameter at all.
            Parameters.addParameter("@AssessOfID", AssessOfID);
            if (ListID != null && !ListID.Equals("")) Parameters.addParameter("@ListID", ListID);
            if (ListName != null && !ListName.Equals("")) Parameters.addParameter("@ListName", ListName);
            if (Account != null && !Account.Equals("")) Parameters.addParameter("@Account", Account);
            if (OwnScore != null && !OwnScore.Equals("")) Parameters.addParameter("@OwnScore", OwnScore);
            else Parameters.addParameter("@OwnScore", "0");
            if (AssessScore != null && !AssessScore.Equals("")) Parameters.addParameter("@AssessScore", AssessScore);
            else Parameters.addParameter("@AssessScore", "0");
            if (ListScore != null && !ListScore.Equals("")) Parameters.addParameter("@ListScore", ListScore);
            else Parameters.addParameter("@ListScore", "0");
            if (FatherID != null && !FatherID.Equals("")) Parameters.addParameter("@FatherID", FatherID);
            if (SourceID != null && !SourceID.Equals("")) Parameters.addParameter("@SourceID", SourceID);
            if (MaxScore != null && !MaxScore.Equals("")) Parameters.addParameter("@MaxScore", MaxScore);
            if (Remark != null && !Remark.Equals("")) Parameters.addParameter("@Remark", Remark);
            return base.submit(OperatorType.Add, LoggerType.WithMessage);
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="AssessOfID"></param>
        /// <param name="ListID"></param>
        /// <param name="ListScore"></param>
        /// <param name="Remark"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int update(string AssessOfID, string ListID, string ListScore, string Remark,string id)
        {
            Parameters.addParameter("@AssessOfID", AssessOfID);
            Parameters.addParameter("@ListID", ListID);
            Parameters.addParameter("@ListScore", ListScore);
            Parameters.addParameter("@Remark", Remark);
            // id is parsed to long before being concatenated into the condition, so a non-numeric
            // id throws FormatException before submit is reached.
            Parameters.addConditions("AND", "ID=" + long.Parse(id));
            return base.submit(OperatorType.Update, LoggerType.WithMessage);
        }
         /// <summary>
        /// 更新2
        /// </summary>
        /// <param name="AssessOfID"></param>
        /// <param name="ListID"></param>
		/// <param name="ListName"></param>
		/// <param name="Account"></param>
		/// <param name="OwnScore"></param>
		/// <param name="AssessScore"></param>
		/// <param name="ListScore"></param>
		/// <param name="FatherID"></param>
		/// <param name="SourceID"></param>
		/// <param name="MaxScore"></param>
        /// <param name="Remark"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int update(string AssessOfID, string ListID, string ListName, string Account, string OwnScore, string AssessScore, string ListScore, string FatherID, string SourceID, string MaxScore, string Remark, string id)
        {
            // Unlike the long add, a null score gets no parameter while an empty score becomes
            // "0", so null and empty mean different things here.
            if (AssessOfID != null && !AssessOfID.Equals("")) Parameters.addParameter("@AssessOfID", AssessOfID);
            if (ListID != null && !ListID.Equals("")) Parameters.addParameter("@ListID", ListID);
            if (ListName != null && !ListName.Equals("")) Parameters.addParameter("@ListName", ListName);
            if (Account != null && !Account.Equals("")) Parameters.addParameter("@Account", Account);
            if (OwnScore != null)
            {
                if (!OwnScore.Equals("")) Parameters.addParameter("@OwnScore", OwnScore);
                else Parameters.addParameter("@OwnScore", "0");
            }
            if (AssessScore != null)
            {
                if (!AssessScore.Equals("")) Parameters.addParameter("@AssessScore", AssessScore);
                else Parameters.addParameter("@AssessScore", "0");
            }
            if (ListScore != null)
            {
                if (!ListScore.Equals("")) Parameters.addParameter("@ListScore", ListScore);
                else Parameters.addParameter("@ListScore", "0");
            }
            if (FatherID != null && !FatherID.Equals("")) Parameters.addParameter("@FatherID", FatherID);
            if (SourceID != null && !SourceID.Equals("")) Parameters.addParameter("@SourceID", SourceID);
            if (MaxScore != null && !MaxScore.Equals("")) Parameters.addParameter("@MaxScore", MaxScore);
            if (Remark != null && !Remark.Equals("")) Parameters.addParameter("@Remark", Remark);
            Parameters.addConditions("AND", "ID=" + long.Parse(id));
            return base.submit(OperatorType.Update, LoggerType.WithMessage);
        }
		/// <summary>
        /// 删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int delete(string ID)
        {
            // The condition is on AssessOfID, not ID, so every score row of that sheet matches.
            Parameters.addConditions("AND", "AssessOfID=" + long.Parse(ID));
            return base.submit(OperatorType.Delete);
        }
        /// <summary>
        /// Same AssessOfID condition as delete(string), but submitted with LoggerType.WithMessage.
        /// </summary>
        public int delete(string ID,string noMsg)
        {
            Parameters.addConditions("AND", "AssessOfID=" + long.Parse(ID));
            return base.submit(OperatorType.Delete, LoggerType.WithMessage);
        }

        //新增
        public string IsAssessSetList(string AssessID)
        {
            // Reports whether assessment AssessID has any items in hr_AssessSetList, returning the
            // string "1" if so and "0" otherwise.
            string sql = "SELECT * FROM hr_AssessSetList WHERE AssessID=@AssessID";
            ParameterList pl = new ParameterList();
            // AssessID is bound as BigInt here, unlike the VarChar binding in the select methods.
            pl.addParameter("@AssessID", SqlDbType.BigInt, 0, AssessID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            string strResult = "0";
            if (dt.Rows.Count > 0)
            {
                strResult = "1";
            }
            return strResult;
        }
    }
}
