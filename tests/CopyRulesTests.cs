/*
 * Drives the copy-design data model directly, without the form. Each test loads a structure rooted
 * at a given ident through a started host, changes node statuses through ChangeDataStatus, and
 * checks the resulting statuses, new numbers, titles, items and prompts. Load builds the module,
 * host, data and key wrapper in that order, and every helper reads what it leaves in the fields.
 * xUnit creates a new instance for each test, so the constructor's default load gives every test a
 * fresh ASM-1000 structure. Tests that need other settings call Load again, which replaces all
 * four fields.
 */
using System;
using System.Linq;
using CMPNetModule;
using CopyDesign;
using Xunit;

public class CopyRulesTests
{
    /// <summary>
    /// These four fields are rebuilt together by Load; helpers always work on the most recent load.
    /// </summary>
    private CopyDesignModule m_module;
    private PdmHost m_host;
    private CopyDesignData m_data;
    private NetWrapper m_wrapper;

    public CopyRulesTests()
    {
        // Loads the default structure with no configuration change; tests that need settings
        // reload with their own callback.
        Load("ASM-1000", host => { });
    }

    /// <summary>
    /// The callback runs after Pdm.Start and before LoadData, so configuration attributes it sets
    /// are already in place when the data is loaded.
    /// </summary>
    private void Load(string ident, Action<PdmHost> configure)
    {
        m_module = new CopyDesignModule();
        m_host = Pdm.Start(m_module, ident);
        configure(m_host);
        m_data = m_module.LoadData();
        m_wrapper = new NetWrapper(m_module);
    }

    /// <summary>
    /// Looks a node up by its aimkey in the loaded data; aimkeys are the short keys such as A1000,
    /// not the idents shown in the dialog.
    /// </summary>
    private OperationNode N(string aimkey) { return m_data.DataList[aimkey]; }

    /// <summary>
    /// Passing OperationType.None asks for a plain click, which the tests show moving the node to
    /// its next status in a cycle; withChildren applies the click to the node's subtree.
    /// </summary>
    private void Click(string aimkey, bool withChildren = false) { m_data.ChangeDataStatus(N(aimkey), withChildren, OperationType.None); }

    /// <summary>
    /// Joins the status names in the given order, so Status("A1000", "A1100") on a fresh load gives
    /// "Copy Reuse".
    /// </summary>
    private string Status(params string[] aimkeys) { return string.Join(" ", aimkeys.Select(a => N(a).OperationType)); }

    /// <summary>
    /// The tests read an unchanged result from KeyGen as the key being free; a reserved key comes
    /// back altered.
    /// </summary>
    private bool Free(string key) { return m_wrapper.KeyGen("IDENT", key) == key; }

    [Fact]
    public void RootAndItsDocumentationStartAsCopyWithKeysAndKeptStatusesStay()
    {
        // The default structure has 18 nodes.
        Assert.Equal(18, m_data.DataList.Count);
        Assert.Equal("Copy Copy Copy", Status("A1000", "D1000", "D1001"));
        // New numbers skip keys already in use: DRW-1001 belongs to D1001 and DRW-1002 goes to
        // D1000, so D1001 ends at DRW-1003.
        Assert.Equal(new[] { "ASM-1001", "DRW-1002", "DRW-1003" }, new[] { "A1000", "D1000", "D1001" }.Select(a => N(a).NewDocNo));
        // A key handed to a copied node stays reserved while the node is copied.
        Assert.False(Free("ASM-1001"));
        Assert.Equal("Reuse Exclude Reuse Reuse", Status("P1400", "P1500", "A1600", "A1100"));
        // Nodes that are not copied carry no new number.
        Assert.Equal("", N("A1100").NewDocNo);
    }

    [Fact]
    public void StatusCyclesAndParentsFollowACopiedChild()
    {
        // Copying a child also moves its parents A1120 and A1100 to Copy and gives the child the
        // next free key.
        Click("P1121");
        Assert.Equal("Copy Copy Copy", Status("P1121", "A1120", "A1100"));
        Assert.Equal("PRT-1122", N("P1121").NewDocNo);
        // A second click returns the child to Reuse, but its parent stays Copy, and the child's
        // key is released.
        Click("P1121");
        Assert.Equal("Reuse Copy", Status("P1121", "A1120"));
        Assert.Equal("", N("P1121").NewDocNo);
        Assert.True(Free("PRT-1122"));

        // A plain click copies only the node, leaving its children as they are.
        Click("A1300");
        Assert.Equal("Copy Reuse Reuse", Status("A1300", "P1310", "P1200"));
        // The first click takes A1300 back to Reuse, so the click with children starts from Reuse
        // and copies the subtree, including the related drawings. P1110 lies outside that subtree
        // and stays Reuse.
        Click("A1300");
        Click("A1300", true);
        Assert.Equal("Copy Copy Copy Copy Copy Copy Reuse", Status("A1300", "P1310", "D1110", "P1200", "D1200", "D1210", "P1110"));
        // With children, the next click returns the whole subtree to Reuse, while the ancestor
        // A1100 keeps Copy.
        Click("A1300", true);
        Assert.Equal("Reuse Reuse Reuse Reuse Reuse Reuse Copy", Status("A1300", "P1310", "D1110", "P1200", "D1200", "D1210", "A1100"));
    }

    [Fact]
    public void RelatedDrawingsTakeTheirStatusFromTheirChildren()
    {
        // D1110 belongs to P1110 and P1310. It can be copied on its own without changing either of
        // them.
        Click("D1110");
        Assert.Equal("Copy Reuse Reuse", Status("D1110", "P1110", "P1310"));
        Click("D1110");
        Assert.Equal("Reuse", Status("D1110"));
        // Copying P1110 pulls its drawing D1110 into Copy as well, and a click on D1110 then
        // leaves it at Copy.
        Click("P1110");
        Assert.Equal("Copy Copy", Status("P1110", "D1110"));
        Click("D1110");
        Assert.Equal("Copy", Status("D1110"));
        // Once both P1110 and P1310 are copied, the next click on D1110 gives Exclude, and the
        // excluded drawing loses its new number.
        Click("P1310");
        Click("D1110");
        Assert.Equal("Exclude", Status("D1110"));
        Assert.Equal("", N("D1110").NewDocNo);
        Click("D1110");
        Assert.Equal("Copy", Status("D1110"));
    }

    [Fact]
    public void DrawingIsNotExcludedWhileItsDocumentationParentNeedsIt()
    {
        // Copying P1200 copies its drawings D1200 and D1210 and its ancestors A1300 and A1100.
        Click("P1200");
        Assert.Equal("Copy Copy Copy Copy", Status("A1100", "A1300", "D1200", "D1210"));
        Click("D1200");
        Assert.Equal("Copy", Status("D1200"));
        // Only after P1121 is also copied does a click move D1200 on to Exclude.
        Click("P1121");
        Click("D1200");
        Assert.Equal("Exclude", Status("D1200"));

        // Reloads with a drawing as the root; clicking A1000 and then D1000 leaves both at Copy.
        Load("DRW-1001", host => { });
        Click("A1000");
        Click("D1000");
        Assert.Equal("Copy Copy", Status("D1000", "A1000"));
    }

    [Fact]
    public void KeptParentsAndExcludedChildrenHoldDocumentsBack()
    {
        Click("P1610");
        // GetDataNextStatus only fills NextOperationType. For P1610 it gives None, and the click
        // before it left P1610 at Reuse.
        m_data.GetDataNextStatus(N("P1610"));
        Assert.Equal(OperationType.None, N("P1610").NextOperationType);
        Assert.Equal("Reuse", Status("P1610"));
        Click("P1400");
        Assert.Equal("Reuse", Status("P1400"));

        // A plain click leaves D1500 at Reuse. A click with children copies it, but its child
        // P1500 stays Exclude.
        Click("D1500");
        Assert.Equal("Reuse", Status("D1500"));
        Click("D1500", true);
        Assert.Equal("Copy Exclude", Status("D1500", "P1500"));

        // Clicking the root's drawing D1000 excludes D1001 as well, and a further click on D1001
        // keeps it at Exclude.
        Click("D1000");
        Assert.Equal("Exclude Exclude", Status("D1000", "D1001"));
        Click("D1001");
        Assert.Equal("Exclude", Status("D1001"));
    }

    [Fact]
    public void CopyAllCopiesEveryDocumentNotKept()
    {
        // CheckIfCopiedAllDocuments reports through the context it is given; before the copy-all
        // its Value is false.
        ConditionContext before = new ConditionContext();
        m_data.CheckIfCopiedAllDocuments(m_data.RootNode, before);
        Assert.False(before.Value);

        // Forcing Copy over the whole tree leaves exactly these five nodes untouched, the ones
        // that start as Reuse or Exclude.
        m_data.ChangeDataStatus(m_data.RootNode, true, OperationType.Copy);
        Assert.Equal(new[] { "A1600", "D1500", "P1400", "P1500", "P1610" },
                     m_data.DataList.Values.Where(n => n.OperationType != OperationType.Copy).Select(n => n.AimKey).OrderBy(a => a));
        ConditionContext after = new ConditionContext();
        m_data.CheckIfCopiedAllDocuments(m_data.RootNode, after);
        Assert.True(after.Value);

        // After the copy-all, the next status of A1100 is Reuse and of D1000 is Exclude. Asking
        // for it leaves the current status at Copy.
        m_data.GetDataNextStatus(N("A1100"));
        m_data.GetDataNextStatus(N("D1000"));
        Assert.Equal(OperationType.Reuse, N("A1100").NextOperationType);
        Assert.Equal(OperationType.Exclude, N("D1000").NextOperationType);
        Assert.Equal("Copy Copy", Status("A1100", "D1000"));
    }

    [Fact]
    public void TitlesTakePrefixAndSuffixTrimmedAndCutAndLoseThemOutsideCopy()
    {
        // The expected titles lose the outer spaces of "  New " and " (copy) " but keep the inner
        // ones, giving "New Gearbox (copy)".
        m_data.ChangeTitlePrefixSuffix("  New ", " (copy) ");
        m_data.ChangeAllCopiedDataTitle();
        Assert.Equal("New Gearbox (copy)", N("A1000").NewTitle);
        // A1100 is not copied, so its title gets neither prefix nor suffix until a click copies
        // it.
        Assert.Equal("Input shaft assembly", N("A1100").NewTitle);
        Click("A1100");
        Assert.Equal("New Input shaft assembly (copy)", N("A1100").NewTitle);
        // Prefix plus title runs past the field: the expected value is the first 40 characters and
        // ends in a space, so the cut comes after trimming.
        m_data.ChangeTitlePrefixSuffix("Copy of the gearbox design for the 2027 line: ", "");
        m_data.ChangeAllCopiedDataTitle();
        Assert.Equal("Copy of the gearbox design for the 2027 ", N("A1000").NewTitle);
        // A click back to Reuse restores the plain title.
        Click("A1100");
        Assert.Equal("Input shaft assembly", N("A1100").NewTitle);
    }

    [Fact]
    public void KeysFollowTheGenerationModeAndStayReservedWhileCopied()
    {
        Click("A1100");
        Assert.Equal("ASM-1101", N("A1100").NewDocNo);
        Assert.False(Free("ASM-1101"));
        // In TopLevelKey mode A1100 takes ASM-1002, numbered after the root's ASM-1001, and its
        // old ASM-1101 is released.
        m_data.keyGenType = KeyGenType.TopLevelKey;
        m_data.GenerateKeys(N("A1100"));
        m_data.GenerateKeys(m_data.RootNode);
        Assert.Equal("ASM-1002 ASM-1001", N("A1100").NewDocNo + " " + N("A1000").NewDocNo);
        Assert.True(Free("ASM-1101"));
        // StartKey mode draws from the standard DOC series.
        m_data.keyGenType = KeyGenType.StartKey;
        m_data.GenerateKeys(N("A1100"));
        Assert.Equal("DOC-5001", N("A1100").NewDocNo);
        // A typed number is trimmed and kept when free. A number already in use, such as PRT-1200,
        // is replaced by the next free one (PRT-1202 here), and the previously typed ASM-7000 is
        // released.
        m_data.ChangeFieldValue(N("A1100"), "NewDocNo", " ASM-7000 ");
        Assert.Equal("ASM-7000", N("A1100").NewDocNo);
        m_data.ChangeFieldValue(N("A1100"), "NewDocNo", "PRT-1200");
        Assert.Equal("PRT-1202", N("A1100").NewDocNo);
        Assert.True(Free("ASM-7000"));

        m_data.keyGenType = KeyGenType.OriginalKey;
        // GenerateKeysForAll in OriginalKey mode renumbers every copied node from its own ident.
        m_data.GenerateKeysForAll();
        Assert.Equal("ASM-1001 DRW-1002 ASM-1101", N("A1000").NewDocNo + " " + N("D1000").NewDocNo + " " + N("A1100").NewDocNo);
        // The reserved key is also recorded under the node's IDENT field until the node stops
        // being copied.
        Assert.Equal("ASM-1101", m_data.GetNewGenFieldsInfo("A1100").FieldsValue["IDENT"]);
        Click("A1100");
        Assert.True(Free("ASM-1101"));
        Assert.Null(m_data.GetNewGenFieldsInfo("A1100"));
        // ClearAllTempGenFields releases every key still held by copied nodes.
        m_data.ClearAllTempGenFields();
        Assert.True(Free("ASM-1001") && Free("DRW-1002"));
    }

    [Fact]
    public void ForcedKeyGenerationStartsFromTheStandardKey()
    {
        Assert.False(m_data.ForceKeyGen);
        // With CopyDesign_ForceKeyGen set, loading switches to StartKey and numbers the root,
        // D1000 and D1001 in that order.
        Load("ASM-1000", host => host.SetCfgAttribute("CopyDesign_ForceKeyGen", "1"));
        Assert.True(m_data.ForceKeyGen);
        Assert.Equal(KeyGenType.StartKey, m_data.keyGenType);
        Assert.Equal("DOC-5001 DOC-5002 DOC-5003", N("A1000").NewDocNo + " " + N("D1000").NewDocNo + " " + N("D1001").NewDocNo);
        // COPYKeyGen set to "x" also turns forced key generation on.
        Load("ASM-1000", host => host.SetCfgAttribute("COPYKeyGen", "x"));
        Assert.True(m_data.ForceKeyGen);
    }

    [Fact]
    public void NewEntryDialogFlagsAndTheShowAllState()
    {
        bool? showAll = null;
        DataModelEventManager.UpdateShowAllDialogCheckedStatusHandler handler = b => showAll = b;
        // The event lives on a shared manager, so the handler is removed in finally to keep it
        // from outliving this test.
        DataModelEventManager.DataEventManager.UpdateShowAllDialogCheckedStatus += handler;
        try
        {
            // Ticking the root alone leaves the show-all state false because other copied rows are
            // still unticked.
            m_data.DialogCheckBoxChecked(m_data.RootNode, true);
            Assert.True(m_data.RootNode.NeedNewEntryDialog);
            Assert.False(showAll);
            // Ticking all reaches only copied nodes; A1100 is Reuse and stays unticked.
            m_data.AllCheckBoxChecked(true);
            Assert.True(N("D1001").NeedNewEntryDialog);
            Assert.False(N("A1100").NeedNewEntryDialog);
            // Copying A1100 ticks it, and since every copied row is now ticked, show-all becomes
            // true.
            Click("A1100");
            Assert.True(N("A1100").NeedNewEntryDialog);
            Assert.True(showAll);
            m_data.DialogCheckBoxChecked(N("A1100"), false);
            Assert.False(showAll);
            // Leaving Copy clears the tick, and copying again sets it anew.
            Click("A1100");
            Assert.False(N("A1100").NeedNewEntryDialog);
            Click("A1100");
            Assert.True(N("A1100").NeedNewEntryDialog);
        }
        finally
        {
            DataModelEventManager.DataEventManager.UpdateShowAllDialogCheckedStatus -= handler;
        }
    }

    [Fact]
    public void ItemsPassUpToCopiedDocumentationAndProjectsComeFromTheHostsSelection()
    {
        Assert.True(m_data.showItemSelection);
        Click("P1200");
        // The queued pick answers the next part selection dialog; pick 2 is expected to give
        // ITM-0003, which also passes to the drawings D1200 and D1210.
        Ui.PickInNextDialog("Folder_Part", 2);
        m_data.AssignItem(N("P1200"));
        Assert.Equal("ITM-0003 ITM-0003 ITM-0003", N("P1200").AssignedItem + " " + N("D1200").AssignedItem + " " + N("D1210").AssignedItem);
        // The selection leaves the selitemaimkey variable empty afterwards.
        Assert.Equal("", new Variable("selitemaimkey", m_module).Value);
        // A later pick changes the part only; its drawing keeps the item it already had.
        Ui.PickInNextDialog("Folder_Part", 0);
        m_data.AssignItem(N("P1200"));
        Assert.Equal("ITM-0001 ITM-0003", N("P1200").AssignedItem + " " + N("D1200").AssignedItem);
        // Pick -1 chooses nothing, so D1200 keeps ITM-0003.
        Ui.PickInNextDialog("Folder_Part", -1);
        m_data.AssignItem(N("D1200"));
        Assert.Equal("ITM-0003", N("D1200").AssignedItem);
        m_data.RemoveItem(N("P1200"));
        Assert.Null(((DocumentNode)N("P1200")).Item);

        // Projects come from the host's project folder: pick 1 is expected to give aimkey J2 with
        // ident PRJ-200.
        Ui.PickInNextDialog("Folder_Project", 1);
        m_data.AssignProject();
        Assert.Equal("J2 PRJ-200", m_data.AssignedProject.Aimkey + " " + m_data.AssignedProject.Ident);
        m_data.RemoveProject();
        Assert.Null(m_data.AssignedProject);
    }

    [Fact]
    public void EasyEditionTypesTheItemNumber()
    {
        // With EasyEdition set, the item picker is off and the item number is typed as a field
        // value.
        Load("ASM-1000", host => host.SetCfgAttribute("EasyEdition", "1"));
        Assert.False(m_data.showItemSelection);
        m_data.ChangeFieldValue(m_data.RootNode, "AssignedItem", "ITM-77");
        Assert.Equal("ITM-77", m_data.RootNode.AssignedItem);
        m_data.RemoveItem(m_data.RootNode);
        Assert.Equal("", m_data.RootNode.AssignedItem);
    }

    [Fact]
    public void OkCheckPromptsForTheFirstMissingDocumentThenInGeneral()
    {
        string message;
        // A complete structure gives no prompt and an empty message.
        m_data.CheckCopyDesignItemMandatory(out message);
        Assert.Equal("", message);
        // A title of one space counts as missing. The first check names that single document,
        // while the second, with two documents incomplete, prompts in general.
        m_data.ChangeFieldValue(m_data.RootNode, "NewTitle", " ");
        m_data.CheckCopyDesignItemMandatory(out message);
        m_data.ChangeFieldValue(N("D1000"), "NewTitle", "");
        m_data.CheckCopyDesignItemMandatory(out message);
        Assert.Equal(new[] { "Document ASM-1000 needs a new number and a new title. \n", "Several copied documents need a new number and a new title. \n" }, m_host.Prompts);

        m_data.ChangeFieldValue(m_data.RootNode, "NewTitle", "Gearbox");
        m_data.ChangeFieldValue(N("D1000"), "NewTitle", "Gearbox drawing");
        // With items made mandatory, copied documents lacking an item add a third prompt, and the
        // returned message starts with "read()".
        m_host.SetCfgAttribute("CopyDesignItemMandatory", "1");
        Click("P1121");
        m_data.ChangeDataStatus(N("A1120"), false, OperationType.Reuse);
        m_data.CheckCopyDesignItemMandatory(out message);
        Assert.Equal("\nSeveral copied documents need an item.", m_host.Prompts[2]);
        Assert.StartsWith("read()", message);
    }
}
