/*
 * Fills the permission window's four properties from the command-line arguments and the FacadeURL
 * and LinkType settings, then runs it as the main window.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

namespace ERP.Win.PopedomManage
{
    static class Program
    {
        /// <summary>
        /// 启动权限设置窗体。参数：授权类型（0 操作员，1 组） 操作员或组的Guid
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            UserPopedom form = new UserPopedom();
            // With fewer than two arguments this indexing throws before the window is shown.
            form.GroupOrRight = args[0];
            form.OperatorOrGroupGruid = args[1];
            form.FacadeURL = ConfigurationManager.AppSettings["FacadeURL"];
            form.LinkType = ConfigurationManager.AppSettings["LinkType"];
            Application.Run(form);
        }
    }
}
