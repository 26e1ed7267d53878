// 替代品（stand-in）：Ixtarix 框架经 .NET Remoting 调用后台业务层的访问器，只含 UserPopedom 调用的成员。
using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace Ixtarix.RCP.NET
{
    public class NetAccesser
    {
        private static readonly object channelLock = new object();
        private readonly string facadeURL;

        public bool HasError { get; private set; }
        public Exception Error { get; private set; }

        public NetAccesser(string facadeURL, string linkType)
        {
            this.facadeURL = facadeURL;
            lock (channelLock)
            {
                // 每个进程只注册一次客户端通道；同进程的服务端可能已注册
                if (linkType == "Tcp" && ChannelServices.GetChannel("tcp") == null)
                {
                    ChannelServices.RegisterChannel(new TcpChannel(), false);
                }
            }
        }

        /// <summary>
        /// 调用后台业务层 facadeName 的 methodName 方法；出错时 HasError 为 true，Error 为异常，返回 null
        /// </summary>
        public object DoPostBack(string facadeName, string userGuid, string methodName, Hashtable table)
        {
            try
            {
                FacadeHost host = (FacadeHost)Activator.GetObject(typeof(FacadeHost), facadeURL);
                object result = host.Invoke(facadeName, methodName, table);
                HasError = false;
                Error = null;
                return result;
            }
            catch (Exception ex)
            {
                HasError = true;
                Error = ex;
                return null;
            }
        }
    }
}
