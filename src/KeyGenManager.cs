/*
 * Generates new key fields for copied nodes and tracks the temporary keys so they can be released
 * later. KeyGenManager holds the configuration, the field lists and a map from node aim key to
 * GenFieldsInfo, and passes GenerateFields to one of three KeyGenerator subclasses chosen by
 * CurKeyGenType. Each generator brackets its work with ___ReserveKeys 1 and 0 and sets
 * PREFERCURRENTKEY around it. Inside that bracket it builds a record buffer with
 * CallKeyGeneration, copies the generated values back with RestoreKeyInfo, and destroys the
 * buffer. The release methods later pass each tracked field and value to ___DeleteTempKey and drop
 * the entries.
 */
using System;
using System.Collections.Generic;
using CMPNetModule;

namespace CopyDesign
{
    /// <summary>
    /// Key generation manager
    /// </summary>
    public class KeyGenManager
    {
        /// <summary>
        /// Order matters: m_wrapper is set before InitKeyGens because each KeyGenerator constructor
        /// reads NetWrapper from this manager. cfg_fields must contain NewDocNo, or construction
        /// throws KeyNotFoundException.
        /// </summary>
        public KeyGenManager(NetWrapper netWrapper, OperationNode rootNode, Dictionary<string, string> cfg_fields)
        {
            m_rootNode = rootNode;
            m_wrapper = netWrapper;
            m_cfg_fields = cfg_fields;
            m_NewGenFieldsList = new Dictionary<string, GenFieldsInfo>();
            InitNodeGenFields(cfg_fields);
            InitKeyGens();
        }

        #region properties

        /// <summary>
        /// Names of the generated fields that RestoreKeyInfo reads back from a buffer. It starts
        /// null and must be assigned before any GenerateFields call, because RestoreKeyInfo
        /// enumerates it.
        /// </summary>
        public List<string> GenFields
        {
            get { return m_genFields; }
            set { m_genFields = value; }
        }

        /// <summary>
        /// Maps a node field name to the generated field whose value is copied into it; it starts
        /// with the single NewDocNo entry from configuration.
        /// </summary>
        public Dictionary<string, string> Node_GenFields
        {
            get { return m_node_GenFields; }
            set { m_node_GenFields = value; }
        }

        public NetWrapper NetWrapper
        {
            get { return m_wrapper; }
        }

        /// <summary>
        /// Write-only selector for GenerateFields. Until it is set, the field holds the enum's
        /// default value, and a type with no registered generator makes the dictionary lookup
        /// throw.
        /// </summary>
        public KeyGenType CurKeyGenType
        {
            set { m_curKeyGenType = value; }
        }

        /// <summary>
        /// Must hold NewDocNo and NewTitle keys, because the constructor, CallKeyGeneration and the
        /// StartKeyGen and TopLevelKeyGen defaults index it directly.
        /// </summary>
        public Dictionary<string, string> Cfg_fields
        {
            get { return m_cfg_fields; }
            set { m_cfg_fields = value; }
        }

        #endregion

        /// <summary>
        /// The node whose record TopLevelKeyGen loads into the buffer in place of the node being
        /// processed.
        /// </summary>
        public OperationNode TopLevelNode
        {
            get
            {
                return m_rootNode;
            }
            set
            {
                m_rootNode = value;
            }
        }

        #region private functions
        private void InitNodeGenFields(Dictionary<string, string> cfg_fields)
        {
            m_node_GenFields = new Dictionary<string, string>();
            m_node_GenFields.Add("NewDocNo", cfg_fields["NewDocNo"]);
        }

        private void InitKeyGens()
        {
            // Exactly one generator per KeyGenType, built once here and reused for every
            // GenerateFields call.
            m_KeyGens = new Dictionary<KeyGenType, KeyGenerator>();
            m_KeyGens.Add(KeyGenType.OriginalKey, new OriginalKeyGen(this));
            m_KeyGens.Add(KeyGenType.StartKey, new StartKeyGen(this));
            m_KeyGens.Add(KeyGenType.TopLevelKey, new TopLevelKeyGen(this));
        }

        #endregion

        /// <summary>
        /// Generate new keys
        /// </summary>
        /// <param name="opNode"></param>
        public void GenerateFields(OperationNode opNode)
        {
            // An empty field and value make StartKeyGen and TopLevelKeyGen fall back to the
            // configured NewDocNo field and their own start value.
            GenerateFields(opNode, string.Empty, string.Empty);
        }

        /// <summary>
        /// Generate new keys
        /// </summary>
        /// <param name="opNode"></param>
        /// <param name="field"></param>
        /// <param name="fieldValue"></param>
        public void GenerateFields(OperationNode opNode, string field, string fieldValue)
        {
            // The chosen generator records its results for opNode through AddNewGenFieldsInfo.
            m_KeyGens[m_curKeyGenType].GenerateKeys(opNode, field, fieldValue);
        }

        /// <summary>
        /// Release all new generated keys
        /// </summary>
        public void ReleaseAllGenFields()
        {
            // Cleans up the temporary keys with a single module call, then forgets the tracking
            // map; node field values written earlier are not blanked here.
            m_wrapper.NetModule.CallFunction("___CleanupTempKeys", "");
            m_NewGenFieldsList.Clear();
        }

        /// <summary>
        /// Release the designated node’s all new generated keys
        /// </summary>
        /// <param name="node"></param>
        public void ReleaseGenFields(OperationNode node)
        {
            // Untracked nodes are skipped, so a second call for the same node has no further
            // effect.
            if (m_NewGenFieldsList.ContainsKey(node.AimKey))
            {
                ReleaseGenFieldsCore(node.AimKey);
                // Blanks each node field listed in Node_GenFields, undoing what RestoreKeyInfo
                // wrote.
                foreach (string nodeField in Node_GenFields.Keys)
                {
                    node.SetFieldValue(nodeField, string.Empty);
                }
            }
        }

        /// <summary>
        /// Release the designated node‘s one new generated key
        /// </summary>
        /// <param name="strAimkey"></param>
        /// <param name="field"></param>
        public void ReleaseGenField(string strAimkey, string field)
        {
            // Throws KeyNotFoundException when strAimkey is not tracked; unlike ReleaseGenFields,
            // there is no check first.
            GenFieldsInfo fieldsInfo = m_NewGenFieldsList[strAimkey];

            string textTag = "#(INI:#(INI:#(ETYPE):IdentityFolder):DBVIEW) '{0}' '{1}'";

            // Example: a field named DOCNO with stored value D-100 formats a tag ending in 'DOCNO'
            // 'D-100' for ___DeleteTempKey. An absent field makes no call, and removing it does
            // nothing.
            if (fieldsInfo.FieldsValue.ContainsKey(field))
            {
                string tempKey = string.Format(textTag, field, fieldsInfo.FieldsValue[field]);
                m_wrapper.NetModule.CallFunction("___DeleteTempKey", tempKey);
            }

            fieldsInfo.FieldsValue.Remove(field);

        }

        /// <summary>
        /// Add the new generated fields info
        /// </summary>
        /// <param name="fieldsInfo"></param>
        public void AddNewGenFieldsInfo(GenFieldsInfo fieldsInfo)
        {
            // An existing entry keeps its object and only has its field map replaced, not merged;
            // no delete call is made for the values it held.
            if (m_NewGenFieldsList.ContainsKey(fieldsInfo.Key))
            {
                m_NewGenFieldsList[fieldsInfo.Key].FieldsValue = fieldsInfo.FieldsValue;
            }
            else
            {
                m_NewGenFieldsList.Add(fieldsInfo.Key, fieldsInfo);
            }
        }

        /// <summary>
        /// Get the new gen fields info by aimkey
        /// </summary>
        /// <param name="aimkey"></param>
        /// <returns></returns>
        public GenFieldsInfo GetNewGenFieldsInfo(string aimkey)
        {
            // Returns null for an aim key with no generated fields, so callers must check the
            // result.
            if (m_NewGenFieldsList.ContainsKey(aimkey))
            {
                return m_NewGenFieldsList[aimkey];
            }
            return null;
        }

        /// <summary>
        /// Release designated node's all new generated keys core operation
        /// </summary>
        /// <param name="strAimkey">node's aimkey</param>
        private void ReleaseGenFieldsCore(string strAimkey)
        {
            // Callers must confirm that strAimkey is tracked, as ReleaseGenFields does, or the
            // indexer throws.
            GenFieldsInfo fieldsInfo = m_NewGenFieldsList[strAimkey];

            string cm = "#(INI:#(INI:#(ETYPE):IdentityFolder):DBVIEW) '{0}' '{1}'";

            foreach (string field in fieldsInfo.FieldsValue.Keys)
            {
                string tempKey = string.Format(cm, field, fieldsInfo.FieldsValue[field]);
                m_wrapper.NetModule.CallFunction("___DeleteTempKey", tempKey);
            }
            m_NewGenFieldsList.Remove(strAimkey);
        }


        #region private data members
        /// <summary>
        /// Maps the aim key to the generated field info for each node that went through
        /// RestoreKeyInfo; the release methods read entries from it and remove them.
        /// </summary>
        private Dictionary<string, GenFieldsInfo> m_NewGenFieldsList;

        private Dictionary<KeyGenType, KeyGenerator> m_KeyGens;

        private OperationNode m_rootNode;

        private NetWrapper m_wrapper;


        private List<string> m_genFields;

        private Dictionary<string, string> m_node_GenFields;

        private KeyGenType m_curKeyGenType;


        private Dictionary<string, string> m_cfg_fields;

        #endregion
    }

    /// <summary>
    /// Key generation information
    /// </summary>
    public class GenFieldsInfo
    {
        /// <summary>
        /// The key is the aim key of the node the values were restored for; for TopLevelKeyGen that
        /// is the child node, not the top node.
        /// </summary>
        public GenFieldsInfo(string aimkey)
        {
            m_origAimkey = aimkey;
        }

        public string Key
        {
            get { return m_origAimkey; }
        }
        /// <summary>
        /// Maps a generated field name to its value; it is null until RestoreKeyInfo assigns it.
        /// </summary>
        public Dictionary<string, string> FieldsValue
        {
            get { return m_FieldsValue; }
            set { m_FieldsValue = value; }
        }

        private Dictionary<string, string> m_FieldsValue;

        private string m_origAimkey = string.Empty;
    }

    /// <summary>
    /// Key Generator abstract class
    /// </summary>
    public abstract class KeyGenerator
    {
        /// <summary>
        /// Each construction empties the PREFERCURRENTKEY module variable through Initialization,
        /// so building a KeyGenManager writes that variable three times.
        /// </summary>
        public KeyGenerator(KeyGenManager keyGenMgr)
        {
            m_keyGenMgr = keyGenMgr;
            m_wrapper = m_keyGenMgr.NetWrapper;
            Initialization();
        }

        #region properties
        public KeyGenManager KeyGenMgr
        {
            get { return m_keyGenMgr; }
            set { m_keyGenMgr = value; }
        }

        public NetWrapper NetWrapper
        {
            get { return m_wrapper; }
            set { m_wrapper = value; }
        }
        #endregion

        #region abstratc functions
        public abstract void GenerateKeys(OperationNode node, string field, string fieldValue);
        #endregion

        /// <summary>
        /// initialize key generator
        /// </summary>
        private void Initialization()
        {
            m_preferCurKeyValue = new Variable("PREFERCURRENTKEY", m_keyGenMgr.NetWrapper.NetModule);
            m_preferCurKeyValue.Value = string.Empty;
        }

        /// <summary>
        /// Restore key information
        /// </summary>
        /// <param name="node"></param>
        /// <param name="recbufName"></param>
        protected void RestoreKeyInfo(OperationNode node, string recbufName)
        {
            // The entry is keyed by the aim key of the node whose fields are set, even when the
            // buffer was built from another node.
            GenFieldsInfo generateFieldsInfo = new GenFieldsInfo(node.AimKey);
            Dictionary<string, string> fieldsValue = new Dictionary<string, string>();

            foreach (string genField in m_keyGenMgr.GenFields)
            {
                string variableName = "VALID_NEW_" + genField;
                Variable variable = new Variable(variableName, this.NetWrapper.NetModule);
                // Clearing first stops a value left by an earlier buffer from being taken as newly
                // generated.
                variable.Value = "";

                // Asks the buffer to run ___Environment with the VALID_NEW_ assignment for
                // genField; the Variable getter then reads the result back.
                this.NetWrapper.NetModule.CallFunction("___RecordBuffer", "call " + recbufName
                    + " ___Environment " + variableName + "=##" + genField);
                // Empty results are left out, so an unfilled field is neither tracked nor deleted
                // later. A name repeated in GenFields that has a value makes Add throw
                // ArgumentException.
                if (!string.IsNullOrEmpty(variable.Value))
                {
                    fieldsValue.Add(genField, variable.Value);
                }
            }
            // Example: with Node_GenFields {NewDocNo: DOCNO} and D-100 read for DOCNO, node field
            // NewDocNo becomes D-100. If DOCNO came back empty, the node keeps its old NewDocNo.
            foreach (string nodeField in m_keyGenMgr.Node_GenFields.Keys)
            {
                string genField = m_keyGenMgr.Node_GenFields[nodeField];
                if (fieldsValue.ContainsKey(genField))
                {
                    string nodefield_value = fieldsValue[genField];
                    if (!string.IsNullOrEmpty(nodefield_value))
                    {
                        node.SetFieldValue(nodeField, nodefield_value);
                    }
                }
            }

            generateFieldsInfo.FieldsValue = fieldsValue;

            // Goes through AddNewGenFieldsInfo, so an existing entry for this aim key has its map
            // replaced.
            m_keyGenMgr.AddNewGenFieldsInfo(generateFieldsInfo);
        }

        /// <summary>
        /// Call GENERATEFIELDS, to process Keygen command format in DIALOG.<attribute>.CMD 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="field"></param>
        /// <param name="fieldValue"></param>
        /// <returns></returns>
        public string CallKeyGeneration(OperationNode node, string field, string fieldValue)
        {
            //Create Recordbuffer
            // The buffer is named from the UTC time down to fractions of a second; two calls
            // within the same tick would get the same name.
            string recbufName = DateTime.UtcNow.ToString("yyMMddHHmmssfffff");

            // The caller owns this buffer and must destroy it; each GenerateKeys does so after
            // RestoreKeyInfo.
            this.NetWrapper.NetModule.CallFunction("___RecordBuffer", "create " + recbufName);

            //Load Attribute from DB
            string strfolder = this.NetWrapper.NetModule.Substitute("#(INI:" + node.EntityType + ":BaseFolder)");
            // The BaseFolder INI value for the node's entity type serves as the entity type name
            // for the lookup.
            EntityType etype = new EntityType(strfolder, this.NetWrapper.NetModule);

            // Loads the record whose AIMKEY equals the node's aim key into the buffer through
            // ___RecordBuffer load.
            this.NetWrapper.ForRela(etype, "AIMKEY=" + node.AimKey, "___RecordBuffer", "load " + recbufName);

            //Set new NewTitle to RecordBuffer 
            string strKey = "NewTitle";
            // The NewTitle config entry names the buffer field, and the value comes from the
            // node's own NewTitle field. For example, config TITLE with node title Pump sends set
            // with "TITLE=Pump".
            this.NetWrapper.NetModule.CallFunction("___RecordBuffer", "set " + recbufName +
                        " \"" + m_keyGenMgr.Cfg_fields[strKey] + "=" + node.GetFieldValue(strKey) + "\"");

            //Set generate field to RecordBuffer 
            if (!string.IsNullOrEmpty(field) && !string.IsNullOrEmpty(fieldValue))
            {
                // Skipped when either part is empty, so an empty start key or an empty NewDocNo
                // sets no field in the buffer.
                this.NetWrapper.NetModule.CallFunction("___RecordBuffer", "set " + recbufName +
                     " \"" + field + "=" + fieldValue + "\"");
            }

            //Call GenerateFields
            this.NetWrapper.NetModule.CallFunction("___RecordBuffer", "call " + recbufName + " GenerateFields NODIALOG "
                                + recbufName + " COPY");

            // The name is returned for RestoreKeyInfo and for the destroy call that follows it.
            return recbufName;
        }

        #region private members
        /// <summary>
        /// Handle on PREFERCURRENTKEY, which each GenerateKeys sets before building the buffer and
        /// empties afterwards.
        /// </summary>
        protected Variable m_preferCurKeyValue;
        private KeyGenManager m_keyGenMgr;
        private NetWrapper m_wrapper;
        #endregion
    }

    /// <summary>
    /// Original key generator
    /// </summary>
    public class OriginalKeyGen : KeyGenerator
    {
        public OriginalKeyGen(KeyGenManager keyGenMgr)
            : base(keyGenMgr)
        {
        }

        public override void GenerateKeys(OperationNode node, string field, string fieldValue)
        {
            this.NetWrapper.NetModule.CallFunction("___ReserveKeys", "1");

            // Always TRUE here, whatever field is passed.
            m_preferCurKeyValue.Value = "TRUE";

            //Call GenerateFields for current node to generate new new key fileds and restore its info
            string cur_recbufName = CallKeyGeneration(node, field, fieldValue);

            // Results go to the same node whose record was loaded into the buffer.
            RestoreKeyInfo(node, cur_recbufName);

            this.NetWrapper.NetModule.CallFunction("___RecordBuffer",
                                "destroy " + cur_recbufName);

            m_preferCurKeyValue.Value = string.Empty;

            this.NetWrapper.NetModule.CallFunction("___ReserveKeys", "0");
        }
    }

    public class StartKeyGen : KeyGenerator
    {
        public StartKeyGen(KeyGenManager keyGenMgr)
            : base(keyGenMgr)
        {
        }

        public override void GenerateKeys(OperationNode node, string field, string fieldValue)
        {
            this.NetWrapper.NetModule.CallFunction("___ReserveKeys", "1");

            //Prefer to Current Key always "No" for StartKeyGen
            if (string.IsNullOrEmpty(field) || string.IsNullOrEmpty(fieldValue))
            {
                // With no field given, ForTable runs ___Environment on the BaseFolder entity type
                // to store its StartKey into StandardStartKey. That value is read back and sent as
                // the configured NewDocNo field.
                m_preferCurKeyValue.Value = "FALSE";

                //Get StandardStartKey and substitute
                string strfolder = this.NetWrapper.NetModule.Substitute("#(INI:" + node.EntityType + ":BaseFolder)");
                EntityType etype = new EntityType(strfolder, this.NetWrapper.NetModule);

                this.NetWrapper.ForTable(etype, "___Environment", "StandardStartKey=#(DBI:StartKey)");

                Variable variable = new Variable("StandardStartKey", this.NetWrapper.NetModule);
                // Reassigns only the local parameters; the caller's arguments are unchanged.
                field = KeyGenMgr.Cfg_fields["NewDocNo"];
                fieldValue = variable.Value;
            }
            else
            {
                // A field and value supplied by the caller set the preference to TRUE instead.
                m_preferCurKeyValue.Value = "TRUE";
            }

            //Call GenerateFields for current node to generate new new key fileds and restore its info
            string cur_recbufName = CallKeyGeneration(node, field, fieldValue);

            RestoreKeyInfo(node, cur_recbufName);

            this.NetWrapper.NetModule.CallFunction("___RecordBuffer",
                                "destroy " + cur_recbufName);

            // Cleanup runs in reverse order of setup: the variable is emptied, then the
            // reservation ends.
            m_preferCurKeyValue.Value = string.Empty;

            this.NetWrapper.NetModule.CallFunction("___ReserveKeys", "0");
        }
    }

    public class TopLevelKeyGen : KeyGenerator
    {
        public TopLevelKeyGen(KeyGenManager keyGenMgr)
            : base(keyGenMgr)
        {
        }
        /// <param name="node">child node</param>
        /// <param name="field"></param>
        /// <param name="fieldValue"></param>
        public override void GenerateKeys(OperationNode node, string field, string fieldValue)
        {
            // The buffer is built from the top-level node, but RestoreKeyInfo writes the results
            // to node and tracks them under node's aim key.
            OperationNode topNode = KeyGenMgr.TopLevelNode;

            this.NetWrapper.NetModule.CallFunction("___ReserveKeys", "1");

            m_preferCurKeyValue.Value = "TRUE";

            if (string.IsNullOrEmpty(field) || string.IsNullOrEmpty(fieldValue))
            {
                // The default start value is the top node's NewDocNo field; if that is empty,
                // CallKeyGeneration sets no field.
                field = KeyGenMgr.Cfg_fields["NewDocNo"];
                fieldValue = topNode.GetFieldValue("NewDocNo");
            }
            string top_recbufName = CallKeyGeneration(topNode, field, fieldValue);
            RestoreKeyInfo(node, top_recbufName);

            this.NetWrapper.NetModule.CallFunction("___RecordBuffer",
                                "destroy " + top_recbufName);

            m_preferCurKeyValue.Value = string.Empty;

            this.NetWrapper.NetModule.CallFunction("___ReserveKeys", "0");
        }
    }
}
