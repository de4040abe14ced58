// Stand-in for the commercial grid control suite (DevExpress) on plain Windows Forms: not the
// suite itself. A tree list drawn in a DataGridView: rows indented under their parents, node and
// state images, per-cell editors, hit tests and tool tips.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode
    {
        internal readonly TreeList Owner;
        internal readonly TreeListNode Parent;
        internal readonly List<TreeListNode> Nodes = new List<TreeListNode>();
        internal readonly object[] Values;
        internal bool Expanded;
        private int m_imageIndex = -1, m_selectImageIndex = -1, m_stateImageIndex = -1;

        internal TreeListNode(TreeList owner, TreeListNode parent, object[] values)
        {
            Owner = owner;
            Parent = parent;
            Values = values;
        }

        internal int Level { get { return Parent == null ? 0 : Parent.Level + 1; } }

        public object Tag { get; set; }
        public int ImageIndex { get { return m_imageIndex; } set { m_imageIndex = value; Owner.InvalidateNode(this); } }
        public int SelectImageIndex { get { return m_selectImageIndex; } set { m_selectImageIndex = value; Owner.InvalidateNode(this); } }
        public int StateImageIndex { get { return m_stateImageIndex; } set { m_stateImageIndex = value; Owner.InvalidateNode(this); } }

        public void SetValue(TreeListColumn column, object value)
        {
            Values[column.AbsoluteIndex] = value;
            Owner.InvalidateNode(this);
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class OptionsColumn
    {
        public OptionsColumn() { AllowEdit = true; AllowMove = true; }
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Columns cannot be dragged here whatever AllowMove says, since the grid keeps its default
        /// of no column reordering; in the suite AllowMove lets the user move the column.
        /// </summary>
        public bool AllowMove { get; set; }
        public bool AllowMoveToCustomizationForm { get; set; }
        public bool ReadOnly { get; set; }
    }

    public class TreeListColumn
    {
        private readonly OptionsColumn m_options = new OptionsColumn();
        private readonly AppearanceObject m_appearanceHeader = new AppearanceObject();
        private string m_caption = string.Empty;
        private int m_width = 75, m_imageIndex = -1;
        internal DataGridViewColumn GridColumn;

        public string Caption { get { return m_caption; } set { m_caption = value; Sync(); } }
        public string FieldName { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Setting Visible after the column joins the grid changes nothing until Caption, Width or
        /// ImageIndex calls Sync; the suite shows or hides the column at once.
        /// </summary>
        public bool Visible { get; set; }
        /// <summary>
        /// Never read here: columns stay in the order they were added, where the suite orders the
        /// shown columns by VisibleIndex.
        /// </summary>
        public int VisibleIndex { get; set; }
        public int Width { get { return GridColumn != null ? GridColumn.Width : m_width; } set { m_width = value; Sync(); } }
        public RepositoryItem ColumnEdit { get; set; }
        /// <summary>
        /// Only stored; node values keep whatever type they were given, unlike the suite, which
        /// types the column's values by it.
        /// </summary>
        public Data.UnboundColumnType UnboundType { get; set; }
        public int ImageIndex { get { return m_imageIndex; } set { m_imageIndex = value; Sync(); } }
        public int AbsoluteIndex { get { return GridColumn != null ? GridColumn.Index : -1; } }
        public OptionsColumn OptionsColumn { get { return m_options; } }
        /// <summary>
        /// Never applied: a header back colour set here is not drawn, while the suite paints it
        /// when Options.UseBackColor is set.
        /// </summary>
        public AppearanceObject AppearanceHeader { get { return m_appearanceHeader; } }

        private void Sync()
        {
            if (GridColumn == null)
                return;
            GridColumn.HeaderText = m_caption;
            GridColumn.Width = m_width;
            if (GridColumn.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                GridColumn.MinimumWidth = m_width;
            GridColumn.Visible = Visible;
            GridColumn.DataGridView.InvalidateColumn(GridColumn.Index);
        }

        internal void Attach(DataGridViewColumn column)
        {
            GridColumn = column;
            Sync();
        }
    }
}

namespace DevExpress.XtraTreeList
{
    public enum HitInfoType { None, Empty, Column, Cell, Button, StateImage, SelectImage }

    public class TreeListHitInfo
    {
        public TreeListColumn Column { get; internal set; }
        public TreeListNode Node { get; internal set; }
        public HitInfoType HitInfoType { get; internal set; }
    }

    public class NodeClickEventArgs : EventArgs
    {
        public NodeClickEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; private set; }
    }

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(TreeListNode node, TreeListColumn column, object value) { Node = node; Column = column; Value = value; }
        public TreeListNode Node { get; private set; }
        public TreeListColumn Column { get; private set; }
        public object Value { get; private set; }
    }

    public class FocusedNodeChangedEventArgs : EventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) { OldNode = oldNode; Node = node; }
        public TreeListNode OldNode { get; private set; }
        public TreeListNode Node { get; private set; }
    }

    public class GetCustomNodeCellEditEventArgs : EventArgs
    {
        public GetCustomNodeCellEditEventArgs(TreeListColumn column, TreeListNode node, RepositoryItem item) { Column = column; Node = node; RepositoryItem = item; }
        public TreeListColumn Column { get; private set; }
        public TreeListNode Node { get; private set; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public class CustomDrawColumnHeaderEventArgs : EventArgs
    {
        public CustomDrawColumnHeaderEventArgs(TreeListColumn column, Rectangle bounds) { Column = column; Bounds = bounds; }
        public TreeListColumn Column { get; private set; }
        public Rectangle Bounds { get; private set; }
    }

    public class BeforeExpandEventArgs : EventArgs
    {
        public BeforeExpandEventArgs(TreeListNode node) { Node = node; CanExpand = true; }
        public TreeListNode Node { get; private set; }
        public bool CanExpand { get; set; }
    }

    public class BeforeCollapseEventArgs : EventArgs
    {
        public BeforeCollapseEventArgs(TreeListNode node) { Node = node; CanCollapse = true; }
        public TreeListNode Node { get; private set; }
        public bool CanCollapse { get; set; }
    }

    public delegate void NodeClickEventHandler(object sender, NodeClickEventArgs e);
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);
    public delegate void GetCustomNodeCellEditEventHandler(object sender, GetCustomNodeCellEditEventArgs e);
    public delegate void CustomDrawColumnHeaderEventHandler(object sender, CustomDrawColumnHeaderEventArgs e);
    public delegate void BeforeExpandEventHandler(object sender, BeforeExpandEventArgs e);
    public delegate void BeforeCollapseEventHandler(object sender, BeforeCollapseEventArgs e);

    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; }
        public bool EnableFooterMenu { get; set; }
    }

    /// <summary>
    /// Only AddRange puts a column into the grid; Add, Insert and the other inherited List methods
    /// leave it without a grid column, whereas the suite attaches any column added to the tree
    /// list.
    /// </summary>
    public class TreeListColumnCollection : List<TreeListColumn>
    {
        private readonly TreeList m_owner;
        internal TreeListColumnCollection(TreeList owner) { m_owner = owner; }

        public new void AddRange(IEnumerable<TreeListColumn> columns)
        {
            foreach (TreeListColumn column in columns)
            {
                Add(column);
                m_owner.AddGridColumn(column);
            }
        }
    }

    /// <summary>The tree list: one grid row per shown node, in tree order.</summary>
    public class TreeList : Control, ISupportInitialize
    {
        private const int Indent = 16, ImageWidth = 18, ButtonWidth = 20;
        private readonly DataGridView m_grid;
        private readonly TreeListColumnCollection m_columns;
        private readonly List<RepositoryItem> m_repositoryItems = new List<RepositoryItem>();
        private readonly TreeListOptionsMenu m_optionsMenu = new TreeListOptionsMenu();
        private readonly List<TreeListNode> m_roots = new List<TreeListNode>();
        private readonly List<TreeListNode> m_rows = new List<TreeListNode>();
        private readonly RepositoryItemTextEdit m_defaultEdit = new RepositoryItemTextEdit();
        private TreeListNode m_focusedNode;
        private BaseEdit m_activeEditor;
        private bool m_rebuilding;

        public TreeList()
        {
            m_columns = new TreeListColumnCollection(this);
            m_grid = new DataGridView
            {
                Dock = DockStyle.Fill, ReadOnly = true, RowHeadersVisible = false, AllowUserToAddRows = false,
                AllowUserToDeleteRows = false, AllowUserToResizeRows = false, MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, ShowCellToolTips = false,
                BackgroundColor = SystemColors.Window, ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                ColumnHeadersHeight = 22, Name = "grid"
            };
            m_grid.RowTemplate.Height = 20;
            m_grid.CellPainting += Grid_CellPainting;
            m_grid.CellMouseClick += Grid_CellMouseClick;
            m_grid.MouseClick += delegate(object sender, MouseEventArgs e) { OnMouseClick(e); };
            m_grid.KeyPress += delegate(object sender, KeyPressEventArgs e) { OnKeyPress(e); };
            m_grid.KeyDown += Grid_KeyDown;
            m_grid.MouseMove += delegate(object sender, MouseEventArgs e) { if (ToolTipController != null) ToolTipController.MouseMoved(m_grid, e.Location); };
            m_grid.CurrentCellChanged += delegate { if (!m_rebuilding) SetFocused(m_grid.CurrentRow == null ? null : m_rows[m_grid.CurrentRow.Index]); };
            m_grid.Scroll += delegate { CloseEditor(false); };
            Controls.Add(m_grid);
        }

        #region Properties
        public TreeListColumnCollection Columns { get { return m_columns; } }
        public List<RepositoryItem> RepositoryItems { get { return m_repositoryItems; } }
        /// <summary>
        /// Only stored: this stub has no column or footer menu, so these flags have no effect; the
        /// suite shows those menus when they are enabled.
        /// </summary>
        public TreeListOptionsMenu OptionsMenu { get { return m_optionsMenu; } }
        public ImageList StateImageList { get; set; }
        public ImageList SelectImageList { get; set; }
        public ImageList ColumnsImageList { get; set; }
        public ToolTipController ToolTipController { get; set; }
        /// <summary>
        /// These field names are only stored; the stub has no data source and builds rows only from
        /// AppendNode, unlike the suite, which can build the tree from bound data by them.
        /// </summary>
        public string KeyFieldName { get; set; }
        public string ParentFieldName { get; set; }
        public string ImageIndexFieldName { get; set; }
        public BaseEdit ActiveEditor { get { return m_activeEditor; } }

        public TreeListColumn FocusedColumn
        {
            get { return m_grid.CurrentCell == null ? null : m_columns[m_grid.CurrentCell.ColumnIndex]; }
        }

        public TreeListNode FocusedNode
        {
            get { return m_focusedNode; }
            set
            {
                int row = m_rows.IndexOf(value);
                if (row >= 0)
                    m_grid.CurrentCell = m_grid.Rows[row].Cells[m_grid.CurrentCell == null ? 0 : m_grid.CurrentCell.ColumnIndex];
                SetFocused(value);
            }
        }
        #endregion

        #region Events
        public event GetCustomNodeCellEditEventHandler CustomNodeCellEdit;
        public event NodeClickEventHandler StateImageClick;
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event BeforeExpandEventHandler BeforeExpand;
        public event BeforeCollapseEventHandler BeforeCollapse;
        public event CellValueChangedEventHandler CellValueChanged;
        public event CustomDrawColumnHeaderEventHandler CustomDrawColumnHeader;
        public event CancelEventHandler ShowingEditor;
        #endregion

        public void BeginInit() { }
        public void EndInit() { }

        internal void AddGridColumn(TreeListColumn column)
        {
            DataGridViewTextBoxColumn gridColumn = new DataGridViewTextBoxColumn { SortMode = DataGridViewColumnSortMode.NotSortable, Name = column.Name };
            m_grid.Columns.Add(gridColumn);
            column.Attach(gridColumn);
            // The tree column takes the room the other columns leave.
            m_grid.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        public TreeListNode AppendNode(object[] values, TreeListNode parentNode)
        {
            TreeListNode node = new TreeListNode(this, parentNode, values);
            (parentNode == null ? m_roots : parentNode.Nodes).Add(node);
            RebuildRows();
            return node;
        }

        public void ExpandAll()
        {
            ForAll(m_roots, node => node.Expanded = true);
            RebuildRows();
        }

        /// <summary>Widens each column to its caption and header image where they need more room.</summary>
        public void BestFitColumns()
        {
            foreach (TreeListColumn column in m_columns)
            {
                int needed = TextRenderer.MeasureText(column.Caption, m_grid.ColumnHeadersDefaultCellStyle.Font ?? Font).Width + 12
                             + (column.ImageIndex >= 0 ? ImageWidth : 0);
                // Cell contents are not measured and no column ever narrows here; the suite fits
                // each column to its cell values as well as its header.
                column.Width = Math.Max(column.Width, needed);
            }
        }

        public TreeListHitInfo CalcHitInfo(Point point)
        {
            TreeListHitInfo info = new TreeListHitInfo { HitInfoType = HitInfoType.None };
            DataGridView.HitTestInfo hit = m_grid.HitTest(point.X, point.Y);
            if (hit.ColumnIndex >= 0)
                info.Column = m_columns[hit.ColumnIndex];
            if (hit.Type == DataGridViewHitTestType.ColumnHeader)
                info.HitInfoType = HitInfoType.Column;
            if (hit.Type != DataGridViewHitTestType.Cell)
                return info;
            info.Node = m_rows[hit.RowIndex];
            info.HitInfoType = HitInfoType.Cell;
            if (hit.ColumnIndex == 0)
            {
                int x = point.X - m_grid.GetCellDisplayRectangle(0, hit.RowIndex, false).X - info.Node.Level * Indent;
                if (x < Indent && info.Node.Nodes.Count > 0)
                    info.HitInfoType = HitInfoType.Button;
                else if (x >= Indent && x < Indent + ImageWidth && HasImage(StateImageList, info.Node.StateImageIndex))
                    info.HitInfoType = HitInfoType.StateImage;
                else if (x >= Indent + ImageWidth && x < Indent + 2 * ImageWidth && HasImage(SelectImageList, info.Node.ImageIndex))
                    info.HitInfoType = HitInfoType.SelectImage;
            }
            return info;
        }

        #region Rows
        private static void ForAll(IEnumerable<TreeListNode> nodes, Action<TreeListNode> action)
        {
            foreach (TreeListNode node in nodes)
            {
                action(node);
                ForAll(node.Nodes, action);
            }
        }

        private void AddShown(IEnumerable<TreeListNode> nodes)
        {
            foreach (TreeListNode node in nodes)
            {
                m_rows.Add(node);
                if (node.Expanded)
                    AddShown(node.Nodes);
            }
        }

        private void RebuildRows()
        {
            CloseEditor(false);
            m_rebuilding = true;
            int column = m_grid.CurrentCell == null ? 0 : m_grid.CurrentCell.ColumnIndex;
            m_rows.Clear();
            AddShown(m_roots);
            m_grid.Rows.Clear();
            foreach (TreeListNode node in m_rows)
                m_grid.Rows.Add(node.Values);
            int focused = m_rows.IndexOf(m_focusedNode);
            if (focused >= 0)
                m_grid.CurrentCell = m_grid.Rows[focused].Cells[column];
            m_rebuilding = false;
            SetFocused(m_grid.CurrentRow == null ? null : m_rows[m_grid.CurrentRow.Index]);
        }

        /// <summary>Shows the node's values and images again where its row is shown.</summary>
        internal void InvalidateNode(TreeListNode node)
        {
            int row = m_rows.IndexOf(node);
            if (row < 0)
                return;
            for (int column = 0; column < node.Values.Length; column++)
                m_grid.Rows[row].Cells[column].Value = node.Values[column];
            m_grid.InvalidateRow(row);
        }

        private void SetFocused(TreeListNode node)
        {
            if (node == m_focusedNode)
                return;
            TreeListNode old = m_focusedNode;
            m_focusedNode = node;
            if (node != null && FocusedNodeChanged != null)
                FocusedNodeChanged(this, new FocusedNodeChangedEventArgs(old, node));
        }

        private void Toggle(TreeListNode node)
        {
            if (node.Expanded)
            {
                BeforeCollapseEventArgs e = new BeforeCollapseEventArgs(node);
                if (BeforeCollapse != null)
                    BeforeCollapse(this, e);
                node.Expanded = !e.CanCollapse;
            }
            else
            {
                BeforeExpandEventArgs e = new BeforeExpandEventArgs(node);
                if (BeforeExpand != null)
                    BeforeExpand(this, e);
                node.Expanded = e.CanExpand;
            }
            RebuildRows();
        }
        #endregion

        #region Drawing
        private static bool HasImage(ImageList list, int index)
        {
            return list != null && index >= 0 && index < list.Images.Count;
        }

        private RepositoryItem EditorFor(TreeListNode node, TreeListColumn column)
        {
            GetCustomNodeCellEditEventArgs e = new GetCustomNodeCellEditEventArgs(column, node, column.ColumnEdit);
            if (CustomNodeCellEdit != null)
                CustomNodeCellEdit(this, e);
            return e.RepositoryItem;
        }

        private void Grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex < 0)
                return;
            TreeListColumn column = m_columns[e.ColumnIndex];
            Rectangle bounds = e.CellBounds;
            bool selected = e.RowIndex >= 0 && m_grid.CurrentCell != null && m_grid.CurrentCell.RowIndex == e.RowIndex;
            if (e.RowIndex < 0)
                e.PaintBackground(e.ClipBounds, false);
            else
            {
                e.Graphics.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Window, bounds);
                e.Paint(e.ClipBounds, DataGridViewPaintParts.Border);
            }
            Color foreColor = selected ? SystemColors.HighlightText : SystemColors.ControlText;
            int x = bounds.X + 2;
            if (e.RowIndex < 0)
            {
                // Handlers get no Graphics and cannot mark the header handled, so the stub draws
                // the header after them either way; in the suite a handler can paint the header
                // itself.
                if (CustomDrawColumnHeader != null)
                    CustomDrawColumnHeader(this, new CustomDrawColumnHeaderEventArgs(column, bounds));
                if (HasImage(ColumnsImageList, column.ImageIndex))
                    e.Graphics.DrawImage(ColumnsImageList.Images[column.ImageIndex], x, bounds.Y + (bounds.Height - 16) / 2, 16, 16);
                TextRenderer.DrawText(e.Graphics, column.Caption, e.CellStyle.Font, new Rectangle(x + (column.ImageIndex >= 0 ? ImageWidth : 0), bounds.Y, bounds.Width, bounds.Height), foreColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                e.Handled = true;
                return;
            }
            TreeListNode node = m_rows[e.RowIndex];
            object value = node.Values[e.ColumnIndex];
            int imageY = bounds.Y + (bounds.Height - 16) / 2;
            if (e.ColumnIndex == 0)
            {
                x = bounds.X + node.Level * Indent;
                if (node.Nodes.Count > 0)
                {
                    Rectangle box = new Rectangle(x + 3, bounds.Y + bounds.Height / 2 - 4, 8, 8);
                    e.Graphics.FillRectangle(SystemBrushes.Window, box);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, box);
                    e.Graphics.DrawLine(SystemPens.ControlText, box.X + 2, box.Y + 4, box.Right - 2, box.Y + 4);
                    if (!node.Expanded)
                        e.Graphics.DrawLine(SystemPens.ControlText, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
                }
                x += Indent;
                if (HasImage(StateImageList, node.StateImageIndex))
                    e.Graphics.DrawImage(StateImageList.Images[node.StateImageIndex], x, imageY, 16, 16);
                x += ImageWidth;
                if (HasImage(SelectImageList, node.ImageIndex))
                    e.Graphics.DrawImage(SelectImageList.Images[node.ImageIndex], x, imageY, 16, 16);
                x += ImageWidth;
            }
            if (value is bool)
            {
                ControlPaint.DrawCheckBox(e.Graphics, bounds.X + (bounds.Width - 13) / 2, bounds.Y + (bounds.Height - 13) / 2, 13, 13,
                    true.Equals(value) ? ButtonState.Checked | ButtonState.Flat : ButtonState.Normal | ButtonState.Flat);
                e.Handled = true;
                return;
            }
            int textWidth = bounds.Right - x;
            if (EditorFor(node, column) is RepositoryItemButtonEdit)
            {
                Rectangle button = new Rectangle(bounds.Right - ButtonWidth, bounds.Y + 1, ButtonWidth - 1, bounds.Height - 3);
                ButtonRenderer.DrawButton(e.Graphics, button, "...", e.CellStyle.Font, false, System.Windows.Forms.VisualStyles.PushButtonState.Normal);
                textWidth -= ButtonWidth;
            }
            TextRenderer.DrawText(e.Graphics, Convert.ToString(value), e.CellStyle.Font, new Rectangle(x, bounds.Y, Math.Max(0, textWidth), bounds.Height), foreColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            e.Handled = true;
        }
        #endregion

        #region Mouse, keys and editors
        private void Grid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            Rectangle cell = m_grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            TreeListHitInfo hit = CalcHitInfo(new Point(cell.X + e.X, cell.Y + e.Y));
            if (hit.HitInfoType == HitInfoType.Button)
                Toggle(hit.Node);
            else if (hit.HitInfoType == HitInfoType.StateImage && StateImageClick != null)
                StateImageClick(this, new NodeClickEventArgs(hit.Node));
            else if (hit.HitInfoType == HitInfoType.Cell && e.ColumnIndex > 0)
                ShowEditor(e.X >= cell.Width - ButtonWidth);
        }

        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2)
                ShowEditor(false);
        }

        /// <summary>Opens the focused cell's editor unless the column or ShowingEditor refuses it:
        /// a check editor toggles at once, a text or button editor opens over the cell, and a
        /// click on a button editor's button presses it.</summary>
        private void ShowEditor(bool onButton)
        {
            TreeListNode node = m_focusedNode;
            TreeListColumn column = FocusedColumn;
            if (node == null || column == null || !column.OptionsColumn.AllowEdit)
                return;
            CancelEventArgs showing = new CancelEventArgs();
            if (ShowingEditor != null)
                ShowingEditor(this, showing);
            if (showing.Cancel)
                return;
            RepositoryItem item = EditorFor(node, column) ?? m_defaultEdit;
            if (item is RepositoryItemCheckEdit)
            {
                if (!column.OptionsColumn.ReadOnly)
                {
                    object newValue = !true.Equals(node.Values[column.AbsoluteIndex]);
                    CheckEdit editor = new CheckEdit { Checked = (bool)newValue };
                    if (item.Changing(editor, node.Values[column.AbsoluteIndex], ref newValue))
                    {
                        editor.Checked = true.Equals(newValue);
                        node.SetValue(column, newValue);
                        ((RepositoryItemCheckEdit)item).RaiseCheckedChanged(editor);
                        RaiseCellValueChanged(node, column, newValue);
                    }
                }
                return;
            }
            RepositoryItemTextEdit textItem = item as RepositoryItemTextEdit ?? m_defaultEdit;
            TextEditor textEditor = new TextEditor(textItem, Convert.ToString(node.Values[column.AbsoluteIndex]), column.OptionsColumn.ReadOnly);
            textEditor.Bounds = m_grid.GetCellDisplayRectangle(column.AbsoluteIndex, m_rows.IndexOf(node), false);
            textEditor.Box.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
                {
                    e.Handled = true;
                    CloseEditor(e.KeyCode == Keys.Enter);
                    m_grid.Focus();
                }
            };
            textEditor.Box.Leave += delegate { if (m_activeEditor == textEditor) CloseEditor(true); };
            textEditor.Tag = new object[] { node, column, textItem };
            m_activeEditor = textEditor;
            m_grid.Controls.Add(textEditor);
            textEditor.Box.Focus();
            RepositoryItemButtonEdit buttonItem = textItem as RepositoryItemButtonEdit;
            if (buttonItem == null)
                return;
            textEditor.Pressed = delegate
            {
                buttonItem.RaiseButtonClick(textEditor);
                if (!textEditor.Box.Visible)
                    CloseEditor(false);
            };
            if (onButton)
                textEditor.Pressed();
        }

        /// <summary>Closes the open editor; a committed value passes EditValueChanging first.</summary>
        private void CloseEditor(bool commit)
        {
            TextEditor editor = m_activeEditor as TextEditor;
            if (editor == null)
                return;
            m_activeEditor = null;
            object[] state = (object[])editor.Tag;
            TreeListNode node = (TreeListNode)state[0];
            TreeListColumn column = (TreeListColumn)state[1];
            object newValue = editor.Box.Text;
            if (commit && !editor.Box.ReadOnly && ((RepositoryItem)state[2]).Changing(editor, node.Values[column.AbsoluteIndex], ref newValue))
            {
                node.SetValue(column, newValue);
                RaiseCellValueChanged(node, column, newValue);
            }
            m_grid.Controls.Remove(editor);
            editor.Dispose();
        }

        private void RaiseCellValueChanged(TreeListNode node, TreeListColumn column, object value)
        {
            if (CellValueChanged != null)
                CellValueChanged(this, new CellValueChangedEventArgs(node, column, value));
        }
        #endregion
    }
}
