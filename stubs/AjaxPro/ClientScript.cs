// Stand-in for AjaxPro's client scripts (Ajax.NET Professional): the small core runtime and the
// proxy object written for each registered type.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Web;
using Newtonsoft.Json;

namespace AjaxPro
{
    internal static class ClientScript
    {
        /// <summary>
        /// Core runtime: AjaxPro.invoke(url, method, names, args) posts the named arguments as a JSON
        /// object with the header X-AjaxPro-Method. The argument after the method's own parameters,
        /// when it is a function, is the callback (called with {value, error, request, context}; the
        /// argument after it is the context); without a callback the call is synchronous and returns
        /// that object.
        /// </summary>
        internal const string Core = @"if (typeof AjaxPro == 'undefined') {
var AjaxPro = {
  timeoutPeriod: 15000,
  onError: null,
  namespace: function (name) {
    var o = window, parts = name.split('.');
    for (var i = 0; i < parts.length; i++) { o[parts[i]] = o[parts[i]] || {}; o = o[parts[i]]; }
    return o;
  },
  invoke: function (url, method, names, args) {
    var data = {};
    for (var i = 0; i < names.length; i++) data[names[i]] = (i < args.length && args[i] !== undefined) ? args[i] : null;
    var callback = typeof args[names.length] == 'function' ? args[names.length] : null;
    var context = args.length > names.length + 1 ? args[names.length + 1] : null;
    var xhr = new XMLHttpRequest();
    xhr.open('POST', url, callback != null);
    xhr.setRequestHeader('Content-Type', 'text/plain; charset=utf-8');
    xhr.setRequestHeader('X-AjaxPro-Method', method);
    var done = function () {
      var res = { value: null, error: null, request: xhr, context: context };
      if (xhr.status == 200) {
        try { var r = JSON.parse(xhr.responseText); res.value = r.value; res.error = r.error; }
        catch (e) { res.error = { Message: 'Invalid response: ' + e.message, Type: 'ParseError' }; }
      } else {
        res.error = { Message: 'HTTP ' + xhr.status + ' ' + xhr.statusText, Type: 'HttpError', Status: xhr.status };
      }
      if (res.error != null && typeof AjaxPro.onError == 'function') AjaxPro.onError(res.error, res);
      return res;
    };
    if (callback == null) { xhr.send(JSON.stringify(data)); return done(); }
    xhr.onreadystatechange = function () { if (xhr.readyState == 4) callback(done()); };
    xhr.send(JSON.stringify(data));
    return xhr;
  }
};
}
";

        /// <summary>URL of the handler for the type: ~/ajaxpro/Namespace.Class,Assembly.ashx.</summary>
        internal static string HandlerUrl(Type type)
        {
            string file = "ajaxpro/" + type.FullName + "," + type.Assembly.GetName().Name + ".ashx";
            string appPath = HttpRuntime.AppDomainAppVirtualPath;
            if (string.IsNullOrEmpty(appPath)) return "/" + file;
            return VirtualPathUtility.AppendTrailingSlash(appPath) + file;
        }

        /// <summary>The proxy object Namespace.Class with one function per [AjaxMethod] method.</summary>
        internal static string Proxy(Type type)
        {
            string fullName = type.FullName.Replace('+', '.');
            int dot = fullName.LastIndexOf('.');
            string ns = dot > 0 ? fullName.Substring(0, dot) : null;
            string name = dot > 0 ? fullName.Substring(dot + 1) : fullName;

            StringBuilder sb = new StringBuilder();
            sb.Append("(function () {\n");
            sb.Append("  var ns = ").Append(ns == null ? "window" : "AjaxPro.namespace(" + JsonConvert.ToString(ns) + ")").Append(";\n");
            sb.Append("  var url = ").Append(JsonConvert.ToString(HandlerUrl(type))).Append(";\n");
            sb.Append("  var o = ns[").Append(JsonConvert.ToString(name)).Append("] = ns[").Append(JsonConvert.ToString(name)).Append("] || {};\n");
            sb.Append("  o.url = url;\n");
            HashSet<string> written = new HashSet<string>();
            foreach (MethodInfo method in AjaxMethods(type))
            {
                if (!written.Add(method.Name)) continue;
                List<string> names = new List<string>();
                foreach (ParameterInfo p in method.GetParameters())
                {
                    if (p.ParameterType == typeof(HttpContext)) continue;
                    names.Add(p.Name);
                }
                sb.Append("  o[").Append(JsonConvert.ToString(method.Name)).Append("] = function () { return AjaxPro.invoke(url, ")
                  .Append(JsonConvert.ToString(method.Name)).Append(", ").Append(JsonConvert.SerializeObject(names))
                  .Append(", arguments); };\n");
            }
            sb.Append("})();\n");
            return sb.ToString();
        }

        internal static IEnumerable<MethodInfo> AjaxMethods(Type type)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            {
                if (method.GetCustomAttributes(typeof(AjaxMethodAttribute), true).Length > 0)
                    yield return method;
            }
        }
    }
}
