/*
 * Runs StartCopyDesign the way the host calls it, with the modal Copy Design dialog worked by
 * timed Script steps. It checks the return code and the document graph left in CopyDesignData. It
 * also checks the ___ReturnString text and whether generated idents stay reserved afterwards.
 */
using System.Linq;
using System.Windows.Forms;
using CMPNetModule;
using CopyDesign;
using Xunit;

/// <summary>The start as the host calls it, its dialog worked as a user would.</summary>
public class StartTests
{
    private readonly CopyDesignModule m_module = new CopyDesignModule();
    private readonly PdmHost m_host;

    public StartTests()
    {
        m_host = Pdm.Start(m_module);
    }

    /// <summary>
    /// A key counts as free when KeyGen hands it back unchanged.
    /// </summary>
    private bool Free(string key) { return new NetWrapper(m_module).KeyGen("IDENT", key) == key; }

    [Fact]
    public void OkHandsBackTheCopiedDocumentsAndTheProject()
    {
        CopyDesignData data = null;
        // This is set up before the start because the project picker opens inside the dialog's
        // modal loop; the first project is then picked.
        Ui.PickInNextDialog("Folder_Project", 0);
        Script.OnDialog(
            d => { data = (CopyDesignData)d.Form.CopyDesignDataHandler; d.ClickStateIcon("PRT-1110"); },
            d => d.Click(d.Control<Button>("m_assignProjectButton")),
            d => d.ClickCell("ASM-1000", 2),
            d => d.Click(d.Control<Button>("m_okButton")));
        Assert.Equal(0, m_host.CallFunction("StartCopyDesign", ""));

        Assert.Equal(18, data.DataList.Count);
        Document bearing = ((DocumentNode)data.DataList["A1100"]).Document.ChildrenDocs["P1200"];
        // A part shared by two assemblies is one Document object, with a drawing as its third
        // parent.
        Assert.Same(bearing, ((DocumentNode)data.DataList["A1300"]).Document.ChildrenDocs["P1200"]);
        Assert.Equal(new[] { "A1100", "A1300", "D1200" }, bearing.ParentDocs.Keys.OrderBy(k => k));
        Assert.Equal("D1210", data.DataList["P1200"].DocumentationParents.Single().DocumentationParents.Single().AimKey);
        // Each COPY line carries a newly generated ident, and the chosen project comes last.
        Assert.Equal("COPY AIMKEY=A1000|TITLE=Gearbox|IDENT=ASM-1001|DIALOG=1\n" +
                     "COPY AIMKEY=D1000|TITLE=Gearbox drawing|IDENT=DRW-1002|DIALOG=0\n" +
                     "COPY AIMKEY=D1001|TITLE=Gearbox parts list|IDENT=DRW-1003|DIALOG=0\n" +
                     "COPY AIMKEY=A1100|TITLE=Input shaft assembly|IDENT=ASM-1101|DIALOG=0\n" +
                     "COPY AIMKEY=P1110|TITLE=Input shaft|IDENT=PRT-1111|DIALOG=0\n" +
                     "COPY AIMKEY=D1110|TITLE=Shaft drawings|IDENT=DRW-1111|DIALOG=0\n" +
                     "PROJECT=J1\n", m_module.Substitute("#( ___ReturnString)"));
        // After OK, a generated ident stays reserved.
        Assert.False(Free("ASM-1001"));
    }

    [Fact]
    public void CancelReleasesTheReservedKeys()
    {
        Script.OnDialog(
            d => d.ClickStateIcon("ASM-1100"),
            d => d.Click(d.Control<Button>("m_cancelButton")));
        Assert.Equal(1, m_host.CallFunction("StartCopyDesign", ""));
        // Cancel returns 1 and every ident reserved while the dialog was open is free again.
        Assert.True(Free("ASM-1001") && Free("ASM-1101") && Free("DRW-1002"));
    }
}
