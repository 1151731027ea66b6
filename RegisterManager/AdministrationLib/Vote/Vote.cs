/*
 * Reads and records web votes. Settings and options come from Vote_Info and Vote_Item, and each
 * support is one Vote_Record row keyed by option and voter identifier (figerID). Counts are always
 * computed from those rows rather than stored, apart from the visit counter PopCount. SuppVote
 * checks only the voting window and duplicate support; GetItemCount reports the per-voter limit
 * MaxCount and the voter's supports, for a caller to compare before calling SuppVote.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace AdministrationLib.Vote
{
    /// <summary>
    /// 网上投票：投票（Vote_Info，VoteMark 投票人标识方式 0 页面传入 1 IP 2 Cookie，MaxCount 每人最多支持的选项数）、
    /// 选项（Vote_Item，PopCount 人气）、支持记录（Vote_Record，每人每项一条）
    /// </summary>
    public class Vote
    {
        /// <summary>投票资料</summary>
        public DataTable GetVoteInfo(int voteID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@VoteID", voteID);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Vote_Info Where ID=@VoteID", pl, dt);
            return dt;
        }

        /// <summary>投票设置（投票人标识方式 VoteMark、每人限投 MaxCount、起止时间）</summary>
        public DataTable GetVoteIndex(int voteID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@VoteID", voteID);
            DataTable dt = new DataTable();
            DataSource.Query("Select ID,VoteMark,MaxCount,BeginDate,EndDate,IsStatus From Vote_Info Where ID=@VoteID", pl, dt);
            return dt;
        }

        /// <summary>选项列表：带票数 VoteCount、该投票人是否已支持 IsSupp 及投票的起止时间</summary>
        public DataTable GetItemList(int voteID, string figerID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@VoteID", voteID);
            // A null voter becomes "", so IsSupp compares with an empty identifier instead of
            // NULL. VoteCount counts every voter's rows, while IsSupp counts only this voter's
            // rows for the option.
            pl.addParameter("@FigerID", figerID ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query(@"Select I.*,V.BeginDate,V.EndDate,V.IsStatus,
                (Select Count(1) From Vote_Record R Where R.ItemID=I.ID) VoteCount,
                (Select Count(1) From Vote_Record R Where R.ItemID=I.ID And R.FigerID=@FigerID) IsSupp
                From Vote_Item I Inner Join Vote_Info V On V.ID=I.VoteID Where I.VoteID=@VoteID Order By I.OrderID,I.ID", pl, dt);
            return dt;
        }

        /// <summary>支持一项：在投票时间内且未支持过时记一票，返回 1；已支持返回 0；不在投票时间返回 -1</summary>
        public int SuppVote(int voteID, int itemID, string figerID)
        {
            ParameterList pl = ItemParams(voteID, itemID, figerID);
            DataTable dt = new DataTable();
            // Both ends of the window are inclusive and are compared with the database server's
            // clock. IsStatus is not checked here.
            DataSource.Query(@"Select Count(1) From Vote_Info Where ID=@VoteID And BeginDate<=getdate() And EndDate>=getdate()", pl, dt);
            if (dt.Rows.Count == 0 || PublicFuction.CNullToInt(dt.Rows[0][0]) == 0) return -1;
            dt = new DataTable();
            // The existence check and the insert run in one batch: it returns 0 when this voter
            // already supports the option, and otherwise inserts and returns 1. The duplicate
            // check is per option and voter.
            DataSource.Query(@"If Exists(Select 1 From Vote_Record Where ItemID=@ItemID And FigerID=@FigerID) Select 0
                Else Begin Insert Into Vote_Record(VoteID,ItemID,FigerID,CreateDate) Values(@VoteID,@ItemID,@FigerID,getdate()); Select 1 End", pl, dt);
            // No returned row is reported as -1, the same value as "outside the window".
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : -1;
        }

        /// <summary>取消支持，返回取消的票数</summary>
        public int CancelVote(int voteID, int itemID, string figerID)
        {
            DataTable dt = new DataTable();
            // @@ROWCOUNT after the delete gives the number of rows removed, which is 0 when the
            // voter never supported the option.
            DataSource.Query("Delete From Vote_Record Where VoteID=@VoteID And ItemID=@ItemID And FigerID=@FigerID; Select @@ROWCOUNT", ItemParams(voteID, itemID, figerID), dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>某项的票数 VoteCount</summary>
        public DataTable GetVoteCount(int voteID, int itemID)
        {
            DataTable dt = new DataTable();
            // A null figerID is fine here, because this query does not use @FigerID.
            DataSource.Query("Select Count(1) VoteCount From Vote_Record Where VoteID=@VoteID And ItemID=@ItemID", ItemParams(voteID, itemID, null), dt);
            return dt;
        }

        /// <summary>访问某项的网址：人气加一，返回新的人气</summary>
        public int VisitVote(int voteID, int itemID, string figerID)
        {
            DataTable dt = new DataTable();
            // A null PopCount counts as 0, so the first visit returns 1. If the option is not in
            // this vote, nothing is updated and 0 is returned.
            DataSource.Query("Update Vote_Item Set PopCount=IsNull(PopCount,0)+1 Where ID=@ItemID And VoteID=@VoteID; Select PopCount From Vote_Item Where ID=@ItemID And VoteID=@VoteID",
                ItemParams(voteID, itemID, figerID), dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>选项属于该投票时返回一行：每人限投 MaxCount，该投票人已支持的项数 Num</summary>
        public DataTable GetItemCount(int voteID, int itemID, string figerID)
        {
            DataTable dt = new DataTable();
            // The inner join returns no row when the option is not in the vote. Num counts this
            // voter's supports across all options of the vote.
            DataSource.Query(@"Select V.MaxCount,(Select Count(1) From Vote_Record R Where R.VoteID=V.ID And R.FigerID=@FigerID) Num
                From Vote_Info V Inner Join Vote_Item I On I.VoteID=V.ID Where V.ID=@VoteID And I.ID=@ItemID", ItemParams(voteID, itemID, figerID), dt);
            return dt;
        }

        /// <summary>
        /// Builds the same three parameters for every option query, and queries ignore the ones
        /// they do not use. A null voter becomes "" so that it compares like a value.
        /// </summary>
        private static ParameterList ItemParams(int voteID, int itemID, string figerID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@VoteID", voteID);
            pl.addParameter("@ItemID", itemID);
            pl.addParameter("@FigerID", figerID ?? string.Empty);
            return pl;
        }
    }
}
