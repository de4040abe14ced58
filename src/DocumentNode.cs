/*
 * Wraps a Document as an OperationNode for the copy-design tree, copying its key, identity, type
 * and title fields into the node at construction and mapping its keep status to an operation type.
 * Neighbour lists (children, parents, and parents that are related drawing documents) are built
 * lazily from the document's own collections on first access, each entry a fresh DocumentNode, and
 * are then cached. Field access by name goes through reflection over the node's public properties.
 * GetNewFieldsInfo translates the node's new title and item number into a dictionary keyed by
 * configured field names.
 */
using System;
using System.Collections.Generic ;
using System.Windows.Forms ;

namespace CopyDesign
{
    /// <summary>
    /// Document node
    /// </summary>
    public class DocumentNode : OperationNode
    {
        private Document m_doc;
        private List<OperationNode> m_children;
        private List<OperationNode> m_parents;
        private List<OperationNode> m_documentationParents;
        /// <summary>
        /// Assigned item element; when set, its Ident takes precedence over ItemNumber in
        /// AssignedItem.
        /// </summary>
        private Element m_item ;
        private string m_ItemNumber = string.Empty;
        private string m_newAimkey = string.Empty;

        public DocumentNode(Document doc)
        {
            m_doc = doc;
            this.AimKey       = doc.Aimkey;
            this.Ident        = doc.Ident;
            this.IconPath     = doc.Icon;
            this.EntityType   = doc.EntityType;       
            this.DocType      = doc.DocType;          
            this.DocFullName  = doc.DocFullName;      
            this.Title        = doc.Title;
            this.DocNo        = doc.DocNo;
            // NewTitle starts equal to the document's title, so an unedited node reports the
            // original title as its new one.
            this.NewTitle     = doc.Title;
            this.KeepStatus   = GetKeepStatus(doc.KeepStatus) ;
        }

        #region Data

        public Document Document
        {
            get { return m_doc; }
        }
        public Element Item
        {
            get { return m_item; }
            set { m_item = value; }
        }
        public string ItemNumber
        {
            get { return m_ItemNumber; }
            set { m_ItemNumber = value; }
        }
        public string NewAimkey
        {
            get { return m_newAimkey; }
            set { m_newAimkey = value; }
        }
        #endregion 

        public override List<OperationNode> Children
        {
            get
            {
                // The list is built once and cached, so later changes to the document's
                // ChildrenDocs are not reflected; a null ChildrenDocs caches an empty list.
                if (this.m_children != null)
                    return this.m_children;

                m_children = new List<OperationNode>();
                DocumentNode node = null;
                if (this.m_doc.ChildrenDocs == null)
                    return m_children;

                foreach (Document childDoc in this.m_doc.ChildrenDocs.Values)
                {
                    node = new DocumentNode(childDoc);

                    m_children.Add(node);
                }
                return this.m_children;
            }
        }

        public override List<OperationNode> Parents
        {
            get
            {
                if (this.m_parents != null)
                    return this.m_parents;

                m_parents = new List<OperationNode>();

                DocumentNode node = null;
                if (this.m_doc.ParentDocs == null)
                    return m_parents;

                foreach (Document ParentDoc in this.m_doc.ParentDocs.Values)
                {
                    node = new DocumentNode(ParentDoc);
                    m_parents.Add(node);
                }
                return m_parents;
            }
        }

        public override List<OperationNode> DocumentationParents
        {
            get
            {
                if (this.m_documentationParents != null)
                    return this.m_documentationParents;

                m_documentationParents = new List<OperationNode>();

                DocumentNode node = null;
                if (this.m_doc.ParentDocs == null)
                    return m_documentationParents;

                // Only parents that are related drawing documents are kept, and these are new node
                // instances separate from those in Parents.
                foreach (Document ParentDoc in this.m_doc.ParentDocs.Values)
                {
                    if (ParentDoc.IsRelatedDrawingDoc())
                    {
                        node = new DocumentNode(ParentDoc);
                        m_documentationParents.Add(node);
                    }
                }
                return m_documentationParents;
            }
        }
    
        public override bool IsRelatedDocumentation()
        {
            return this.Document.IsRelatedDrawingDoc();
        }

        // The check box is enabled only for documents to be copied.
        public override bool IsEnableCheckBox()
        {
            if (this.OperationType == OperationType.Copy)
                return true;

            return false;
        }

        public override string AssignedItem
        {
            get
            {
                if (this.m_item == null)
                    return this.ItemNumber ;

                return this.m_item.Ident;
            }
        }

        public override string GetFieldValue(string fieldName)
        {
            // The property is looked up on the runtime type by exact name; an unknown name gives
            // null and the next line then throws, and a non-string property value yields null
            // through the as cast.
            System.Reflection.PropertyInfo pro = this.GetType().GetProperty(fieldName);
            return (pro.GetValue(this, null) as string);
        }

        public override void SetFieldValue(string fieldName, object value)
        {
            System.Reflection.PropertyInfo pro = this.GetType().GetProperty(fieldName);
            // The value must be assignable to the property's type, otherwise reflection throws.
            pro.SetValue(this, value, null);
        }

       /// <summary>
        /// Get the operation type of document.
       /// </summary>
        private OperationType GetKeepStatus(string keepStatus)
        {
            OperationType opType = OperationType.None ;
            // Only the exact strings REUSE and EXCLUDE are recognised; anything else maps to None,
            // and Copy is never produced here.
            if (keepStatus.CompareTo("REUSE") == 0)
                opType = OperationType.Reuse ;
            else if (keepStatus.CompareTo("EXCLUDE") == 0)
                opType = OperationType.Exclude;

            return opType ;
        }

        public Dictionary<string, string> GetNewFieldsInfo( Dictionary<string, string> cfg_fields )
        {
            Dictionary<string, string> newFieldsInfo = new Dictionary<string, string>() ;

            // cfg_fields maps the logical names NewTitle and ItemNumber to configured field names,
            // and a missing key throws; for example, with {NewTitle: T1, ItemNumber: I1} and an
            // empty ItemNumber, the result is {T1: the new title}.
            newFieldsInfo.Add(cfg_fields["NewTitle"], this.NewTitle);

            if (!string.IsNullOrEmpty(this.ItemNumber))
                newFieldsInfo.Add(cfg_fields["ItemNumber"], this.ItemNumber);

            return newFieldsInfo;
        }
    }
}
