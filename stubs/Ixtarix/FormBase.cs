// 替代品（stand-in）：Ixtarix 框架的窗体基类，只含 UserPopedom 调用的成员。
using System.Windows.Forms;

namespace Ixtarix.Common.Win
{
    /// <summary>
    /// 业务窗体基类
    /// </summary>
    public class FormBase : Form
    {
        /// <summary>
        /// 后台业务层地址与连接方式，由启动程序设置
        /// </summary>
        public string FacadeURL { get; set; }
        public string LinkType { get; set; }

        /// <summary>
        /// 本窗体所属模块的Guid，权限检查用
        /// </summary>
        protected string rightModelGuid = "";

        public FormBase()
        {
            // 让 ESC 等按键在树、表格或按钮有焦点时也先到达窗体
            this.KeyPreview = true;
        }

        /// <summary>
        /// 以系统统一样式显示提示信息
        /// </summary>
        protected void ShowMessage(string message)
        {
            MessageBox.Show(this, message, "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
