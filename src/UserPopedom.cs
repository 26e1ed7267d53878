/*
 * Sets per-module rights for one operator or one group, with a tree of modules on the left and a
 * grid of named rights with checkboxes on the right. Tree, grid and grant requests go through
 * FacadeInit, which posts a method name and a Hashtable of parameters and turns a flagged error
 * into a message and a null result. Loading fills the first two tree levels, expanding a node
 * refetches its children and grandchildren, and selecting a node fills the grid from three
 * comma-separated name lists and three matching value lists. Selection stores the module Guid and
 * the three list lengths in fields, and the grant button reads them back to cut the grid rows into
 * three value strings, so a module must be selected before granting.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Ixtarix.Common.Win;
using Ixtarix.RCP.NET;

namespace ERP.Win.PopedomManage
{
    /// <summary>
    /// 操作员权限或组权限设置窗体
    /// </summary>
    public class UserPopedom : FormBase
    {
        /// <summary>
        /// Created in the Load handler from the form's FacadeURL and LinkType; FacadeInit and
        /// RightCheck both use it, so no request can be made before the form has loaded.
        /// </summary>
        private Ixtarix.RCP.NET.NetAccesser accesser = null;

        private string strOptGuid = "";
        public string StrOptGuid
        {
            get { return strOptGuid; }
            set { strOptGuid = value; }
        }
        /// <summary>
        /// Holds the first-level modules from DsFirstPopedom; each row's Name becomes the node text
        /// and its Guid the node Name.
        /// </summary>
        private System.Data.DataSet dsFirstPopedom = new System.Data.DataSet();
        private System.Data.DataSet dsSecondPopedom = new System.Data.DataSet();
        /// <summary>
        /// Written by MethodAddNextNode with the children of the last expanded node;
        /// MethodLoadSecondTvPopedom and SetTreeList declare their own local of the same name and
        /// leave this field as it is.
        /// </summary>
        private System.Data.DataSet dsNextPopedom = new System.Data.DataSet();
        /// <summary>
        /// Right names for the selected module: row 0 of table 0 carries three comma-separated
        /// lists in RightInfo1, RightInfo2 and RightInfo3.
        /// </summary>
        private System.Data.DataSet dsGrid = new System.Data.DataSet();
        /// <summary>
        /// Stored values for the selected module and the current operator or group: row 0 carries
        /// RightValue1 to RightValue3, comma-separated lists matched to the name lists position by
        /// position.
        /// </summary>
        private System.Data.DataSet dsRightOrGroupValue = new System.Data.DataSet();
        /// <summary>
        /// Number of names in each of the three lists for the selected module. MethodAfterSelect
        /// sets them and MethodAccredit uses them to cut grid rows 1..n into the three value
        /// strings, so they must describe the grid currently shown.
        /// </summary>
        private int RightInfoCount1 = 0;
        private int RightInfoCount2 = 0;
        private int RightInfoCount3 = 0;
        /// <summary>
        /// Set on each tree selection and sent with both requests in MethodAccredit; it stays empty
        /// until a node has been selected.
        /// </summary>
        private string selectedRightModelGuid = "";//记录所选择的模块Guid

        /// <summary>
        /// Guid of the operator or group whose rights are edited, set by the caller through
        /// OperatorOrGroupGruid; it is sent with the value lookup and with the grant.
        /// </summary>
        private string operatorOrGroupGuid = string.Empty;
        public string OperatorOrGroupGruid
        {
            get { return this.operatorOrGroupGuid; }
            set { this.operatorOrGroupGuid = value; }
        }

        private string operatorGroupGuid = string.Empty;
        public string OperatorGroupGrid
        {
            get { return this.operatorGroupGuid; }
            set { this.operatorGroupGuid = value; }
        }

        /// <summary>
        /// Sent unchanged as the GroupOrRight parameter of DsGetRightCount, HasRightModelGuid and
        /// AdvanceAccredit.
        /// </summary>
        private string groupOrRight = string.Empty;
        /// <summary>
        /// 判断传入参数是在进行组授权还是操作员授权
        /// 1为组授权
        /// 0为操作员授权
        /// </summary>
        public string GroupOrRight
        {
            get { return this.groupOrRight; }
            set { this.groupOrRight = value; }
        }


        public UserPopedom()
        {
            // Handlers are attached after InitializeComponent because the tree, buttons and grid
            // are created there; subscribing earlier would dereference null fields.
            InitializeComponent();

            #region 初始化事件指针
            this.Load += new EventHandler(UserPopedom_Load);
            tvSecond.AfterSelect += new TreeViewEventHandler(tvSecond_AfterSelect);
            tvSecond.AfterExpand += new TreeViewEventHandler(tvSecond_AfterExpand);
            btnAccredit.Click += new EventHandler(btnAccredit_Click);
            btnClose.Click += new EventHandler(btnClose_Click);
            this.KeyDown += new KeyEventHandler(UserPopedom_KeyDown);

            this.btnSelectAll.Click += new EventHandler(btnSelectAll_Click);
            this.btnClearAll.Click += new EventHandler(btnClearAll_Click);
            #endregion
        }

        private void UserPopedom_Load(object sender, EventArgs e)
        {
            // The accesser must exist before MethodLoadForm runs, since its tree requests go
            // through FacadeInit.
            accesser = new Ixtarix.RCP.NET.NetAccesser(FacadeURL, LinkType);
            MethodLoadForm();//加载窗体
        }
        private void tvSecond_AfterSelect(object sender, TreeViewEventArgs e)
        {
            MethodAfterSelect(sender, e);
        }
        private void tvSecond_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // Each expansion asks the server again for the node's children and grandchildren; see
            // MethodAddNextNode.
            MethodAddNextNode(e.Node);
        }
        private void btnAccredit_Click(object sender, EventArgs e)
        {
            MethodAccredit(groupOrRight);
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            MethodClose();
        }
        private void UserPopedom_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)//ESC
            {
                // Escape closes the form the same way the Close button does.
                MethodClose();
            }
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            // Row 0 is the header row, since MethodAfterSelect sizes the grid as one header plus
            // one row per right, so only rows from 1 get column 1, the checkbox, set to true.
            foreach (Row row in this.gridList.Rows)
            {
                if (row.Index > 0)
                {
                    row[1] = true;
                }
            }
        }

        private void btnClearAll_Click(object sender, EventArgs e)
        {
            // Mirror of select-all: every data row's checkbox is cleared and the header row is
            // skipped.
            foreach (Row row in this.gridList.Rows)
            {
                if (row.Index > 0)
                {
                    row[1] = false;
                }
            }
        }
        #region 自定义方法
        /// <summary>
        /// 加载窗体
        /// </summary>
        private void MethodLoadForm()
        {
            // Only the tree is loaded here; the grid keeps its designer layout until a node is
            // selected.
            MethodLoadSecondTvPopedom();//加载下级树控件数据
        }

        /// <summary>
        /// 统一调用后台业务层程序并进行错误判断
        /// </summary>
        private object FacadeInit(string MethodName, Hashtable table)
        {
            try
            {
                // Posts to the fixed service name PopedomManage1 with the current user's Guid, the
                // method name and the parameter table; callers cast the returned object themselves
                // or compare it with null and DBNull.
                object objResult = accesser.DoPostBack("PopedomManage1", Ixtarix.Common.PublicString.UserGuid, MethodName, table);
                // A server error is shown to the user here and reported as null, so callers cannot
                // tell an error from an empty result and treat both as no data.
                if (accesser.HasError == true)
                {
                    base.ShowMessage(accesser.Error.Message);
                    return null;
                }
                else if (objResult == null)
                {
                    return null;
                }
                return objResult;
            }
            catch (Exception)
            {
                // Exceptions thrown by the call itself, as opposed to errors flagged on the
                // accesser, reach the caller.
                throw;
            }
        }

        /// <summary>
        /// 改变选择模块
        /// </summary>
        private void MethodAfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // The node's Name holds the module Guid, and it is kept in the field for
                // MethodAccredit.
                selectedRightModelGuid = e.Node.Name;
                string strRightInfo1 = string.Empty;
                string strRightInfo2 = string.Empty;
                string strRightInfo3 = string.Empty;
                string strValue1 = string.Empty;
                string strValue2 = string.Empty;
                string strValue3 = string.Empty;
                ////grid控件初始化
                gridList.AllowSorting = AllowSortingEnum.None;
                // Column 0 shows the right's name and is read-only; column 1 is a Boolean
                // checkbox. The layout is reapplied on every selection.
                gridList.Cols[0].AllowEditing = false;
                gridList.Cols[0].Width = 300;
                gridList.Cols[0].Caption = "功能权限说明";
                gridList.Cols[0].Name = "Notes";
                gridList.Cols[0].TextAlign = TextAlignEnum.GeneralBottom;

                gridList.Cols[1].Width = 100;
                gridList.Cols[1].Caption = "有否权限";
                gridList.Cols[1].Name = "Check";
                gridList.Cols[1].DataType = typeof(Boolean);
                gridList.Cols[1].TextAlign = TextAlignEnum.GeneralBottom;
                ////加载grid权限名称
                Hashtable tableGrid = new Hashtable();
                tableGrid.Add("Guid", e.Node.Name);
                // FacadeInit can return null. The "as" cast then leaves dsGrid null, and the
                // module is shown with no rights.
                dsGrid = FacadeInit("DsGrid", tableGrid) as DataSet;

                ////加载组/操作员权限
                Hashtable tableRightOrGroupValue = new Hashtable();
                tableRightOrGroupValue.Add("GroupOrRight", this.groupOrRight);
                tableRightOrGroupValue.Add("RightModelGuid", e.Node.Name);
                tableRightOrGroupValue.Add("OptOrGroupGuid", OperatorOrGroupGruid);
                // Values are looked up per module and per operator or group; a null result leaves
                // all three values empty, which the padding below turns into zeros.
                dsRightOrGroupValue = FacadeInit("DsGetRightCount", tableRightOrGroupValue) as DataSet;//获取数据集
                /////循环加载Grid数据
                if (dsGrid != null && dsGrid.Tables.Count > 0)
                {
                    if (dsGrid.Tables[0].Rows.Count > 0)
                    {
                        // Only the first row of the first table is read; each of the three columns
                        // is a comma-separated name list.
                        strRightInfo1 = dsGrid.Tables[0].Rows[0]["RightInfo1"].ToString();
                        strRightInfo2 = dsGrid.Tables[0].Rows[0]["RightInfo2"].ToString();
                        strRightInfo3 = dsGrid.Tables[0].Rows[0]["RightInfo3"].ToString();
                    }
                }


                if (dsRightOrGroupValue != null && dsRightOrGroupValue.Tables.Count > 0)
                {
                    if (dsRightOrGroupValue.Tables[0].Rows.Count > 0)
                    {
                        strValue1 = dsRightOrGroupValue.Tables[0].Rows[0]["RightValue1"].ToString();
                        strValue2 = dsRightOrGroupValue.Tables[0].Rows[0]["RightValue2"].ToString();
                        strValue3 = dsRightOrGroupValue.Tables[0].Rows[0]["RightValue3"].ToString();
                    }
                }

                char[] separate = { ',' };
                string[] strCol1 = strRightInfo1.Split(separate);
                string[] strCol2 = strRightInfo2.Split(separate);
                string[] strCol3 = strRightInfo3.Split(separate);
                RightInfoCount1 = 0;
                RightInfoCount2 = 0;
                RightInfoCount3 = 0;
                // Splitting an empty string yields one empty element, so the first element is
                // checked: "" gives a count of 0, "A" gives 1 and "A,B" gives 2.
                if (strCol1[0].Length > 0)
                {
                    RightInfoCount1 = strCol1.Length;
                }
                if (strCol2[0].Length > 0)
                {
                    RightInfoCount2 = strCol2.Length;
                }
                if (strCol3[0].Length > 0)
                {
                    RightInfoCount3 = strCol3.Length;
                }
                // Values use the same rule: an empty string counts as zero entries, not one.
                int RightValueCount = strValue1.Length > 0 ? strValue1.Split(separate).Length : 0;
                // Stored values can be shorter than the list of right names. Each missing position
                // is padded with "0" so every right has a value and the split lists stay aligned.
                // Example: three names and a stored "1" become "1,0,0", and an empty value "0,0,0".
                while (RightInfoCount1 - RightValueCount > 0)
                {
                    strValue1 = strValue1 + (RightValueCount > 0 ? ",0" : "0");
                    RightValueCount = RightValueCount + 1;
                }
                // The same padding for the second and third lists, each against its own name
                // count.
                RightValueCount = strValue2.Length > 0 ? strValue2.Split(separate).Length : 0;
                while (RightInfoCount2 - RightValueCount > 0)
                {
                    strValue2 = strValue2 + (RightValueCount > 0 ? ",0" : "0");
                    RightValueCount = RightValueCount + 1;
                }
                RightValueCount = strValue3.Length > 0 ? strValue3.Split(separate).Length : 0;
                while (RightInfoCount3 - RightValueCount > 0)
                {
                    strValue3 = strValue3 + (RightValueCount > 0 ? ",0" : "0");
                    RightValueCount = RightValueCount + 1;
                }
                string strInfo = string.Empty;
                string strValue = string.Empty;
                // Commas go only between non-empty lists so the joined string has no empty
                // entries. Example: names "A,B", "" and "C" with values "1", "" and "" pad to
                // "1,0" and "0", then join as "A,B,C" and "1,0,0"; the second list adds nothing.
                if (RightInfoCount1 > 0 && (RightInfoCount2 > 0 || RightInfoCount3 > 0))
                {
                    strRightInfo1 = strRightInfo1 + ",";
                    strValue1 = strValue1 + ",";
                }
                if (RightInfoCount2 > 0 && RightInfoCount3 > 0)
                {
                    strRightInfo2 = strRightInfo2 + ",";
                    strValue2 = strValue2 + ",";
                }
                strInfo = strRightInfo1 + strRightInfo2 + strRightInfo3;
                strValue = strValue1 + strValue2 + strValue3;

                // Padding per segment keeps entry k of str2 paired with name k of str1 as long as
                // no stored list is longer than its names.
                string[] str1 = strInfo.Split(separate);
                string[] str2 = strValue.Split(separate);
                // One header row plus one row per right; in the example above, 1 + 2 + 0 + 1 = 4
                // rows.
                gridList.Rows.Count = RightInfoCount1 + RightInfoCount2 + RightInfoCount3 + 1;
                for (int i = 1; i < gridList.Rows.Count; i++)
                {
                    // Every data row starts at 0 so rows the loop below does not write show the
                    // same value as a padded entry.
                    gridList[i, 1] = 0;
                }
                // Grid row i shows entry i - 1 of the joined lists; with no names at all, str1 is
                // a single empty string and nothing is written.
                for (int i = 1; i < str1.Length + 1; i++)
                {
                    if (str1[i - 1].Length > 0)
                    {
                        // When the first value is empty, only the names are filled in. Their
                        // checkboxes keep the 0 written in the loop above. Nothing stored is padded
                        // to zeros above, so it takes the first branch.
                        if (str2[0].Length > 0)
                        {
                            if (str1[i - 1].Length > 0 && str2[i - 1].Length > 0)
                            {
                                this.gridList.Rows[i][0] = str1[i - 1];
                                // Stored entries go in as integers; padded entries arrive as 0,
                                // the value already written above.
                                this.gridList.Rows[i][1] = Convert.ToInt32(str2[i - 1]);
                            }
                        }
                        else
                        {
                            if (str1[i - 1].Length > 0)
                            {

                                this.gridList.Rows[i][0] = str1[i - 1];
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 加载权限模块树控件为1.2.3级
        /// </summary>
        private void MethodLoadSecondTvPopedom()
        {
            try
            {
                /////从后台调用一级菜单契约，返回给界面
                Hashtable tableFirst = new Hashtable();
                // DsFirstPopedom takes no parameters; a null or DBNull result ends the load before
                // the tree is touched.
                object objFirst = this.FacadeInit("DsFirstPopedom", tableFirst);
                if (objFirst != null && objFirst != DBNull.Value)///判断返回数据集是否为空值或者空对象
                {
                    dsFirstPopedom = objFirst as DataSet;
                }
                else
                {
                    return;
                }

                // BeginUpdate suppresses repainting while the whole tree is rebuilt. It is paired
                // with the EndUpdate in the finally block, which runs on every way out.
                Cursor.Current = Cursors.WaitCursor;
                this.tvSecond.BeginUpdate();
                this.tvSecond.Nodes.Clear();
                /////赋值一级树菜单[一代数据]
                int n = 0;
                foreach (DataRow row in dsFirstPopedom.Tables[0].Rows)
                {
                    // Nodes.Add(key, text) names the node after its key, so the next line replaces
                    // the counter key with the module Guid that later requests use; n also indexes
                    // the node just added because the tree was cleared.
                    this.tvSecond.Nodes.Add(n.ToString(), row["Name"].ToString());
                    tvSecond.Nodes[n].Name = row["Guid"].ToString();
                    n++;
                }
                //////下级菜单权限数据
                DataSet dsNextPopedom = new DataSet();
                ArrayList arrGuid = new ArrayList();
                ///在界面端对下级控件进行加载，将一级菜单的ID集中起来，生成一组数组。
                foreach (TreeNode node in this.tvSecond.Nodes)
                {
                    // All first-level Guids go out in one DsNextPopedom request, which is why
                    // children are matched to parents by ParentGuid below.
                    arrGuid.Add(node.Name);
                }
                Hashtable tableNext = new Hashtable();
                tableNext.Add("Guid", arrGuid);
                object objNext = FacadeInit("DsNextPopedom", tableNext);
                // If the child request returns nothing, the method returns. The finally block
                // still resets the cursor and calls EndUpdate.
                if (objNext != null && objNext != DBNull.Value)///判断返回数据集是否为空值或者空对象
                {
                    dsNextPopedom = objNext as DataSet;
                }
                else
                {
                    return;
                }
                ////赋值二级树菜单[二代数据]
                ////根据所选择项生成第二代节点
                if (dsNextPopedom.Tables != null && dsNextPopedom.Tables.Count > 0 && dsNextPopedom.Tables[0].Rows.Count > 0)
                {
                    // Each returned row is compared with each first-level node, so a row whose
                    // ParentGuid matches no node is not added.
                    foreach (TreeNode node in this.tvSecond.Nodes)
                    {
                        foreach (DataRow row in dsNextPopedom.Tables[0].Rows)
                        {
                            if (row["ParentGuid"].ToString() == node.Name)
                            {
                                TreeNode childNode = new TreeNode();
                                childNode.Text = row["Name"].ToString();
                                childNode.Name = row["Guid"].ToString();
                                node.Nodes.Add(childNode);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are reported here instead of thrown, so a failed load keeps whatever
                // nodes were added before the error.
                MessageBox.Show("加载树型控件出错！" + ex.Message, "系统信息", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                this.tvSecond.EndUpdate();
            }
        }
        /// <summary>
        /// 根据传入参数生成子树控件
        /// 传入参数代表所选一级控件节点
        /// 生成子树背景控件的数据集
        /// </summary>
        private void SetTreeList(TreeNode node)
        {
            try
            {
                // The request takes a list holding this node's Guid; a null or DBNull result
                // leaves the new local DataSet, which has no tables, so nothing is added.
                DataSet dsNextPopedom = new DataSet();
                Hashtable table = new Hashtable();
                ArrayList arrGuid = new ArrayList();
                arrGuid.Add(node.Name);
                table.Add("Guid", arrGuid);
                object objResult = FacadeInit("DsNextPopedom", table);

                if (objResult != null && objResult != DBNull.Value)
                {
                    dsNextPopedom = objResult as DataSet;
                }
                /////根据所选择项生成子节点
                if (dsNextPopedom.Tables != null && dsNextPopedom.Tables.Count > 0 && dsNextPopedom.Tables[0].Rows.Count > 0)
                {
                    int i = 0;
                    foreach (DataRow row in dsNextPopedom.Tables[0].Rows)
                    {
                        // Each row adds a child keyed by its Guid and showing its Name.
                        node.Nodes.Add(row["Guid"].ToString(), row["Name"].ToString());
                        node.Nodes[i].Name = row["Guid"].ToString();
                        i = i + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown, not thrown, so the caller carries on with the children added
                // so far.
                MessageBox.Show(ex.Message, "系统信息", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            finally
            {
            }
        }
        /// <summary>
        /// 添加下级树
        /// </summary>
        /// <param name="node">树节点</param>
        private void MethodAddNextNode(TreeNode node)
        {
            Hashtable tableNewNext = new Hashtable();
            ArrayList arrGuidNewNext = new ArrayList();
            // A one-Guid list, the same parameter shape the startup load sends for all first-level
            // nodes at once.
            arrGuidNewNext.Add(node.Name);
            tableNewNext.Add("Guid", arrGuidNewNext);
            object objNextPopedom = FacadeInit("DsNextPopedom", tableNewNext);///获取值
            if (objNextPopedom != null && objNextPopedom != DBNull.Value)///判断返回数据集是否为空值或者空对象
            {
                // Stored in the field, replacing what the previous expansion left there.
                dsNextPopedom = objNextPopedom as DataSet;
            }
            else
            {
                return;
            }
            ///判断数据集是否为空
            if (dsNextPopedom.Tables != null)///判断数据集是否为空
            {
                if (dsNextPopedom.Tables.Count > 0)///判断数据表的集合大小是否大于零
                {
                    if (dsNextPopedom.Tables[0].Rows.Count > 0)///判断数据表的行集合大小是否大于零
                    {
                        // Existing children are cleared only once the server has returned at least
                        // one row; an empty result keeps the nodes already shown.
                        node.Nodes.Clear();
                        foreach (DataRow row in dsNextPopedom.Tables[0].Rows)///数据表的行集合中进行遍历
                        {
                            // ContainsKey uses the node key, which is the Guid here, so a Guid
                            // repeated in the result is added once.
                            if (!(node.Nodes.ContainsKey(row["Guid"].ToString())))///子节点集合中是否已包含该Guid，如果不包含
                            {
                                TreeNode child1Node = node.Nodes.Add(row["Guid"].ToString(), row["Name"].ToString());
                                child1Node.Name = row["Guid"].ToString();
                                /////设置树的下一级
                                DataSet dsSetPopedom = new DataSet();
                                Hashtable tableNewSet = new Hashtable();
                                ArrayList arrGuidNewSet = new ArrayList();
                                arrGuidNewSet.Add(child1Node.Name);
                                tableNewSet.Add("Guid", arrGuidNewSet);
                                object objSetPopedom = FacadeInit("DsNextPopedom", tableNewSet);///获取值
                                if (objSetPopedom != null && objSetPopedom != DBNull.Value)///判断返回数据集是否为空值或者空对象
                                {
                                    dsSetPopedom = objSetPopedom as DataSet;
                                }
                                // A failed lookup leaves the new local DataSet with no tables, so
                                // the child gets no children.
                                if (dsSetPopedom != null && dsSetPopedom.Tables.Count > 0)
                                {
                                    foreach (DataRow rowsSet in dsSetPopedom.Tables[0].Rows)
                                    {
                                        child1Node.Nodes.Add(rowsSet["Guid"].ToString(), rowsSet["Name"].ToString());///向树节点添加子节点[Guid,名称]
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 操作员权限或组权限授权操作
        /// </summary>
        private void MethodAccredit(string groupOrRight)
        {
            try
            {
                // Empty when HasRightModelGuid returns null or DBNull, otherwise the value it
                // returned; either way it is passed on to AdvanceAccredit as RightOrGroupGuid.
                string strRightOrGroupGuid = string.Empty;

                ////判断是否已有权限设置
                Hashtable tableGroupOrRight = new Hashtable();
                tableGroupOrRight.Add("GroupOrRight", groupOrRight);
                tableGroupOrRight.Add("RightModelGuid", selectedRightModelGuid);
                tableGroupOrRight.Add("OperatorOrGroupGUid", OperatorOrGroupGruid);
                object objRightOrGroupGuid = FacadeInit("HasRightModelGuid", tableGroupOrRight);
                if (objRightOrGroupGuid == null || objRightOrGroupGuid == DBNull.Value)
                {
                    strRightOrGroupGuid = string.Empty;
                }
                else
                {
                    strRightOrGroupGuid = objRightOrGroupGuid.ToString();
                }

                string strValue1 = string.Empty;
                string strValue2 = string.Empty;
                string strValue3 = string.Empty;
                // Grid rows are cut into three runs by the counts set at selection. Example:
                // counts 2, 0 and 1 with rows holding true, false, true give "1,0", "" and "1";
                // rows 1 to 2 feed the first list, the second loop does not run and row 3 feeds
                // the third.
                for (int i = 1; i < RightInfoCount1 + 1; i++)
                {
                    // The first entry is written without a leading comma, so the result has the
                    // shape of the stored lists read in MethodAfterSelect.
                    if (strValue1 == string.Empty)
                    {
                        // Convert.ToInt32 turns a Boolean cell into 1 or 0 and an integer cell
                        // into its own value.
                        strValue1 = Convert.ToInt32(gridList.Rows[i][1]).ToString();
                    }
                    else
                    {
                        strValue1 = strValue1 + "," + Convert.ToInt32(gridList.Rows[i][1]).ToString();
                    }
                }
                for (int i = RightInfoCount1 + 1; i < RightInfoCount1 + RightInfoCount2 + 1; i++)
                {
                    if (strValue2 == string.Empty)
                    {
                        strValue2 = Convert.ToInt32(gridList.Rows[i][1]).ToString();
                    }
                    else
                    {
                        strValue2 = strValue2 + "," + Convert.ToInt32(gridList.Rows[i][1]).ToString();
                    }
                }
                for (int i = RightInfoCount1 + RightInfoCount2 + 1; i < RightInfoCount1 + RightInfoCount2 + RightInfoCount3 + 1; i++)
                {
                    if (strValue3 == string.Empty)
                    {
                        strValue3 = Convert.ToInt32(gridList.Rows[i][1]).ToString();
                    }
                    else
                    {
                        strValue3 = strValue3 + "," + Convert.ToInt32(gridList.Rows[i][1]).ToString();
                    }
                }
                bool blSuccess = false;

                /////批量设置权限
                Hashtable tableRight = new Hashtable();
                tableRight.Add("GroupOrRight", groupOrRight);
                tableRight.Add("RightOrGroupGuid", strRightOrGroupGuid);
                tableRight.Add("RightModelGuid", selectedRightModelGuid);
                tableRight.Add("OperatorOrGroupGuid", operatorOrGroupGuid);
                tableRight.Add("RightValue1", strValue1);
                tableRight.Add("RightValue2", strValue2);
                tableRight.Add("RightValue3", strValue3);
                object AdvanceAccredit = FacadeInit("AdvanceAccredit", tableRight);
                // Only a result that converts to true shows the success message; null, DBNull or
                // false show nothing here, though a flagged server error was already shown by
                // FacadeInit.
                if (AdvanceAccredit == null || AdvanceAccredit == DBNull.Value)
                {
                    blSuccess = false;
                }
                else
                {
                    blSuccess = Convert.ToBoolean(AdvanceAccredit);
                }
                if (blSuccess == true)
                {
                    MessageBox.Show("授权成功！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 关闭窗体
        /// </summary>
        private void MethodClose()
        {
            // Reached from both the Close button and the Escape key.
            this.Close();
        }
        /// <summary>
        /// 加载细节数据
        /// </summary>
        private void MethodLoadGrid()
        {
            try
            {

            }
            catch (Exception ex)
            {
                MessageBox.Show("加载明细数据出错！" + ex.Message, "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
        /// <summary>
        /// 权限检查
        /// </summary>
        /// <param name="rightText">查询，新增，删除，保存，取消</param>
        /// <returns></returns>
        private bool RightCheck(string rightText)
        {
            // Asks CheckRight about the current user, rightModelGuid and the action named by
            // rightText; a refusal is shown to the user before false is returned.
            if (CheckRight.GetRightValue(accesser, Ixtarix.Common.PublicString.UserGuid, rightModelGuid, rightText) == false)
            {
                MessageBox.Show("对不起，你无此权限!", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion


        #region --

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Only components is disposed here; the base call disposes the form and its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region--窗体设计器生成的代码--


        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Node Names hold module Guids; below the first level the node keys are Guids as well.
        /// </summary>
        private System.Windows.Forms.TreeView tvSecond;
        private System.Windows.Forms.Panel panel3;

        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnAccredit;
        /// <summary>
        /// Row 0 is the header; column 0 holds right names and column 1 the checkboxes, as
        /// MethodAfterSelect sets them.
        /// </summary>
        private C1.Win.C1FlexGrid.C1FlexGrid gridList;
        private System.Windows.Forms.Button btnClearAll;
        private System.Windows.Forms.Button btnSelectAll;

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserPopedom));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tvSecond = new System.Windows.Forms.TreeView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.gridList = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnClearAll = new System.Windows.Forms.Button();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnAccredit = new System.Windows.Forms.Button();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridList)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tvSecond);
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.gridList);
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Size = new System.Drawing.Size(652, 470);
            this.splitContainer1.SplitterDistance = 191;
            this.splitContainer1.TabIndex = 2;
            // 
            // tvSecond
            // 
            this.tvSecond.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvSecond.Location = new System.Drawing.Point(0, 26);
            this.tvSecond.Name = "tvSecond";
            this.tvSecond.Size = new System.Drawing.Size(191, 444);
            this.tvSecond.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(191, 26);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(1, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "系统对象：";
            // 
            // gridList
            // 
            this.gridList.ColumnInfo = "2,0,0,0,0,85,Columns:";
            this.gridList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridList.Location = new System.Drawing.Point(0, 26);
            this.gridList.Name = "gridList";
            this.gridList.Rows.Count = 2;
            this.gridList.Rows.DefaultSize = 18;
            this.gridList.Size = new System.Drawing.Size(457, 444);
            this.gridList.StyleInfo = resources.GetString("gridList.StyleInfo");
            this.gridList.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(457, 26);
            this.panel2.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "权限：";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.btnClearAll);
            this.panel3.Controls.Add(this.btnSelectAll);
            this.panel3.Controls.Add(this.btnClose);
            this.panel3.Controls.Add(this.btnAccredit);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 470);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(652, 35);
            this.panel3.TabIndex = 3;
            // 
            // btnClearAll
            // 
            this.btnClearAll.Location = new System.Drawing.Point(406, 6);
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.Size = new System.Drawing.Size(75, 23);
            this.btnClearAll.TabIndex = 2;
            this.btnClearAll.Text = "全清(&Q)";
            this.btnClearAll.UseVisualStyleBackColor = true;
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Location = new System.Drawing.Point(325, 6);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(75, 23);
            this.btnSelectAll.TabIndex = 2;
            this.btnSelectAll.Text = "全选(&A)";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(567, 6);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnAccredit
            // 
            this.btnAccredit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAccredit.Location = new System.Drawing.Point(486, 6);
            this.btnAccredit.Name = "btnAccredit";
            this.btnAccredit.Size = new System.Drawing.Size(75, 23);
            this.btnAccredit.TabIndex = 1;
            this.btnAccredit.Text = "授权(&R)";
            this.btnAccredit.UseVisualStyleBackColor = true;
            // 
            // UserPopedom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(652, 505);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel3);
            this.Name = "UserPopedom";
            this.Text = "用户权限";
            this.Controls.SetChildIndex(this.panel3, 0);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridList)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
