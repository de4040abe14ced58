using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Columns;
using System.ComponentModel;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;

namespace CopyDesign
{
    public partial class DocumentTreeGrid : UserControl
    {
        #region Member Variables
        private System.ComponentModel.IContainer components = null;

        //Control User Interface
        private TreeList m_treeList;
        private TreeListColumn m_documentNumberColumn;
        private TreeListColumn m_newDocumentNumberColumn;
        private TreeListColumn m_titleColumn;
        private TreeListColumn m_fileStatusColumn;
        private ImageList m_statusImageList;
        private TreeListColumn m_itemAssignColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit m_assignItemEditButton;
        private ImageList m_selectedImageList;
        private TreeListColumn m_dialogCheckColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit m_newEntryDialogCheckEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit m_NewDocNumTextEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit m_titleTextEdit;
        private Dictionary<string, List<TreeListNode>>  m_nodeDic;
        private DevExpress.Utils.ToolTipController m_toolTipController;
        private ImageList m_columnHeaderImageList;
        private DevExpress.XtraEditors.CheckEdit m_showAllDialogsCheckEdit;
        public delegate void StateImageClickHandler(OperationNode opNode, bool bIncludeChildren, OperationType opType);
        public delegate void CheckIfCopyAllHandler(OperationNode opNode, ConditionContext condition);
        public delegate void DialogCheckBoxCheckedHandler(OperationNode opNode, bool bChecked);
        public delegate void AssignItemHandler(OperationNode opNode);
        public delegate void RemoveItemHandler(OperationNode opNode);
        public delegate void ChangeCellValueHandler(OperationNode opNode, string fieldName, object editedValue);
        public delegate void FocusedNodeChangedHandler(OperationNode opNode);
        public delegate void SetDescriptionOfCurrentAction(OperationNode opNode);
        public delegate void ApplyShowAllNewEntryDialogHandler(bool bShow);
        public delegate void GetOperationNodeNextStatusHandler(OperationNode opNode);

        private BarManager m_barManager;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarButtonItem m_contextMenuItem_Copy;
        private PopupMenu m_contextMenu;
        private BarButtonItem m_contextMenuItem_Reuse;
        private BarButtonItem m_contextMenuItem_Exclude;
        private BarButtonItem m_contextMenuItem_CopyAll;
        private BarButtonItem m_contextMenuItem_RemoveItem;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit m_AssignItemTextEdit;
        #endregion

        #region Events
        public event StateImageClickHandler StateImageClick;
        public event DialogCheckBoxCheckedHandler DialogCheckBoxChecked;
        public event AssignItemHandler AssignItem;
        public event RemoveItemHandler RemoveItem;
        public event ChangeCellValueHandler ChangeCellValue;
        public event FocusedNodeChangedHandler FocusedNodeChangedEvent;
        public event SetDescriptionOfCurrentAction SetDescription;
        public event ApplyShowAllNewEntryDialogHandler ApplyShowAllNewEntryDialog;
        public event GetOperationNodeNextStatusHandler GetOperationNodeNextStatus;
        public event CheckIfCopyAllHandler CheckIfCopiedAllDocuments;
        #endregion

        #region Private Member Varibales
        private OperationNode m_rootNode;
        private Dictionary<string, OperationNode> m_dataResource;
        private TreeListColumn m_focusedColumn;
        private bool m_bShowItemSelection = false;
        private IResourceManager m_resMgr;
        private Dictionary<OperationType, string> m_statusTextList;
        private Dictionary<string, int> m_cfgFieldsSize;
        private DefaultLookAndFeel m_defaultLookAndFeel;
        private bool m_bUpdateAllCheckEdit = true;
        #endregion

        #region Protected Member Functions
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentTreeGrid));
            this.m_treeList = new DevExpress.XtraTreeList.TreeList();
            this.m_documentNumberColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.m_newDocumentNumberColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.m_NewDocNumTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.m_dialogCheckColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.m_titleColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.m_titleTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.m_fileStatusColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.m_itemAssignColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.m_assignItemEditButton = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.m_newEntryDialogCheckEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.m_AssignItemTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.m_statusImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.m_columnHeaderImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_showAllDialogsCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.m_barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.m_contextMenuItem_Copy = new DevExpress.XtraBars.BarButtonItem();
            this.m_contextMenuItem_Reuse = new DevExpress.XtraBars.BarButtonItem();
            this.m_contextMenuItem_Exclude = new DevExpress.XtraBars.BarButtonItem();
            this.m_contextMenuItem_CopyAll = new DevExpress.XtraBars.BarButtonItem();
            this.m_contextMenuItem_RemoveItem = new DevExpress.XtraBars.BarButtonItem();
            this.m_contextMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_treeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NewDocNumTextEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_titleTextEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_assignItemEditButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_newEntryDialogCheckEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_AssignItemTextEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_showAllDialogsCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_contextMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // m_treeList
            // 
            this.m_treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.m_documentNumberColumn,
            this.m_newDocumentNumberColumn,
            this.m_dialogCheckColumn,
            this.m_titleColumn,
            this.m_fileStatusColumn,
            this.m_itemAssignColumn});
            this.m_treeList.Dock = DockStyle.Fill;
            this.m_treeList.ImageIndexFieldName = "IconIndex";
            this.m_treeList.KeyFieldName = "Aimkey";
            this.m_treeList.Location = new System.Drawing.Point(0, 0);
            this.m_treeList.Name = "m_treeList";
            this.m_treeList.OptionsMenu.EnableColumnMenu = false;
            this.m_treeList.OptionsMenu.EnableFooterMenu = false;
            this.m_treeList.ParentFieldName = "ParentAimkey";
            this.m_treeList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.m_assignItemEditButton,
            this.m_newEntryDialogCheckEdit,
            this.m_titleTextEdit,
            this.m_NewDocNumTextEdit,
            this.m_AssignItemTextEdit});
            this.m_treeList.Size = new System.Drawing.Size(602, 330);
            this.m_treeList.StateImageList = this.m_statusImageList;
            this.m_treeList.TabIndex = 0;
            this.m_treeList.ToolTipController = this.m_toolTipController;
            this.m_treeList.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.m_treeList_CustomNodeCellEdit);
            this.m_treeList.StateImageClick += new DevExpress.XtraTreeList.NodeClickEventHandler(this.m_treeList_StateImageClick);
            this.m_treeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.m_treeList_FocusedNodeChanged);
            this.m_treeList.BeforeCollapse += new DevExpress.XtraTreeList.BeforeCollapseEventHandler(this.m_treeList_BeforeCollapse);
            this.m_treeList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_treeList_MouseClick);
            this.m_treeList.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_treeList_KeyPress);
            this.m_treeList.BeforeExpand += new DevExpress.XtraTreeList.BeforeExpandEventHandler(this.m_treeList_BeforeExpand);
            this.m_treeList.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.m_treeList_CellValueChanged);
            this.m_treeList.CustomDrawColumnHeader += new DevExpress.XtraTreeList.CustomDrawColumnHeaderEventHandler(this.m_treeList_CustomDrawColumnHeader);
            this.m_treeList.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.m_treeList_ShowingEditor);            
            // 
            // m_documentNumberColumn
            //             
            this.m_documentNumberColumn.Caption = "GUI2093 Document Number";
            this.m_documentNumberColumn.FieldName = "Ident";
            this.m_documentNumberColumn.Name = "m_documentNumberColumn";
            this.m_documentNumberColumn.OptionsColumn.AllowEdit = false;
            this.m_documentNumberColumn.OptionsColumn.AllowMove = false;
            this.m_documentNumberColumn.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.m_documentNumberColumn.Visible = true;
            this.m_documentNumberColumn.VisibleIndex = 0;
            this.m_documentNumberColumn.Width = 158;
            // 
            // m_newDocumentNumberColumn
            // 
            this.m_newDocumentNumberColumn.Caption = "GUI2094 New Document Number";
            this.m_newDocumentNumberColumn.ColumnEdit = this.m_NewDocNumTextEdit;
            this.m_newDocumentNumberColumn.FieldName = "NewDocNo";
            this.m_newDocumentNumberColumn.Name = "m_newDocumentNumberColumn";
            this.m_newDocumentNumberColumn.OptionsColumn.AllowMove = false;
            this.m_newDocumentNumberColumn.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.m_newDocumentNumberColumn.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            this.m_newDocumentNumberColumn.Visible = true;
            this.m_newDocumentNumberColumn.VisibleIndex = 1;
            this.m_newDocumentNumberColumn.Width = 155;
            // 
            // m_NewDocNumTextEdit
            // 
            this.m_NewDocNumTextEdit.AutoHeight = false;
            this.m_NewDocNumTextEdit.Name = "m_NewDocNumTextEdit";
            // 
            // m_dialogCheckColumn            
            // 
            this.m_dialogCheckColumn.AppearanceHeader.Options.UseBackColor = true;
            this.m_dialogCheckColumn.Caption = "GUI2095 Show Dialog";            
            this.m_dialogCheckColumn.FieldName = "NeedNewEntryDialog";
            this.m_dialogCheckColumn.Name = "m_dialogCheckColumn";
            this.m_dialogCheckColumn.OptionsColumn.AllowMove = false;
            this.m_dialogCheckColumn.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.m_dialogCheckColumn.Visible = true;
            this.m_dialogCheckColumn.VisibleIndex = 2;
            this.m_dialogCheckColumn.Width = 46;
            // 
            // m_titleColumn
            // 
            this.m_titleColumn.Caption = "GUI2096 Title";
            this.m_titleColumn.ColumnEdit = this.m_titleTextEdit;
            this.m_titleColumn.FieldName = "NewTitle";
            this.m_titleColumn.Name = "m_titleColumn";
            this.m_titleColumn.OptionsColumn.AllowMove = false;
            this.m_titleColumn.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.m_titleColumn.Visible = true;
            this.m_titleColumn.VisibleIndex = 3;
            this.m_titleColumn.Width = 127;
            // 
            // m_titleTextEdit
            // 
            this.m_titleTextEdit.AutoHeight = false;
            this.m_titleTextEdit.Name = "m_titleTextEdit";
            this.m_titleTextEdit.EditValueChanging += new ChangingEventHandler(m_titleTextEdit_EditValueChanging);
            // 
            // m_fileStatusColumn
            // 
            this.m_fileStatusColumn.Caption = "GUI2097 File Status";
            this.m_fileStatusColumn.FieldName = "OperationType";
            this.m_fileStatusColumn.Name = "m_fileStatusColumn";
            this.m_fileStatusColumn.OptionsColumn.AllowEdit = false;
            this.m_fileStatusColumn.OptionsColumn.AllowMove = false;
            this.m_fileStatusColumn.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.m_fileStatusColumn.Visible = true;
            this.m_fileStatusColumn.VisibleIndex = 4;
            this.m_fileStatusColumn.Width = 37;
            // 
            // m_itemAssignColumn
            // 
            this.m_itemAssignColumn.Caption = "GUI2098 Assigned Item";
            this.m_itemAssignColumn.FieldName = "AssignedItem";
            this.m_itemAssignColumn.Name = "m_itemAssignColumn";
            this.m_itemAssignColumn.OptionsColumn.AllowMove = false;
            this.m_itemAssignColumn.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.m_itemAssignColumn.OptionsColumn.ReadOnly = true;
            this.m_itemAssignColumn.Visible = true;
            this.m_itemAssignColumn.VisibleIndex = 5;
            this.m_itemAssignColumn.Width = 65;
            // 
            // m_assignItemEditButton
            // 
            this.m_assignItemEditButton.AutoHeight = false;
            this.m_assignItemEditButton.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.m_assignItemEditButton.Name = "m_assignItemEditButton";
            this.m_assignItemEditButton.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.m_assignItemEditButton.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.m_assignItemEditButton_ButtonClick);
            // 
            // m_newEntryDialogCheckEdit
            // 
            this.m_newEntryDialogCheckEdit.AutoHeight = false;
            this.m_newEntryDialogCheckEdit.Name = "m_newEntryDialogCheckEdit";
            this.m_newEntryDialogCheckEdit.EditValueChanging += new ChangingEventHandler(m_newEntryDialogCheckEdit_EditValueChanging);
            m_newEntryDialogCheckEdit.CheckedChanged += m_newEntryDialogCheckEdit_CheckedChanged;
            // 
            // m_AssignItemTextEdit
            // 
            this.m_AssignItemTextEdit.AutoHeight = false;
            this.m_AssignItemTextEdit.Name = "m_AssignItemTextEdit";
            // 
            // m_statusImageList
            // 
            this.m_statusImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_statusImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.m_statusImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_toolTipController
            // 
            this.m_toolTipController.GetActiveObjectInfo += m_toolTipController_GetActiveObjectInfo;
            this.m_toolTipController.SetSuperTip(this.barDockControlTop, null);
            this.m_toolTipController.SetSuperTip(this.barDockControlBottom, null);
            this.m_toolTipController.SetSuperTip(this.barDockControlLeft, null);
            this.m_toolTipController.SetSuperTip(this.barDockControlRight, null);
            // 
            // m_columnHeaderImageList
            // 
            this.m_columnHeaderImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_columnHeaderImageList.ImageStream")));
            this.m_columnHeaderImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_columnHeaderImageList.Images.SetKeyName(0, "box_unchecked.png");
            this.m_columnHeaderImageList.Images.SetKeyName(1, "box_checked.png");
            // 
            // m_showAllDialogsCheckEdit
            // 
            this.m_showAllDialogsCheckEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.m_showAllDialogsCheckEdit.Location = new System.Drawing.Point(328, 0);
            this.m_showAllDialogsCheckEdit.MaximumSize = new System.Drawing.Size(13, 16);
            this.m_showAllDialogsCheckEdit.Name = "m_showAllDialogsCheckEdit";
            this.m_showAllDialogsCheckEdit.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.m_showAllDialogsCheckEdit.Properties.Appearance.Options.UseBackColor = true;
            this.m_showAllDialogsCheckEdit.Properties.Caption = "";
            this.m_showAllDialogsCheckEdit.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_showAllDialogsCheckEdit.Properties.UseParentBackground = true;
            this.m_showAllDialogsCheckEdit.Size = new System.Drawing.Size(13, 19);
            this.m_showAllDialogsCheckEdit.TabIndex = 3;
            this.m_showAllDialogsCheckEdit.ToolTip = "GUI2088 Show New Entry Dialog for all Documents";
            this.m_showAllDialogsCheckEdit.ToolTipController = this.m_toolTipController;
            this.m_showAllDialogsCheckEdit.CheckedChanged += new System.EventHandler(this.m_showAllDialogsCheckEdit_CheckedChanged);
            // 
            // m_barManager
            // 
            this.m_barManager.DockControls.Add(this.barDockControlTop);
            this.m_barManager.DockControls.Add(this.barDockControlBottom);
            this.m_barManager.DockControls.Add(this.barDockControlLeft);
            this.m_barManager.DockControls.Add(this.barDockControlRight);
            this.m_barManager.Form = this;
            this.m_barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.m_contextMenuItem_Copy,
            this.m_contextMenuItem_Reuse,
            this.m_contextMenuItem_Exclude,
            this.m_contextMenuItem_CopyAll,
            this.m_contextMenuItem_RemoveItem});
            this.m_barManager.MaxItemId = 5;
            this.m_barManager.ItemClick += new ItemClickEventHandler(m_barManager_ItemClick);
            // 
            // m_contextMenuItem_Copy
            // 
            this.m_contextMenuItem_Copy.Caption = "GUI2075 Copy Document";
            this.m_contextMenuItem_Copy.Id = 0;
            this.m_contextMenuItem_Copy.Name = "m_contextMenuItem_Copy";
            // 
            // m_contextMenuItem_Reuse
            // 
            this.m_contextMenuItem_Reuse.Caption = "GUI2075 Reuse Document";
            this.m_contextMenuItem_Reuse.Id = 1;
            this.m_contextMenuItem_Reuse.Name = "m_contextMenuItem_Reuse";
            // 
            // m_contextMenuItem_Exclude
            // 
            this.m_contextMenuItem_Exclude.Caption = "GUI2075 Exclude Document";
            this.m_contextMenuItem_Exclude.Id = 2;
            this.m_contextMenuItem_Exclude.Name = "m_contextMenuItem_Exclude";
            // 
            // m_contextMenuItem_CopyAll
            // 
            this.m_contextMenuItem_CopyAll.Caption = "GUI2105 Copy All Documents";
            this.m_contextMenuItem_CopyAll.Id = 3;
            this.m_contextMenuItem_CopyAll.Name = "m_contextMenuItem_CopyAll";
            // 
            // m_contextMenuItem_RemoveItem
            // 
            this.m_contextMenuItem_RemoveItem.Caption = "GUI2016 Remove Item";
            this.m_contextMenuItem_RemoveItem.Id = 4;
            this.m_contextMenuItem_RemoveItem.Name = "m_contextMenuItem_RemoveItem";
            // 
            // m_contextMenu
            // 
            this.m_contextMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_contextMenuItem_Copy),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_contextMenuItem_Reuse),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_contextMenuItem_Exclude),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_contextMenuItem_CopyAll, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_contextMenuItem_RemoveItem, true)});
            this.m_contextMenu.Manager = this.m_barManager;
            this.m_contextMenu.Name = "m_contextMenu";
            // 
            // DocumentTreeGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_showAllDialogsCheckEdit);
            this.Controls.Add(this.m_treeList);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "DocumentTreeGrid";
            this.Size = new System.Drawing.Size(602, 330);
            this.m_toolTipController.SetSuperTip(this, null);
            this.Load += new System.EventHandler(this.DocumentTreeGrid_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_treeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NewDocNumTextEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_titleTextEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_assignItemEditButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_newEntryDialogCheckEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_AssignItemTextEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_showAllDialogsCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_contextMenu)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
