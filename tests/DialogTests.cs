/*
 * Runs the copy-design dialog through its shown form, using mouse clicks, key presses, context
 * menu entries and typed cell values, and checks the grid cells, controls and host records that
 * follow. Each test opens a Dialog in a using block so the form is disposed at the end; an
 * optional callback sets host configuration before the dialog loads. As the assertions read them,
 * column 0 holds the ident, 1 the new number, 2 the new-entry tick, 3 the title, 4 the status and
 * 5 the item.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Xunit;

/// <summary>The dialog's jobs, done with mouse and keyboard on the shown form.</summary>
public class DialogTests
{
    /// <summary>
    /// Description shown for the focused row while its status is Copy.
    /// </summary>
    private const string CopyText = "The document is copied with a new number and title.";

    [Fact]
    public void StartShowsTheStructureWithRootAndDocumentationCopied()
    {
        using (Dialog d = new Dialog())
        {
            // The form title quotes the root's ident with a trailing space inside the quotes.
            Assert.Equal("Copy Design 'ASM-1000 '", d.Form.Text);
            Assert.Equal(new[] { "ASM-1000", "Documentation", "DRW-1000", "DRW-1001", "ASM-1100" },
                         Enumerable.Range(0, 5).Select(r => (string)d.Grid.Rows[r].Cells[0].Value));
            Assert.Equal("ASM-1001 DRW-1002 DRW-1003", d.Cell("ASM-1000", 1) + " " + d.Cell("DRW-1000", 1) + " " + d.Cell("DRW-1001", 1));
            Assert.Equal("Copy Copy Copy Reuse Reuse Exclude Reuse", d.Statuses("ASM-1000", "DRW-1000", "DRW-1001", "PRT-1121", "PRT-1400", "PRT-1500", "ASM-1600"));
            // Under PRT-1200 comes a Documentation row followed by its two drawings.
            Assert.Equal("Documentation DRW-1200 DRW-1210", string.Join(" ", Enumerable.Range(d.Row("PRT-1200") + 1, 3).Select(r => d.Grid.Rows[r].Cells[0].Value)));
            Assert.Equal("Reuse", d.Cell("PRT-1200", 4, 1));
            // On opening, the description matches the root's Copy status.
            Assert.Equal(CopyText, d.Control<Label>("m_lable_Description").Text);
        }
    }

    [Fact]
    public void StatusChangesByIconSpaceCtrlClickAndMenu()
    {
        using (Dialog d = new Dialog())
        {
            // Clicking the state icon moves ASM-1100 to Copy and fills in its next free number;
            // the space key then cycles the focused row back to Reuse.
            d.ClickStateIcon("ASM-1100");
            Assert.Equal("Copy ASM-1101", d.Cell("ASM-1100", 4) + " " + d.Cell("ASM-1100", 1));
            d.Key("space");
            Assert.Equal("Reuse", d.Cell("ASM-1100", 4));
            Assert.Equal("The document is reused as it is.", d.Control<Label>("m_lable_Description").Text);
            // A click with the second argument set copies the node and carries Copy up to its
            // parents.
            d.ClickStateIcon("ASM-1120", true);
            Assert.Equal("Copy Copy Copy", d.Statuses("ASM-1120", "PRT-1121", "ASM-1100"));
            Assert.Equal(CopyText, d.Control<Label>("m_lable_Description").Text);
            // Context menu entry 1 on PRT-1200 copies it together with its drawing and its parent
            // ASM-1300.
            d.Menu("PRT-1200", 1);
            Assert.Equal("Copy Copy Copy", d.Statuses("PRT-1200", "DRW-1200", "ASM-1300"));
            Assert.Equal("Copy PRT-1202", d.Cell("PRT-1200", 4, 1) + " " + d.Cell("PRT-1200", 1, 1));
        }
    }

    [Fact]
    public void CopyAllDocumentsCopiesTheSubtree()
    {
        using (Dialog d = new Dialog())
        {
            // Menu entry 4 copies the whole subtree under the clicked node; PRT-1110 lies outside
            // ASM-1120's subtree and stays Reuse.
            d.Menu("ASM-1120", 4);
            Assert.Equal("Copy Copy Copy", d.Statuses("ASM-1120", "PRT-1121", "DRW-1210"));
            Assert.Equal("Reuse", d.Cell("PRT-1110", 4));
            // From the root, everything is copied except the nodes that start as Reuse or Exclude.
            d.Menu("ASM-1000", 4);
            Assert.Equal("Copy Copy Copy Reuse Exclude", d.Statuses("PRT-1110", "PRT-1310", "DRW-1110", "PRT-1400", "PRT-1500"));
        }
    }

    [Fact]
    public void StateIconTooltipTellsTheStatusAndTheNextOne()
    {
        using (Dialog d = new Dialog())
        {
            // The shown tooltip text is read from a non-public field of the controller.
            FieldInfo shown = typeof(ToolTipController).GetField("m_shownText", BindingFlags.NonPublic | BindingFlags.Instance);
            d.HoverStateIcon("ASM-1100");
            Assert.Equal("Status: Reuse\nA click makes it: Copy", shown.GetValue(d.Tree.ToolTipController));
            // PRT-1610 has no next status, so its tooltip stops after the current one.
            d.HoverStateIcon("PRT-1610");
            Assert.Equal("Status: Reuse", shown.GetValue(d.Tree.ToolTipController));
        }
    }

    [Fact]
    public void TypedNewNumberIsKeptWhenFreeAndEnablesKeyApply()
    {
        using (Dialog d = new Dialog())
        {
            Button apply = d.Control<Button>("m_keyGenApplyButton");
            // Clicking apply disables it until a number is typed.
            d.Click(apply);
            Assert.False(apply.Enabled);
            d.Edit("ASM-1000", 1, "ASM-7000");
            Assert.Equal("ASM-7000", d.Cell("ASM-1000", 1));
            Assert.True(apply.Enabled);
            // ASM-1100 is taken, so the root gets the next free number, ASM-1101.
            d.Edit("ASM-1000", 1, "ASM-1100");
            Assert.Equal("ASM-1101", d.Cell("ASM-1000", 1));
            // ASM-1100 is still Reuse, so the typed number is not kept and the cell stays empty.
            d.Edit("ASM-1100", 1, "ASM-7001");
            Assert.Equal("", d.Cell("ASM-1100", 1));
        }
    }

    [Fact]
    public void TypedTitleIsTrimmedAndCutToTheFieldLength()
    {
        using (Dialog d = new Dialog())
        {
            // The expected title is the trimmed text cut to its first 40 characters, both in the
            // grid and in the data.
            d.Edit("ASM-1000", 3, "   Gearbox for the new wind turbine, second edition   ");
            Assert.Equal("Gearbox for the new wind turbine, second", d.Cell("ASM-1000", 3));
            Assert.Equal("Gearbox for the new wind turbine, second", d.Data.RootNode.NewTitle);
        }
    }

    [Fact]
    public void KeyGenerationModesRegenerateFocusedThenAllKeys()
    {
        using (Dialog d = new Dialog())
        {
            // Choosing a mode renumbers only the focused row, here the root; DRW-1000 keeps its
            // number.
            d.Click(d.Control<RadioButton>("m_standardKeygenRadioButton"));
            Assert.Equal("DOC-5001 DRW-1002", d.Cell("ASM-1000", 1) + " " + d.Cell("DRW-1000", 1));
            // Clicking the icon focuses ASM-1100, so the switch to the original mode renumbers it
            // and leaves the root at DOC-5001 until apply renumbers all.
            d.ClickStateIcon("ASM-1100");
            Assert.Equal("DOC-5002", d.Cell("ASM-1100", 1));
            d.Click(d.Control<RadioButton>("m_originalKeygenRadioButton"));
            Assert.Equal("ASM-1101 DOC-5001", d.Cell("ASM-1100", 1) + " " + d.Cell("ASM-1000", 1));
            d.Click(d.Control<Button>("m_keyGenApplyButton"));
            Assert.Equal("ASM-1001 DRW-1002 ASM-1101", d.Cell("ASM-1000", 1) + " " + d.Cell("DRW-1000", 1) + " " + d.Cell("ASM-1100", 1));
        }
        // "TRUE" also forces key generation: only the standard mode can be chosen.
        using (Dialog d = new Dialog(host => host.SetCfgAttribute("CopyDesign_ForceKeyGen", "TRUE")))
        {
            Assert.False(d.Control<RadioButton>("m_originalKeygenRadioButton").Enabled || d.Control<RadioButton>("m_topLevelKeygenRadioButton").Enabled);
            Assert.True(d.Control<RadioButton>("m_standardKeygenRadioButton").Checked);
        }
    }

    [Fact]
    public void PrefixAndSuffixGoToEveryCopiedTitle()
    {
        using (Dialog d = new Dialog())
        {
            Button apply = d.Control<Button>("m_titleApplyButton");
            // Apply starts disabled; ticking a prefix or suffix box lets the typed texts be
            // applied.
            Assert.False(apply.Enabled);
            d.Click(d.Control<CheckBox>("m_prefixCheckBox"));
            d.Click(d.Control<TextBox>("m_prefixTextBox"));
            d.Type("New ");
            d.Click(d.Control<CheckBox>("m_suffixCheckBox"));
            d.Click(d.Control<TextBox>("m_suffixTextBox"));
            d.Type(" (copy)");
            d.Click(apply);
            // The Reuse row ASM-1100 keeps its title.
            Assert.Equal("New Gearbox (copy)|New Gearbox drawing (copy)|Input shaft assembly",
                         d.Cell("ASM-1000", 3) + "|" + d.Cell("DRW-1000", 3) + "|" + d.Cell("ASM-1100", 3));
        }
    }

    [Fact]
    public void NewEntryDialogTicksPerRowAndInTheHeader()
    {
        using (Dialog d = new Dialog())
        {
            // The tree grid holds a single header check box, which ticks every copied row.
            CheckEdit header = d.Form.TreeGrid.Controls.OfType<CheckEdit>().Single();
            d.ClickCell("ASM-1000", 2);
            // ASM-1100 is Reuse, so clicking its tick cell leaves it False.
            d.ClickCell("ASM-1100", 2);
            Assert.Equal("True False False", d.Cell("ASM-1000", 2) + " " + d.Cell("DRW-1000", 2) + " " + d.Cell("ASM-1100", 2));
            Assert.False(header.Checked);
            d.Click(header);
            Assert.Equal("True True True False", d.Cell("ASM-1000", 2) + " " + d.Cell("DRW-1000", 2) + " " + d.Cell("DRW-1001", 2) + " " + d.Cell("ASM-1100", 2));
            // Unticking one copied row clears the header; ticking it again restores the header.
            d.ClickCell("DRW-1000", 2);
            Assert.False(header.Checked);
            Assert.False(d.Data.DataList["D1000"].NeedNewEntryDialog);
            d.ClickCell("DRW-1000", 2);
            Assert.True(header.Checked);
        }
    }

    [Fact]
    public void ItemButtonOpensThePartSelectionAndTheItemPassesUp()
    {
        using (Dialog d = new Dialog())
        {
            d.ClickStateIcon("PRT-1200");
            Ui.PickInNextDialog("Folder_Part", 2);
            // Clicking inside the item cell of the now copied PRT-1200 opens the part selection;
            // the picked item shows on both PRT-1200 rows and passes to its drawings.
            d.ClickCell("PRT-1200", 5, -6);
            Assert.Equal("ITM-0003 ITM-0003 ITM-0003 ITM-0003", d.Cell("PRT-1200", 5) + " " + d.Cell("PRT-1200", 5, 1) + " " + d.Cell("DRW-1200", 5) + " " + d.Cell("DRW-1210", 5));
            // After menu entry 4, the part's item cell is empty while its drawing keeps ITM-0003.
            d.Menu("PRT-1200", 4);
            Assert.Equal(" ITM-0003", d.Cell("PRT-1200", 5) + " " + d.Cell("DRW-1200", 5));
        }
        using (Dialog d = new Dialog(host => host.SetCfgAttribute("EasyEdition", "1")))
        {
            // In EasyEdition the item cell takes typed text.
            d.Edit("ASM-1000", 5, "ITM-4711");
            Assert.Equal("ITM-4711", d.Cell("ASM-1000", 5));
        }
    }

    [Fact]
    public void ProjectIsSelectedThroughTheHostAndRemoved()
    {
        using (Dialog d = new Dialog())
        {
            Button remove = d.Control<Button>("m_removeProjectButton");
            Ui.PickInNextDialog("Folder_Project", 1);
            // The assign button opens the host's project selection; pick 1 shows as PRJ-200 and
            // enables remove.
            d.Click(d.Control<Button>("m_assignProjectButton"));
            Assert.Equal("PRJ-200", d.Control<TextBox>("m_assignedProjectTextBox").Text);
            Assert.True(remove.Enabled);
            d.Click(remove);
            Assert.Equal("", d.Control<TextBox>("m_assignedProjectTextBox").Text);
            Assert.Null(d.Data.AssignedProject);
        }
    }

    [Fact]
    public void HelpButtonAndF1OpenTheHelpFile()
    {
        using (Dialog d = new Dialog())
        {
            d.Click(d.Control<Button>("m_helpButton"));
            d.ClickCell("ASM-1000", 4);
            d.Key("F1");
            // Both the button and F1 on a focused cell open the same help file, recorded by the
            // host.
            Assert.Equal(new[] { "help/copydesign.chm", "help/copydesign.chm" }, d.Host.OpenedFiles);
        }
    }

    [Fact]
    public void PreviewStaysEmptyWithoutTheShellsThumbnails()
    {
        using (Dialog d = new Dialog())
        {
            d.ClickCell("ASM-1100", 4);
            Assert.Equal("ASM-1100", ((CopyDesign.OperationNode)d.Tree.FocusedNode.Tag).Ident);
            // ThumbnailProviderClass.GetThumbnail returns null, so the preview has no background
            // image even with a row focused.
            Assert.Null(d.Control<PictureBox>("m_thumbnailPicBox").BackgroundImage);
        }
    }

    [Fact]
    public void OkClosesOnlyWhenEveryCopiedDocumentIsComplete()
    {
        using (Dialog d = new Dialog())
        {
            // A blank title makes OK prompt for that document and leaves the dialog result at
            // None, so the form stays open.
            d.Edit("ASM-1000", 3, " ");
            d.Click(d.Control<Button>("m_okButton"));
            Assert.Equal("Document ASM-1000 needs a new number and a new title. \n", d.Host.Prompts.Single());
            Assert.Equal(DialogResult.None, d.Form.DialogResult);
            d.Edit("ASM-1000", 3, "Gearbox");
            d.Click(d.Control<Button>("m_okButton"));
            Assert.Equal(DialogResult.OK, d.Form.DialogResult);
        }
        using (Dialog d = new Dialog())
        {
            // Cancel closes without the completeness check.
            d.Click(d.Control<Button>("m_cancelButton"));
            Assert.Equal(DialogResult.Cancel, d.Form.DialogResult);
        }
    }
}
