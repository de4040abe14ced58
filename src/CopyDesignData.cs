/*
 * Keeps the in-memory model of a copy-design operation: a cache of document nodes keyed by AimKey,
 * their Copy/Reuse/Exclude states, generated keys, titles and assigned part or project. Changes
 * are reported through a lazily created event hub, so views refresh without the model referring to
 * them. Public actions such as status switches, title changes, key generation and part assignment
 * add the nodes they touch to a shared list, then call FireUpdateNodes, which passes that list to
 * subscribers and empties it. Status changes spread recursively to parents, children and
 * documentation parents, held back by nodes whose KeepStatus is set. The constructor must run
 * first: it reads configuration, caches the tree and marks the root and its documentation
 * ancestors as Copy.
 */
using System;
using System.Collections.Generic;
using CMPNetModule;

namespace CopyDesign
{
    /// <summary>
    /// 实现数据模型与图形模型的分离，采用事件机制
    /// </summary>
    public class DataModelEventManager
    {
        /// <summary>
        /// 单例模式
        /// </summary>
        private DataModelEventManager() { }
        /// <summary>
        /// Single shared instance, created on the first read of DataEventManager and returned to
        /// every later caller.
        /// </summary>
        private static DataModelEventManager m_DataEventManager = null;
        private static object m_lock = new object();
        public static DataModelEventManager DataEventManager
        {
            get
            {
                if (m_DataEventManager == null)
                {
                    // The second null check inside the lock stops two threads that both passed the
                    // first check from each creating an instance; once the instance exists, reads
                    // skip the lock.
                    lock (m_lock)
                    {
                        if (m_DataEventManager == null)
                        {
                            m_DataEventManager = new DataModelEventManager();
                        }
                    }
                }
                return m_DataEventManager;
            }
        }

        #region 提供的事件及回调

        /// <summary>
        /// 更新数据操作回调定义
        /// </summary>
        /// <param name="node"></param>
        public delegate void UpdateNodesHandler(IList<OperationNode> node);

        /// <summary>
        /// 更新显示新条目窗口Check状态回调定义
        /// </summary>
        /// <param name="bChecked"></param>
        public delegate void UpdateShowAllDialogCheckedStatusHandler(bool bChecked);

        /// <summary>
        /// 更新数据操作事件
        /// </summary>
        public event UpdateNodesHandler UpdateNodes;

        /// <summary>
        /// 更新显示新条目窗口Check状态事件
        /// </summary>
        public event UpdateShowAllDialogCheckedStatusHandler UpdateShowAllDialogCheckedStatus;

        #endregion
        /// <summary>
        /// 调用设备更新节点信息
        /// </summary>
        public void FireUpdateNodes(IList<OperationNode> nodes)
        {
            // Subscribers receive the very list the caller built up, and it is emptied right after
            // they return, so a handler that needs the nodes later must copy them. With no
            // subscriber the list is still emptied, so the changes are dropped rather than kept
            // for later.
            if (UpdateNodes != null)
            {
                UpdateNodes(nodes);
            }
            //重置相关节点集合
            nodes.Clear();
        }

        /// <summary>
        /// 用于设备更新ShowAllDialog Checkbox状态
        /// </summary>
        /// <param name="bChecked"></param>
        public void UpdateCheckedStatus(bool bChecked)
        {
            // With no subscriber the checkbox state is simply not reported.
            if (UpdateShowAllDialogCheckedStatus != null)
            {
                UpdateShowAllDialogCheckedStatus(bChecked);
            }
        }
    }


    /// <summary>
    /// Works on the nodes cached in DataList; the propagation helpers look neighbours up by AimKey
    /// in that cache and skip any neighbour that is not in it.
    /// </summary>
    public class CopyDesignData : IDataModelHandler
    {
        private NetWrapper m_wrapper;//网络模块
        private DocumentNode m_rootNode; //根节点
        /// <summary>
        /// Nodes changed since the last FireUpdateNodes call. The helpers only append to it and
        /// FireUpdateNodes empties it, so a public method that changes nodes without firing leaves
        /// them to be reported with the next batch.
        /// </summary>
        private List<OperationNode> m_relatedChangeNodes;//相关修改节点
        /// <summary>
        /// Every collected node keyed by AimKey; the first node stored for a key is the one kept.
        /// </summary>
        private Dictionary<string, OperationNode> m_DataResource;//所有节点的数据集合
        /// <summary>
        /// Prefix and suffix placed around the original title when a node becomes Copy; both start
        /// empty, so by default the new title is the trimmed original title.
        /// </summary>
        private string m_titlePrefix = string.Empty; //新标题前缀
        private string m_titleSuffix = string.Empty;//新标题后缀

        //产生键值的类型
        private KeyGenType m_keyGenType;
        private KeyGenManager m_keyGenMgr;//产生键值的管理类
        private Element m_assignedProject = null;//项目EI.001.0000
        private Dictionary<string, string> m_cfg_fields;//CFG中配置的映照字段信息
        /// <summary>
        /// Configured length per logical field name, keyed like m_cfg_fields; the entry "NewTitle"
        /// caps generated titles, so that key must be present.
        /// </summary>
        private Dictionary<string, int> m_cfgFieldsSize;//CFG中配置的字段长度

        /// <summary>
        /// Last state of the show-all checkbox; nodes switched to Copy later inherit it through
        /// UpdateNodeFields.
        /// </summary>
        private bool m_bShowAllNewDlg;
        /// <summary>
        /// While true, ChangeDocStatus only records the would-be state in NextOperationType and
        /// changes no node; GetDataNextStatus sets it and resets it around a single call.
        /// </summary>
        private bool m_bGetNextStatus;

        private bool m_bIsEasy;//是否简版

        /// <summary>
        /// Set from configuration in InitKeyGenType; when true the key type starts as StartKey.
        /// </summary>
        private bool m_bForceKeyGen;//每次是否强制产生键值

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="rootNode"></param>
        /// <param name="wrapper"></param>
        /// <param name="cfg_fields">CFG中配置的映照字段信息</param>
        /// <param name="genFields">需要额外产生的字段类型</param>
        public CopyDesignData(DocumentNode rootNode, NetWrapper wrapper, Dictionary<string, string> cfg_fields, List<string> genFields)
        {
            // The order below matters. Field sizes are read before the key manager is built.
            // InitKeyGenType runs after m_keyGenMgr exists, because the keyGenType setter writes
            // to it. Both collections are created before CollectAllNodes and InitRootNodeStatus
            // fill and read them.
            m_wrapper = wrapper;
            m_cfg_fields = cfg_fields;
            InitCfgFieldsSize();
            m_keyGenMgr = new KeyGenManager(m_wrapper, rootNode, m_cfg_fields);
            m_keyGenMgr.GenFields = genFields;

            InitKeyGenType();
            this.m_rootNode = rootNode;
            this.m_DataResource = new Dictionary<string, OperationNode>();
            this.m_relatedChangeNodes = new List<OperationNode>();
           
            // The platform returns the easy-mode flag as text; Convert.ToBoolean accepts "True" or
            // "False" in any letter case and throws FormatException on anything else.
            string strValue = wrapper.NetModule.Substitute("#(==isEasy())");
            m_bIsEasy = Convert.ToBoolean(strValue);
            //缓存所有节点
            CollectAllNodes(rootNode);

            // Runs once the cache is full. Its status and key changes are not added to the change
            // buffer, so no update event reports them.
            InitRootNodeStatus();
        }

        #region 提供给外部的属性
        /// <summary>
        /// 关联的项目
        /// </summary>
        public Element AssignedProject
        {
            get { return m_assignedProject; }
            set { m_assignedProject = value; }
        }

        /// <summary>
        /// CFG中配置的映照字段信息
        /// </summary>
        public Dictionary<string, string> Cfg_fields
        {
            get { return m_cfg_fields; }
        }

        /// <summary>
        /// CFG中配置的字段长度
        /// </summary>
        public Dictionary<string, int> CfgFieldsSize
        {
            get { return m_cfgFieldsSize; }
        }
        /// <summary>
        /// 是否强制产生键值
        /// </summary>
        public bool ForceKeyGen
        {
            get { return m_bForceKeyGen; }
        }

        /// <summary>
        /// 父节点
        /// </summary>
        public OperationNode RootNode
        {
            get { return m_rootNode; }
        }

        /// <summary>
        /// 产生新键值的类型
        /// </summary>
        public KeyGenType keyGenType
        {
            get { return m_keyGenType; }
            // Keeps the key manager's current type in step with this model.
            set { m_keyGenType = value;
                  m_keyGenMgr.CurKeyGenType = value;
                }
        }

        /// <summary>
        /// 数据模型是否为简版
        /// </summary>
        public bool isEasy
        {
            get { return m_bIsEasy; }
        }

        /// <summary>
        /// 是否可以显示分配部件选项
        /// </summary>
        public bool showItemSelection
        {
            // Part selection is offered only outside easy mode.
            get { return !isEasy; }
        }

        /// <summary>
        /// 数据模型
        /// </summary>
        public Dictionary<string, OperationNode> DataList
        {
            get { return m_DataResource; }
        }

        #endregion

        #region 提供给外部的方法
        /// <summary>
        /// 更新数据状态
        /// </summary>
        /// <param name="node">节点</param>
        /// <param name="bIncludeChildren">是否包含子节点更新</param>
        /// <param name="opType">操作类型</param>
        public void ChangeDataStatus(OperationNode node, bool bIncludeChildren, OperationType opType)
        {
            // OperationType.None means toggle: SwitchFileStatus picks the next state from the
            // node's current one. Any other value is applied directly.
            if (OperationType.None != opType)
            {
                ChangeDocStatus(node, opType, bIncludeChildren);
            }
            else
            {
                SwitchFileStatus(node, bIncludeChildren);
            }

            // Reports every node touched by the propagation in one batch, then recomputes the
            // show-all checkbox, since the set of Copy nodes may have changed.
            DataModelEventManager.DataEventManager.FireUpdateNodes(m_relatedChangeNodes);
            UpdateShowAllDialogChecked();
        }

        /// <summary>
        /// 所有需复制的文件条目标题添加前后缀
        /// </summary>
        public void ChangeAllCopiedDataTitle()
        {
            string titleValue = string.Empty;
            // Throws KeyNotFoundException when the configuration has no "NewTitle" mapping.
            int titleSize = m_cfgFieldsSize["NewTitle"];

            foreach (OperationNode node in m_DataResource.Values)
            {
                DocumentNode docNode = (DocumentNode)node;

                if (OperationType.Copy == docNode.OperationType)
                {
                    // Trimming happens before the length cap. For example, prefix "A-", title
                    // "Pump", an empty suffix and a size of 5 give "A-Pump", which is cut to
                    // "A-Pum".
                    titleValue = (m_titlePrefix + docNode.Title + m_titleSuffix).Trim();

                    if (titleValue.Length > titleSize)
                    {
                        titleValue = titleValue.Substring(0, titleSize);
                    }

                    // Only nodes whose title actually changes are reported.
                    if (docNode.NewTitle.CompareTo(titleValue) != 0)
                    {
                        docNode.NewTitle = titleValue;
                        m_relatedChangeNodes.Add(docNode);
                    }
                }
            }

            DataModelEventManager.DataEventManager.FireUpdateNodes(m_relatedChangeNodes);
        }
        /// <summary>
        /// 弹出条目到名称、地点窗口check事件
        /// </summary>
        /// <param name="node"></param>
        public void DialogCheckBoxChecked(OperationNode node, bool bChecked)
        {
            // The cached node with the same AimKey is updated, not the argument. An unknown key
            // changes nothing, but the checkbox is still recomputed.
            if (m_DataResource.ContainsKey(node.AimKey))
            {
                OperationNode realNode = m_DataResource[node.AimKey];
                realNode.NeedNewEntryDialog = bChecked;
                m_relatedChangeNodes.Add(realNode);
                DataModelEventManager.DataEventManager.FireUpdateNodes(m_relatedChangeNodes);
            }
            UpdateShowAllDialogChecked();
        }

        /// <summary>
        /// 弹出“显示所有条目到名称、地点窗口”check事件
        /// </summary>
        /// <param name="bChecked"></param>
        public void AllCheckBoxChecked(bool bChecked)
        {
            // Remembered so that nodes switched to Copy later also open the new-entry dialog.
            m_bShowAllNewDlg = bChecked;
            foreach (OperationNode node in m_DataResource.Values)
            {
                if(OperationType.Copy == node.OperationType)
                {
                    node.NeedNewEntryDialog = bChecked;
                    m_relatedChangeNodes.Add(node);
                }             
            }
            // Only Copy nodes change their flag; nodes in other states keep theirs.
            DataModelEventManager.DataEventManager.FireUpdateNodes(m_relatedChangeNodes);
        }

        /// <summary>
        /// 产生节点的键值
        /// </summary>
        /// <param name="node"></param>
        public void GenerateKeys(OperationNode node)
        {
            //如果是从新基准产生键值，则不改变关联基准和子基准的键值
            if (m_keyGenType == KeyGenType.TopLevelKey
                && node.AimKey.CompareTo(m_rootNode.AimKey) == 0)
            {
                // The root keeps its keys in this mode, and nothing is reported.
                return;
            }
            // Only Copy nodes carry generated keys. For other states the event still fires, with
            // whatever is already in the buffer.
            if (OperationType.Copy == node.OperationType)
            {
                // The node's own reserved values are freed first, so the new generation can reuse
                // them instead of seeing them as taken.
                m_keyGenMgr.ReleaseGenFields(node);
                m_keyGenMgr.GenerateFields(node);
                m_relatedChangeNodes.Add(node);
            } 
            DataModelEventManager.DataEventManager.FireUpdateNodes(m_relatedChangeNodes);
        }

        /// <summary>
        /// 产生所有节点的键值
        /// </summary>
        public void GenerateKeysForAll()
        {
            //foreach需先释放后再产生，否则会造成相互占用键值
            foreach (OperationNode node in m_DataResource.Values)
            {
                if (m_keyGenType == KeyGenType.TopLevelKey      //如果是从新基准产生键值，则不改变关联基准和子基准的键值
                    && node.AimKey.CompareTo(m_rootNode.AimKey) == 0)
                {
                    continue;
                }
                if (OperationType.Copy == node.OperationType)
                {
                    m_keyGenMgr.ReleaseGenFields(node);
                }
            }
            // Uses the same skip rule as the first pass, so exactly the released nodes are
            // generated again.
            foreach (OperationNode node in m_DataResource.Values)
            {
                if (m_keyGenType == KeyGenType.TopLevelKey      //如果是从新基准产生键值，则不改变关联基准和子基准的键值
                    && node.AimKey.CompareTo(m_rootNode.AimKey) == 0)
                {
                    continue;
                }
                if (OperationType.Copy == node.OperationType)
                {
                    m_keyGenMgr.GenerateFields(node);
                    m_relatedChangeNodes.Add(node);
                }
            }
            DataModelEventManager.DataEventManager.FireUpdateNodes(m_relatedChangeNodes);
        }

        /// <summary>
        /// 弹出部件模型库选择窗口
        /// </summary>
        /// <param name="node"></param>
        public void AssignItem(OperationNode node)
        {
            //要弹出分配部件选择窗口
            CMPRecordBuffer recCreate = m_wrapper.NetModule.GetRecordBuffer("selectPart");
            CMPVariable selAimKeyVar = m_wrapper.NetModule.GetVariable("selitemaimkey");
            // Emptied before the dialog, so a value left from an earlier selection is not mistaken
            // for this one.
            selAimKeyVar.Clear();
            try
            {
                recCreate.Create();
                recCreate.Set("ENTITY_TYPE=AIM.FOLDER.DETAIL", "FOLDER_NAME=Folder_Part", "DBWHERE=");
                recCreate.Call("___OpenArchiv", "FolderPart_SelectDlg MODAL");
                recCreate.Destroy();
            }
            catch (Exception)
            {
                // A failed dialog call leaves the node unchanged and reports nothing.
                return;
            }

            if (!selAimKeyVar.IsEmpty())
            {
                // Looks up the IDENT of the picked part by its AimKey, which the query reads from
                // the selitemaimkey variable; an empty result means no match and no assignment.
                string ident = m_wrapper.Where(new EntityType("Folder_Part", m_wrapper.NetModule), "AIMKEY=$selitemaimkey", "#(IDENT)");
                Element selElem = new Element(selAimKeyVar.Value, ident);
                if (ident.Length > 0)
                {
                    // Assumes the node is a DocumentNode; otherwise docNode is null and the next
                    // line throws.
                    DocumentNode docNode = node as DocumentNode;
                    docNode.Item = selElem;
                    m_relatedChangeNodes.Add(docNode);

                    //递归往父文件添加部件关联
                    AssignItemtoDocumentation(selElem, docNode);

                    // The node and every drawing parent that received the part are reported
                    // together.
                    DataModelEventManager.DataEventManager.FireUpdateNodes(m_relatedChangeNodes);

                    //每次选取只能添加一个，清除之，防止message中会多次传递该信息
                    selAimKeyVar.Clear();
                }
            }
        }

        /// <summary>
        /// 从Folder_Part窗口移除部件
        /// </summary>
        /// <param name="node"></param>
        public void RemoveItem(OperationNode node)
        {
            // Easy mode stores a part as a plain item number and full mode as an Element, so only
            // the matching field is cleared.
            DocumentNode docNode = node as DocumentNode;

            if (m_bIsEasy)
            {
                docNode.ItemNumber = string.Empty;
            }
            else
            {
                docNode.Item = null;
            }
            m_relatedChangeNodes.Add(docNode);
            DataModelEventManager.DataEventManager.FireUpdateNodes(m_relatedChangeNodes);
        }

        /// <summary>
        /// 从Folder_Project窗口选择项目
        /// </summary>
        public void AssignProject()
        {
            CMPRecordBuffer recCreate = m_wrapper.NetModule.GetRecordBuffer("selectProject");
            CMPVariable selAimKeyVar = m_wrapper.NetModule.GetVariable("selitemaimkey");
            // Same dialog pattern as AssignItem, but the result goes only to AssignedProject and
            // no nodes are reported.
            selAimKeyVar.Clear();
            try
            {
                recCreate.Create();
                recCreate.Set("ENTITY_TYPE=AIM.PRO", "FOLDER_NAME=Folder_Project", "DBWHERE=");
                recCreate.Call("___OpenArchiv", "FolderProject_SelectDlg MODAL");
                recCreate.Destroy();
            }
            catch (Exception)
            {
                return;
            }
            if (!selAimKeyVar.IsEmpty())
            {
                string ident = m_wrapper.Where(new EntityType("Folder_Project", m_wrapper.NetModule), "AIMKEY=$selitemaimkey", "#(IDENT)");
                if (ident.Length > 0)
                {
                    //项目关联信息专管项目信息，不与文件信息关联
                    AssignedProject = new Element(selAimKeyVar.Value, ident);
                }
                // Cleared whether or not the IDENT was found.
                selAimKeyVar.Clear();
            }
        }
        /// <summary>
        /// 从项目选择窗口移除项目
        /// </summary>
        public void RemoveProject()
        {
            m_assignedProject = null;
        }

        /// <summary>
        /// 获取模拟复制文档的文档类型
        /// </summary>
        /// <param name="node"></param>
        public void GetDataNextStatus(OperationNode node)
        {
            // Runs the normal toggle in preview mode: ChangeDocStatus writes the would-be state
            // into NextOperationType and leaves states, keys and the change buffer alone.
            m_bGetNextStatus = true;
            // Reset first, so any path in ChangeDocStatus that returns early reads as None.
            // Examples are a node with KeepStatus, or a drawing with an excluded child.
            node.NextOperationType = OperationType.None;
            SwitchFileStatus(node, false);
            m_bGetNextStatus = false;
        }

        /// <summary>
        /// 修改资料条目属性信息
        /// </summary>
        /// <param name="node"></param>
        public void ChangeFieldValue(OperationNode node, string fieldName, object newValue)
        {
            // A new document number is not stored directly. The key manager frees the node's
            // reserved values and generates them again from the typed value, under the field name
            // configured for "NewDocNo".
            if (fieldName.CompareTo("NewDocNo") == 0)
            {
                string newKeyValue = newValue as string;

                //释放中间字段预留数据
                m_keyGenMgr.ReleaseGenFields(node);
                m_keyGenMgr.GenerateFields(node, m_cfg_fields[fieldName], newKeyValue.Trim());
            }
            else if (fieldName.CompareTo("AssignedItem") == 0)
            {
                // The field name "AssignedItem" is stored under "ItemNumber".
                node.SetFieldValue("ItemNumber", newValue);
            }
            else
            {
                node.SetFieldValue(fieldName, newValue);
            }

            m_relatedChangeNodes.Add(node);
            DataModelEventManager.DataEventManager.FireUpdateNodes(m_relatedChangeNodes);
        }

        /// <summary>
        /// 复制文档条目前检查：
        /// 1、必须输入文档编号和名称，如不完整则逐个提示用户补充；
        /// 2、如果CFG attribute CopyDesignItemMandatory=1，则需要先分配部件，如不满足则提示
        /// </summary>
        /// <param name="Message"></param>
        public void CheckCopyDesignItemMandatory(out string Message)
        {
            //检查openpdm.cfg中是否配置CopyDesign执行前，部件是否需先分配，如果CopyDesignItemMandatory=1，表示必须先分配好部件
            bool bCopyItemMandatory = false;
            // The setting is on only when the attribute text is exactly "1".
            if (m_wrapper.NetModule.Substitute("#(CFGAttribute CopyDesignItemMandatory)").CompareTo("1") == 0)
            {
                bCopyItemMandatory = true;
            }

            string strMsg = string.Empty;
            string strMsgItem = string.Empty;
            bool bPromptNoNoOrTitle = false;
            bool bPromptNoItem = false;
            foreach (OperationNode opNode in this.DataList.Values)
            {
                //检查所有需要复制的条目的编号和名称不得为空
                if (OperationType.Copy == opNode.OperationType)
                {
                    if ((opNode.NewDocNo.Trim() == string.Empty) || (opNode.NewTitle.Trim() == string.Empty))
                    {
                        // Only the first incomplete node gets its own message. Any further
                        // incomplete node replaces it with a single fixed message code, so two or
                        // more incomplete nodes produce the generic text.
                        if (bPromptNoNoOrTitle)
                        {
                            //比如所有都未设置编号和名称，如不返回则会带来短时间内弹出多次MOM提示窗口
                            strMsg = "#TxMSG2605";
                        }
                        else
                        {
                            Variable retmsgVariable = new Variable("ReturnMessage", m_wrapper.NetModule);
                            // The base-folder entity type for the node's entity type is read from
                            // the INI settings. The record with this AimKey is then run through
                            // ___Environment so the platform fills ReturnMessage, which is read
                            // back and cleared.
                            string idKey = m_wrapper.NetModule.Substitute("#(INI:" + opNode.EntityType + ":BaseFolder)");
                            EntityType etype = new EntityType(idKey, m_wrapper.NetModule);
                            string whereClause = string.Format("AIMKEY={0}", opNode.AimKey);
                            m_wrapper.ForRela(etype, whereClause,
                                              "___Environment", "ReturnMessage=#TxMSG2604");
                            strMsg = retmsgVariable.Value;
                            retmsgVariable.Value = string.Empty;

                            bPromptNoNoOrTitle = true;
                        }
                    }
                    //检查需要复制的条目是否都已分配部件
                    if (bCopyItemMandatory && (string.IsNullOrEmpty(opNode.AssignedItem)))
                    {
                        // Follows the same rule as the number and title check (specific message
                        // first, then generic), here against a fixed engineering document folder.
                        if (bPromptNoItem)
                        {
                            strMsgItem = "#TxMSG2607";
                        }
                        else
                        {
                            Variable retmsgVariable = new Variable("ReturnMessage", m_wrapper.NetModule);
                            EntityType etype = new EntityType("Folder_EngineeringDocument", m_wrapper.NetModule);
                            string whereClause = string.Format("AIMKEY={0}", opNode.AimKey);
                            m_wrapper.ForRela(etype, whereClause,
                                              "___Environment", "ReturnMessage=#TxMSG2606");
                            strMsgItem = retmsgVariable.Value;
                            retmsgVariable.Value = string.Empty;

                            bPromptNoItem = true;
                        }
                    }
                }
            }
            // Message stays empty when every Copy node is complete. Otherwise it becomes the
            // combined shell command, which is also executed to show both messages at once.
            Message = strMsg;

            if ((string.Empty != strMsgItem) || (string.Empty != strMsg))
            {
                //统一提示
                Message = string.Format("read() {0} @(\\n){1}", strMsg, strMsgItem);
                m_wrapper.NetModule.CallFunction("___Shell", Message);
            }
        }

        /// <summary>
        /// 改变文件条目标题前后缀
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="suffix"></param>
        public void ChangeTitlePrefixSuffix(string prefix, string suffix)
        {
            // Only stores the values. Titles change when ChangeAllCopiedDataTitle runs or when a
            // node next becomes Copy.
            m_titlePrefix = prefix;
            m_titleSuffix = suffix;
        }

        /// <summary>
        /// 检查是否选择全部文件
        /// </summary>
        /// <param name="opNode"></param>
        /// <param name="condition"></param>
        public void CheckIfCopiedAllDocuments(OperationNode opNode, ConditionContext condition)
        {
            // The answer is returned through condition.Value.
            CopyAllDocuments(opNode, condition);
        }
        #endregion

        #region 内部实现辅助方法
        /// <summary>
        /// 缓存所有节点信息
        /// </summary>
        /// <param name="node"></param>
        private void CollectAllNodes(DocumentNode node)
        {
            // Stores the node, its documentation parents and their documentation parents, then
            // walks the children depth first.
            if (!m_DataResource.ContainsKey(node.AimKey))
            {
                m_DataResource.Add(node.AimKey, node);
            }

            #region father and grandson
            //祖父背景文件
            foreach (DocumentNode parentNode in node.DocumentationParents)
            {
                // Documentation ancestors are taken only two levels up and are not walked any
                // further.
                if (!m_DataResource.ContainsKey(parentNode.AimKey))
                {
                    m_DataResource.Add(parentNode.AimKey, parentNode);
                }

                //祖父图纸文档
                foreach (DocumentNode grandparent in parentNode.DocumentationParents)
                {
                    if (!m_DataResource.ContainsKey(grandparent.AimKey))
                    {
                        m_DataResource.Add(grandparent.AimKey, grandparent);
                    }
                }
            }
            #endregion
            #region childnode
            // Recursion happens only for a child seen here for the first time, so a node reached
            // by two paths is walked once and a cycle through children cannot loop.
            foreach (DocumentNode childNode in node.Children)
            {
                if (!m_DataResource.ContainsKey(childNode.AimKey))
                {
                    m_DataResource.Add(childNode.AimKey, childNode);


                    //递归调用
                    CollectAllNodes(childNode);
                }
            }
            #endregion
        }
        
        /// <summary>
        /// 初始化根节点的状态为Copy（在加载时）
        /// 1、keyGenMgr产生根节点的新键值
        /// 2、其第一层父亲需列为Copy状态（否则子节点产生新键值后会与之重复）
        /// </summary>
        private void InitRootNodeStatus()
        {
            // A root that already carries a fixed status is left as loaded, keys included.
            if (RootNode.KeepStatus != OperationType.None)
            {
                return;
            }
            // Set directly rather than through UpdateNodeFields, so no title prefix is applied.
            // The fixed Copy status makes UpdateNodeFields ignore the root from now on.
            RootNode.OperationType = OperationType.Copy;
            RootNode.KeepStatus = OperationType.Copy; //默认设置为固定状态，不需再计算

            m_keyGenMgr.GenerateFields(RootNode);
            if (RootNode.DocumentationParents != null)
            {
                foreach (DocumentNode documentNode in RootNode.DocumentationParents)
                {
                    if (documentNode == null)
                        continue;

                    // Parents and grandparents get Copy but no fixed status, so later changes can
                    // still switch them.
                    documentNode.OperationType = OperationType.Copy;
                    m_keyGenMgr.GenerateFields(documentNode);

                    //祖父图纸文档
                    foreach (DocumentNode grandparent in documentNode.DocumentationParents)
                    {
                        grandparent.OperationType = OperationType.Copy;
                        m_keyGenMgr.GenerateFields(grandparent);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化配置的字段长度
        /// </summary>
        private void InitCfgFieldsSize()
        {
            // Asks the platform for the length of each mapped field; a non-numeric answer makes
            // Convert.ToInt32 throw and stops construction.
            m_cfgFieldsSize = new Dictionary<string, int>();

            foreach (string key in m_cfg_fields.Keys)
            {
                string fieldName = m_cfg_fields[key];
                string fieldSize = m_wrapper.NetModule.Substitute("#(= fieldlen(\"" + fieldName + "\"))");
                int fSize = Convert.ToInt32(fieldSize);
                m_cfgFieldsSize.Add(key, fSize);
            }
        }

        /// <summary>
        /// 切换Exclude/Copy/Reuse
        /// </summary>
        /// <param name="opNode"></param>
        /// <param name="bIncludeChildren"></param>
        private void SwitchFileStatus(OperationNode opNode,bool bIncludeChildren)
        {
            // Toggle cycle: Exclude and Reuse go to Copy, and Copy goes to Reuse. Exclude is
            // reached only through ChangeDocStatus, and any other state is left alone.
            switch (opNode.OperationType)
            {
                case OperationType.Exclude:
                    {
                        ChangeDocStatus(opNode, OperationType.Copy, bIncludeChildren);
                        break;
                    }
                case OperationType.Copy:
                    {
                        //修改自身文档类型为重用                       
                        ChangeDocStatus(opNode, OperationType.Reuse, bIncludeChildren);
                        break;
                    }
                case OperationType.Reuse:
                    {
                        //修改自身文档类型为复制
                        ChangeDocStatus(opNode, OperationType.Copy, bIncludeChildren);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 递归判断
        /// </summary>
        /// <param name="opNode"></param>
        /// <returns></returns>
        private void ChangeDocStatus(OperationNode opNode, OperationType opType, bool bIncludeChildren)
        {
            // A node with a fixed status changes only in a whole-branch change. Even then,
            // UpdateNodeFields keeps the node's own status and only the propagation to its
            // neighbours runs.
            if ((opNode.KeepStatus != OperationType.None) && (!bIncludeChildren))
            {
                return;
            }

            #region 修改变为只更改本级节点，然后向父、子节点递归

            if (opType == OperationType.Copy)
            {
                //图纸类型判断是否已改变，递归计算
                if (opNode.IsRelatedDocumentation())
                {
                    // A related drawing with an excluded child cannot become Copy on its own;
                    // including children lets it through.
                    if (CheckIfHasExcludeChild(opNode) && !bIncludeChildren)
                    {
                        return;
                    }
                }

                //先判断局部复用文档是否背着全局复用文档，如果被就不可修改
                //没被则自身强制要求更改文档类型为局部复用，父节点递归判断后更新
                bool bIsLocalReuse = CheckParentDocumentKeepStatus(opNode);

                // Outside preview, Copy is applied to the node and pushed up to all parents. It is
                // then pushed down either to the whole branch or only to the children that are
                // related drawings.
                if (!m_bGetNextStatus)
                {
                    if (!bIsLocalReuse)
                    {
                        UpdateNodeFields(opNode, opType);
                        ChangeParentsDocStatus(opNode);

                        if (bIncludeChildren)
                        {
                            ChangeChildrenDocStatus(opNode);
                        }
                        else
                        {
                            // Without bIncludeChildren, only children that are themselves related
                            // drawings follow. They take the node's resulting state, which stays
                            // unchanged if the node has a fixed status.
                            if (opNode.IsRelatedDocumentation())
                            {//判断图纸类型，更改非关联基准子节点
                                foreach (OperationNode childNode in opNode.Children)
                                {
                                    OperationNode opChildNode = null;
                                    if (m_DataResource.ContainsKey(childNode.AimKey))
                                    {
                                        opChildNode = m_DataResource[childNode.AimKey];

                                        if (opChildNode.IsRelatedDocumentation())
                                        {
                                            UpdateNodeFields(opChildNode, opNode.OperationType);
                                        }
                                    }
                                }
                            }
                        }
                    }
                } else
                {
                    // Preview reports None when a locked ancestor would block the copy.
                    opNode.NextOperationType = bIsLocalReuse ? OperationType.None : opType;
                }
            }
            else if (OperationType.Reuse == opType)
            {
                //图纸类型根据子节点的复制状态决定自身类型
                if (opNode.IsRelatedDocumentation())
                {
                    // A related drawing set to Reuse follows its children. With two cached
                    // children: both in Copy gives Exclude, one in Copy leaves the drawing
                    // unchanged, and none gives Reuse. A drawing with no cached children counts as
                    // all-copied and gets Exclude.
                    OperationType newType = opType;
                    bool bCopyAllChildren = false;
                    bool bCopyChild = CheckIfCopyChild(opNode, ref bCopyAllChildren);
                    if (bCopyAllChildren)
                    {
                        newType = OperationType.Exclude;
                    }
                    else if (bCopyChild)
                    {
                        return;
                    }

                    // Exclude is refused when a drawing above the node is fixed as Copy or has a
                    // cached child in Reuse.
                    if (OperationType.Exclude == newType && CheckIfCopyDrawingParent(opNode))
                    {
                        return;
                    }

                    if (!m_bGetNextStatus)
                    {
                        UpdateNodeFields(opNode, newType);
                        ChangeParentsDrawingDocStatus(opNode);
                    }
                    else
                    {
                        opNode.NextOperationType = newType;
                    }
                    return;
                }

                // An ordinary document set to Reuse takes its whole branch with it, and then its
                // drawing parents are recomputed.
                if (!m_bGetNextStatus)
                {
                    UpdateNodeFields(opNode, opType);
                    ChangeChildrenDocStatus(opNode);
                    ChangeParentsDrawingDocStatus(opNode);
                }
                else
                {
                    opNode.NextOperationType = opType;
                }          
            }

            #endregion
        }
        
        /// <summary>
        /// 判断局部复用文档是否背着全局复用文档，如果被就不可修改
        /// </summary>
        /// <param name="opNode"></param>
        /// <returns></returns>
        private bool CheckParentDocumentKeepStatus(OperationNode opNode)
        {
            // Walks up Parents, passing only through non-drawing nodes other than the root, and
            // returns true as soon as one of them has a fixed status. A drawing or the root ends
            // the walk on that path.
            foreach (OperationNode parentNode in opNode.Parents)
            {
                if (m_DataResource.ContainsKey(parentNode.AimKey))
                {
                    OperationNode opParentNode = m_DataResource[parentNode.AimKey];
                    //不是合法的图纸 且不是新的关联基准节点
                    if ((!opParentNode.IsRelatedDocumentation()) &&
                        (opParentNode.AimKey.CompareTo(m_rootNode.AimKey) != 0))
                    {
                        if ((opParentNode.KeepStatus != OperationType.None) ||
                            (CheckParentDocumentKeepStatus(opParentNode)))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 修改上层文档为图纸类型，递归朝上修改父亲
        /// </summary>
        /// <param name="opNode"></param>
        private void ChangeParentsDocStatus(OperationNode opNode)
        {
            // Pushes the node's current state to each cached parent. A parent already in that
            // state is passed through only when it is a related drawing, so the climb stops at the
            // first ordinary parent that already matches.
            if (opNode.Parents.Count == 0)
            {
                return;
            }
            foreach (OperationNode node in opNode.Parents)
            {
                OperationNode opParentNode = null;
                if (m_DataResource.ContainsKey(opNode.AimKey)
                    && m_DataResource.ContainsKey(node.AimKey))
                {
                    opParentNode = m_DataResource[node.AimKey];
                    if (opParentNode.OperationType != opNode.OperationType)
                    {
                        UpdateNodeFields(opParentNode, opNode.OperationType);
                        ChangeParentsDocStatus(opParentNode);
                    }
                    else
                    {
                        if (opParentNode.IsRelatedDocumentation()) //图纸类型
                        {
                            ChangeParentsDocStatus(opParentNode);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// 修改上层文档类型为图纸，以便复用
        /// </summary>
        /// <param name="opNode"></param>
        private void ChangeParentsDrawingDocStatus(OperationNode opNode)
        {
            // Works only on documentation parents, and climbs only while the parent's state
            // differs from the node's.
            if (opNode.DocumentationParents.Count == 0)
            {
                return;
            }
            //递归朝上修改父亲
            foreach (DocumentNode node in opNode.DocumentationParents)
            {
                OperationNode opParentNode = null;
                if (m_DataResource.ContainsKey(node.AimKey))
                {
                    opParentNode = m_DataResource[node.AimKey];                
                }
                if ((opParentNode != null) && (opParentNode.OperationType != opNode.OperationType))
                {
                    OperationType opType = opNode.OperationType;
                    //若图纸父节点下仍有Copy状态的子节点，则父节点改为Copy状态
                    if (OperationType.Reuse == opNode.OperationType)
                    {
                        // A drawing keeps Copy while any of its cached children is still in Copy,
                        // even when the child that triggered this change moved to Reuse.
                        bool tmp = false;
                        if (CheckIfCopyChild(opParentNode, ref tmp))
                        {
                            opType = OperationType.Copy;
                        }
                    }

                    UpdateNodeFields(opParentNode, opType);
                    ChangeParentsDrawingDocStatus(opParentNode);
                }
            }
        }
        
        /// <summary>
        /// 修改子文档的类型
        /// </summary>
        /// <param name="parentOpNode"></param>
        private void ChangeChildrenDocStatus(OperationNode parentOpNode)
        {
            if (parentOpNode.Children.Count == 0)
            {
                return;
            }

            OperationNode opChildNode;
            //修改子文档的类型
            foreach (OperationNode childNode in parentOpNode.Children)
            {
                if (m_DataResource.ContainsKey(childNode.AimKey))
                {
                    opChildNode = m_DataResource[childNode.AimKey];
                    if (opChildNode != null)
                    {
                        // Children with a fixed status are skipped, except the root, which always
                        // has one after construction. Letting the root through keeps the cascade
                        // going below it, while UpdateNodeFields leaves the root itself alone.
                        if ((opChildNode.KeepStatus == OperationType.None)
                            || opChildNode.AimKey == RootNode.AimKey)//根节点除外
                        {
                            //提升复用时，如果有背着全局复用的文档，则首先把该节点先处理下
                            if ((parentOpNode.OperationType == OperationType.Copy) &&
                                 CheckParentDocumentKeepStatus(opChildNode))
                            {///实际只关心图纸关联，非图纸关联由parentOpNode的递归继续处理
                                continue;
                            }

                            UpdateNodeFields(opChildNode, parentOpNode.OperationType);
                            //递归修改 ，关联基准就是一个有独立键值的子节点，会自动生成父集树
                            ChangeChildrenDocStatus(opChildNode);
                            //修改cd图纸文档的类型      
                            if (parentOpNode.OperationType == OperationType.Reuse)
                            {
                                // After each child changes, its ancestors are brought in line too:
                                // drawing parents for Reuse, all parents for Copy.
                                ChangeParentsDrawingDocStatus(opChildNode);
                            }
                            else if (parentOpNode.OperationType == OperationType.Copy)
                            {
                                ChangeParentsDocStatus(opChildNode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查父节点下子节点是否包含被复制的节点信息
        /// </summary>
        /// <param name="opNode"> </param>
        private bool CheckIfCopyChild(OperationNode opNode, ref bool bCopyAllChildren)
        {
            // Counts cached children in Copy and leaves uncached children out of the total. For
            // example, three children, one uncached and two in Copy, give a total of 2 and a count
            // of 2, so both results are true. With no cached children, the all-copied flag is true
            // and the return value is false.
            int count = 0;
            bool bCopyChild = false;
            bCopyAllChildren = false;

            //实际选中的节点数
            int childrenNumber = opNode.Children.Count;
            //循环所有子节点
            foreach (OperationNode childNode in opNode.Children)
            {
                if (m_DataResource.ContainsKey(childNode.AimKey))
                {
                    OperationNode childOpNode = m_DataResource[childNode.AimKey];
                    //判断复制的状态进行计数
                    if ((childOpNode != null) && (childOpNode.OperationType == OperationType.Copy))
                    {
                        count++;
                    }
                }
                else
                {
                    childrenNumber--;
                }
            }

            if (count == childrenNumber)
            {
                //说明子节点都为复制类型
                bCopyAllChildren = true;
            }
            if (count != 0)
            {
                bCopyChild = true;
            }
            return bCopyChild;
        }

        /// <summary>
        /// 检查是否存在复制的父图纸文件或重用的兄弟文件
        /// </summary>
        /// <param name="opNode"></param>
        /// <returns></returns>
        private bool CheckIfCopyDrawingParent(OperationNode opNode)
        {
            // True when a drawing above the node is fixed as Copy, or when any of that drawing's
            // cached children is in Reuse.
            foreach (DocumentNode pdNode in opNode.DocumentationParents)
            {
                if (m_DataResource.ContainsKey(pdNode.AimKey))
                {
                    OperationNode opPdNode = m_DataResource[pdNode.AimKey];
                    if (OperationType.Copy == opPdNode.KeepStatus)
                    {
                        return true;
                    }
                    foreach (OperationNode odNode in opPdNode.Children)
                    {
                        if (m_DataResource.ContainsKey(odNode.AimKey))
                        {
                            OperationNode opOdNode = m_DataResource[odNode.AimKey];
                            //保证被选中的节点
                            if ((opOdNode != null) && (opOdNode.OperationType == OperationType.Reuse))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 判断是否有被exclude的子节点，有则返回true
        /// </summary>
        /// <param name="opNode"></param>
        /// <returns></returns>
        private bool CheckIfHasExcludeChild(OperationNode opNode)
        {
            // Stops at the first cached child in Exclude; uncached children are ignored.
            bool bHasExcludeChild =false;
            foreach (OperationNode childNode in opNode.Children)
            {
                if (m_DataResource.ContainsKey(childNode.AimKey))
                {
                    OperationNode opChildNode = m_DataResource[childNode.AimKey];
                    if (opChildNode.OperationType == OperationType.Exclude)
                    {
                        bHasExcludeChild = true;
                        break;
                    }
                }
            }
            return bHasExcludeChild;
        }

        /// <summary>
        /// 根据需添加到数据库的信息项，修改更新节点信息项
        /// </summary>
        /// <param name="node"></param>
        private void UpdateNodeFields(OperationNode node, OperationType opType)
        {
            // Nodes with a fixed status, and nodes already in the target state, are left untouched
            // and are not reported.
            if (OperationType.None != node.KeepStatus)
            {
                return;
            }

            if (node.OperationType == opType)
            {
                return;//OperationType值没修改就返回，否则影响原文件文本非图形区域
            }

            DocumentNode docNode = node as DocumentNode;
            
            // Moving to Copy reserves keys and builds the new title with the same trim-then-cut
            // rule as ChangeAllCopiedDataTitle. Moving away frees the keys, drops the part and
            // resets the title to the original.
            if (OperationType.Copy == opType)
            {
                //Copy所有的文件需要弹出Dialog
                if (m_bShowAllNewDlg)
                {
                    docNode.NeedNewEntryDialog = true;
                }
                //Attention：改为只产生键值的占位符，在点击发布文件时才真正产生新键值并对其赋值
                //规避：调整产生键值的顺序【从外向内】进度产生网络键值
                m_keyGenMgr.GenerateFields(docNode);
                //添加标题前后缀
                string titleValue = (m_titlePrefix + docNode.Title + m_titleSuffix).Trim();
                int titleSize = m_cfgFieldsSize["NewTitle"];
                if (titleValue.Length > titleSize)
                {
                    titleValue = titleValue.Substring(0, titleSize);
                }
                docNode.NewTitle = titleValue;
            }
            else
            {
                //再改为Exclude或Reuse类型时，选择重新产生键值
                m_keyGenMgr.ReleaseGenFields(docNode);
                // Clearing both part fields covers easy and full mode alike.
                docNode.ItemNumber = string.Empty;
                docNode.Item = null;
                docNode.NeedNewEntryDialog = false;
                //非Copy状态下无新名称
                docNode.NewTitle = docNode.Title;
            }
            node.OperationType = opType;
            
            this.m_relatedChangeNodes.Add(docNode);
        }

        /// <summary>
        /// Returns the values the key manager holds for the node with this AimKey.
        /// </summary>
        public GenFieldsInfo GetNewGenFieldsInfo(string aimkey)
        {
            return m_keyGenMgr.GetNewGenFieldsInfo(aimkey);
        }

        /// <summary>
        /// Frees every value the key manager has reserved, for all nodes.
        /// </summary>
        public void ClearAllTempGenFields()
        {
            m_keyGenMgr.ReleaseAllGenFields();
        }

        /// <summary>
        /// 管理更新ShowAllDialog状态的复选框
        /// </summary>
        private void UpdateShowAllDialogChecked()
        {
            // The box is checked only when every Copy node shows the dialog. For example, three
            // Copy nodes with two showing send false. With no Copy nodes nothing is sent, and the
            // checkbox keeps its state.
            int copyCount = 0;
            int showCount = 0;
            foreach (OperationNode opNode in this.DataList.Values)
            {
                if (OperationType.Copy == opNode.OperationType)
                {
                    copyCount++;
                    if (opNode.NeedNewEntryDialog)
                    {
                        showCount++;
                    }
                }
            }
            if (copyCount != showCount)
            {
                DataModelEventManager.DataEventManager.UpdateCheckedStatus(false);
            }
            else if(copyCount !=0)
            {
                DataModelEventManager.DataEventManager.UpdateCheckedStatus(true);
            }

        }

        /// <summary>
        /// 赋值父背景文件的部件属性
        /// </summary>
        /// <param name="docNode"></param>
        private void AssignItemtoDocumentation(Element item, DocumentNode docNode)
        {
            // Copies the chosen part up through drawings that are in Copy and still have no part.
            // The climb stops at a parent that already has a part or is not in Copy, so an
            // existing assignment is not overwritten.
            if (docNode.DocumentationParents.Count != 0)
            {
                foreach (OperationNode node in docNode.DocumentationParents)
                {
                    if (m_DataResource.ContainsKey(node.AimKey))
                    {
                        DocumentNode parentNode = m_DataResource[node.AimKey] as DocumentNode;
                        if (parentNode.OperationType == OperationType.Copy &&
                            parentNode.Item == null)
                        {
                            //赋值为选中的部件
                            parentNode.Item = item;
                            //添加到集合中
                            this.m_relatedChangeNodes.Add(parentNode);
                            AssignItemtoDocumentation(item, parentNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据CFG配置初始化产生新键值的类型
        /// </summary>
        private void InitKeyGenType()
        {
            // Set through the property, so the key manager gets the same starting type.
            this.keyGenType = KeyGenType.OriginalKey;
            string KeyGenValue = m_wrapper.NetModule.Substitute("#(CFGAttribute:CopyDesign_ForceKeyGen)");
            string CopyKeyGenValue = m_wrapper.NetModule.Substitute("#(CFGAttributeRaw:COPYKeyGen)");
            // Forcing is on when the attribute text is exactly "1" or "TRUE", or when the raw
            // COPYKeyGen value is not empty; the comparison is case-sensitive.
            if ((KeyGenValue.CompareTo("1") == 0) ||
                (KeyGenValue.CompareTo("TRUE") == 0) ||
                (!string.IsNullOrEmpty(CopyKeyGenValue)))
            {
                m_bForceKeyGen = true;
            }

            if (this.m_bForceKeyGen)
            {
                this.keyGenType = KeyGenType.StartKey;
            }
        }

        //检查是否已选择所有文件
        private bool CopyAllDocuments(OperationNode opNode, ConditionContext condition)
        {
            //如果该节点已经被设置了固定状态，不在本次复制范围内，则不影响判断
            if ((opNode.KeepStatus != OperationType.None) && (opNode.AimKey != this.m_rootNode.AimKey))
            {
                // A fixed node other than the root is outside this copy and counts as satisfied,
                // so it sets the shared result to true. The root always has a fixed status after
                // construction, so it is checked like any other node.
                return condition.Value = true;
            }

            //如果该节点本身没有复制，则认为没有复制全部文档
            if (opNode.OperationType != OperationType.Copy)
            {
                return condition.Value = false;
            }

            // The node's documentation parents and grandparents must be in Copy too; the first one
            // that is not ends the check with false.
            foreach (OperationNode node in opNode.DocumentationParents)
            {
                if (this.m_DataResource.ContainsKey(node.AimKey))
                {
                    OperationNode documentNode = this.m_DataResource[node.AimKey];
                    //如果该节点本身没有复制，则认为没有复制全部文档
                    if (documentNode.OperationType != OperationType.Copy)
                    {
                        return condition.Value = false;
                    }
                    foreach (OperationNode graNode in documentNode.DocumentationParents)
                    {
                        if (this.m_DataResource.ContainsKey(graNode.AimKey))
                        {
                            OperationNode gradNode = this.m_DataResource[graNode.AimKey];
                            //如果该节点本身没有复制，则认为没有复制全部文档
                            if (gradNode.OperationType != OperationType.Copy)
                            {
                                return condition.Value = false;
                            }
                        }
                    }
                }
            }

            // Children are checked depth first through the same condition object, and the first
            // false result ends the walk.
            foreach (OperationNode childNode in opNode.Children)
            {
                if (this.m_DataResource.ContainsKey(childNode.AimKey))
                {
                    OperationNode documentNode = this.m_DataResource[childNode.AimKey];
                    //递归检测
                    CopyAllDocuments(documentNode, condition);
                    //如果该节点本身没有复制，即条件值为false，则认为没有复制全部文档
                    if (condition.Value == false)
                    {
                        return condition.Value;
                    }
                }
            }

            //记得返回值！
            return condition.Value;
        }
        #endregion      
    }
}
