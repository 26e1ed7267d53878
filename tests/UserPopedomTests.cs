/*
 * xUnit tests that drive the permission window end to end against a PopedomManage1 served over
 * .NET Remoting in the same process. All tests share one loopback port, because Serve registers
 * the tcp channel only once per process. Each constructor publishes a fresh FacadeHost under its
 * own URI path, backed by its own temp copy of Popedom.xml, so grants never carry over between
 * tests. The helpers find controls by name, walk the module tree by captions, read right names and
 * ticks from the grid, and close and capture message boxes the window raises. Stored re-reads the
 * data file through a new PopedomManage1 to prove a grant reached disk.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ERP.Server.PopedomManage;
using ERP.Win.PopedomManage;
using Ixtarix.RCP.NET;
using Xunit;

namespace ERP.Tests
{
    /// <summary>
    /// 每个测试在本进程的本机端口上用样例数据的临时副本启动 PopedomManage1，像 Program 一样打开窗体
    /// </summary>
    public class UserPopedomTests : IDisposable
    {
        private const string Operator = "0a000000-0000-0000-0000-000000000001";
        private const string Group = "0b000000-0000-0000-0000-000000000001";
        /// <summary>
        /// Static so every test uses the same port: once the first Serve has registered the tcp
        /// channel on it, later hosts can only be published through that channel.
        /// </summary>
        private static readonly int port = FreePort();
        /// <summary>
        /// Appended to the URI path so each test's FacadeHost gets its own name on the shared
        /// channel, e.g. /Popedom1, then /Popedom2.
        /// </summary>
        private static int served;

        private readonly string data = Path.GetTempFileName();
        private readonly string url;
        private readonly FacadeHost host;
        /// <summary>
        /// Every test must assign this, since Dispose calls form.Dispose without checking for null.
        /// </summary>
        private UserPopedom form;

        public UserPopedomTests()
        {
            // Overwrite must be true because GetTempFileName has already created the target file.
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(UserPopedomTests).Assembly.Location), "Popedom.xml"), data, true);
            url = "tcp://localhost:" + port + "/Popedom" + (++served);
            host = Program.Serve(new Uri(url), data);
        }

        public void Dispose()
        {
            form.Dispose();
            File.Delete(data);
        }

        [Fact]
        public void OpeningLoadsTopModulesWithTheirChildren()
        {
            TreeView tree = Open("0", Operator);

            Assert.Equal(new[] { "系统管理", "采购管理" }, Texts(tree.Nodes));
            Assert.Equal(new[] { "用户管理", "权限管理" }, Texts(tree.Nodes[0].Nodes));
            Assert.Equal(new[] { "采购订单", "供应商" }, Texts(tree.Nodes[1].Nodes));
            Assert.Equal("11000000-0000-0000-0000-000000000000", tree.Nodes[0].Nodes[0].Name);
            // Grandchildren are not loaded when the window opens; they arrive only when their
            // parent is expanded.
            Assert.Empty(tree.Nodes[0].Nodes[0].Nodes);
        }

        [Fact]
        public void ExpandingReloadsChildrenWithTheirOwnChildren()
        {
            TreeNode system = Open("0", Operator).Nodes[0];

            // Expanding, collapsing and expanding again checks that a repeated expand still lists
            // each child exactly once, now with the children's own children loaded.
            system.Expand();
            system.Collapse();
            system.Expand();

            Assert.Equal(new[] { "用户管理", "权限管理" }, Texts(system.Nodes));
            Assert.Equal(new[] { "操作员", "操作员组" }, Texts(system.Nodes[0].Nodes));
            Assert.Equal(new[] { "用户权限" }, Texts(system.Nodes[1].Nodes));
            Assert.Equal("11100000-0000-0000-0000-000000000000", system.Nodes[0].Nodes[0].Name);
        }

        [Fact]
        public void SelectingShowsRightNamesWithStoredTicks()
        {
            Open("0", Operator);

            // 三组都有权限名称，保存的值比名称短：补为不勾选
            Select("系统管理", "用户管理", "操作员");
            Assert.Equal(new[] { "查询", "新增", "删除", "保存", "取消", "打印" }, Names());
            Assert.Equal(new[] { 1, 0, 1, 1, 0, 0 }, Ticks());

            // 中间一组为空
            Select("采购管理", "采购订单", "订单录入");
            Assert.Equal(new[] { "查询", "新增", "修改", "审核" }, Names());
            Assert.Equal(new[] { 1, 1, 0, 1 }, Ticks());

            // 没有保存的值：只有名称，全不勾选
            Select("采购管理", "采购订单", "订单审核");
            Assert.Equal(new[] { "查询", "审核" }, Names());
            Assert.Equal(new[] { 0, 0 }, Ticks());

            // 第一组有名称而保存的值为空，其他组有保存的值
            Select("采购管理", "供应商");
            Assert.Equal(new[] { "查询", "新增", "审核" }, Names());
            Assert.Equal(new[] { 0, 0, 1 }, Ticks());

            // 模块没有权限
            Select("系统管理", "用户管理", "操作员组");
            Assert.Empty(Names());

            // 窗体打开后服务停止：显示错误，模块显示为没有权限
            RemotingServices.Disconnect(host);
            Assert.False(string.IsNullOrEmpty(Dialog(() => Select("系统管理", "用户管理", "操作员"))));
            Assert.Empty(Names());
        }

        [Fact]
        public void SelectAllAndClearAllTickEveryRightRow()
        {
            Open("1", Group);
            Select("系统管理", "用户管理", "操作员");

            Find<Button>("btnSelectAll").PerformClick();
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, Ticks());
            // Row 0 still holds the column title, so select-all changes only the right rows.
            Assert.Equal("功能权限说明", Grid()[0, 0]);

            Find<Button>("btnClearAll").PerformClick();
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, Ticks());
        }

        [Fact]
        public void GrantSavesTicksOfSelectedModule()
        {
            Open("0", Operator);
            Select("采购管理", "采购订单", "订单审核");
            // Row 2 is the second right (row 0 is the title row) and column 1 holds the tick, so
            // this ticks 审核 and leaves 查询 unticked, which should be stored as "0,1".
            Grid()[2, 1] = true;

            Assert.Equal("授权成功！", Dialog(Find<Button>("btnAccredit").PerformClick));
            // Stored checks the first value group on disk and returns the record's Guid, kept for
            // comparison after the second grant.
            string record = Stored("0", Operator, "21200000-0000-0000-0000-000000000000", "0,1");

            Select("系统管理", "用户管理", "操作员");
            Select("采购管理", "采购订单", "订单审核");
            Assert.Equal(new[] { 0, 1 }, Ticks());

            Find<Button>("btnSelectAll").PerformClick();
            Assert.Equal("授权成功！", Dialog(Find<Button>("btnAccredit").PerformClick));
            // The second grant must update the same record rather than add one, so the Guid found
            // afterwards must equal the first.
            Assert.Equal(record, Stored("0", Operator, "21200000-0000-0000-0000-000000000000", "1,1"));

            // 组的记录与操作员的分开
            form.Dispose();
            Open("1", Group);
            Select("采购管理", "采购订单", "订单审核");
            // The group has no record for this module, so both rights are unticked although the
            // operator's record now has the second ticked.
            Assert.Equal(new[] { 0, 0 }, Ticks());
        }

        [Fact]
        public void CloseButtonAndEscapeCloseTheWindow()
        {
            Open("0", Operator);
            Find<Button>("btnClose").PerformClick();
            // A window opened with Show is disposed when closed, so IsDisposed shows the button
            // closed it.
            Assert.True(form.IsDisposed);

            TreeView tree = Open("0", Operator);
            // 与消息循环一样，把 ESC 按键消息交给有焦点的树控件
            Message key = Message.Create(tree.Handle, 0x100, (IntPtr)Keys.Escape, IntPtr.Zero);
            // PreProcessMessage lets the form's command- and dialog-key handling see the key
            // first; only if nothing handled it does the message go to the tree's WndProc, called
            // by reflection because it is protected.
            if (!tree.PreProcessMessage(ref key))
            {
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { key });
            }
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void WithoutServerOpeningShowsErrorAndLeavesTreeEmpty()
        {
            // A port just released by FreePort has no listener, so the window's first service call
            // fails.
            form = new UserPopedom { GroupOrRight = "0", OperatorOrGroupGruid = Operator, FacadeURL = "tcp://localhost:" + FreePort() + "/FacadeService", LinkType = "Tcp" };

            // The error box appears during Show, so Show runs inside Dialog to close the box and
            // capture its text.
            string message = Dialog(form.Show);

            Assert.False(string.IsNullOrEmpty(message));
            Assert.Empty(Find<TreeView>("tvSecond").Nodes);
        }

        private TreeView Open(string groupOrRight, string operatorOrGroupGuid)
        {
            form = new UserPopedom { GroupOrRight = groupOrRight, OperatorOrGroupGruid = operatorOrGroupGuid, FacadeURL = url, LinkType = "Tcp" };
            // Show, unlike Application.Run, returns at once, so the test keeps driving the window
            // on this thread.
            form.Show();
            return Find<TreeView>("tvSecond");
        }

        private T Find<T>(string name) where T : Control
        {
            // Searches nested controls too; an unknown name makes the [0] index throw, and a
            // control of another type makes the cast throw.
            return (T)form.Controls.Find(name, true)[0];
        }

        private C1FlexGrid Grid()
        {
            return Find<C1FlexGrid>("gridList");
        }

        private void Select(params string[] path)
        {
            // Each node is expanded before its children are searched, because child levels load
            // only on expand; Single throws if a caption is missing or repeated at a level. The
            // last node on the path is selected, which Names and Ticks rely on to fill the grid.
            TreeNodeCollection nodes = Find<TreeView>("tvSecond").Nodes;
            TreeNode node = null;
            foreach (string text in path)
            {
                node = nodes.Cast<TreeNode>().Single(n => n.Text == text);
                node.Expand();
                nodes = node.Nodes;
            }
            Find<TreeView>("tvSecond").SelectedNode = node;
        }

        private string[] Names()
        {
            // Rows.Count includes the title row 0, so right rows are 1 to Count-1; e.g. Count 7
            // gives rows 1 to 6, six names.
            return Enumerable.Range(1, Grid().Rows.Count - 1).Select(i => (string)Grid()[i, 0]).ToArray();
        }

        private int[] Ticks()
        {
            // Column 1 holds the tick; Convert.ToInt32 turns true and false into 1 and 0 so
            // results compare with int arrays.
            return Enumerable.Range(1, Grid().Rows.Count - 1).Select(i => Convert.ToInt32(Grid()[i, 1])).ToArray();
        }

        /// <summary>
        /// 服务器重启后（新的 PopedomManage1 读同一数据文件）记录的值，返回记录的Guid
        /// </summary>
        private string Stored(string groupOrRight, string operatorGuid, string moduleGuid, string value1)
        {
            // A new instance reads the file from disk, so this sees only what AdvanceAccredit
            // wrote back, not the served instance's memory.
            PopedomManage1 restarted = new PopedomManage1(data);
            // Both key spellings are given because DsGetRightCount matches the operator on
            // OptOrGroupGuid and HasRightModelGuid on OperatorOrGroupGUid.
            Hashtable table = new Hashtable { { "GroupOrRight", groupOrRight }, { "RightModelGuid", moduleGuid }, { "OptOrGroupGuid", operatorGuid }, { "OperatorOrGroupGUid", operatorGuid } };
            // Rows[0] throws if no record was stored for this operator and module.
            Assert.Equal(value1, restarted.DsGetRightCount(table).Tables[0].Rows[0]["RightValue1"]);
            return restarted.HasRightModelGuid(table);
        }

        private static string[] Texts(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        /// <summary>
        /// 执行 action，关闭其间弹出的消息框并返回其文字
        /// </summary>
        private static string Dialog(Action action)
        {
            string text = null;
            // A WinForms Timer ticks from the message loop, which keeps running while a modal
            // message box is open, so the box can be found and closed on this same thread.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // Works only where the message box is itself a managed Form listed in
                    // Application.OpenForms; its type and the private field holding its text are
                    // matched by name. If no box appears while action runs, text stays null.
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box != null)
                    {
                        text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            return text;
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick an unused loopback port; stopping the listener frees it
            // for Serve, or leaves it with no listener for the no-server test.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int free = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return free;
        }
    }
}
