using System.Collections.Generic;

namespace CopyDesign
{
    /// <summary>
    /// Base for one entry of the copy tree; the subclass supplies the navigation and field access,
    /// while this class holds the per-entry copy state.
    /// </summary>
    public abstract class OperationNode
    {
        #region Abstract Properties

        /// <summary>
        /// Gets all children nodes
        /// </summary>
        /// <returns></returns>
        public abstract List<OperationNode> Children { get; }

        /// <summary>
        /// Gets all parent nodes
        /// </summary>
        /// <returns></returns>
        public abstract List<OperationNode> Parents { get; }

        /// <summary>
        /// Gets all parent nodes with DOCUMENTATION entity type
        /// </summary>
        /// <returns></returns>
        public abstract List<OperationNode> DocumentationParents { get; }

        /// <summary>
        /// Gets the assigned item.
        /// </summary>
        /// <value>The assigned item.</value>
        public abstract string AssignedItem { get;}

        #endregion

        #region Abstract Public Methods

        /// <summary>
        /// Determines whether this instance is related documentation.
        /// </summary>
        /// <returns></returns>
        public abstract bool IsRelatedDocumentation();

        /// <summary>
        /// Determines whether [is enable check box].
        /// </summary>
        /// <returns></returns>
        public abstract bool IsEnableCheckBox();

        /// <summary>
        /// Gets the field value.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns></returns>
        public abstract string GetFieldValue(string fieldName);


        /// <summary>
        /// Sets the field value.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="value">The value.</param>
        public abstract void SetFieldValue(string fieldName, object value);
        #endregion

        #region Members

        private string m_aimKey = string.Empty;
        private int m_iconIndex;
        private bool m_bNewEntryDialog;
        private string m_iconPath = string.Empty;
        private string m_ident = string.Empty;        
        private string m_entityType = string.Empty;
        private string m_docType = string.Empty;
        private string m_docFullName = string.Empty;
        /// <summary>
        /// Entries default to reuse; the next-operation and keep-status values start at None,
        /// meaning not set.
        /// </summary>
        private OperationType m_operationType = OperationType.Reuse;
        private string m_title = string.Empty;
        private string m_docNo = string.Empty;
        private string m_newDocNo = string.Empty;
        private string m_newTitle = string.Empty;
        /// <summary>
        /// None here means no follow-up operation has been chosen.
        /// </summary>
        private OperationType m_nextOperationType = OperationType.None;
        /// <summary>
        /// Any value other than None overrides the operation type that callers read back.
        /// </summary>
        private OperationType m_keepStatus = OperationType.None;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the aim key.
        /// </summary>
        /// <value>The aim key.</value>
        public string AimKey
        {
            get { return m_aimKey; }
            set { m_aimKey = value; }
        }

        /// <summary>
        /// Gets or sets the index of the icon.
        /// </summary>
        /// <value>The index of the icon.</value>
        public int IconIndex
        {
            get { return m_iconIndex; }
            set { m_iconIndex = value; }
        }

        public string IconPath
        {
            get { return m_iconPath; }
            set { m_iconPath = value; }
        }

        public string Ident
        {
            get { return m_ident; }
            set { m_ident = value; }
        }

        public string EntityType
        {
            get { return m_entityType; }
            set { m_entityType = value; }
        }

        public string DocType
        {
            get { return m_docType; }
            set { m_docType = value; }
        }

        public string DocFullName
        {
            get { return m_docFullName; }
            set { m_docFullName = value; }
        }

        /// <summary>
        /// When KeepStatus is set it wins over the stored operation type, so the setter can store a
        /// value that the getter does not return until KeepStatus is back to None.
        /// </summary>
        public CopyDesign.OperationType OperationType
        {
            get {
                if (m_keepStatus != OperationType.None)
                {
                    return m_keepStatus;
                }
                return m_operationType; }
            set { m_operationType = value; }
        }

        public string Title
        {
            get { return m_title; }
            set { m_title = value; }
        }

        public string DocNo
        {
            get { return m_docNo; }
            set { m_docNo = value; }
        }
        

        public string NewDocNo
        {
            get { return m_newDocNo; }
            set { m_newDocNo = value; }
        }

        public string NewTitle
        {
            get { return m_newTitle; }
            set { m_newTitle = value; }
        }

        /// <summary>
        /// Determines whether neeed to show NewEntryDialog
        /// </summary>
        /// <value><c>true</c> if need new entry dialog; otherwise, <c>false</c>.</value>
        public bool NeedNewEntryDialog
        {
            get { return m_bNewEntryDialog; }
            set { m_bNewEntryDialog = value; }
        }

        public OperationType NextOperationType
        {
            get { return m_nextOperationType; }
            set { m_nextOperationType=value; }
        }

        public OperationType KeepStatus
        {
            get { return m_keepStatus; }
            set { m_keepStatus = value; }
        }

        #endregion
    }
}
