// 替代品（stand-in）：Ixtarix 框架的权限检查，通过后台 PopedomManage1 查询，不给固定答案。
using System;
using System.Collections;
using System.Data;
using Ixtarix.RCP.NET;

namespace Ixtarix.Common.Win
{
    public static class CheckRight
    {
        /// <summary>
        /// 用户在模块上是否有名为 rightText 的权限：取模块的权限名称与该用户自己保存的权限值，
        /// 看同一位置上的值是否为1
        /// </summary>
        public static bool GetRightValue(NetAccesser accesser, string userGuid, string rightModelGuid, string rightText)
        {
            Hashtable tableGrid = new Hashtable();
            tableGrid.Add("Guid", rightModelGuid);
            DataSet dsGrid = accesser.DoPostBack("PopedomManage1", userGuid, "DsGrid", tableGrid) as DataSet;

            Hashtable tableValue = new Hashtable();
            tableValue.Add("GroupOrRight", "0");
            tableValue.Add("RightModelGuid", rightModelGuid);
            tableValue.Add("OptOrGroupGuid", userGuid);
            DataSet dsValue = accesser.DoPostBack("PopedomManage1", userGuid, "DsGetRightCount", tableValue) as DataSet;
            if (dsGrid == null || dsValue == null || dsGrid.Tables[0].Rows.Count == 0 || dsValue.Tables[0].Rows.Count == 0)
            {
                return false;
            }
            for (int i = 1; i <= 3; i++)
            {
                string[] names = dsGrid.Tables[0].Rows[0]["RightInfo" + i].ToString().Split(',');
                string[] values = dsValue.Tables[0].Rows[0]["RightValue" + i].ToString().Split(',');
                int index = Array.IndexOf(names, rightText);
                if (index >= 0)
                {
                    return index < values.Length && values[index] == "1";
                }
            }
            return false;
        }
    }
}
