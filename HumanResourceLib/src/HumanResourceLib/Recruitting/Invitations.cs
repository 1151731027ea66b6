/*
 * Manages interview invitations for job seekers and records interview rounds. Save creates or
 * refreshes one invitation per selected seeker. MianSave updates or creates the next round for
 * each selected invitation or interview, and Back deletes invitations. Query lists invitations
 * with Status 1 together with interviews with Status 2. Rounds form a chain: each row's NextID
 * points to the round created after it, and each round's InvitationID points back to its
 * predecessor.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;

namespace HumanResourceLib.Recruitting
{
    /// <summary>
    ///  HR_JobInvitations/业务操作
    /// </summary>
    public class Invitations : COSystemLib.BusinessBase
    {
        public Invitations()
            : base("HR_JobInvitations")
        { }

        /// <summary>
        /// 发送面试邀请入库
        /// </summary>
        /// <param name="ht">数据集合[CID(选中的求职内容编号),YaoTime(邀请时间)]</param>
        public ReturnCode Save(Hashtable ht)
        {
            // Hashtable.Add throws if ht already contains @UserID. The batch also reads @MianTime,
            // @Status, @Remark, @YaoTime and @CID from ht.
            ht.Add("@UserID", SystemUsers.UserID);
            // The update runs first and overwrites every existing invitation for a selected
            // seeker. The insert then adds a row only for listed seekers in WEB_JobSeeker that
            // still have no invitation. Each such JobID ends up with one invitation holding the
            // new values.
            string strP = "Update HR_JobInvitations \n"
            + "Set InterviewTime=@MianTime,\n"
            + "Status=@Status,Remark=@Remark,CreateTime=@YaoTime,CreateUserID=@UserID \n"
            + "From HR_JobInvitations A \n"
            + "Where Exists(Select 1 From f_splitstr(@CID,',') F Where F.F1=A.JobID) ";
            strP += "Insert Into HR_JobInvitations(JobID,InterviewTime,Status,Remark,CreateTime,CreateUserID) \n"
            + "Select A.ID,@MianTime,@Status,@Remark,@YaoTime,@UserID From WEB_JobSeeker A WITH(NOLOCK)\n"
            + "Left Join HR_JobInvitations B WITH(NOLOCK) On A.ID=B.JobID \n"
            + "Where Exists(Select 1 From f_splitstr(@CID,',') F Where F.F1=A.ID) And B.ID Is Null ";
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            return DataSource.Execute(strP, pl);
        }

        /// <summary>
        /// 面试
        /// </summary>
        /// <param name="ht">数据集合[CID]</param>
        public ReturnCode MianSave(Hashtable ht)
        {
            // Each entry has the form ID_NextID. Example "12_0,30_45": 12 has no next ID and is
            // handled as an invitation, while 30 has one and is handled as an interview. An entry
            // without an underscore makes Tmp[1] throw IndexOutOfRangeException.
            string[] Ids = ht["@CID"].ToString().Split(',');
            // @CID is removed because the IDs are written into the SQL text itself; @UserID is
            // added after the loop.
            ht.Remove("@CID");
            StringBuilder strSql = new StringBuilder();
            int i = 0, l = Ids.Length;
            for (; i < l; i++)
            {
                string[] Tmp = Ids[i].Split('_');
                long lngID = PublicFuction.CNullToInt64(Tmp[0]);
                long lngNextID = PublicFuction.CNullToInt64(Tmp[1]);
                // A positive NextID is used only to choose this branch. The round whose
                // InvitationID equals this interview and whose Number is above 1 is updated if it
                // exists. Otherwise a new round is copied from the interview with Number+1, and
                // the interview's NextID is set to the new row through SCOPE_IDENTITY().
                if (lngNextID > 0)
                {
                    // An inserted round keeps @NextMianTime only when @InterviewStatus is "2" and
                    // stores Null otherwise, whereas the update branch always writes
                    // @NextMianTime.
                    strSql.Append("IF Exists(Select 1 From HR_JobInterviews WITH(NOLOCK) Where InvitationID=" + lngID + " And Number>1) \n"
                  + "Begin \n"
                  + "    Update HR_JobInterviews Set InterviewTime=@MianTime,InvitationUserID=@InterviewUserID,\n"
                  + "     Status=@InterviewStatus,NextInterviewTime=@NextMianTime,Remark=@Remark\n"
                  + "    Where InvitationID=" + lngID + "  And Number>1 \n"
                  + "End\n"
                  + "Else \n"
                  + "Begin\n"
                  + " Insert Into HR_JobInterviews(JobID,InvitationID,Number,InterviewTime,Status,NextInterviewTime,Remark,InvitationUserID,CreateUserID) \n"
                  + "Select JobID,ID,Number+1,@MianTime,@InterviewStatus,"
                  + (ht["@InterviewStatus"].ToString().Equals("2") ? "@NextMianTime" : "Null") + ",@Remark,@InterviewUserID,@UserID From HR_JobInterviews Where ID=" + lngID
                  + " \nUpdate HR_JobInterviews Set NextID=SCOPE_IDENTITY() Where ID=" + lngID + "\n"
                  + "End\n");
                }
                else
                {
                    // Without a next ID the entry is an invitation. Its first round (Number 1) is
                    // updated if it exists or created otherwise, and the invitation's NextID is
                    // pointed at a newly created round.
                    strSql.Append("IF Exists(Select 1 From HR_JobInterviews Where InvitationID=" + lngID + " And Number=1) \n"
                    + "Begin \n"
                    + "    Update HR_JobInterviews Set InterviewTime=@MianTime,InvitationUserID=@InterviewUserID,\n"
                    + "     Status=@InterviewStatus,NextInterviewTime=@NextMianTime,Remark=@Remark\n"
                    + "    Where InvitationID=" + lngID + "  And Number=1 \n"
                    + "End\n"
                    + "Else \n"
                    + "Begin\n"
                    + " Insert Into HR_JobInterviews(JobID,InvitationID,Number,InterviewTime,Status,NextInterviewTime,Remark,InvitationUserID,CreateUserID) \n"
                    + "Select JobID,ID,1,@MianTime,@InterviewStatus,"
                    + (ht["@InterviewStatus"].ToString().Equals("2") ? "@NextMianTime" : "Null") + ",@Remark,@InterviewUserID,@UserID From HR_JobInvitations Where ID=" + lngID
                    + " \nUpdate HR_JobInvitations Set NextID=SCOPE_IDENTITY() Where ID=" + lngID + "\n"
                    + "End\n");
                }
            }
            ht.Add("@UserID", SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            // All entries run as one batch, so the shared parameters give every selected item the
            // same times, status and remark.
            return DataSource.Execute(strSql.ToString(), pl);
        }

        /// <summary>
        /// 拒绝面试
        /// </summary>
        /// <param name="ht">数据集合[CID]</param>
        public ReturnCode Back(Hashtable ht)
        {
            ht.Add("@UserID", SystemUsers.UserID);
            // Deletes only the listed invitations; rounds already created from them are not
            // changed by this statement.
            string strP = "Delete From HR_JobInvitations  \n"
            + "Where ID IN(Select F.F1 From f_splitstr(@CID,',') F ) ";
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            return DataSource.Execute(strP, pl);
        }

        /// <summary>
        /// 根据条件获取面试邀请
        /// </summary>
        /// <param name="Condition">附加条件</param>
        public DataTable Query(string Condition)
        {
            // The union puts invitations with Status 1, reported with InvitationID 0, and
            // interviews with Status 2 into one list. Interviews use their NextInterviewTime as
            // FInterviewTime. Joining B on NextID adds the round that followed each row, if there
            // is one.
            string strP = " Select A.*,U.Name,U.Mobile,U.Station ,\n"
            + "P.ParamValueName StationName,U.BusinessName,B.NextID InterViewID, \n"
            + "B.InterviewTime,B.NextInterviewTime,B.Status,B.Number,B.Remark InterViewRemark,\n"
            + "B.InvitationUserID,U.IsPool,U1.UserName InvitationUserName,P2.ParamValueName InterviewStatusName\n"
            + "From ( \n"
            + "Select A.ID,0 InvitationID,A.JobID,A.NextID,A.InterviewTime FInterviewTime From HR_JobInvitations A WITH(NOLOCK) Where A.Status=1 \n"
            + "Union  \n"
            + "Select A.ID,A.InvitationID,A.JobID,A.NextID,A.NextInterviewTime FInterviewTime From HR_JobInterviews A WITH(NOLOCK) Where A.Status=2 \n"
            + ") A \n"
            + "Left Join HR_JobInterviews B WITH(NOLOCK) On A.NextID=B.ID \n"
            + "Left Join WEB_JobSeeker U WITH(NOLOCK) On A.JobID=U.Id \n"
            + "Left Join System_ParamValue P On P.ParamTypeID='30' And U.Station=P.ParamValue \n"
            + "Left Join System_ParamValue P2 On P2.ParamTypeID='10401002' And B.Status=P2.ParamValue \n"
            + "Left Join System_Users U1 WITH(NOLOCK) On B.InvitationUserID=U1.UserID\n"
            + " Where 1=1 \n";
            // Condition is appended after Where 1=1 and may refer to the aliases A, B, U, P, P2
            // and U1.
            if (!string.IsNullOrEmpty(Condition))
            {
                strP += Condition;
            }
            // Interview rows carry their predecessor's ID in InvitationID. With positive IDs they
            // therefore sort before invitation rows, whose value is 0.
            strP += " Order By A.InvitationID Desc ,A.ID Desc,A.JobID  ";
            DataTable dtNews = new DataTable();
            DataSource.Query(strP, null, dtNews);
            return dtNews;
        }
    }
}
