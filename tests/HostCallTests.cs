/*
 * Tests NetWrapper and the classes around it (Field, Variable, EntityType, Attribute,
 * ResourceManager) against a host loaded fresh for each test. The host holds the sample data with
 * ASM-1000 open, so locks, variables and the open record changed by one test do not reach the
 * next. Traversal and selection calls name "Visit" as their callback, which makes the host call
 * Probe.Visit. Visit appends the current record's IDENT and CHILD, plus the parameter if any, to
 * m_module.Seen, so Seen's order is the order the host visited records.
 */
using System;
using System.Drawing;
using CMPNetModule;
using CopyDesign;
using Xunit;

public class HostCallTests
{
    /// <summary>
    /// The same Probe is the module attached to the host and the receiver of every "Visit"
    /// callback.
    /// </summary>
    private readonly Probe m_module = new Probe();
    private readonly PdmHost m_host;
    private readonly NetWrapper m_wrapper;

    public HostCallTests()
    {
        m_host = Pdm.Start(m_module);
        // The wrapper is built on the attached module, so its calls reach this test's host.
        m_wrapper = new NetWrapper(m_module);
    }

    [Fact]
    public void HostCallsTurnTheHostsAnswersIntoResults()
    {
        Assert.False(m_wrapper.IsLocked());
        Assert.Equal("STRING", m_wrapper.DTY("TITLE"));
        Assert.Equal("3", m_wrapper.GetFieldNumber("TITLE"));
        Assert.Equal("/pdm/vault/gearbox.asm", m_wrapper.DocName(0));
        // DocName(0) returns a path for the gearbox, yet Doc0Exist is still false.
        Assert.False(m_wrapper.Doc0Exist());
        Assert.True(m_wrapper.Exist(AppDomain.CurrentDomain.BaseDirectory));
        Assert.Equal("", m_wrapper.KeepStatus());
        Assert.Equal("ASM-1001", m_wrapper.KeyGen("IDENT", "ASM-1000"));
        Assert.Equal("PRT-1202", m_wrapper.KeyGen("IDENT", "PRT-1200", "AIM.DOC.PRT"));
        Assert.Equal("ITM-0100", m_wrapper.GetValidIDENT("Folder_Part"));
        Assert.Equal("Gearbox", new Field("TITLE", m_module).Value);
        Assert.Equal("AIM.DOC.ASM", EntityType.CurrentEntityType(m_module).Name);
        Assert.Equal("AIM.DOC.ASM", new CopyDesign.Attribute("TITLE", m_module).GetEntityType().Name);
        Variable variable = new Variable("COLOR", m_module);
        // The value read back has #(TITLE) replaced by the open record's title.
        variable.Value = "#(TITLE) blue";
        Assert.Equal("Gearbox blue", variable.Value);
        m_wrapper.ReturnString("done");
        // The text given to ReturnString is what the host's ___ReturnString substitution yields.
        Assert.Equal("done", m_module.Substitute("#( ___ReturnString)"));
        m_wrapper.Map("Set", "M1");
        Assert.Equal("Set M1", m_host.MapCalls[0]);
        m_wrapper.OpenNew();
        // OpenNew clears the current record's IDENT but keeps its entity type.
        Assert.Equal("", new Field("IDENT", m_module).Value);
        Assert.Equal("AIM.DOC.ASM", EntityType.CurrentEntityType(m_module).Name);
    }

    [Fact]
    public void AnAnswerThatIsNeitherTrueNorFalseThrows()
    {
        // A name with ")" leads to an answer that is neither true nor false, and Exist reports it
        // as a plain Exception rather than returning false.
        Exception e = Assert.Throws<Exception>(() => m_wrapper.Exist("odd)name"));
        Assert.Equal("Unknown return value", e.Message);
    }

    [Fact]
    public void LocksAreTakenAndRefusedWithTheirTexts()
    {
        m_wrapper.Lock();
        Assert.True(m_wrapper.IsLocked() && m_wrapper.MyLock());
        m_wrapper.Unlock();
        Assert.False(m_wrapper.IsLocked());

        // In the sample data ASM-1300 is locked by someone else: IsLocked is true but MyLock is
        // false, and both Lock and Unlock throw with the host's texts.
        m_host.Open("ASM-1300");
        Assert.True(m_wrapper.IsLocked());
        Assert.False(m_wrapper.MyLock());
        Assert.Equal("ASM-1300 is locked by another user.", Assert.Throws<Exception>(() => m_wrapper.Lock()).Message);
        Assert.StartsWith("The user currently logged on does not have the right", Assert.Throws<Exception>(() => m_wrapper.Unlock()).Message);
    }

    [Fact]
    public void DocNameTakesSlotsZeroToFive()
    {
        // Slots 0 to 5 are accepted and an empty slot gives ""; 6 and -1 throw.
        Assert.Equal("", m_wrapper.DocName(5));
        Assert.Throws<Exception>(() => m_wrapper.DocName(6));
        Assert.Throws<Exception>(() => m_wrapper.DocName(-1));
    }

    [Fact]
    public void TraversalsAddTheDbClauseOnlyWithAType()
    {
        EntityType parts = new EntityType("Folder_Part", m_module);
        m_wrapper.ForRela(parts, "IDENT=ITM-0002", "Visit", "p");
        m_wrapper.ForRela(null, "TITLE=Bearing", "Visit", "");
        m_wrapper.ForAllRelaH("", "TITLE=Cover", "Visit", "");
        // With Folder_Project as the type, no Cover is found, so this call adds nothing to Seen.
        m_wrapper.ForAllRelaH("Folder_Project", "TITLE=Cover", "Visit", "");
        m_wrapper.ForAllRela(null, "PARENT=A1300", "Visit", "s");
        m_wrapper.ForTable(new EntityType("AIM.PRO", m_module), "Visit", "t");
        Assert.Equal(new[] { "ITM-0002:p", "PRT-1200", "PRT-1500", "P1310:s", "P1200:s", "PRJ-100:t", "PRJ-200:t", "PRJ-300:t" }, m_module.Seen);
        // After all the traversals the open record is still the gearbox.
        Assert.Equal("Gearbox", new Field("TITLE", m_module).Value);
    }

    [Fact]
    public void WhereLooksUpWithOrWithoutAType()
    {
        new Variable("wanted", m_module).Value = "I3";
        // $wanted in the condition takes the variable set above. I3 is found as a part, and
        // looking it up among projects gives "" rather than throwing.
        Assert.Equal("ITM-0003", m_wrapper.Where(new EntityType("Folder_Part", m_module), "AIMKEY=$wanted", "#(IDENT)"));
        Assert.Equal("", m_wrapper.Where(new EntityType("Folder_Project", m_module), "AIMKEY=$wanted", "#(IDENT)"));
        Assert.Equal("Housing", m_wrapper.Where(null, "IDENT=PRT-1400", "#(TITLE)"));
    }

    [Fact]
    public void SelectionListsCollectByOption()
    {
        m_wrapper.Selection_Create("L");
        m_wrapper.Selection_Add("L", NetWrapper.SelectionAddOptions.None, null);
        m_wrapper.Selection_Add("L", NetWrapper.SelectionAddOptions.Mark, null);
        m_wrapper.Selection_Create("M");
        m_wrapper.Selection_Add("M", NetWrapper.SelectionAddOptions.Filter, null);
        m_wrapper.Selection_Add("L", NetWrapper.SelectionAddOptions.Selection, "M");
        m_wrapper.Selection_Enumerate("L", "Visit");
        // L's records come in the order they were added: one from None, two from Mark, then the
        // five that M contributed through Selection. ASM-1000 appears twice, so duplicates are
        // kept.
        Assert.Equal(new[] { "ASM-1000", "PRT-1110", "PRT-1310", "ASM-1000", "ASM-1100", "ASM-1120", "ASM-1300", "ASM-1600" }, m_module.Seen);
        m_wrapper.Selection_Destroy("L");
        // An option value outside the enumeration throws.
        Assert.Throws<Exception>(() => m_wrapper.Selection_Add("M", (NetWrapper.SelectionAddOptions)9, null));
    }

    [Fact]
    public void AVariableMakesTheRoundTripThroughARecordBuffer()
    {
        m_module.CallFunction("___RecordBuffer", "create B");
        m_wrapper.ForRela(new EntityType("Folder_EngineeringDocument", m_module), "IDENT=PRT-1121", "___RecordBuffer", "load B");
        // The quoted argument keeps the comma inside the value. The final call shows both the
        // changed TITLE and the IDENT loaded from PRT-1121, so the buffer kept the record across
        // calls.
        m_module.CallFunction("___RecordBuffer", "set B \"TITLE=Seal ring, copy\"");
        m_module.CallFunction("___RecordBuffer", "call B ___Environment SEEN=##TITLE/#(IDENT)");
        Assert.Equal("Seal ring, copy/PRT-1121", new Variable("SEEN", m_module).Value);
    }

    [Fact]
    public void TextsAndIconsComeFromTheHost()
    {
        ResourceManager resources = new ResourceManager(m_module);
        Assert.Equal("Status: {0}\nA click makes it: {1}", resources.GetText("GUI2076"));
        Assert.Equal("ASM-1000", resources.GetCfgText("#(CFGAttribute:MessageElementIdentifier)"));
        Assert.Equal(new Size(16, 16), resources.GetIcon("CopyDesign_Copy.ico", new Size(16, 16)).Size);
        Assert.Null(resources.GetIcon("missing.ico", new Size(16, 16)));
        // Unlike the sized overload, which gives null for a missing file, this overload returns
        // the path under icons/. Backslashes are turned into slashes first, so either separator
        // passes.
        Assert.EndsWith("icons/missing.ico", resources.GetIcon("missing.ico").Replace('\\', '/'));
        resources.ShowUserHelpDocumentation();
        // The help call can only be observed through the host's record of opened files.
        Assert.Equal("help/copydesign.chm", m_host.OpenedFiles[0]);
    }
}
