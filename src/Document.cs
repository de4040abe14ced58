/*
 * Holds one document's attributes as loaded, with its parent and child links kept in maps keyed by
 * Aimkey. The maps stay null until the first AddParentDoc or AddChildDoc call, and a later
 * document with an Aimkey already present is ignored.
 */
using System;
using System.Collections.Generic;


namespace CopyDesign
{
    public class Document
    {
        #region 缓存遍寻的数据
        /// <summary>
        /// Null until the first matching Add call, so readers of ParentDocs and ChildrenDocs must
        /// handle null.
        /// </summary>
        private Dictionary<string, Document> m_parentDocs;//父节点
        private Dictionary<string, Document> m_childrenDocs; //子节点
        #endregion
        
        #region 每个文件具有的属性
        private string m_aimkey = string.Empty;
        private string m_docType = string.Empty;
        private string m_entityType = string.Empty;//entity类型
        private string m_ident =string.Empty; //ID序列号
        private string m_icon = string.Empty;
        private string m_shortDesc = string.Empty;
        /// <summary>
        /// The fixed status is kept here as raw text, not as an OperationType.
        /// </summary>
        private string m_keepStatus = string.Empty; //状态
        //mandatory
        private string m_title = string.Empty; //条目名称
        private string m_docNo = string.Empty; //文件编号
        //optional
        private string m_docFullName = string.Empty;
        private string m_IsRelatedDrawingDoc = string.Empty;
        #endregion
        #region construct方法
        public Document(string aimkey, string ident,string icon,string docType,
                        string entityType,string docFullName, string keepStatus, 
                        string title, string docNo, string IsRelatedDrawingDoc)
        {
            m_aimkey = aimkey;
            m_ident = ident;
            m_icon = icon;
            m_docType = docType;
            m_entityType = entityType;
            m_docFullName = docFullName;
            m_keepStatus = keepStatus;
            m_title = title;
            m_docNo = docNo;
            m_IsRelatedDrawingDoc = IsRelatedDrawingDoc;

        }
        #endregion

        #region 缓存遍寻的数据
        public Dictionary<string, Document> ParentDocs
        {
            get { return m_parentDocs; }
        }
        public Dictionary<string, Document> ChildrenDocs
        {
            get { return m_childrenDocs; }
        }
        #endregion
        #region 每个文件具有的属性
        public string DocType
        {
            get { return m_docType; }
        }

        public string EntityType
        {
            get { return m_entityType; }
        }
        public string Aimkey
        {
            get { return m_aimkey; }
        }
      
        public string Ident
        {
            get { return m_ident; }
        }
        public string ShortDesc
        {
            get { return m_shortDesc; }
        }

        public string DocFullName
        {
            get { return m_docFullName; }
        }
        public string Title
        {
            get { return m_title; }
        }
        public string DocNo
        {
            get { return m_docNo; }
        }
        public string Icon
        {
            get { return m_icon; }
        }
        public string KeepStatus
        {
            get { return m_keepStatus; }
        }
     
        /// <summary>
        /// True only for the exact text "TRUE"; any other letter case or value gives false.
        /// </summary>
        public bool IsRelatedDrawingDoc()
        {
            if(m_IsRelatedDrawingDoc.CompareTo("TRUE") == 0)
            {
                return true;
            }
            return false;
        }

        #endregion
        #region 建立父子结构
        /// <summary>
        /// Links are one-way: AddChildDoc does not add the reverse parent link, so callers set both
        /// sides themselves.
        /// </summary>
        public void AddChildDoc(Document doc)
        {
            if (this.m_childrenDocs == null)
            {
                this.m_childrenDocs = new Dictionary<string, Document>();
            }

            if (!this.m_childrenDocs.ContainsKey(doc.Aimkey))
            {
                this.m_childrenDocs.Add(doc.Aimkey, doc);
            }
        }

        public void AddParentDoc(Document doc)
        {
            if (this.m_parentDocs == null)
            {
                this.m_parentDocs = new Dictionary<string, Document>();
            }

            if (!this.m_parentDocs.ContainsKey(doc.Aimkey))
            {
                this.m_parentDocs.Add(doc.Aimkey, doc);
            }
        }
        #endregion

    }

}
