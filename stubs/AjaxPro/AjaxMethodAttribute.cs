// Stand-in for AjaxPro's AjaxMethodAttribute and HttpSessionStateRequirement (Ajax.NET
// Professional): marks the methods that the client proxy may call and the session they need.
using System;

namespace AjaxPro
{
    /// <summary>Session state that an Ajax method needs while it runs.</summary>
    public enum HttpSessionStateRequirement
    {
        ReadWrite,
        Read,
        None
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class AjaxMethodAttribute : Attribute
    {
        public AjaxMethodAttribute()
            : this(HttpSessionStateRequirement.None)
        {
        }

        public AjaxMethodAttribute(HttpSessionStateRequirement requireSessionState)
        {
            RequireSessionState = requireSessionState;
        }

        public HttpSessionStateRequirement RequireSessionState { get; private set; }
    }
}
