/*
 * Holds the table names SystemUsers builds its SQL from.
 */
namespace COSystemLib.Ado
{
    /// <summary>
    /// 系统表名
    /// </summary>
    public static class SystemTable
    {
        public const string System_Users = "System_Users";
        public const string System_Department = "System_Department";
    }
}
