// 替代品（stand-in）：ComponentOne C1FlexGrid 表格控件，基于 DataGridView，只含 UserPopedom 调用的成员。
// 与原控件一样，第0行是显示列标题的固定行，Rows.Count 把它计算在内；样式不绘制。
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public enum AllowSortingEnum { None }

    public enum TextAlignEnum { GeneralBottom }

    public class C1FlexGrid : Control, ISupportInitialize
    {
        internal readonly DataGridView grid = new DataGridView();
        private string columnInfo;

        public C1FlexGrid()
        {
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false;
            // 勾选框一点击就提交，使按钮读取到用户勾选的值
            grid.CurrentCellDirtyStateChanged += delegate
            {
                if (grid.IsCurrentCellDirty)
                {
                    grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            };
            Controls.Add(grid);
            Rows = new RowCollection(this);
            Cols = new ColumnCollection(this);
        }

        /// <summary>
        /// 列定义，如 "2,0,0,0,0,85,Columns:"：第一项为列数，第六项为默认列宽
        /// </summary>
        public string ColumnInfo
        {
            get { return columnInfo; }
            set
            {
                columnInfo = value;
                string[] parts = value.Split(',');
                grid.Columns.Clear();
                for (int i = 0; i < int.Parse(parts[0]); i++)
                {
                    grid.Columns.Add(new DataGridViewTextBoxColumn { Width = int.Parse(parts[5]) });
                }
            }
        }

        public string StyleInfo { get; set; }

        public AllowSortingEnum AllowSorting
        {
            // In this stub the getter always gives None, whatever was assigned, unlike C1FlexGrid,
            // which returns the value last set; the setter ignores its value and only makes the
            // columns that exist at that moment unsortable.
            get { return AllowSortingEnum.None; }
            set
            {
                foreach (DataGridViewColumn column in grid.Columns)
                {
                    column.SortMode = DataGridViewColumnSortMode.NotSortable;
                }
            }
        }

        public RowCollection Rows { get; private set; }

        public ColumnCollection Cols { get; private set; }

        public object this[int row, int col]
        {
            get { return row == 0 ? grid.Columns[col].HeaderText : grid[col, row - 1].Value; }
            set
            {
                if (row == 0)
                {
                    grid.Columns[col].HeaderText = Convert.ToString(value);
                }
                else
                {
                    // 值按列的数据类型转换，布尔列中 0 和 1 成为 false 和 true
                    Type type = grid.Columns[col].ValueType;
                    grid[col, row - 1].Value = type == null || value == null ? value : Convert.ChangeType(value, type);
                }
            }
        }

        void ISupportInitialize.BeginInit()
        {
            ((ISupportInitialize)grid).BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            ((ISupportInitialize)grid).EndInit();
        }
    }

    public class RowCollection : IEnumerable
    {
        private readonly C1FlexGrid owner;

        internal RowCollection(C1FlexGrid owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return owner.grid.RowCount + 1; }
            set { owner.grid.RowCount = value - 1; }
        }

        /// <summary>
        /// 行高
        /// </summary>
        public int DefaultSize
        {
            get { return owner.grid.RowTemplate.Height; }
            set
            {
                owner.grid.RowTemplate.Height = value;
                foreach (DataGridViewRow row in owner.grid.Rows)
                {
                    row.Height = value;
                }
            }
        }

        public Row this[int index]
        {
            get { return new Row(owner, index); }
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }
    }

    public class Row
    {
        private readonly C1FlexGrid owner;

        internal Row(C1FlexGrid owner, int index)
        {
            this.owner = owner;
            Index = index;
        }

        public int Index { get; private set; }

        public object this[int col]
        {
            get { return owner[Index, col]; }
            set { owner[Index, col] = value; }
        }
    }

    public class ColumnCollection
    {
        private readonly C1FlexGrid owner;

        internal ColumnCollection(C1FlexGrid owner)
        {
            this.owner = owner;
        }

        public Column this[int index]
        {
            get { return new Column(owner.grid, index); }
        }
    }

    public class Column
    {
        private readonly DataGridView grid;
        private readonly int index;

        internal Column(DataGridView grid, int index)
        {
            this.grid = grid;
            this.index = index;
        }

        private DataGridViewColumn Target
        {
            get { return grid.Columns[index]; }
        }

        public bool AllowEditing
        {
            get { return !Target.ReadOnly; }
            set { Target.ReadOnly = !value; }
        }

        public int Width
        {
            get { return Target.Width; }
            set { Target.Width = value; }
        }

        public string Caption
        {
            get { return Target.HeaderText; }
            set { Target.HeaderText = value; }
        }

        public string Name
        {
            get { return Target.Name; }
            set { Target.Name = value; }
        }

        public TextAlignEnum TextAlign
        {
            // In this stub the getter always gives GeneralBottom and the setter ignores the value
            // it is given, always aligning the column's cells bottom-left, unlike C1FlexGrid,
            // where the assigned alignment is kept and applied.
            get { return TextAlignEnum.GeneralBottom; }
            set { Target.DefaultCellStyle.Alignment = DataGridViewContentAlignment.BottomLeft; }
        }

        /// <summary>
        /// 列的数据类型；Boolean 列显示为可用鼠标勾选的复选框
        /// </summary>
        public Type DataType
        {
            get { return Target.ValueType; }
            set
            {
                if (value == typeof(bool) && !(Target is DataGridViewCheckBoxColumn))
                {
                    DataGridViewColumn old = Target;
                    DataGridViewCheckBoxColumn check = new DataGridViewCheckBoxColumn();
                    check.Width = old.Width;
                    check.HeaderText = old.HeaderText;
                    check.Name = old.Name;
                    check.ReadOnly = old.ReadOnly;
                    check.SortMode = old.SortMode;
                    check.DefaultCellStyle = old.DefaultCellStyle;
                    grid.Columns.RemoveAt(index);
                    grid.Columns.Insert(index, check);
                }
                Target.ValueType = value;
            }
        }
    }
}
