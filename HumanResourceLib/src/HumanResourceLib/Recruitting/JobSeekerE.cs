/*
 * Carries the CallerNum string and CallTime value as an entity derived from NSEntityBase; each
 * property reads and writes its own private backing field.
 */
using System;

namespace HumanResourceLib.Recruitting
{
	/// <summary>
	/// 名称：JobSeekerE
	/// 描述：求职者实体类
	/// </summary>
	public class JobSeekerE : COSystemLib.Base.NSEntityBase
	{
        private string m_CallerNum;
        private DateTime m_CallTime;

        public string CallerNum 
        {
            get { return m_CallerNum; }
            set { m_CallerNum = value; }
        }

        public DateTime CallTime
        {
            get { return m_CallTime; }
            set { m_CallTime = value; }
        }
	}
}
