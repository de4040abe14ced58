/*
 * A dialog for setting up a document copy. A DocumentTreeGrid shows OperationNode entries, and
 * side panels pick a key generation scheme, a title prefix and suffix, and an assigned project,
 * with a thumbnail preview of the focused node. The form holds no copy logic itself: Advise
 * connects the grid's events and the form's own events to methods of the IDataModelHandler, and
 * UnAdvise removes them when the form closes. The handler must be assigned through
 * CopyDesignDataHandler before the form loads, because Load reads its data list, root node, key
 * settings and field sizes. OK closes the dialog only when the handler's mandatory-item check
 * returns an empty message.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using System.Drawing;

namespace CopyDesign
{
	public class CopyDesignForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Raised with the grid's focused node when a key generation option becomes selected;
		/// Advise connects it to the data handler's GenerateKeys.
		/// </summary>
		public delegate void  GenerateKeysHandler(OperationNode node);
		public event GenerateKeysHandler GenerateKeys;
		
		/// <summary>
		/// Carries the effective prefix and suffix, each empty while its check box is off; Advise
		/// connects it to ChangeTitlePrefixSuffix.
		/// </summary>
		public delegate void SetTitlePrefixSuffixHandler(string strPrefix,string strSuffix);
		public event SetTitlePrefixSuffixHandler SetTitlePrefixSuffix;
		
		/// <summary>
		/// Raised by the key generation Apply button and routed to GenerateKeysForAll.
		/// </summary>
		public delegate void ApplyAllKeysHandler();
		public event ApplyAllKeysHandler ApplyAllKeys;
		
		/// <summary>
		/// Raised by the assign-project button; the assigned project is read back from the handler
		/// afterwards.
		/// </summary>
		public delegate void ApplyProjectHandler();
		public event ApplyProjectHandler ApplyProject;
		
		public delegate void RemoveProjectHandler();
		public event RemoveProjectHandler RemoveProject;
		
		/// <summary>
		/// Raised by the title Apply button and routed to ChangeAllCopiedDataTitle, which commits
		/// whatever prefix and suffix were last pushed.
		/// </summary>
		public delegate void ApplyTitleHandler();
		public event ApplyTitleHandler ApplyTitle;
		
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox m_titleSchemeGroupBox;
        private System.Windows.Forms.Button m_helpButton;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.Button m_okButton;
        private System.Windows.Forms.Label m_lable_Description;
        private System.Windows.Forms.CheckBox m_prefixCheckBox;
        private System.Windows.Forms.TextBox m_prefixTextBox;
        private System.Windows.Forms.CheckBox m_suffixCheckBox;
        private System.Windows.Forms.TextBox m_suffixTextBox;
        private System.Windows.Forms.GroupBox m_previewGroupBox;
        private System.Windows.Forms.PictureBox m_thumbnailPicBox;
        private System.Windows.Forms.GroupBox m_projectAssignGroupBox;
        private System.Windows.Forms.Button m_assignProjectButton;
        private System.Windows.Forms.RadioButton m_originalKeygenRadioButton;
        private System.Windows.Forms.RadioButton m_topLevelKeygenRadioButton;
        private System.Windows.Forms.RadioButton m_standardKeygenRadioButton;
        private System.Windows.Forms.Button m_keyGenApplyButton;
        private System.Windows.Forms.GroupBox m_keyGenerationGroupBox;
        private System.Windows.Forms.TextBox m_assignedProjectTextBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Panel m_dataGridPanel;
        private System.Windows.Forms.Button m_removeProjectButton;
        private System.Windows.Forms.Button m_titleApplyButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;

        /// <summary>
        /// Supplies the data and every action handler. Load, Advise and the click handlers
        /// dereference it without checks, so it must be set before the form is shown.
        /// </summary>
        private IDataModelHandler m_dataHandler = null;        
        private IResourceManager m_resMgr = null;

        /// <summary>
        /// Created in the constructor and docked into m_dataGridPanel by Init; it lives as long as
        /// the form.
        /// </summary>
        private DocumentTreeGrid m_treeGrid = null;
 
        
		/// <summary>
		/// Order matters here: the grid must exist and m_resMgr must be set before Init, which
		/// docks the grid into its panel and localizes every caption through m_resMgr.
		/// </summary>
		public CopyDesignForm(IResourceManager resMgr)
		{
            // To avoid font too large in high DPI screen
            this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			InitializeComponent();
            m_treeGrid = new DocumentTreeGrid(resMgr);

            m_resMgr = resMgr;
            Init(); 
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyDesignForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_dataGridPanel = new System.Windows.Forms.Panel();
            this.m_lable_Description = new System.Windows.Forms.Label();
            this.m_titleSchemeGroupBox = new System.Windows.Forms.GroupBox();
            this.m_suffixTextBox = new System.Windows.Forms.TextBox();
            this.m_prefixTextBox = new System.Windows.Forms.TextBox();
            this.m_suffixCheckBox = new System.Windows.Forms.CheckBox();
            this.m_prefixCheckBox = new System.Windows.Forms.CheckBox();
            this.m_helpButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_okButton = new System.Windows.Forms.Button();
            this.m_previewGroupBox = new System.Windows.Forms.GroupBox();
            this.m_thumbnailPicBox = new System.Windows.Forms.PictureBox();
            this.m_projectAssignGroupBox = new System.Windows.Forms.GroupBox();
            this.m_removeProjectButton = new System.Windows.Forms.Button();
            this.m_assignedProjectTextBox = new System.Windows.Forms.TextBox();
            this.m_assignProjectButton = new System.Windows.Forms.Button();
            this.m_originalKeygenRadioButton = new System.Windows.Forms.RadioButton();
            this.m_topLevelKeygenRadioButton = new System.Windows.Forms.RadioButton();
            this.m_standardKeygenRadioButton = new System.Windows.Forms.RadioButton();
            this.m_keyGenApplyButton = new System.Windows.Forms.Button();
            this.m_keyGenerationGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.m_titleApplyButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox1.SuspendLayout();
            this.m_titleSchemeGroupBox.SuspendLayout();
            this.m_previewGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_thumbnailPicBox)).BeginInit();
            this.m_projectAssignGroupBox.SuspendLayout();
            this.m_keyGenerationGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_dataGridPanel);
            this.groupBox1.Controls.Add(this.m_lable_Description);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_dataGridPanel
            // 
            resources.ApplyResources(this.m_dataGridPanel, "m_dataGridPanel");
            this.m_dataGridPanel.BackColor = System.Drawing.SystemColors.Control;
            this.m_dataGridPanel.Name = "m_dataGridPanel";
            // 
            // m_lable_Description
            // 
            resources.ApplyResources(this.m_lable_Description, "m_lable_Description");
            this.m_lable_Description.Name = "m_lable_Description";
            // 
            // m_titleSchemeGroupBox
            // 
            this.m_titleSchemeGroupBox.Controls.Add(this.tableLayoutPanel4);
            this.m_titleSchemeGroupBox.Controls.Add(this.m_suffixTextBox);
            this.m_titleSchemeGroupBox.Controls.Add(this.m_prefixTextBox);
            this.m_titleSchemeGroupBox.Controls.Add(this.m_suffixCheckBox);
            this.m_titleSchemeGroupBox.Controls.Add(this.m_prefixCheckBox);
            resources.ApplyResources(this.m_titleSchemeGroupBox, "m_titleSchemeGroupBox");
            this.m_titleSchemeGroupBox.MinimumSize = new System.Drawing.Size(0, 139);
            this.m_titleSchemeGroupBox.Name = "m_titleSchemeGroupBox";
            this.m_titleSchemeGroupBox.TabStop = false;
            // 
            // m_suffixTextBox
            // 
            resources.ApplyResources(this.m_suffixTextBox, "m_suffixTextBox");
            this.m_suffixTextBox.Name = "m_suffixTextBox";
            this.m_suffixTextBox.TextChanged += new System.EventHandler(this.m_suffixTextBox_TextChanged);
            // 
            // m_prefixTextBox
            // 
            resources.ApplyResources(this.m_prefixTextBox, "m_prefixTextBox");
            this.m_prefixTextBox.Name = "m_prefixTextBox";
            this.m_prefixTextBox.TextChanged += new System.EventHandler(this.m_prefixTextBox_TextChanged);
            // 
            // m_suffixCheckBox
            // 
            resources.ApplyResources(this.m_suffixCheckBox, "m_suffixCheckBox");
            this.m_suffixCheckBox.Name = "m_suffixCheckBox";
            this.m_suffixCheckBox.UseVisualStyleBackColor = true;
            this.m_suffixCheckBox.CheckedChanged += new System.EventHandler(this.m_suffixCheckBox_CheckedChanged);
            // 
            // m_prefixCheckBox
            // 
            resources.ApplyResources(this.m_prefixCheckBox, "m_prefixCheckBox");
            this.m_prefixCheckBox.Name = "m_prefixCheckBox";
            this.m_prefixCheckBox.UseVisualStyleBackColor = true;
            this.m_prefixCheckBox.CheckedChanged += new System.EventHandler(this.m_prefixCheckBox_CheckedChanged);
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpButton.UseVisualStyleBackColor = true;
            this.m_helpButton.Click += new System.EventHandler(this.m_helpButton_Click);
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            this.m_cancelButton.Click += new System.EventHandler(this.m_cancelButton_Click);
            // 
            // m_okButton
            // 
            resources.ApplyResources(this.m_okButton, "m_okButton");
            this.m_okButton.Name = "m_okButton";
            this.m_okButton.UseVisualStyleBackColor = true;
            this.m_okButton.Click += new System.EventHandler(this.m_okButton_Click);
            // 
            // m_previewGroupBox
            // 
            this.m_previewGroupBox.Controls.Add(this.m_thumbnailPicBox);
            resources.ApplyResources(this.m_previewGroupBox, "m_previewGroupBox");
            this.m_previewGroupBox.Name = "m_previewGroupBox";
            this.m_previewGroupBox.TabStop = false;
            // 
            // m_thumbnailPicBox
            // 
            resources.ApplyResources(this.m_thumbnailPicBox, "m_thumbnailPicBox");
            this.m_thumbnailPicBox.Name = "m_thumbnailPicBox";
            this.m_thumbnailPicBox.TabStop = false;
            // 
            // m_projectAssignGroupBox
            // 
            this.m_projectAssignGroupBox.Controls.Add(this.tableLayoutPanel5);
            this.m_projectAssignGroupBox.Controls.Add(this.m_assignedProjectTextBox);
            resources.ApplyResources(this.m_projectAssignGroupBox, "m_projectAssignGroupBox");
            this.m_projectAssignGroupBox.Name = "m_projectAssignGroupBox";
            this.m_projectAssignGroupBox.TabStop = false;
            // 
            // m_removeProjectButton
            // 
            this.m_removeProjectButton.AutoEllipsis = true;
            resources.ApplyResources(this.m_removeProjectButton, "m_removeProjectButton");
            this.m_removeProjectButton.Name = "m_removeProjectButton";
            this.m_removeProjectButton.UseVisualStyleBackColor = true;
            this.m_removeProjectButton.Click += new System.EventHandler(this.m_removeProjectButton_Click);
            // 
            // m_assignedProjectTextBox
            // 
            resources.ApplyResources(this.m_assignedProjectTextBox, "m_assignedProjectTextBox");
            this.m_assignedProjectTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.m_assignedProjectTextBox.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.m_assignedProjectTextBox.Name = "m_assignedProjectTextBox";
            this.m_assignedProjectTextBox.ReadOnly = true;
            // 
            // m_assignProjectButton
            // 
            this.m_assignProjectButton.AutoEllipsis = true;
            resources.ApplyResources(this.m_assignProjectButton, "m_assignProjectButton");
            this.m_assignProjectButton.Name = "m_assignProjectButton";
            this.m_assignProjectButton.UseVisualStyleBackColor = true;
            this.m_assignProjectButton.Click += new System.EventHandler(this.m_assignProjectButton_Click);
            // 
            // m_originalKeygenRadioButton
            // 
            resources.ApplyResources(this.m_originalKeygenRadioButton, "m_originalKeygenRadioButton");
            this.m_originalKeygenRadioButton.AutoEllipsis = true;
            this.m_originalKeygenRadioButton.Checked = true;
            this.m_originalKeygenRadioButton.Name = "m_originalKeygenRadioButton";
            this.m_originalKeygenRadioButton.TabStop = true;
            this.m_originalKeygenRadioButton.UseVisualStyleBackColor = true;
            this.m_originalKeygenRadioButton.CheckedChanged += new System.EventHandler(this.m_keygenRadioButton_CheckedChanged);
            // 
            // m_topLevelKeygenRadioButton
            // 
            resources.ApplyResources(this.m_topLevelKeygenRadioButton, "m_topLevelKeygenRadioButton");
            this.m_topLevelKeygenRadioButton.AutoEllipsis = true;
            this.m_topLevelKeygenRadioButton.Name = "m_topLevelKeygenRadioButton";
            this.m_topLevelKeygenRadioButton.UseVisualStyleBackColor = true;
            this.m_topLevelKeygenRadioButton.CheckedChanged += new System.EventHandler(this.m_keygenRadioButton_CheckedChanged);
            // 
            // m_standardKeygenRadioButton
            // 
            resources.ApplyResources(this.m_standardKeygenRadioButton, "m_standardKeygenRadioButton");
            this.m_standardKeygenRadioButton.AutoEllipsis = true;
            this.m_standardKeygenRadioButton.Name = "m_standardKeygenRadioButton";
            this.m_standardKeygenRadioButton.UseVisualStyleBackColor = true;
            this.m_standardKeygenRadioButton.CheckedChanged += new System.EventHandler(this.m_keygenRadioButton_CheckedChanged);
            // 
            // m_keyGenApplyButton
            // 
            resources.ApplyResources(this.m_keyGenApplyButton, "m_keyGenApplyButton");
            this.m_keyGenApplyButton.Name = "m_keyGenApplyButton";
            this.m_keyGenApplyButton.UseVisualStyleBackColor = true;
            this.m_keyGenApplyButton.Click += new System.EventHandler(this.m_keyGenApplyButton_Click);
            // 
            // m_keyGenerationGroupBox
            // 
            this.m_keyGenerationGroupBox.Controls.Add(this.m_topLevelKeygenRadioButton);
            this.m_keyGenerationGroupBox.Controls.Add(this.m_keyGenApplyButton);
            this.m_keyGenerationGroupBox.Controls.Add(this.m_standardKeygenRadioButton);
            this.m_keyGenerationGroupBox.Controls.Add(this.m_originalKeygenRadioButton);
            resources.ApplyResources(this.m_keyGenerationGroupBox, "m_keyGenerationGroupBox");
            this.m_keyGenerationGroupBox.Name = "m_keyGenerationGroupBox";
            this.m_keyGenerationGroupBox.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.m_keyGenerationGroupBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_projectAssignGroupBox, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_titleSchemeGroupBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_previewGroupBox, 2, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.m_okButton, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.m_cancelButton, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.m_helpButton, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel2, 0, 2);
            this.tableLayoutPanel3.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // m_titleApplyButton
            // 
            resources.ApplyResources(this.m_titleApplyButton, "m_titleApplyButton");
            this.m_titleApplyButton.AutoEllipsis = true;
            this.m_titleApplyButton.Name = "m_titleApplyButton";
            this.m_titleApplyButton.UseVisualStyleBackColor = true;
            this.m_titleApplyButton.Click += new System.EventHandler(this.m_titleApplyButton_Click);
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.m_removeProjectButton, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.m_assignProjectButton, 0, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.m_titleApplyButton, 0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // CopyDesignForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.tableLayoutPanel3);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CopyDesignForm";
            this.Load += new System.EventHandler(this.CopyDesignForm_Load);
            this.Shown += new System.EventHandler(this.CopyDesignForm_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CopyDesignForm_FormClosed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CopyDesignForm_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.m_titleSchemeGroupBox.ResumeLayout(false);
            this.m_titleSchemeGroupBox.PerformLayout();
            this.m_previewGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_thumbnailPicBox)).EndInit();
            this.m_projectAssignGroupBox.ResumeLayout(false);
            this.m_projectAssignGroupBox.PerformLayout();
            this.m_keyGenerationGroupBox.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Setting the handler also pushes its showItemSelection flag to the grid. Load later reads
        /// the handler, so assign it before showing the form.
        /// </summary>
        public IDataModelHandler CopyDesignDataHandler
        {
            set
            {
                m_dataHandler = value; 
                if (m_dataHandler != null)
                    {
						// With item selection off, any AssignItem link to this handler is dropped.
						// Removing an unsubscribed delegate is a no-op, and Advise also skips the
						// subscription in this case, so the grid does not forward item assignment.
						if (!m_dataHandler.showItemSelection)
						{
							m_treeGrid.AssignItem -= new DocumentTreeGrid.AssignItemHandler(m_dataHandler.AssignItem);
						}
                    m_treeGrid.ShowItemSelection = m_dataHandler.showItemSelection;
                }
            }
            get
            {
                return m_dataHandler;
            }
        }

        //expose TreeGrid for initialization
        public DocumentTreeGrid TreeGrid
        {
            get
            {
                return m_treeGrid;
            }
        }

        #region eventHandler
        /// <summary>
        /// Advise runs first so that later steps reach the handler, notably InitKeyGenRadio, whose
        /// radio changes can raise GenerateKeys.
        /// </summary>
        private void CopyDesignForm_Load(object sender, System.EventArgs e)
        {
            Icon = m_resMgr.GetIcon("Compass.ico", new System.Drawing.Size(32, 32));
            Advise();

            // Reset to the empty state: the title text boxes stay locked until their check boxes
            // are ticked, and Remove stays off until a project is assigned.
            m_assignedProjectTextBox.Text = string.Empty;
            m_assignedProjectTextBox.BackColor = BackColor;
            
            m_prefixTextBox.Enabled = false;
            m_suffixTextBox.Enabled = false;
            m_titleApplyButton.Enabled = false;
            m_removeProjectButton.Enabled = false;

            InitKeyGenRadio();

            if (TreeGrid != null)
            {
                TreeGrid.DataResource = m_dataHandler.DataList;
                TreeGrid.RootNode = m_dataHandler.RootNode;
                DisplayThumbnail(TreeGrid.RootNode);
                TreeGrid.SetColumnEditorSize(m_dataHandler.CfgFieldsSize);
            }
            
            // The description label starts from the root node's operation type; later updates come
            // from the grid's SetDescription event.
            m_treeGrid_SetDescription(m_dataHandler.RootNode);

        }

        private void CopyDesignForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            UnAdvise();
        }
        
        /// <summary>
        /// CheckCopyDesignItemMandatory reports through its out message.
        /// </summary>
        private void m_okButton_Click(object sender, System.EventArgs e)
        {
            string msg;
            m_dataHandler.CheckCopyDesignItemMandatory(out msg);

            // Only an exactly empty message closes the dialog; any other text, null included,
            // leaves the form open.
            if (msg == string.Empty)
                DialogResult = DialogResult.OK;   
        }

        private void m_cancelButton_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;   
        }

        /// <summary>
        /// Wired to all three radio buttons. The choice is written straight into the handler's
        /// keyGenType rather than raised as an event.
        /// </summary>
        private void m_keygenRadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            m_keyGenApplyButton.Enabled = true;
            
            System.Windows.Forms.RadioButton radioButton = sender as System.Windows.Forms.RadioButton;
            // CheckedChanged fires both for the button losing its check and for the one gaining
            // it. The losing one stops here, so keyGenType and GenerateKeys run once per switch,
            // though both calls first enable Apply.
            if (!radioButton.Checked)
                return;
            
            if (m_originalKeygenRadioButton.Checked)
                    m_dataHandler.keyGenType = KeyGenType.OriginalKey;
            else if (m_topLevelKeygenRadioButton.Checked)
                    m_dataHandler.keyGenType = KeyGenType.TopLevelKey;
            else if (m_standardKeygenRadioButton.Checked)
                    m_dataHandler.keyGenType = KeyGenType.StartKey;

            
            // Keys for the focused node are regenerated only when a node has focus; otherwise only
            // keyGenType changes.
            if (GenerateKeys != null && m_treeGrid.FocusedNode != null)
                GenerateKeys(m_treeGrid.FocusedNode); 
        }

        private void CopyDesignForm_Shown(object sender, System.EventArgs e)
        {
            
        }

        /// <summary>
        /// Apply disables itself after the run and stays off until a radio change or a manual
        /// NewDocNo edit enables it again.
        /// </summary>
        private void m_keyGenApplyButton_Click(object sender, System.EventArgs e)
        {
            if (ApplyAllKeys != null)
            {
                WaitCursor wait = new WaitCursor(this);
                m_keyGenApplyButton.Enabled = false;
                ApplyAllKeys();   
                wait.Dispose();
            }
        }

        private void m_titleApplyButton_Click(object sender, System.EventArgs e)
        {
            // The wait cursor is shown even when nothing is subscribed to ApplyTitle.
            WaitCursor wait = new WaitCursor(this);
            if (ApplyTitle!= null)
            {    
                ApplyTitle(); 
            }	
            wait.Dispose();
        }

        /// <summary>
        /// Each keystroke pushes the current prefix and suffix to the handler; nothing is applied
        /// to titles until the Apply button raises ApplyTitle.
        /// </summary>
        private void m_prefixTextBox_TextChanged(object sender, System.EventArgs e)
        {
            SetTitleApplyButtonEnabled();
            SetTitleExtension();
        }
        private void m_suffixTextBox_TextChanged(object sender, System.EventArgs e)
        {
            SetTitleApplyButtonEnabled();
            SetTitleExtension();
        }

        /// <summary>
        /// The check box controls whether its text box can be edited and whether its text counts.
        /// An unchecked prefix is sent as empty, not cleared from the box.
        /// </summary>
        private void m_prefixCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            m_prefixTextBox.Enabled = m_prefixCheckBox.Checked;
            SetTitleApplyButtonEnabled();
            SetTitleExtension();
        }

        private void m_suffixCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            m_suffixTextBox.Enabled = m_suffixCheckBox.Checked;
            SetTitleApplyButtonEnabled();
            SetTitleExtension();
        }

        private void m_assignProjectButton_Click(object sender, System.EventArgs e)
        {
            // The whole form is disabled while ApplyProject runs, blocking a second click or grid
            // edits, then re-enabled below.
            Enabled = false;        
            if (ApplyProject != null)
            {
                ApplyProject();   
            }
            
            // The result is read back from the handler. A null project clears the box but leaves
            // Remove in whatever state it had.
            if (m_dataHandler.AssignedProject != null)
            {
                m_assignedProjectTextBox.Text = m_dataHandler.AssignedProject.Ident;
                m_removeProjectButton.Enabled = true;
            }
            else
            {
                m_assignedProjectTextBox.Text = "";
            }

            Enabled = true;
            m_treeGrid.Focus();
        }

        private void m_removeProjectButton_Click(object sender, System.EventArgs e)
        {
            if (RemoveProject != null)
            {
                RemoveProject();
            }
            // The box is cleared and Remove disabled even when no handler is subscribed.
            m_assignedProjectTextBox.Text = string.Empty;
            m_removeProjectButton.Enabled = false;
        }

        private void m_helpButton_Click(object sender, System.EventArgs e)
        {
            m_resMgr.ShowUserHelpDocumentation();
        }
        

        /// <summary>
        /// KeyPreview is on, so the form sees F1 even while a child control has focus. Comparing
        /// KeyData means only plain F1 matches, not F1 with Shift, Ctrl or Alt.
        /// </summary>
        private void CopyDesignForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                m_resMgr.ShowUserHelpDocumentation();
            }
        }

        /// <summary>
        /// Advise subscribes this to the grid's focused-node change so the preview follows the
        /// selection.
        /// </summary>
        public void FocusedNodeChangedEvent(OperationNode opNode)
        {
            DisplayThumbnail(opNode);
        }

        /// <summary>
        /// Returns false for a null node or a missing picture. An exception is swallowed and still
        /// reaches the final return true, leaving the preview empty.
        /// </summary>
        private bool DisplayThumbnail(OperationNode opNode)
        {
            // The previous image is disposed before anything else, so every node switch releases
            // the old bitmap and the box is empty on each failure path.
            Image oldImage = m_thumbnailPicBox.BackgroundImage;
            m_thumbnailPicBox.BackgroundImage = null;
            if (oldImage != null)
                oldImage.Dispose();

            if (opNode == null)
                return false;

            try
            {
                // A new COM thumbnail provider is created on every call and asked for the node's
                // DocFullName.
                ThumbnailExtractorLib.ThumbnailProvider thumbnailProvider = new ThumbnailExtractorLib.ThumbnailProviderClass();
                              
                stdole.IPictureDisp pic = thumbnailProvider.GetThumbnail(opNode.DocFullName);
                if (pic == null)
                    return false;
                
                // The COM picture is converted to a System.Drawing image through the AxHost helper
                // below, then stretched to fill the box.
                Image image = AxHostConverter.PictureDispToImage(pic);
                m_thumbnailPicBox.BackgroundImage = image;
                m_thumbnailPicBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        
            }
            catch (Exception)
            {
                // just do nothing if not exist
            }

            return true;
        }

        /// <summary>
        /// Copy, Reuse and Exclude each map to a localized message.
        /// </summary>
        private void m_treeGrid_SetDescription(OperationNode opNode)
        {
            string description = string.Empty;
            if (opNode != null)
            {
                switch (opNode.OperationType)
                {
                    case OperationType.Copy:
                        description = m_resMgr.GetText("MSG2609");
                        break;
                    case OperationType.Reuse:
                        description = m_resMgr.GetText("MSG2700");
                        break;
                    case OperationType.Exclude:
                        description = m_resMgr.GetText("MSG2701");
                        break;
                    // None and unknown types return early, so the label keeps its previous text. A
                    // null node, by contrast, writes an empty description.
                    case OperationType.None:
                    default:
                        description = string.Empty;
                        return;
                }
            }
            m_lable_Description.Text = description;
        }
        #endregion

        #region private function
        private void Init()
        {
            // The caption joins two lookups: the GUI2089 text, then the configured element
            // identifier text wrapped as " '" and " '".
            string title = m_resMgr.GetText("GUI2089")  +" '"  + m_resMgr.GetCfgText("#(CFGAttribute:MessageElementIdentifier)") + " '";

            Text = title;
             
            m_titleApplyButton.Text = m_resMgr.GetText("GUI2099"); // Apply'
            m_keyGenApplyButton.Text = m_resMgr.GetText("GUI2099"); //Apply'

            m_okButton.Text = m_resMgr.GetText("GUI1415"); // OK
            m_cancelButton.Text = m_resMgr.GetText("GUI1416"); // Cancel
            m_helpButton.Text = m_resMgr.GetText("PROF016"); // Help

            m_dataGridPanel.Controls.Add(m_treeGrid);
            m_treeGrid.Dock = DockStyle.Fill;
            
            //KeyGeneration Group box
            m_keyGenerationGroupBox.Text = m_resMgr.GetText("GUI2078");   // copy..                        
            m_originalKeygenRadioButton.Text = m_resMgr.GetText("GUI2079"); // Original..
            m_topLevelKeygenRadioButton.Text = m_resMgr.GetText("GUI2080"); // New top level..
            m_standardKeygenRadioButton.Text = m_resMgr.GetText("GUI2081"); //Standard


            m_titleSchemeGroupBox.Text = m_resMgr.GetText("GUI2082"); //Title Scheme
            m_prefixCheckBox.Text = m_resMgr.GetText("GUI2083"); //Prefix
            m_suffixCheckBox.Text = m_resMgr.GetText("GUI2084"); //Suffix

            m_previewGroupBox.Text = m_resMgr.GetText("GUI1706");

            m_projectAssignGroupBox.Text = m_resMgr.GetText("GUI2085"); //Assign Project
            m_assignProjectButton.Text = m_resMgr.GetText("GUI2086");  // select
            m_removeProjectButton.Text = m_resMgr.GetText("GUI2107");  // remove

            // This one-argument GetIcon overload yields a string that Image.FromFile loads as a
            // path, unlike Load's sized overload, which returns an Icon.
            m_removeProjectButton.Image = Image.FromFile(m_resMgr.GetIcon("delete.ico"));
			m_assignProjectButton.Image = Image.FromFile(m_resMgr.GetIcon("select.ico"));
        }

        /// <summary>
        /// Every subscription here needs m_dataHandler already set.
        /// </summary>
        private void Advise()
        {
            m_treeGrid.StateImageClick += new DocumentTreeGrid.StateImageClickHandler(this.m_dataHandler.ChangeDataStatus);
            m_treeGrid.DialogCheckBoxChecked += new DocumentTreeGrid.DialogCheckBoxCheckedHandler(this.m_dataHandler.DialogCheckBoxChecked);
	    if (m_dataHandler!=null && m_dataHandler.showItemSelection == true)
		{
	            m_treeGrid.AssignItem += new DocumentTreeGrid.AssignItemHandler(this.m_dataHandler.AssignItem);
		}
            m_treeGrid.RemoveItem += new DocumentTreeGrid.RemoveItemHandler(this.m_dataHandler.RemoveItem);
            // SetKeyApplyButtonEnabled is added before ChangeFieldValue, so it runs first on each
            // cell change.
            m_treeGrid.ChangeCellValue += new DocumentTreeGrid.ChangeCellValueHandler(SetKeyApplyButtonEnabled); // For NewDocNo changed manually.
            m_treeGrid.ChangeCellValue += new DocumentTreeGrid.ChangeCellValueHandler(this.m_dataHandler.ChangeFieldValue); 

            m_treeGrid.FocusedNodeChangedEvent += new DocumentTreeGrid.FocusedNodeChangedHandler(this.FocusedNodeChangedEvent);
            m_treeGrid.SetDescription += new DocumentTreeGrid.SetDescriptionOfCurrentAction(m_treeGrid_SetDescription);
            m_treeGrid.ApplyShowAllNewEntryDialog += new DocumentTreeGrid.ApplyShowAllNewEntryDialogHandler(m_dataHandler.AllCheckBoxChecked);
            m_treeGrid.GetOperationNodeNextStatus += new DocumentTreeGrid.GetOperationNodeNextStatusHandler(this.m_dataHandler.GetDataNextStatus);
            m_treeGrid.CheckIfCopiedAllDocuments += new DocumentTreeGrid.CheckIfCopyAllHandler(this.m_dataHandler.CheckIfCopiedAllDocuments);
            ApplyTitle += new ApplyTitleHandler(this.m_dataHandler.ChangeAllCopiedDataTitle);
            SetTitlePrefixSuffix += new SetTitlePrefixSuffixHandler(this.m_dataHandler.ChangeTitlePrefixSuffix);
            ApplyAllKeys += new ApplyAllKeysHandler(this.m_dataHandler.GenerateKeysForAll);
            ApplyProject += new ApplyProjectHandler(m_dataHandler.AssignProject);
            RemoveProject += new RemoveProjectHandler(m_dataHandler.RemoveProject);
            GenerateKeys += new GenerateKeysHandler(m_dataHandler.GenerateKeys);

            // These static manager events hold references to the grid until UnAdvise removes them
            // on FormClosed.
            DataModelEventManager.DataEventManager.UpdateNodes += new DataModelEventManager.UpdateNodesHandler(m_treeGrid.UpdateNodes);
            DataModelEventManager.DataEventManager.UpdateShowAllDialogCheckedStatus += new DataModelEventManager.UpdateShowAllDialogCheckedStatusHandler(m_treeGrid.UpdateShowAllDialogCheckBoxStatus);
        }

        /// <summary>
        /// Each removal builds a new delegate, which works because delegate equality compares
        /// target and method. AssignItem is removed unconditionally, which is a no-op when it was
        /// never added.
        /// </summary>
        private void UnAdvise()
        {
            m_treeGrid.StateImageClick -= new DocumentTreeGrid.StateImageClickHandler(this.m_dataHandler.ChangeDataStatus);
            m_treeGrid.DialogCheckBoxChecked -= new DocumentTreeGrid.DialogCheckBoxCheckedHandler(this.m_dataHandler.DialogCheckBoxChecked);
            m_treeGrid.AssignItem -= new DocumentTreeGrid.AssignItemHandler(this.m_dataHandler.AssignItem);
            m_treeGrid.RemoveItem -= new DocumentTreeGrid.RemoveItemHandler(this.m_dataHandler.RemoveItem);
            m_treeGrid.ChangeCellValue -= new DocumentTreeGrid.ChangeCellValueHandler(this.m_dataHandler.ChangeFieldValue);
            m_treeGrid.ChangeCellValue -= new DocumentTreeGrid.ChangeCellValueHandler(SetKeyApplyButtonEnabled); // For NewDocNo changed manually.
            m_treeGrid.ApplyShowAllNewEntryDialog -= new DocumentTreeGrid.ApplyShowAllNewEntryDialogHandler(m_dataHandler.AllCheckBoxChecked);
            m_treeGrid.GetOperationNodeNextStatus -= new DocumentTreeGrid.GetOperationNodeNextStatusHandler(this.m_dataHandler.GetDataNextStatus);
            m_treeGrid.CheckIfCopiedAllDocuments -= new DocumentTreeGrid.CheckIfCopyAllHandler(this.m_dataHandler.CheckIfCopiedAllDocuments);
            this.ApplyTitle -= new ApplyTitleHandler(this.m_dataHandler.ChangeAllCopiedDataTitle);
            this.SetTitlePrefixSuffix -= new SetTitlePrefixSuffixHandler(this.m_dataHandler.ChangeTitlePrefixSuffix);
            this.ApplyAllKeys -= new ApplyAllKeysHandler(this.m_dataHandler.GenerateKeysForAll);
            this.ApplyProject -= new ApplyProjectHandler(this.m_dataHandler.AssignProject);
            this.RemoveProject -= new RemoveProjectHandler(m_dataHandler.RemoveProject);
            this.GenerateKeys -= new GenerateKeysHandler(m_dataHandler.GenerateKeys);
            DataModelEventManager.DataEventManager.UpdateNodes -= new DataModelEventManager.UpdateNodesHandler(m_treeGrid.UpdateNodes);
            DataModelEventManager.DataEventManager.UpdateShowAllDialogCheckedStatus -= new DataModelEventManager.UpdateShowAllDialogCheckedStatusHandler(m_treeGrid.UpdateShowAllDialogCheckBoxStatus);

            m_treeGrid.FocusedNodeChangedEvent -= new DocumentTreeGrid.FocusedNodeChangedHandler(this.FocusedNodeChangedEvent);
            m_treeGrid.SetDescription -= new DocumentTreeGrid.SetDescriptionOfCurrentAction(m_treeGrid_SetDescription);

        }

        /// <summary>
        /// Apply is enabled when either box is checked, even if the text is empty.
        /// </summary>
        private void SetTitleApplyButtonEnabled()
        {
            if (m_prefixCheckBox.Checked || m_suffixCheckBox.Checked)
                m_titleApplyButton.Enabled = true;
            else
                m_titleApplyButton.Enabled = false;
        }

        /// <summary>
        /// For example, prefix checked with "Copy of " and suffix unchecked with "_v2" raises
        /// SetTitlePrefixSuffix("Copy of ", "").
        /// </summary>
        private void SetTitleExtension()
        {
            string prefix = string.Empty;
            string suffix = string.Empty;

            if (m_prefixCheckBox.Checked)
            {
                prefix = m_prefixTextBox.Text;
            }

            if (m_suffixCheckBox.Checked)
            {
                suffix = m_suffixTextBox.Text;
            }
            
            if (SetTitlePrefixSuffix != null)
            {
                SetTitlePrefixSuffix(prefix, suffix);
            }
        }

        /// <summary>
        /// ForceKeyGen disables the original and top-level buttons, leaving only Standard
        /// selectable; the stored type is still shown checked even if its button is disabled.
        /// </summary>
        private void InitKeyGenRadio()
        {
            if (m_dataHandler.ForceKeyGen)
            {
                m_originalKeygenRadioButton.Enabled = false;
                m_topLevelKeygenRadioButton.Enabled = false;
            }

            // Setting Checked raises CheckedChanged only on a real change. The designer pre-checks
            // Original, so OriginalKey raises nothing, while the other types run the radio handler
            // for both buttons.
            switch (m_dataHandler.keyGenType)
            {
                case KeyGenType.OriginalKey:
                    m_originalKeygenRadioButton.Checked = true;
                    break;
                case KeyGenType.TopLevelKey:
                    m_topLevelKeygenRadioButton.Checked = true;
                    break;
                case KeyGenType.StartKey:
                default:
                    m_standardKeygenRadioButton.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Enables key Apply when a NewDocNo edit differs from the node's value. For example,
        /// NewDocNo "A-1" with input " A-2 " trims to "A-2", which differs, so Apply turns on;
        /// blank input or " A-1 " leaves it unchanged.
        /// </summary>
        private void SetKeyApplyButtonEnabled(OperationNode node, string fieldName,object newValue)
        {
            if (fieldName.CompareTo("NewDocNo") == 0)
            {
                string strNew = newValue as string;
                if (strNew.Trim() != string.Empty && node.NewDocNo.CompareTo(strNew.Trim()) != 0)
                    m_keyGenApplyButton.Enabled = true;
            }
        }
        #endregion

        #region class to convert the thumbnail(stdole.IPictureDisp) to Icon(System.Drawing.Image)
        /// <summary>
        /// Derives from AxHost only to reach its protected static picture conversion helpers. The
        /// private constructor keeps it from being instantiated, so it is used only through these
        /// static methods.
        /// </summary>
        internal class AxHostConverter : System.Windows.Forms.AxHost
        {
            private AxHostConverter()
                : base("")
            {
            }

            public static stdole.IPictureDisp ImageToPictureDisp(System.Drawing.Image image)
            {
                return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
            }

            public static System.Drawing.Image PictureDispToImage(stdole.IPictureDisp pictureDisp)
            {
                return GetPictureFromIPicture(pictureDisp);
            }
        }
        #endregion
    }
}
