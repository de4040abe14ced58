/*
 * Unit tests for Document and DocumentNode, built in memory without a host. They check how parent
 * and child links are stored and how a keep status fixes a node's operation. They also check which
 * parents count as documentation parents, how the assigned item is chosen, and how fields are read
 * and written by property name. Every document comes from Doc, so only the aimkey, keep status and
 * related-drawing value vary between tests.
 */
using System.Collections.Generic;
using System.Linq;
using CopyDesign;
using Xunit;

public class DocumentTests
{
    /// <summary>
    /// The other constructor values are derived from the aimkey, so "A" gives "ID-A" and "Title A",
    /// which later tests read back. Keep status and related drawing default to empty.
    /// </summary>
    private static Document Doc(string aimkey, string keepStatus = "", string relatedDrawing = "")
    {
        return new Document(aimkey, "ID-" + aimkey, "part.ico", "Part", "AIM.DOC.PRT", "/vault/" + aimkey,
                            keepStatus, "Title " + aimkey, "ID-" + aimkey, relatedDrawing);
    }

    [Fact]
    public void LinksAreKeyedByAimkeyAndTheFirstStays()
    {
        Document parent = Doc("A"), child = Doc("B");
        // The child dictionary is null, not empty, until the first AddChildDoc. It stays null on a
        // document that was only given a parent, as the last assert shows.
        Assert.Null(parent.ChildrenDocs);
        parent.AddChildDoc(child);
        // A second document with the same aimkey "B" is not stored: the single entry is still the
        // first object.
        parent.AddChildDoc(Doc("B"));
        child.AddParentDoc(parent);
        Assert.Same(child, parent.ChildrenDocs.Values.Single());
        Assert.Same(parent, child.ParentDocs["A"]);
        Assert.Null(child.ChildrenDocs);
    }

    [Theory]
    [InlineData("REUSE", OperationType.Reuse)]
    [InlineData("EXCLUDE", OperationType.Exclude)]
    [InlineData("reuse", OperationType.None)]
    public void KeepStatusMapsToTheOperationItFixes(string keepStatus, OperationType expected)
    {
        DocumentNode node = new DocumentNode(Doc("A", keepStatus));
        Assert.Equal(expected, node.KeepStatus);
        // A later Copy takes effect only when the keep status gave None. "reuse" in lower case
        // maps to None, so it is overwritten, while Reuse and Exclude stay fixed.
        node.OperationType = OperationType.Copy;
        Assert.Equal(expected == OperationType.None ? OperationType.Copy : expected, node.OperationType);
    }

    [Fact]
    public void DocumentationParentsAreTheRelatedDrawingParentsOnly()
    {
        // Only "TRUE" in upper case marks a related drawing, so "L" with "true" is a parent but
        // not a documentation parent.
        Document model = Doc("M"), assembly = Doc("A"), drawing = Doc("D", "", "TRUE"), lowerCase = Doc("L", "", "true");
        foreach (Document parent in new[] { assembly, drawing, lowerCase })
        {
            parent.AddChildDoc(model);
            model.AddParentDoc(parent);
        }
        DocumentNode node = new DocumentNode(model);
        Assert.Equal(new[] { "A", "D", "L" }, node.Parents.Select(p => p.AimKey));
        Assert.Equal("D", node.DocumentationParents.Single().AimKey);
        // Repeated reads return the same list object rather than building a new one each time.
        Assert.Same(node.DocumentationParents, node.DocumentationParents);
        // Documentation parents are nodes themselves, and their Children lead back to the model.
        Assert.Equal("M", node.DocumentationParents[0].Children.Single().AimKey);
    }

    [Fact]
    public void ChosenItemTakesPrecedenceOverTypedNumber()
    {
        DocumentNode node = new DocumentNode(Doc("A"));
        node.ItemNumber = "typed";
        Assert.Equal("typed", node.AssignedItem);
        // The typed number counts only while no Item is set; once an element is chosen, its number
        // wins.
        node.Item = new Element("I1", "ITM-0001");
        Assert.Equal("ITM-0001", node.AssignedItem);
    }

    [Fact]
    public void FieldsAreReachedByPropertyName()
    {
        DocumentNode node = new DocumentNode(Doc("A"));
        node.SetFieldValue("NewDocNo", "ID-9");
        Assert.Equal("ID-9", node.GetFieldValue("NewDocNo"));
        // NewTitle starts out as the document's title without being set.
        Assert.Equal("Title A", node.GetFieldValue("NewTitle"));
        Assert.Null(node.GetFieldValue("NeedNewEntryDialog"));
    }

    [Fact]
    public void NewFieldsHoldTheTitleAndTheItemNumberOnlyWhenSet()
    {
        Dictionary<string, string> mapping = new Dictionary<string, string> { { "NewTitle", "TITLE" }, { "ItemNumber", "ITEMNO" } };
        DocumentNode node = new DocumentNode(Doc("A"));
        node.NewTitle = "Copy of A";
        // The mapping goes from node property name to field name. ItemNumber is left out of the
        // result until it has been given a value.
        Assert.Equal(new Dictionary<string, string> { { "TITLE", "Copy of A" } }, node.GetNewFieldsInfo(mapping));
        node.ItemNumber = "ITM-7";
        Assert.Equal("ITM-7", node.GetNewFieldsInfo(mapping)["ITEMNO"]);
    }
}
