/*
 * Undoes interview rounds recorded in HR_JobInterviews. Back takes a comma-separated @CID list,
 * clears the NextID link from each round's predecessor, then deletes the rounds, all in one batch.
 */
using System.Collections;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;

namespace HumanResourceLib.Recruitting
{
    /// <summary>
    ///  HR_JobInterviews/业务操作
    /// </summary>
    public class Interviews : COSystemLib.BusinessBase
    {
        public Interviews()
            : base("HR_JobInterviews")
        { }

        /// <summary>
        /// 撤消面试
        /// </summary>
        /// <param name="ht">数据集合[CID]</param>
        public ReturnCode Back(Hashtable ht)
        {
            ht.Add("@UserID", SystemUsers.UserID);
            // Links are cleared before the delete so that no predecessor keeps a NextID pointing
            // to a removed row. For rounds with Number above 1, InvitationID holds the previous
            // interview's ID, as MianSave inserts them. For first rounds it holds the invitation's
            // ID.
            string strP = "Update HR_JobInterviews \n "
               + " Set NextID=Null Where ID IN(\n "
               + "     Select A.InvitationID From HR_JobInterviews  A \n "
               + "    Where A.Number>1 And A.ID IN(Select F.F1 From f_splitstr(@CID,',') F ) \n "
               + " )\n"
               + "Update HR_JobInvitations \n "
               + " Set NextID=Null Where ID IN(\n "
               + "     Select A.InvitationID From HR_JobInterviews  A \n "
               + "    Where A.Number=1 And A.ID IN(Select F.F1 From f_splitstr(@CID,',') F ) \n "
               + " )\n";
            strP += "Delete HR_JobInterviews Where ID IN(Select F.F1 From f_splitstr(@CID,',') F ) ";
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            return DataSource.Execute(strP, pl);
        }
    }
}
