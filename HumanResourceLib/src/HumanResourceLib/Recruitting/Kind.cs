/*
 * Manages the recruiting kind hierarchy stored in WEB_ResourceKind: it reads kinds filtered by
 * department rights, by per-user power lists or by flag, saves, disables and deletes them, and
 * fills web list controls. Reads are built as T-SQL text and run through DataSource, while saves
 * and status changes go through stored procedures fed by Hashtable parameters and report a
 * ReturnCode. Query can prefix the batch from GetUserGroupID so @GroupID is declared before its
 * WHERE clause uses it. The tree overload of KdSelect flattens kTree into the shared kList through
 * addTree, clearing it first.
 */
using System;
using System.Web.UI.WebControls;
using System.Data;
using System.Text;
using System.Collections;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Business;

namespace HumanResourceLib.Recruitting
{
	/// <summary>
	/// 名称：Kind
	/// 描述：招聘类别管理类
	/// </summary>
	public class Kind
	{
		// 树
		private KindTree kTree = new KindTree();
		// 存放求职者类别
		private ArrayList kList = new ArrayList();

		public Kind()
		{
		}

		#region 求职者类别查询,排序
		/// 类别查询，取根类系
		public DataTable Query(string Condition)
		{
			// Passes flag 0 and isCommon 0, so the shared-department filter applies unless the
			// group override in the three-argument overload switches it.
			return Query(Condition , 0, 0);
		}

		/// <summary>
		/// 取得当前用户归属部门ID或公共部门ID，并将ID编写成SQL代码返回
		/// </summary>
		/// <param name="isCommon">为1时，读取公共部门ID，不为前者值时读取当前用户归属部门ID</param>
		/// <returns></returns>
		private string GetUserGroupID(int isCommon)
		{
            // Returns a T-SQL fragment, not a value: it declares @GroupID and fills it, and it
            // must run in the same batch as the query that reads @GroupID.
            StringBuilder sqlstr = new StringBuilder();
            String groupid = string.Empty;
            sqlstr.AppendLine("DECLARE @GroupID VARCHAR(100)");
            if (isCommon == 1)
            {
                // With isCommon 1 the group comes from system parameter 10050503 and is written
                // into the SQL as a quoted literal.
                groupid = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("10050503","1"));
                sqlstr.AppendLine("SELECT @GroupID = '" + groupid + "'");
            }
            else 
            {
                sqlstr.AppendLine("SELECT @GroupID="
                   + "OwnerGroupID"
                   + " FROM dbo.System_Users WITH(NOLOCK)"
                   + " WHERE UserID=" + SystemUsers.UserID);
               
                // Leaves @GroupID as an empty string when the user row is missing or has no
                // OwnerGroupID, so the later IN(@GroupID,'') then matches only ungrouped kinds.
                sqlstr.AppendLine("SELECT @GroupID = ISNULL(@GroupID,'')");
            }
            return sqlstr.ToString();
        }

        /// <summary>
        /// 类别查询，取根类系
        /// </summary>
        /// <param name="Condition">查询条件</param>
        /// <param name="flag">为1时，表示内部版，权限范围按部门树权限获取</param>
        public DataTable Query(string Condition, int flag, int isCommon)
		{
            string Sql = @"select OwnerGroupID from System_Users with (nolock) where UserID= " + SystemUsers.UserID;
            DataSet ds = new DataSet();
            DataSource.Query(Sql, ds);
            // Expects a System_Users row for the current user and reads the first column of its
            // first row.
            string groupid = PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);
            // For this one fixed group ID, the caller's flag and isCommon are overridden to
            // internal mode with the user's own group.
            if (groupid == "4651321")
            {
                flag = 1;
                isCommon = 0;
            }

            StringBuilder sqlstr = new StringBuilder();
            //如果为内部版，设置变量@GroupID
            if (flag == 1)
            {
                sqlstr.AppendLine(GetUserGroupID(isCommon));
            }
			sqlstr.AppendLine("Select A.*,B.KindName ParentName,d.DepartmentName AS GroupName ");
			sqlstr.AppendLine("FROM WEB_ResourceKind A WITH(NOLOCK) ");
            // Rows whose parent is '01000000' get no parent join, so their ParentName is NULL.
            sqlstr.AppendLine("left join WEB_ResourceKind B WITH(NOLOCK) on A.Parent=B.KindID and A.parent<>'01000000' ");
            //左连接UserDepartmentRight判定用户是否属于该人力资源类别所属部门
            sqlstr.AppendLine("LEFT JOIN System_UserDepartmentRight c WITH(NOLOCK) ON c.UserID=" + SystemUsers.UserID + " and c.DepartmentID=a.GroupID");
            sqlstr.AppendLine("LEFT JOIN dbo.System_Department d WITH(NOLOCK) ON d.DepartmentID=a.GroupID");
			sqlstr.AppendLine("WHERE 1=1 ");
			if(!String.IsNullOrEmpty(Condition))
            {
                // Condition is appended as raw SQL after WHERE 1=1, so it must begin with AND or
                // OR.
                sqlstr.AppendLine(Condition);
            }
            //根据flag内部版还是共享版来确定部门条件
            if (flag == 1)
            {
               // Internal mode keeps kinds in @GroupID plus kinds with no group; with @GroupID
               // '12', kinds with GroupID 12, NULL or '' pass.
               sqlstr.AppendLine("AND ISNULL(a.GroupID,'') IN(@GroupID,'')");
            }
            else
            {
                // Shared mode keeps ungrouped kinds and kinds whose department the user has a
                // right row for.
                sqlstr.AppendLine("AND (ISNULL(a.GroupID,'')='' OR c.ID IS NOT NULL)");
            }

			sqlstr.AppendLine("Order By a.OrderStr, A.AncestorID, A.KindID ");
			DataTable sTable = new DataTable();
			DataSource.Query(sqlstr.ToString(), null, sTable);
			return sTable;
		}

        /// 类别查询，取根类系，按具有权限的用户ID
        public DataTable QuerybyPower(string Condition)
        {
            // Wrapping PowerUsersID in commas makes the LIKE match whole IDs: user 5 matches
            // ',3,5,' but not ',15,'. An empty list opens the kind to every user.
            string sqlstr = "Select A.*  From WEB_ResourceKind A WITH(NOLOCK) \nWhere 1=1  and  ( ','+A.PowerUsersID+',' like  '%,"
                + PublicFuction.CNullToStr(SystemUsers.UserID) + ",%'  or  isnull(A.PowerUsersID,'')='' ) \n";
            // User 1 drops the power filter entirely and sees all kinds.
            if (SystemUsers.UserID == 1)
            {
                sqlstr = "Select A.*  From WEB_ResourceKind A \n Where 1=1 \n";
            }

            // Condition is appended raw after the filter, so it must start with AND or OR.
            if (!String.IsNullOrEmpty(Condition))
                sqlstr += Condition;
            sqlstr += " Order By A.KindID ";
            DataTable sTable = new DataTable();
            DataSource.Query(sqlstr, null, sTable);
            return sTable;
        }

		//查询类别，按标志筛选
		public DataTable QueryKind(string Flag)
		{
                  // Layer>0 excludes the root; names get '--' at layer 2 and '----' at layer 3 so
                  // the list reads as a tree.
                  string sqlstr = " Select ID,Kindid,case when layer = 2 then '--'+kindname when layer = 3 then '----'+kindname else kindname end KindName,Parent,Layer,IsLeaf,Flag,pageUrl,CompanyID,AncestorID,AncestorName From WEB_ResourceKind WITH(NOLOCK) Where \n Layer>0 \n";
                // Only '1' and '2' add a Flag filter; '3', null and any other value return every
                // kind.
                switch (Flag)
                {
                    case "1":
                        sqlstr = sqlstr + " And Flag=1 \n";
                        break;
                    case "2":
                        sqlstr = sqlstr + " And Flag=2 \n";
                        break;
                    case "3":
                        //求职信息
                        break;
                    default:
                        break;
                }
                    sqlstr = sqlstr + " Order By OrderStr,AncestorID,KindID  \n";
            DataTable sTable = new DataTable();
            DataSource.Query(sqlstr, null, sTable);
            return sTable;
		}

		//禁用类别,禁用后的数据就不显示在查询条件里,因为类别已经被禁用
        public ReturnCode SetStatus(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                // Every Hashtable key becomes a parameter of WEB_ResourceKind_StatusSet, so keys
                // must match the procedure's parameter names.
                ParameterList myPl = PublicFunction.Hashtable2Pl(ht);
                DataTable returnDt = new DataTable();
                rc = DataSource.RunProc("WEB_ResourceKind_StatusSet", myPl, returnDt);
                // Data2Code fills rc from the result table the procedure returns.
                rc = PublicFunction.Data2Code(returnDt, ref rc);
                myPl.clareParameters();
            }
            catch (Exception E)
            {
                // Any exception becomes code -100 with its message, so callers get a ReturnCode
                // rather than an exception.
                rc.Code = -100;
                rc.Summary = E.Message;
            }
            return rc;
        }

		//保存类别
		public ReturnCode Save(Hashtable ht)
		{
			// Adds to the caller's Hashtable; Hashtable.Add throws if @UserID is already present,
			// and this method does not catch exceptions.
			ht.Add("@UserID", SystemUsers.UserID);
			ParameterList myPl = PublicFunction.Hashtable2Pl(ht); 
			ReturnCode rc = new ReturnCode();
            DataTable returnDt = new DataTable();
			rc = DataSource.RunProc("WEB_ResourceKind_Save", myPl, returnDt);
			PublicFunction.Data2Code(returnDt, ref rc);
			return rc;
		}

		//删除前验证，看该类别及其子类别下是否存在资源
		public bool CheckDel(long ID)
		{
            // Looks up the KindID for ID, then counts resources in that kind or any descendant. A
            // kind matches when @KindID appears as a '|'-bounded segment of AncestorID plus its
            // own KindID; with AncestorID '|1|4|' and KindID 9, '|1|4|9|' matches @KindID 4 or 9.
            string sql = "Declare @KindID varchar(20) \nSelect @KindID=Convert(varchar(20),KindID) From WEB_ResourceKind WITH(NOLOCK) Where ID=" + ID
						+ " \n Select Count(*) As UserCount From WEB_Resource A WITH(NOLOCK) Where A.KindID IN( \n  Select KindID From WEB_ResourceKind WITH(NOLOCK) Where AncestorID+Convert(varchar(20),KindID)+'|' Like '%|'+@KindID+'|%' \n  ) ";
			DataTable dt=new DataTable();
			DataSource.Query(sql,null,dt);
			// Returns true when resources exist, and also when no row comes back, so an unreadable
			// result counts as 'has resources'.
			if(dt!=null && dt.Rows.Count>0)
			{
				return PublicFuction.CNullToInt(dt.Rows[0]["UserCount"])>0 ? true : false;
			}
			else{
				return true;
			}
		}

		public ReturnCode Del(long Id)
		{
            // Starts #temp1 with the kind's KindID. Each pass from the kind's layer up to the
            // deepest layer adds the children of everything already in #temp1, so all descendants
            // get collected. Rows gathered in earlier passes are added again each time, hence
            // DISTINCT in the delete. No resource check happens here; CheckDel is separate.
            string cmdText = " declare @curlayer int \n declare @maxlayer int \n select @curlayer=ISNULL(layer,0) from WEB_ResourceKind where  id=" + Convert.ToString(Id)
                + "\n select @maxlayer=ISNULL(max(layer),0) from WEB_ResourceKind \n select KindID into #temp1   from WEB_ResourceKind where  id=" + Convert.ToString(Id)
                + "\n while @curlayer<=@maxlayer \n begin \n insert into #temp1 (KindID) (select KindID from WEB_ResourceKind where Parent in(select KindID from #temp1)) \n select @curlayer=@curlayer+1 \n end \n delete WEB_ResourceKind where KindID in (select DISTINCT  KindID from #temp1)\n DROP Table #temp1 ";

			return DataSource.Execute(cmdText, null);	
		}

		/// <summary>
		/// 招聘类别下拉框绑定
		/// </summary>
		/// <param name="ddlTmp"></param>
		/// <param name="General"></param>
        public void KdSelect(ListControl ddlTmp, string General, string Flag)
		{
            // Item text is AncestorName when present, otherwise the indented KindName from
            // QueryKind; the value is KindID.
            DataTable Dt = QueryKind(Flag);
			for (int i=0;i<Dt.Rows.Count;i++)
			{
				ddlTmp.Items.Add(new ListItem(Dt.Rows[i]["AncestorName"].ToString().Equals(string.Empty)?Dt.Rows[i]["KindName"].ToString():Dt.Rows[i]["AncestorName"].ToString() 
					, Dt.Rows[i]["KindID"].ToString()));
			}

			// Only drop-down lists get the placeholder '---请选择---' with value 0, appended after
			// the kinds.
			if(ddlTmp is DropDownList)
			{
				if(General!=null && General!="")
				{
					// A matching General value becomes the selection; otherwise the placeholder is
					// selected. ClearSelection comes first because a DropDownList cannot have two
					// selected items.
					ListItem li=ddlTmp.Items.FindByValue(General);
					if(li!=null)
					{
						ddlTmp.ClearSelection();
						ddlTmp.Items.Add(new ListItem("---请选择---","0"));	
						li.Selected=true;
					}
					else
					{
						ddlTmp.Items.Add(new ListItem("---请选择---","0"));	
						ddlTmp.SelectedIndex=ddlTmp.Items.Count-1;	
					}
				}
				else
				{
					ddlTmp.Items.Add(new ListItem("---请选择---","0"));	
					ddlTmp.SelectedIndex=ddlTmp.Items.Count-1;	
				}			
			}
		}

		/// <summary>
		/// 树型类别下拉框绑定
		/// </summary>
		/// <param name="ddlTmp"></param>
		/// <param name="General"></param>
		public void KdSelect(ListControl ddlTmp, string General)
		{
			// kList is a field shared across calls, so it is cleared before each flattening to
			// avoid duplicates.
			kList.Clear();
			for(int i = 0; i < kTree.Root.Childs.Length; i++)
			{
				addTree(kTree.Root.Childs[i]);
			}

			foreach(KindItem kd in kList)
			{
				if(kd.Layer > 0)
				{
					ListItem li = new ListItem();
					if(kd.Layer == 1)
					{
						li.Text = kd.KindName.ToString();
					}
					else
					{
						string ListName = "";
						// Adds '--' for each layer above 1: layer 2 gets '--' and layer 3 gets
						// '----'.
						for(int i = 2; i <= kd.Layer; i++)
						{
							ListName += "--";
						}
						li.Text = ListName + kd.KindName.ToString();;
					}
					li.Value = kd.KindId.ToString();
					ddlTmp.Items.Add(li);
				}
			}

			// Same placeholder and selection rules as the flag-based overload.
			if(ddlTmp is DropDownList)
			{
				if(General!=null && General!="")
				{
					ListItem li=ddlTmp.Items.FindByValue(General);
					if(li != null)
					{
						ddlTmp.ClearSelection();
						ddlTmp.Items.Add(new ListItem("---请选择---","0"));	
						li.Selected=true;
					}
					else
					{
						ddlTmp.Items.Add(new ListItem("---请选择---","0"));	
						ddlTmp.SelectedIndex=ddlTmp.Items.Count-1;	
					}
				}
				else
				{
					ddlTmp.Items.Add(new ListItem("---请选择---","0"));	
					ddlTmp.SelectedIndex=ddlTmp.Items.Count-1;	
				}			
			}
		}

		/// <summary>
		/// Preorder walk, so each item lands in kList before its children and the list keeps tree
		/// order.
		/// </summary>
		public void addTree(KindItem item)
		{
			kList.Add(item);
			for(int j = 0; j < item.Childs.Length; j++)
			{
				addTree(item.Childs[j]);
			}
		}
		#endregion

        #region 取得类别名称
        /// <summary>
        /// 取得类别名称
        /// </summary>
        /// <param name="kindID">类别ID</param>
        /// <returns>类别名称</returns>
        public string GetNameByKind(string kindID)
        {
            string ret = string.Empty;
            // With one parameter, IN(@KindID) matches only the single exact KindID; the method
            // returns the first KindName found, or an empty string when there is none.
            string sql = " SELECT KindName FROM WEB_ResourceKind WHERE KindID IN(@KindID) ";

            Hashtable ht = new Hashtable();
            ht.Add("@KindID", kindID);
            ParameterList myPl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            DataSource.Query(sql, myPl, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    ret = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }

            return ret;
        } 
        #endregion
    }
}
