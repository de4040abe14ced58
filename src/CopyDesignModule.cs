using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using CMPNetModule;

namespace CopyDesign
{
    /// <summary>
    /// The module the host calls on its current record to copy that document's design: it builds
    /// the document graph through the host's traversals, shows the dialog and hands the choices back.
    /// </summary>
    public class CopyDesignModule : CCustomerNetModuleBase
    {
        private const string DocumentFolder = "Folder_EngineeringDocument";
        private NetWrapper m_wrapper;
        private Dictionary<string, string> m_cfgFields;
        private Dictionary<string, Document> m_docs;

        /// <summary>
        /// Host entry point. Returns 0 after OK, with the choices in the return string; 1 after
        /// Cancel, with the reserved keys released.
        /// </summary>
        public int StartCopyDesign(string args)
        {
            CopyDesignData data = LoadData();
            using (CopyDesignForm form = new CopyDesignForm(new ResourceManager(this)))
            {
                form.CopyDesignDataHandler = data;
                if (form.ShowDialog() != DialogResult.OK)
                {
                    data.ClearAllTempGenFields();
                    return 1;
                }
            }
            m_wrapper.ReturnString(HandBack(data));
            return 0;
        }

        /// <summary>
        /// Reads the field mapping, builds the document graph from the current record and creates
        /// the copy data over it.
        /// </summary>
        internal CopyDesignData LoadData()
        {
            m_wrapper = new NetWrapper(this);
            m_docs = new Dictionary<string, Document>();
            // CopyDesign_Fields maps the node's property names to host fields: "NewTitle=TITLE,...".
            m_cfgFields = new Dictionary<string, string>();
            foreach (string pair in Substitute("#(CFGAttribute:CopyDesign_Fields)").Split(','))
            {
                string[] parts = pair.Split('=');
                m_cfgFields[parts[0].Trim()] = parts[1].Trim();
            }
            List<string> genFields = new List<string>(Substitute("#(CFGAttribute:CopyDesign_GenFields)").Split(','));

            Document root = ReadDocument();
            AddChildren(root);
            AddDrawings(root, 2);

            return new CopyDesignData(new DocumentNode(root), m_wrapper, m_cfgFields, genFields);
        }

        /// <summary>
        /// One line per copied document: AIMKEY, new field values, generated keys, item and dialog
        /// flag; then the assigned project.
        /// </summary>
        private string HandBack(CopyDesignData data)
        {
            StringBuilder text = new StringBuilder();
            foreach (OperationNode node in data.DataList.Values)
            {
                if (node.OperationType != OperationType.Copy)
                    continue;
                DocumentNode docNode = (DocumentNode)node;
                text.Append("COPY AIMKEY=" + node.AimKey);
                foreach (KeyValuePair<string, string> field in docNode.GetNewFieldsInfo(m_cfgFields))
                    text.Append("|" + field.Key + "=" + field.Value);
                GenFieldsInfo genInfo = data.GetNewGenFieldsInfo(node.AimKey);
                if (genInfo != null)
                    foreach (KeyValuePair<string, string> field in genInfo.FieldsValue)
                        text.Append("|" + field.Key + "=" + field.Value);
                if (docNode.Item != null)
                    text.Append("|ITEM=" + docNode.Item.Aimkey);
                text.Append("|DIALOG=" + (node.NeedNewEntryDialog ? "1" : "0") + "\n");
            }
            if (data.AssignedProject != null)
                text.Append("PROJECT=" + data.AssignedProject.Aimkey + "\n");
            return text.ToString();
        }

        #region Document graph
        /// <summary>The current record as a Document; a document met twice is one Document.</summary>
        private Document ReadDocument()
        {
            string aimkey = new Field("AIMKEY", this).Value;
            Document doc;
            if (!m_docs.TryGetValue(aimkey, out doc))
            {
                doc = new Document(aimkey, new Field("IDENT", this).Value, Substitute("#(INI:#(ETYPE):Icon)"),
                                   new Field("DOCTYPE", this).Value, EntityType.CurrentEntityType(this).Name,
                                   m_wrapper.DocName(0), m_wrapper.KeepStatus(),
                                   new Field(m_cfgFields["NewTitle"], this).Value,
                                   new Field(m_cfgFields["NewDocNo"], this).Value, m_wrapper.IsRelatedDrawingDoc());
                m_docs.Add(aimkey, doc);
            }
            return doc;
        }

        private static void Link(Document parent, Document child)
        {
            parent.AddChildDoc(child);
            child.AddParentDoc(parent);
        }

        private void ForDocument(string aimkey, string function, string parameter)
        {
            m_wrapper.ForRela(new EntityType(DocumentFolder, this), "AIMKEY=" + aimkey, function, parameter);
        }

        private void AddChildren(Document parent)
        {
            m_wrapper.ForAllRela(null, "PARENT=" + parent.Aimkey, "CopyDesignChildLine", parent.Aimkey);
        }

        /// <summary>Adds the document's parents that are related drawings, and theirs, levels deep.</summary>
        private void AddDrawings(Document doc, int levels)
        {
            m_wrapper.ForAllRela(null, "CHILD=" + doc.Aimkey, "CopyDesignParentLine", doc.Aimkey + " " + levels);
        }

        /// <summary>Callback on a structure line below a parent (parameter: the parent's AIMKEY).</summary>
        public int CopyDesignChildLine(string parentAimkey)
        {
            ForDocument(new Field("CHILD", this).Value, "CopyDesignChild", parentAimkey);
            return 0;
        }

        /// <summary>Callback on a child document; a child met for the first time is walked further.</summary>
        public int CopyDesignChild(string parentAimkey)
        {
            bool known = m_docs.ContainsKey(new Field("AIMKEY", this).Value);
            Document child = ReadDocument();
            Link(m_docs[parentAimkey], child);
            if (!known)
            {
                AddChildren(child);
                AddDrawings(child, 2);
            }
            return 0;
        }

        /// <summary>Callback on a structure line above a document (parameter: its AIMKEY and levels).</summary>
        public int CopyDesignParentLine(string args)
        {
            ForDocument(new Field("PARENT", this).Value, "CopyDesignDrawing", args);
            return 0;
        }

        /// <summary>Callback on a parent document: only related drawings are taken.</summary>
        public int CopyDesignDrawing(string args)
        {
            string[] parts = args.Split(' ');
            if (m_wrapper.IsRelatedDrawingDoc() != "TRUE")
                return 0;
            bool known = m_docs.ContainsKey(new Field("AIMKEY", this).Value);
            Document drawing = ReadDocument();
            Link(drawing, m_docs[parts[0]]);
            int levels = int.Parse(parts[1]) - 1;
            if (!known && levels > 0)
                AddDrawings(drawing, levels);
            return 0;
        }
        #endregion
    }
}
