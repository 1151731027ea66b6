// Stand-in for AjaxPro.AjaxHandlerFactory (Ajax.NET Professional): serves ~/ajaxpro/Type,Assembly.ashx.
// GET answers the client proxy script; POST calls the [AjaxMethod] method named by the header
// X-AjaxPro-Method with the JSON object of the request body as its arguments, and answers
// {"value": ..., "error": null} or {"value": null, "error": {"Message": ..., "Type": ...}}.
// The session the request gets follows the method's HttpSessionStateRequirement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.SessionState;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AjaxPro
{
    public class AjaxHandlerFactory : IHttpHandlerFactory
    {
        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            // A GET for core.ashx or prototype.ashx usually resolves to no type here and gets a
            // 404, unlike AjaxPro, which serves those runtime scripts. This stub instead writes
            // the core script ahead of every type's proxy.
            Type type = ResolveType(context.Request.FilePath);
            if (string.Equals(requestType, "POST", StringComparison.OrdinalIgnoreCase))
            {
                string methodName = context.Request.Headers["X-AjaxPro-Method"];
                MethodInfo[] methods = type == null || string.IsNullOrEmpty(methodName) ? new MethodInfo[0] : FindMethods(type, methodName);
                HttpSessionStateRequirement session = HttpSessionStateRequirement.None;
                if (methods.Length > 0)
                {
                    AjaxMethodAttribute attr = (AjaxMethodAttribute)methods[0].GetCustomAttributes(typeof(AjaxMethodAttribute), true)[0];
                    session = attr.RequireSessionState;
                }
                switch (session)
                {
                    case HttpSessionStateRequirement.ReadWrite: return new AjaxSessionHandler(type, methodName, methods);
                    case HttpSessionStateRequirement.Read: return new AjaxReadOnlySessionHandler(type, methodName, methods);
                    default: return new AjaxHandler(type, methodName, methods);
                }
            }
            return new AjaxProxyHandler(type);
        }

        public void ReleaseHandler(IHttpHandler handler)
        {
        }

        /// <summary>The type named by the file part of .../ajaxpro/Full.Type.Name,Assembly.ashx.</summary>
        internal static Type ResolveType(string filePath)
        {
            string file = VirtualPathUtility.GetFileName(filePath ?? "");
            if (file == null || !file.EndsWith(".ashx", StringComparison.OrdinalIgnoreCase)) return null;
            file = HttpUtility.UrlDecode(file.Substring(0, file.Length - 5));
            int comma = file.IndexOf(',');
            string typeName = comma >= 0 ? file.Substring(0, comma).Trim() : file.Trim();
            string assemblyName = comma >= 0 ? file.Substring(comma + 1).Trim() : null;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assemblyName != null && !string.Equals(asm.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase))
                    continue;
                Type t = asm.GetType(typeName, false) ?? asm.GetType(NestedName(typeName), false);
                if (t != null) return t;
            }
            if (assemblyName != null)
            {
                try
                {
                    return Type.GetType(typeName + ", " + assemblyName, false);
                }
                catch (IOException)
                {
                    return null;
                }
            }
            return null;
        }

        // The proxy writes nested types with '.', reflection names them with '+'.
        private static string NestedName(string typeName)
        {
            int dot = typeName.LastIndexOf('.');
            return dot > 0 ? typeName.Substring(0, dot) + "+" + typeName.Substring(dot + 1) : typeName;
        }

        internal static MethodInfo[] FindMethods(Type type, string name)
        {
            List<MethodInfo> found = new List<MethodInfo>();
            foreach (MethodInfo m in ClientScript.AjaxMethods(type))
                if (m.Name == name) found.Add(m);
            return found.ToArray();
        }
    }

    /// <summary>Answers GET with the core runtime and the type's proxy script.</summary>
    internal class AjaxProxyHandler : IHttpHandler
    {
        private readonly Type type;

        public AjaxProxyHandler(Type type)
        {
            this.type = type;
        }

        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            HttpResponse response = context.Response;
            if (type == null)
            {
                response.StatusCode = 404;
                response.ContentType = "text/plain";
                response.Write("AjaxPro: unknown type");
                return;
            }
            response.ContentType = "application/x-javascript";
            response.ContentEncoding = Encoding.UTF8;
            response.Cache.SetCacheability(HttpCacheability.NoCache);
            response.Write(ClientScript.Core);
            response.Write(ClientScript.Proxy(type));
        }
    }

    /// <summary>Calls an [AjaxMethod] method (no session state).</summary>
    internal class AjaxHandler : IHttpHandler
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        private readonly Type type;
        private readonly string methodName;
        private readonly MethodInfo[] methods;

        public AjaxHandler(Type type, string methodName, MethodInfo[] methods)
        {
            this.type = type;
            this.methodName = methodName;
            this.methods = methods;
        }

        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            HttpResponse response = context.Response;
            response.ContentType = "application/json";
            response.ContentEncoding = Encoding.UTF8;
            response.Cache.SetCacheability(HttpCacheability.NoCache);

            object value;
            try
            {
                value = Invoke(context);
            }
            catch (Exception ex)
            {
                Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                response.Write(JsonConvert.SerializeObject(new
                {
                    value = (object)null,
                    error = new { Message = inner.Message, Type = inner.GetType().FullName }
                }, Settings));
                return;
            }
            response.Write(JsonConvert.SerializeObject(new { value = value, error = (object)null }, Settings));
        }

        private object Invoke(HttpContext context)
        {
            if (type == null) throw new InvalidOperationException("AjaxPro: unknown type " + context.Request.FilePath);
            if (string.IsNullOrEmpty(methodName)) throw new InvalidOperationException("AjaxPro: the X-AjaxPro-Method header is missing.");
            if (methods.Length == 0) throw new MissingMethodException(type.FullName, methodName);

            JObject args = ReadArguments(context.Request);
            MethodInfo method = Choose(args);
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                values[i] = Convert(parameters[i], args, context);

            object target = method.IsStatic ? null : Activator.CreateInstance(type);
            return method.Invoke(target, values);
        }

        private static JObject ReadArguments(HttpRequest request)
        {
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            if (string.IsNullOrWhiteSpace(body)) return new JObject();
            JToken token = JToken.Parse(body);
            JObject obj = token as JObject;
            if (obj == null) throw new ArgumentException("AjaxPro: the request body must be a JSON object of the arguments.");
            return obj;
        }

        // Of several methods of that name, the one whose parameter names match the arguments sent.
        private MethodInfo Choose(JObject args)
        {
            if (methods.Length == 1) return methods[0];
            MethodInfo best = methods[0];
            int bestScore = -1;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                int score = 0;
                foreach (ParameterInfo p in ps)
                    if (args.Property(p.Name) != null) score++;
                if (ps.Length == args.Count) score += 1000;
                if (score > bestScore)
                {
                    best = m;
                    bestScore = score;
                }
            }
            return best;
        }

        private static object Convert(ParameterInfo parameter, JObject args, HttpContext context)
        {
            Type t = parameter.ParameterType;
            if (t == typeof(HttpContext)) return context;
            JProperty prop = args.Property(parameter.Name) ?? FindIgnoreCase(args, parameter.Name);
            JToken token = prop == null ? null : prop.Value;
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
            {
                if (parameter.HasDefaultValue) return parameter.DefaultValue;
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(string) && token.Type != JTokenType.String && (token is JContainer))
                return token.ToString(Formatting.None);
            try
            {
                return token.ToObject(t);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("AjaxPro: argument " + parameter.Name + " cannot be read as " + t.Name + ": " + ex.Message, ex);
            }
        }

        private static JProperty FindIgnoreCase(JObject args, string name)
        {
            foreach (JProperty p in args.Properties())
                if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) return p;
            return null;
        }
    }

    /// <summary>Calls a method marked HttpSessionStateRequirement.ReadWrite.</summary>
    internal class AjaxSessionHandler : AjaxHandler, IRequiresSessionState
    {
        public AjaxSessionHandler(Type type, string methodName, MethodInfo[] methods)
            : base(type, methodName, methods)
        {
        }
    }

    /// <summary>Calls a method marked HttpSessionStateRequirement.Read.</summary>
    internal class AjaxReadOnlySessionHandler : AjaxHandler, IReadOnlySessionState
    {
        public AjaxReadOnlySessionHandler(Type type, string methodName, MethodInfo[] methods)
            : base(type, methodName, methods)
        {
        }
    }
}
