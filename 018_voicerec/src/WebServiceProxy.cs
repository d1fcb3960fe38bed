using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Net;
using System.Reflection;
using System.Web.Services.Description;
using Microsoft.CSharp;

namespace voice_rec
{
    /// <summary>
    /// 动态调用WebService：读取 WSDL，生成并编译代理类，再按方法名调用。
    /// </summary>
    public class WebServiceProxy
    {
        private string wsurl;
        private string methodname;

        public WebServiceProxy(string url, string method)
        {
            wsurl = url;
            methodname = method;
        }

        public object ExecuteQuery(string method, object[] args)
        {
            WebClient wc = new WebClient();
            ServiceDescription sd;
            using (Stream stream = wc.OpenRead(wsurl))
            {
                sd = ServiceDescription.Read(stream);
            }
            ServiceDescriptionImporter sdi = new ServiceDescriptionImporter();
            sdi.AddServiceDescription(sd, "", "");
            CodeNamespace cn = new CodeNamespace("voice_rec.WebServiceProxyCode");
            CodeCompileUnit ccu = new CodeCompileUnit();
            ccu.Namespaces.Add(cn);
            sdi.Import(cn, ccu);

            CompilerParameters cplist = new CompilerParameters();
            cplist.GenerateExecutable = false;
            cplist.GenerateInMemory = true;
            cplist.ReferencedAssemblies.Add("System.dll");
            cplist.ReferencedAssemblies.Add("System.XML.dll");
            cplist.ReferencedAssemblies.Add("System.Web.Services.dll");
            cplist.ReferencedAssemblies.Add("System.Data.dll");
            CompilerResults cr = new CSharpCodeProvider().CompileAssemblyFromDom(cplist, ccu);
            if (cr.Errors.HasErrors)
            {
                throw new Exception(cr.Errors[0].ToString());
            }
            Type t = cr.CompiledAssembly.GetType("voice_rec.WebServiceProxyCode." + sd.Services[0].Name, true, true);
            object obj = Activator.CreateInstance(t);
            MethodInfo mi = t.GetMethod(method);
            return mi.Invoke(obj, args);
        }
    }
}
