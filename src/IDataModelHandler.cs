using System.Collections.Generic;

namespace CopyDesign
{
    /// <summary>
    /// Operation type
    /// </summary>
    public enum OperationType
    {
       /// <summary>
       /// Copy is zero, so a default value of this type means Copy.
       /// </summary>
       Copy    = 0,
       Reuse   ,
       Exclude ,
       Replace,
       None
    }

    public enum KeyGenType
    {
        /// <summary>
        /// OriginalKey is zero, so a default value of this type means OriginalKey.
        /// </summary>
        OriginalKey = 0,
        TopLevelKey,
        StartKey
    }

    public interface IDataModelHandler
    {
        /// <summary>
        /// The root node of Operation data list.
        /// </summary>
        OperationNode RootNode { get; }

        /// <summary>
        /// The node generat aimkey type
        /// </summary>
        KeyGenType keyGenType { get; set; }

        /// <summary>
        /// DataList of Operation
        /// </summary>
        Dictionary<string, OperationNode> DataList { get; }

        #region Item and Project
        /// <summary>
        /// Project to be assigned
        /// </summary>
        Element AssignedProject { get; }

        /// <summary>
        ///  Change the data operation status.
        /// </summary>
        void ChangeDataStatus(OperationNode node, bool bIncludeChildren, OperationType opType);
        void ChangeAllCopiedDataTitle();
        void ChangeTitlePrefixSuffix(string strPrefix, string strSuffix);

        // generate aimkey for one node
        void GenerateKeys(OperationNode node);
        // generate aimkey for all the nodes.
        void GenerateKeysForAll();
        void DialogCheckBoxChecked(OperationNode node, bool bChecked);
        void AllCheckBoxChecked(bool bChecked);

        // Item and project information
        /// <summary>
        /// Whether the UI of Copy Design need show item selection UI.
        /// If user configure Item type, UI will show the item selection.
        /// </summary>
        bool showItemSelection { get; }

        /// <summary>
        /// Assign Item.
        /// </summary>
        void AssignItem(OperationNode node);

        /// <summary>
        /// Remove the Item.
        /// </summary>
        void RemoveItem(OperationNode node);

        /// <summary>
        /// Whether the Easy project workflow need to be run.
        /// </summary>
        bool isEasy { get; }

        void AssignProject();

        void RemoveProject();  
        #endregion

        #region Property page
        /// <summary>
        /// Transition for a data's operation type.
        /// </summary>
        void GetDataNextStatus(OperationNode node);

        bool ForceKeyGen { get;}

        /// <summary>
        /// Get Key Configurations 
        /// </summary>
        Dictionary<string, int> CfgFieldsSize { get; }

        /// <summary>
        /// change a field's value
        /// </summary>
        void ChangeFieldValue(OperationNode node, string fieldName, object newValue);
        #endregion

        void CheckCopyDesignItemMandatory(out string Message);
        /// <summary>
        /// Takes a ConditionContext that the check reads or fills for the given node.
        /// </summary>
        void CheckIfCopiedAllDocuments(OperationNode opNode, ConditionContext condition);
    }
}
