/*
 * Shows a hierarchy of OperationNode objects in a DevExpress tree list and turns clicks, key
 * presses, context-menu choices and cell edits into events that a host handles to change each
 * node's operation status and fields. The host sets DataResource, then RootNode, which builds the
 * tree; every tree row that stands for a node looks up the shared OperationNode in DataResource by
 * AimKey, and one OperationNode may appear in several rows. m_nodeDic maps each AimKey to all of
 * its rows, so UpdateNodes can push changed values back to every copy. Editing is allowed only for
 * nodes whose type is Copy, and the header checkbox drives ApplyShowAllNewEntryDialog unless the
 * host set it through UpdateShowAllDialogCheckBoxStatus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Columns;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraBars;

namespace CopyDesign
{
    /// <summary>
    /// This treelist is used to display all operationNodes
    /// </summary>
    public partial class DocumentTreeGrid : UserControl
    {
        public DocumentTreeGrid(IResourceManager resMgr)
        {
            // InitializeComponent must run first because every later step uses the controls and
            // image lists it creates.
            InitializeComponent();
            m_resMgr = resMgr;
            // Row icons are collected in this list on demand by AddIcon, so it must exist before
            // any node is added.
            m_selectedImageList = new ImageList();
            m_treeList.SelectImageList = m_selectedImageList;
            m_nodeDic = new Dictionary<string, List<TreeListNode>>();

            // The style settings go on the static BarAndDockingController.Default, so they apply
            // to every bar manager in the process, not only this control's.
            InitDevExpressUIStyle();

            Init();
        }

        public Dictionary<string, OperationNode> DataResource
        {
            // Must be assigned before RootNode, because building the tree looks up every node by
            // AimKey in this dictionary.
            set
            {
                m_dataResource = value;
            }
        }

        public OperationNode RootNode
        {
            get
            {
                return m_rootNode;
            }
            // Assigning a non-null root builds the rows at once via PopulateTreeList; assigning
            // null only clears the field.
            set
            {
                m_rootNode = value;
                if (m_rootNode != null)
                {
                    PopulateTreeList();
                }
            }
        }

        public OperationNode FocusedNode
        {
            get
            {
                // Rows without a Tag, such as the "Documentation" folder rows, give null here.
                if (m_treeList.FocusedNode != null && m_treeList.FocusedNode.Tag != null)
                {
                    return m_treeList.FocusedNode.Tag as OperationNode;
                }
                return null;
            }
        }

        public bool ShowItemSelection
        {
            get
            {
                return m_bShowItemSelection;
            }
            set
            {
                m_bShowItemSelection = value;

                // While item selection is shown the column is read-only, so the value can only
                // change through the button editor chosen in m_treeList_CustomNodeCellEdit and the
                // AssignItem event.
                m_itemAssignColumn.OptionsColumn.ReadOnly = m_bShowItemSelection;
            }
        }

        /// <summary>
        /// Copies the current values of each given node into every row registered for its AimKey;
        /// nodes with no row are skipped.
        /// </summary>
        public void UpdateNodes(IList<OperationNode> nodes)
        {
            List<TreeListNode> targets;
            foreach (OperationNode node in nodes)
            {
                targets = null;
                if (m_nodeDic.TryGetValue(node.AimKey, out targets) == true)
                {
                    if (targets != null)
                    {
                        foreach (TreeListNode tlNode in targets)
                        {
                            // The enum value is used directly as an index into m_statusImageList,
                            // whose first three images are added by InitStatusIcon in the order
                            // Copy, Reuse, Exclude.
                            tlNode.StateImageIndex = (int)node.OperationType;
                            tlNode.SetValue(m_newDocumentNumberColumn, node.NewDocNo);
                            tlNode.SetValue(m_titleColumn, node.NewTitle);
                            // The status column holds display text, so the node's type must be one
                            // of the three keys in m_statusTextList.
                            tlNode.SetValue(m_fileStatusColumn, m_statusTextList[node.OperationType]);
                            tlNode.SetValue(m_dialogCheckColumn, node.NeedNewEntryDialog);
                            tlNode.SetValue(m_itemAssignColumn, node.AssignedItem);
                        }
                    }
                }                
            }
        }

        /// <summary>
        /// Sets the header checkbox without raising ApplyShowAllNewEntryDialog: clearing
        /// m_bUpdateAllCheckEdit makes the CheckedChanged handler skip the event once and then
        /// restore the flag.
        /// </summary>
        public void UpdateShowAllDialogCheckBoxStatus(bool bChecked)
        {
            // The flag is cleared only when the value really changes, because only then does
            // CheckedChanged run to reset it; otherwise the flag would stay false and swallow the
            // user's next click.
            if (m_showAllDialogsCheckEdit.Checked != bChecked)
            {
                m_bUpdateAllCheckEdit = false;
                m_showAllDialogsCheckEdit.Checked = bChecked;
            }            
        }

        /// <summary>
        /// The sizes map field names to maximum lengths; the "NewTitle" entry is not applied as
        /// MaxLength here but read by m_titleTextEdit_EditValueChanging on every edit, so it must
        /// be present before titles are edited.
        /// </summary>
        public void SetColumnEditorSize(Dictionary<string, int> cfgFields)
        {
            m_cfgFieldsSize = cfgFields;
            if (cfgFields.ContainsKey("NewDocNo"))
            {
                m_NewDocNumTextEdit.MaxLength = cfgFields["NewDocNo"];                
            }
            if (cfgFields.ContainsKey("ItemNumber"))
            {
                m_AssignItemTextEdit.MaxLength = cfgFields["ItemNumber"];                
            }
        }

        private void DocumentTreeGrid_Load(object sender, EventArgs e)
        {
            // The tree list is docked to fill the control; copying the anchor and size keeps it
            // aligned with the control at load time.
            m_treeList.Anchor = this.Anchor;
            m_treeList.Size = this.Size;

            // Gives the in-cell checkboxes the same background as the dialog column header.
            m_newEntryDialogCheckEdit.Appearance.BackColor = m_dialogCheckColumn.AppearanceHeader.BackColor;
        }

        /// <summary>
        /// Expanding is allowed only when the mouse is over column 0 (document number) or over no
        /// column, so a click in an editable cell does not also expand the row; for example, a
        /// double click on a title cell (AbsoluteIndex 3) sets CanExpand to false.
        /// </summary>
        private void m_treeList_BeforeExpand(object sender, BeforeExpandEventArgs e)
        {
            Point pt = this.PointToClient(Control.MousePosition);
            TreeListHitInfo hitInfo = m_treeList.CalcHitInfo(pt);
            // While the control is hidden, such as during ExpandAll in PopulateTreeList before it
            // is shown, expansion is always allowed.
            if (this.Visible && hitInfo.Column != null)
            {
                if (hitInfo.Column.AbsoluteIndex != 0)
                {
                    e.CanExpand = false;
                    return;
                }                
            } 
            e.CanExpand = true;            
        }

        /// <summary>
        /// Same rule as m_treeList_BeforeExpand: collapsing only from column 0 or from outside any
        /// column.
        /// </summary>
        private void m_treeList_BeforeCollapse(object sender, BeforeCollapseEventArgs e)
        {
            Point pt = this.PointToClient(Control.MousePosition);
            TreeListHitInfo hitInfo = m_treeList.CalcHitInfo(pt);
            if (this.Visible && hitInfo.Column != null)
            {
                if (hitInfo.Column.AbsoluteIndex != 0)
                {
                    e.CanCollapse = false;
                    return;
                }                
            }
            e.CanCollapse = true;
        }

        //Like a cascaded checkbox
        //when a parent node's checkbox is checked, all node's conresponding checkboxes will be checked
        private void m_treeList_StateImageClick(object sender, NodeClickEventArgs e)
        {
            if (e.Node.Tag != null)
            {
                OperationNode opNode = e.Node.Tag as OperationNode;
                // The root row's status cannot be changed by clicking its state image.
                if (opNode.AimKey == RootNode.AimKey)
                {
                    return;
                }    
                //Check if ctrl is pressed by the user      
                bool bSelectChild = (Control.ModifierKeys & Keys.Control) == Keys.Control;                
                // Holding Ctrl applies the change to the node's children as well;
                // OperationType.None is passed, while the Copy All menu item passes Copy.
                ActionStatusChanged(opNode, bSelectChild, OperationType.None);
            }            
        }

        /// <summary>
        /// Reports a dialog checkbox change for the focused row; the change has already passed
        /// m_newEntryDialogCheckEdit_EditValueChanging.
        /// </summary>
        private void m_newEntryDialogCheckEdit_CheckedChanged(object sender, EventArgs e)
        {
            OperationNode node = m_treeList.FocusedNode.Tag as OperationNode;
            if (DialogCheckBoxChecked != null && node != null)
            {
                DevExpress.XtraEditors.CheckEdit editor = sender as DevExpress.XtraEditors.CheckEdit;
                DialogCheckBoxChecked(node, editor.Checked);
            }
        }

        /// <summary>
        /// Rejects the new value by restoring the old one unless the focused row is a Copy node, so
        /// the dialog flag can only be toggled for documents being copied.
        /// </summary>
        private void m_newEntryDialogCheckEdit_EditValueChanging(object sender, ChangingEventArgs e)
        {
            OperationNode node = m_treeList.FocusedNode.Tag as OperationNode;
            if (node == null || node.OperationType != OperationType.Copy)
            {
                e.NewValue = e.OldValue;
            }
        }

        private void m_assignItemEditButton_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // The parent form is disabled while the AssignItem handler runs, so the user cannot
            // act on the form until it returns, and re-enabled afterwards.
            ParentForm.Enabled = false;

            m_focusedColumn = m_treeList.FocusedColumn;
            OperationNode opNode = m_treeList.FocusedNode.Tag as OperationNode;
            // Item assignment is only raised for Copy nodes, matching the rows that get this
            // button editor.
            if (opNode != null && AssignItem != null && opNode.OperationType == OperationType.Copy)
            {
                AssignItem(opNode);
            }
            ParentForm.Enabled = true;
            // Focus goes back to the tree so keyboard handling such as the space key works after
            // the handler returns.
            m_treeList.Focus();
        }

        //this event is triggered when a treelist cell editor's value is changed
        private void m_treeList_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            OperationNode opNode = e.Node.Tag as OperationNode;
            m_focusedColumn = m_treeList.FocusedColumn;

            if (ChangeCellValue != null && opNode != null && e.Value != null)
            {
                // Column 2 (NeedNewEntryDialog) is skipped because its changes are already
                // reported through DialogCheckBoxChecked, which would otherwise be raised for the
                // same edit twice.
                if (e.Column.AbsoluteIndex == 2)
                {
                    return;
                }

                // The field name comes from the column whose value changed, which need not be
                // the focused one.
                ChangeCellValue(opNode, e.Column.FieldName, e.Value);
            }
        }

        /// <summary>
        /// Trims and cuts the title to the configured "NewTitle" length while typing; for example
        /// with a maximum of 10, "  abcdefghijkl " trims to 12 characters and becomes "abcdefghij".
        /// A value within the limit is kept as typed, untrimmed.
        /// </summary>
        private void m_titleTextEdit_EditValueChanging(object sender, ChangingEventArgs e)
        {
            int maxlen = m_cfgFieldsSize["NewTitle"];
            string str = e.NewValue as string;
            if (str.Trim().Length > maxlen)
            {
                e.NewValue = str.Trim().Substring(0, maxlen);
            }
        }

        private void m_treeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            OperationNode node = e.Node.Tag as OperationNode;
            // The host learns of the new focused row and is asked to update its description of
            // that node.
            FocusedNodeChangedEvent(node);
            SetDescription(node);
        }

        private void m_toolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Builds a tooltip only when the mouse is over a row's state image and no other
            // tooltip is already set for this position.
            TreeListHitInfo hitInfo = m_treeList.CalcHitInfo(e.ControlMousePosition);
            if (hitInfo.HitInfoType == HitInfoType.StateImage && e.Info == null)
            {
                OperationNode opNode = hitInfo.Node.Tag as OperationNode;
                if (opNode != null)
                {
                    string tooltipStr = string.Empty;
                    string str = string.Empty;
                    if (GetOperationNodeNextStatus != null)
                    {
                        // The handler is raised first so it can fill in NextOperationType before
                        // it is read below.
                        GetOperationNodeNextStatus(opNode);
                    }
                    // With no next status, the resource text is formatted with the current status
                    // text only; otherwise it gets the current and the next status texts.
                    if (opNode.NextOperationType == OperationType.None)
                    {
                        str = m_resMgr.GetText("GUI2077");
                        tooltipStr = string.Format(str, m_statusTextList[opNode.OperationType]);
                    }
                    else
                    {
                        str = m_resMgr.GetText("GUI2076");
                        tooltipStr = string.Format(str, m_statusTextList[opNode.OperationType], m_statusTextList[opNode.NextOperationType]);
                    }            
                    
                    e.Info = new ToolTipControlInfo(opNode, tooltipStr);
                }
            }
        }

        //display popup menu when right mouse button is clicked
        //set menu item status according focused node
        private void m_treeList_MouseClick(object sender, MouseEventArgs e)
        {
            Point pt = m_treeList.PointToClient(Control.MousePosition);
            TreeListHitInfo info = m_treeList.CalcHitInfo(pt);
            // Only a right click on a cell shows the menu; the row under the mouse is focused
            // first so menu commands act on it.
            if (info.HitInfoType == HitInfoType.Cell &&
                e.Button == MouseButtons.Right)
            {
                m_treeList.FocusedNode = info.Node;
                // Every item is reset to disabled, Copy All visible and Remove Item hidden, and
                // the items are then turned on below only as the node allows.
                m_contextMenuItem_Copy.Enabled = false;
                m_contextMenuItem_Reuse.Enabled = false;
                m_contextMenuItem_Exclude.Enabled = false;
                m_contextMenuItem_CopyAll.Visibility = BarItemVisibility.Always;
                m_contextMenuItem_CopyAll.Enabled = false;
                m_contextMenuItem_RemoveItem.Visibility = BarItemVisibility.Never;
                m_contextMenuItem_RemoveItem.Enabled = false;
                OperationNode opNode = info.Node.Tag as OperationNode;
                if (opNode != null)
                {
                    // Remove Item appears only for Copy nodes that already have an assigned item.
                    if (opNode.OperationType == OperationType.Copy && !string.IsNullOrEmpty(opNode.AssignedItem))
                    {
                        m_contextMenuItem_RemoveItem.Visibility = BarItemVisibility.Always;
                        m_contextMenuItem_RemoveItem.Enabled = true;                        
                    }

                    if (GetOperationNodeNextStatus != null)
                    {
                        GetOperationNodeNextStatus(opNode);
                    }
                    // A node without children has nothing to copy all of, so Copy All is hidden.
                    if (opNode.Children.Count == 0)
                    {
                        m_contextMenuItem_CopyAll.Visibility = BarItemVisibility.Never;
                    }
                    else if (opNode.KeepStatus == OperationType.None || opNode.AimKey == m_rootNode.AimKey)
                    {
                        if (CheckIfCopiedAllDocuments != null)
                        {
                            ConditionContext context = new ConditionContext();
                            context.Value = true;

                            CheckIfCopiedAllDocuments(opNode, context);
                            if (!context.Value)
                            {
                                m_contextMenuItem_CopyAll.Enabled = true;
                            }
                        }                        
                    }

                    // Only the item that matches the node's next status is enabled, so at most one
                    // of Copy, Reuse and Exclude can be chosen.
                    switch (opNode.NextOperationType)
                    {
                        case OperationType.Copy:
                            {
                                m_contextMenuItem_Copy.Enabled = true;
                            } break;
                        case OperationType.Reuse:
                            {
                                m_contextMenuItem_Reuse.Enabled = true;
                            } break;
                        case OperationType.Exclude:
                            {
                                m_contextMenuItem_Exclude.Enabled = true;
                            } break;
                    }

                    m_contextMenu.ShowPopup(Control.MousePosition);

                    // The popup takes the focus of an open cell editor, so the editor is disabled
                    // and hidden to close it.
                    if (m_treeList.ActiveEditor != null)
                    {
                        //if a editor for a treelist is active, the popup menu will also seize its ActiveEditor's focus
                        //at first we need to make this active editor disappear
                        BaseEdit activeEdit = m_treeList.ActiveEditor;
                        activeEdit.Enabled = false;
                        activeEdit.Hide();
                    }
                }                                
            }
        }

        private void m_barManager_ItemClick(object sender, ItemClickEventArgs e)
        {
            BarButtonItem menuItem = e.Item as BarButtonItem;
            // The Enabled check repeats the rule set in m_treeList_MouseClick; rows without a Tag
            // are ignored.
            if (menuItem != null && menuItem.Enabled && m_treeList.FocusedNode.Tag != null)
            {
                if (menuItem == m_contextMenuItem_RemoveItem)            
                {
                    if (RemoveItem != null)
                    {
                        RemoveItem(m_treeList.FocusedNode.Tag as OperationNode);
                    }
                }
                else
                {
                    // Copy, Reuse and Exclude change only the focused node and pass
                    // OperationType.None, the same as a state image click without Ctrl; Copy All
                    // includes the children and passes Copy.
                    bool bSelectedChild = false;
                    OperationType newStatus = OperationType.None;
                    if (menuItem == m_contextMenuItem_CopyAll)
                    {
                        bSelectedChild = true;
                        newStatus = OperationType.Copy;
                    }

                    ActionStatusChanged(m_treeList.FocusedNode.Tag as OperationNode, bSelectedChild, newStatus);
                }
            }
        }

        private void m_treeList_ShowingEditor(object sender, CancelEventArgs e)
        {
            SetEditorEnabled(e);
        }

        //Set cell's cooresponding editor
        //Column "NeedNewEntryDialog" contains checkedit
        //Column "AssignedItem" contains textedit or edittextbox. It depends on property "ShowItemSelection"
        private void m_treeList_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            // AbsoluteIndex follows the column order set in the designer: 0 Ident, 1 NewDocNo, 2
            // NeedNewEntryDialog, 3 NewTitle, 4 status text, 5 AssignedItem.
            switch (e.Column.AbsoluteIndex)
            {
                default:                                    //if we dont allow eidt cell value, empty editor should be returned
                    {
                    } break;
                case 2:
                    {
                        // Rows without a Tag, such as the "Documentation" folder rows, keep the
                        // column's own editor instead of a checkbox.
                        if (e.Node.Tag != null)
                        {
                            e.RepositoryItem = m_newEntryDialogCheckEdit;
                        }                        
                    } break;
                case 5:
                    {                        
                        if (e.Node.Tag != null)
                        {
                            OperationNode node = e.Node.Tag as OperationNode;
                            // Only Copy nodes get a special editor in the assigned item column;
                            // the choice between button and text editor follows ShowItemSelection.
                            if (node.OperationType == OperationType.Copy)
                            {
                                if (m_bShowItemSelection == true)
                                {
                                    e.RepositoryItem = m_assignItemEditButton;
                                }
                                else
                                {
                                    e.RepositoryItem = m_AssignItemTextEdit;
                                }                                
                            }                            
                        }                        
                    } break;
                case 1:
                case 3:
                case 4: break;
            }
        }

        //Display the show all dialogs checkbox on the column header
        private void m_treeList_CustomDrawColumnHeader(object sender, CustomDrawColumnHeaderEventArgs e)
        {
            // Moves the header checkbox over the dialog column header each time it is drawn, 6
            // pixels in and 1 down; for example a header at X = 313 puts the checkbox at X = 319.
            if (e.Column != null && e.Column.AbsoluteIndex == 2)
            {
                Point pt;
                Rectangle rect = e.Bounds;
                pt = new Point(rect.X + 6, e.Bounds.Y + 1);
                m_showAllDialogsCheckEdit.Location = pt;
            }
        }

        private void m_showAllDialogsCheckEdit_CheckedChanged(object sender, EventArgs e)
        {
            // Index 0 and 1 in m_columnHeaderImageList are the unchecked and checked box images,
            // so the header picture follows the checkbox even when the event below is skipped.
            m_dialogCheckColumn.ImageIndex = 0;            
            if (m_showAllDialogsCheckEdit.Checked)
            {
                m_dialogCheckColumn.ImageIndex = 1; //box_checked.png                
            }

            // A false flag means the change came from UpdateShowAllDialogCheckBoxStatus; the flag
            // is restored and the host is not called back.
            if (!m_bUpdateAllCheckEdit)
            {
                m_bUpdateAllCheckEdit = true;
                return;
            }

            if (ApplyShowAllNewEntryDialog != null)
            {
                WaitCursor wait = new WaitCursor(this);
                ApplyShowAllNewEntryDialog(m_showAllDialogsCheckEdit.Checked);
                wait.Dispose();
            }
        }

        /// <summary>
        /// The space key changes the focused node's status like a state image click without Ctrl.
        /// </summary>
        private void m_treeList_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == ' ')
            {
                ActionStatusChanged(m_treeList.FocusedNode.Tag as OperationNode, false, OperationType.None);
            }            
        }

        private void InitDevExpressUIStyle()
        {
            DevExpress.XtraBars.BarAndDockingController.Default.PaintStyleName = "Office2003";
            DevExpress.XtraBars.BarAndDockingController.Default.PropertiesBar.AllowLinkLighting = false;

            m_defaultLookAndFeel = new DefaultLookAndFeel();
            m_defaultLookAndFeel.LookAndFeel.Style = LookAndFeelStyle.Style3D;
            m_defaultLookAndFeel.LookAndFeel.UseWindowsXPTheme = true;
        }

        private void Init()
        {
            // Replaces the designer's placeholder tooltip and captions with texts from the
            // resource manager.
            m_showAllDialogsCheckEdit.ToolTip = m_resMgr.GetText("GUI2088");

            m_documentNumberColumn.Caption = m_resMgr.GetText("GUI2093");
            m_newDocumentNumberColumn.Caption = m_resMgr.GetText("GUI2094");
            m_dialogCheckColumn.Caption = m_resMgr.GetText("GUI2095");
            m_titleColumn.Caption = m_resMgr.GetText("GUI2096");
            m_fileStatusColumn.Caption = m_resMgr.GetText("GUI2097");
            m_itemAssignColumn.Caption = m_resMgr.GetText("GUI2098");

            m_treeList.BestFitColumns();

            InitColumnHeaderImage();

            // Only Copy, Reuse and Exclude have display texts; all lookups in this class index
            // this dictionary directly, so every shown node must have one of these types.
            m_statusTextList = new Dictionary<OperationType, string>();
            m_statusTextList.Add(OperationType.Copy, m_resMgr.GetText("GUI2071"));
            m_statusTextList.Add(OperationType.Reuse, m_resMgr.GetText("GUI2072"));
            m_statusTextList.Add(OperationType.Exclude, m_resMgr.GetText("GUI2073"));

            // InitStatusIcon must run before InitContextMenu, because the menu's image indexes
            // count on the three status icons being at positions 0 to 2.
            InitStatusIcon();
            InitContextMenu();
        }

        //note: popup menu has an image property
        //image for statuses and for "delete.ico" should be added here into barmanager
        private void InitContextMenu()
        {
            // One resource format string is filled with each status text to build the three status
            // captions.
            m_contextMenuItem_Copy.Caption = string.Format(m_resMgr.GetText("GUI2075"), m_statusTextList[OperationType.Copy]);
            m_contextMenuItem_Reuse.Caption = string.Format(m_resMgr.GetText("GUI2075"), m_statusTextList[OperationType.Reuse]);
            m_contextMenuItem_Exclude.Caption = string.Format(m_resMgr.GetText("GUI2075"), m_statusTextList[OperationType.Exclude]);
            m_contextMenuItem_CopyAll.Caption = m_resMgr.GetText("GUI2105");
            m_contextMenuItem_RemoveItem.Caption = m_resMgr.GetText("GUI2106");

            string tag = string.Empty;
            Size size = new Size(16, 16);

            // Added after the three status icons, this image lands at index 3, used by Remove Item
            // below.
            m_statusImageList.Images.Add(tag, m_resMgr.GetIcon("delete.ico", size));

            // The menu shares the status image list, so Copy and Copy All show the Copy icon at
            // index 0.
            m_barManager.Images = m_statusImageList;
            m_contextMenuItem_Copy.ImageIndex = 0;
            m_contextMenuItem_CopyAll.ImageIndex = 0;
            m_contextMenuItem_Reuse.ImageIndex = 1;
            m_contextMenuItem_Exclude.ImageIndex = 2;
            m_contextMenuItem_RemoveItem.ImageIndex = 3;
        }

        //create root node and other children nodes.
        private void PopulateTreeList()
        {
            // AddNode recurses through all children; the tree is then fully expanded.
            AddNode(m_rootNode, null);            
            m_treeList.ExpandAll();
        }

        private void AddNode(OperationNode node, TreeListNode parentNode)
        {
            //Create tree list node
            TreeListNode tlNode = CreateTreeListNode(node, parentNode);
            // Documentation parents are shown under an extra "Documentation" folder row, two
            // levels deep: each parent and then that parent's own DocumentationParents, without
            // recursing further.
            if (node.DocumentationParents != null && node.DocumentationParents.Count > 0)
            {
                TreeListNode document = CreateDocumentationNode(tlNode);
                TreeListNode tempNode;
                foreach (OperationNode n in node.DocumentationParents)
                {
                    tempNode = CreateTreeListNode(n, document);
                    foreach (OperationNode child in n.DocumentationParents)
                    {
                        CreateTreeListNode(child, tempNode);
                    }
                }
            }           

            // Real children are added recursively to any depth under the node's own row.
            if (node.Children != null && node.Children.Count > 0)
            {
                foreach (OperationNode child in node.Children)
                {
                    AddNode(child, tlNode);
                }
            }
        }

        private TreeListNode CreateTreeListNode(OperationNode virtualNode, TreeListNode parentNode)
        {
            // The given node is only used for its AimKey; the row shows and carries the
            // OperationNode stored in DataResource, so all rows for one AimKey share one object.
            OperationNode opNode = m_dataResource[virtualNode.AimKey];

            //Create a tree list node for this node. And set this node's column value
            TreeListNode node = m_treeList.AppendNode(new object[] { 
                opNode.Ident, 
                opNode.NewDocNo,
                opNode.NeedNewEntryDialog,
                opNode.NewTitle, 
                m_statusTextList[opNode.OperationType],
                opNode.AssignedItem }, parentNode);

            //Init the node's icon
            InitNodeIcon(opNode, node);
            //Set the node's state icon
            node.StateImageIndex = (int)opNode.OperationType;
            //Bind a operation node to the tree node. We can use this object as a accesor to created tree list node.
            node.Tag = opNode;

            //In view of a operation node can appear multiply in the tree list.This map will hold all these nodes.
            AddNodeMap(opNode.AimKey, node);

            return node;
        }

        private TreeListNode CreateDocumentationNode(TreeListNode parentNode)
        {            
            // This overload returns an icon key, which AddIcon then loads and caches.
            string iconKey = m_resMgr.GetIcon("folder.ico");
            // The folder row gets no Tag, so it is never registered in m_nodeDic, is skipped by
            // UpdateNodes and is never editable.
            TreeListNode document = m_treeList.AppendNode(new object[] { 
                "Documentation", 
                "", "", "", "", "" }, 
                parentNode);
            int index = AddIcon(iconKey);
            document.ImageIndex = index;
            document.SelectImageIndex = index;
            return document;
        }

        /// <summary>
        /// Keeps every row shown for an AimKey; a first entry creates the list and later rows are
        /// appended.
        /// </summary>
        private void AddNodeMap(string aimkey, TreeListNode tlNode)
        {
            List<TreeListNode> tlnodes = null;
            if (m_nodeDic.ContainsKey(aimkey))
            {
                tlnodes = m_nodeDic[aimkey];
            }
            if (tlnodes == null)
            {
                tlnodes = new List<TreeListNode>();
                m_nodeDic[aimkey] = tlnodes;
            }
            tlnodes.Add(tlNode);
        }

        //Init Column header images
        private void InitColumnHeaderImage()
        {
            m_treeList.ColumnsImageList = m_columnHeaderImageList;
            m_dialogCheckColumn.ImageIndex = 0;
        }

        //init status icons in ImgeList
        private void InitStatusIcon()
        {
            // Without a resource manager the status image list stays empty.
            if (m_resMgr == null)
            {
                return;
            }

            string tag = string.Empty;
            Size size = new Size(16, 16);

            m_statusImageList.Images.Add(tag, m_resMgr.GetIcon("CopyDesign_Copy.ico", size));
            m_statusImageList.Images.Add(tag, m_resMgr.GetIcon("CopyDesign_Reuse.ico", size));
            m_statusImageList.Images.Add(tag, m_resMgr.GetIcon("CopyDesign_Exclude.ico", size));
        }

        //Add node's icon
        private void InitNodeIcon(OperationNode opNode, TreeListNode node)
        {
            string iconKey = opNode.IconPath;
            int index = AddIcon(iconKey);
            // The index is also stored on the OperationNode, which the tree reads through its
            // ImageIndexFieldName "IconIndex".
            opNode.IconIndex = index;
            node.ImageIndex = index;
            node.SelectImageIndex = index;
        }

        /// <summary>
        /// Loads each icon key into m_selectedImageList once and returns its position; for example
        /// "a.ico" gives 0, a new "b.ico" gives 1, and "a.ico" again returns 0 without loading it
        /// twice.
        /// </summary>
        private int AddIcon(string iconKey)
        {
            int index = 0;
            if (m_selectedImageList.Images.ContainsKey(iconKey) == false)
            {
                Size size = new Size(16, 16);
                m_selectedImageList.Images.Add(iconKey, m_resMgr.GetIcon(iconKey, size));
            }

            index = m_selectedImageList.Images.IndexOfKey(iconKey);
            return index;
        }

        //set editor status.some of the cells are readonly
        private void SetEditorEnabled(CancelEventArgs e)
        {
            // Uses the focused cell rather than the event arguments, because ShowingEditor opens
            // the editor for the focused cell.
            TreeListColumn col = m_treeList.FocusedColumn;
            TreeListNode node = m_treeList.FocusedNode;
            OperationNode opNode = node.Tag as OperationNode;
            switch (col.AbsoluteIndex)
            {
                // Columns 1, 2, 3 and 5 can be edited only on Copy nodes; columns 0 and 4 and any
                // other index are always read-only.
                case 1:
                case 2:
                case 3:
                case 5:
                    if (opNode == null || opNode.OperationType != OperationType.Copy)
                    {
                        e.Cancel = true;
                    }
                    break;
                default:                    
                    e.Cancel = true;
                    break;
            }
        }

        /// <summary>
        /// Shows a wait cursor on the parent form while the host changes the status and then
        /// refreshes its description of the node.
        /// </summary>
        private void ActionStatusChanged(OperationNode opNode, bool bIncludeChildren, OperationType opType)
        {
            WaitCursor wait = new WaitCursor(ParentForm);
            if (StateImageClick != null)
            {
                StateImageClick(opNode, bIncludeChildren, opType);
            }
            if (SetDescription != null)
            {
                SetDescription(opNode);
            }
            wait.Dispose();
        }
    }
}
