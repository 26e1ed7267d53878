// 替代品（stand-in）：ERP 后台的 PopedomManage1 权限业务对象。数据是一个带架构的 DataSet XML 文件，
// 启动时读入，每次授权后写回。
using System;
using System.Collections;
using System.Data;
using System.Linq;

namespace ERP.Server.PopedomManage
{
    public class PopedomManage1
    {
        private readonly string dataPath;
        private readonly DataSet data = new DataSet();

        public PopedomManage1(string dataPath)
        {
            this.dataPath = dataPath;
            data.ReadXml(dataPath, XmlReadMode.ReadSchema);
        }

        /// <summary>
        /// 一级模块：Guid, Name
        /// </summary>
        public DataSet DsFirstPopedom(Hashtable table)
        {
            return Pick("Module", row => Text(row, "ParentGuid") == "", "Guid", "Name");
        }

        /// <summary>
        /// table["Guid"] 中任一模块的下级模块：Guid, Name, ParentGuid
        /// </summary>
        public DataSet DsNextPopedom(Hashtable table)
        {
            ArrayList parents = (ArrayList)table["Guid"];
            return Pick("Module", row => parents.Contains(Text(row, "ParentGuid")), "Guid", "Name", "ParentGuid");
        }

        /// <summary>
        /// 模块的三组权限名称（逗号分隔）；模块没有权限时无行
        /// </summary>
        public DataSet DsGrid(Hashtable table)
        {
            return Pick("RightInfo", row => Text(row, "RightModelGuid") == (string)table["Guid"], "RightInfo1", "RightInfo2", "RightInfo3");
        }

        /// <summary>
        /// 操作员（"0"）或组（"1"）在模块上保存的三组权限值（逗号分隔的0/1）；未保存时无行
        /// </summary>
        public DataSet DsGetRightCount(Hashtable table)
        {
            return Pick("Right", row => IsRecord(row, table, "OptOrGroupGuid"), "RightValue1", "RightValue2", "RightValue3");
        }

        /// <summary>
        /// 已保存的权限记录的Guid，没有时为 null
        /// </summary>
        public string HasRightModelGuid(Hashtable table)
        {
            lock (data)
            {
                DataRow record = data.Tables["Right"].Rows.Cast<DataRow>().FirstOrDefault(row => IsRecord(row, table, "OperatorOrGroupGUid"));
                return record == null ? null : Text(record, "Guid");
            }
        }

        /// <summary>
        /// 保存权限：RightOrGroupGuid 为空时新增记录，否则更新该记录；保存后写回数据文件
        /// </summary>
        public bool AdvanceAccredit(Hashtable table)
        {
            lock (data)
            {
                DataTable rights = data.Tables["Right"];
                string guid = (string)table["RightOrGroupGuid"];
                DataRow record;
                if (string.IsNullOrEmpty(guid))
                {
                    record = rights.NewRow();
                    record["Guid"] = Guid.NewGuid().ToString();
                    rights.Rows.Add(record);
                }
                else
                {
                    record = rights.Rows.Cast<DataRow>().First(row => Text(row, "Guid") == guid);
                }
                record["GroupOrRight"] = table["GroupOrRight"];
                record["RightModelGuid"] = table["RightModelGuid"];
                record["OperatorOrGroupGuid"] = table["OperatorOrGroupGuid"];
                record["RightValue1"] = table["RightValue1"];
                record["RightValue2"] = table["RightValue2"];
                record["RightValue3"] = table["RightValue3"];
                data.WriteXml(dataPath, XmlWriteMode.WriteSchema);
                return true;
            }
        }

        private static string Text(DataRow row, string column)
        {
            return row[column].ToString();
        }

        private static bool IsRecord(DataRow row, Hashtable table, string operatorKey)
        {
            return Text(row, "GroupOrRight") == (string)table["GroupOrRight"]
                && Text(row, "RightModelGuid") == (string)table["RightModelGuid"]
                && Text(row, "OperatorOrGroupGuid") == (string)table[operatorKey];
        }

        /// <summary>
        /// 按条件在代码中筛选行，返回只含所列字段的数据集
        /// </summary>
        private DataSet Pick(string tableName, Func<DataRow, bool> keep, params string[] columns)
        {
            DataTable result = new DataTable(tableName);
            foreach (string column in columns)
            {
                result.Columns.Add(column);
            }
            lock (data)
            {
                foreach (DataRow row in data.Tables[tableName].Rows)
                {
                    if (keep(row))
                    {
                        result.Rows.Add(Array.ConvertAll(columns, column => row[column]));
                    }
                }
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(result);
            return ds;
        }
    }
}
