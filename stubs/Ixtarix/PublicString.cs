// 替代品（stand-in）：Ixtarix 框架的公共变量，只含 UserPopedom 调用的成员。
namespace Ixtarix.Common
{
    public static class PublicString
    {
        /// <summary>
        /// 当前登录用户的Guid，每次调用后台都带上
        /// </summary>
        public static string UserGuid = "";
    }
}
