// 替代品（stand-in）：ERP 后台服务。在 App.config 的 FacadeURL 所指的本机端口上以 .NET Remoting 提供 PopedomManage1，直到进程被结束。
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using Ixtarix.RCP.NET;

namespace ERP.Server.PopedomManage
{
    public static class Program
    {
        public static void Main()
        {
            Uri url = new Uri(ConfigurationManager.AppSettings["FacadeURL"]);
            Serve(url, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Popedom.xml"));
            Console.WriteLine("PopedomManage1 服务已启动：" + url);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// 在 url 的本机端口上发布以 dataPath 为数据的 PopedomManage1，返回发布的入口；同一进程只注册一次通道
        /// </summary>
        public static FacadeHost Serve(Uri url, string dataPath)
        {
            if (ChannelServices.GetChannel("tcp") == null)
            {
                Hashtable properties = new Hashtable();
                properties["port"] = url.Port;
                properties["bindTo"] = "127.0.0.1";
                ChannelServices.RegisterChannel(new TcpChannel(properties, null, null), false);
            }
            Hashtable facades = new Hashtable();
            facades["PopedomManage1"] = new PopedomManage1(dataPath);
            FacadeHost host = new FacadeHost(facades);
            RemotingServices.Marshal(host, url.AbsolutePath.Trim('/'));
            return host;
        }
    }
}
