// 替代品（stand-in）：后台业务层的 Remoting 入口，把调用交给以 facadeName 登记的业务对象的同名公有方法。
using System;
using System.Collections;
using System.Reflection;

namespace Ixtarix.RCP.NET
{
    public class FacadeHost : MarshalByRefObject
    {
        private readonly Hashtable facades;

        public FacadeHost(Hashtable facades)
        {
            this.facades = facades;
        }

        public object Invoke(string facadeName, string methodName, Hashtable table)
        {
            object facade = facades[facadeName];
            try
            {
                return facade.GetType().GetMethod(methodName).Invoke(facade, new object[] { table });
            }
            catch (TargetInvocationException ex)
            {
                // 返回业务对象自己的异常，使 Error.Message 说明出错原因
                throw ex.InnerException;
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
