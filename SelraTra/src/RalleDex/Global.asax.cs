/*
 * Configures log4net from log4net.config in the application root, then decrypts the
 * ConnectionString app setting and stores it once in the shared SysConfig field at application
 * start. All the other application and session handlers are empty.
 */
using System;
using System.Web;

namespace RalleDex
{
	public class Global : System.Web.HttpApplication
	{
		protected void Application_Start(Object sender, EventArgs e)
		{
            //初始化系统配置
            log4net.Config.XmlConfigurator.Configure(new System.IO.FileInfo(System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, "log4net.config")));
            // When the ConnectionString app setting is absent, the indexer returns null and the
            // ToString call throws, so startup fails.
            COSystemLib.Base.SysConfig.ConnectionString = COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        }
		protected void Session_Start(Object sender, EventArgs e)
		{
	
		}
		protected void Application_BeginRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_Error(Object sender, EventArgs e)
		{

		}

		protected void Session_End(Object sender, EventArgs e)
		{

		}

		protected void Application_End(Object sender, EventArgs e)
		{

		}
	}
}
