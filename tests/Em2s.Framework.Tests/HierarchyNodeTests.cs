/*
 * Tests a hand-built tree: a virtual root over the North site, a Machines grouping node flagged as
 * not relevant as context, and the Press machine under it. The tests check node paths, id chains,
 * relevant-parent lookup, the set-once hierarchy assignment and the type name taken from
 * DataContract.
 */
namespace FendaVia.Em2s.Tests;

using FendaVia.Em2s.Hierarchies;

public class HierarchyNodeTests
{
    private readonly Site site = new() { Id = Guid.NewGuid(), Name = "North" };
    private readonly Machine machine = new() { Id = Guid.NewGuid(), Name = "Press" };
    private readonly EntityHierarchyNode siteNode;
    private readonly HierarchyNode group;
    private readonly EntityHierarchyNode machineNode;
    private readonly VirtualRootHierarchyNode root;

    public HierarchyNodeTests()
    {
        machineNode = new EntityHierarchyNode(machine, LocalizableString.FromString(machine.Name));
        // The group holds no entity, and its flag makes RelevantParent lookups pass over it.
        group = new HierarchyNode(LocalizableString.FromString("Machines"), [machineNode], isNotRelevantAsContext: true);
        siteNode = new EntityHierarchyNode(site, LocalizableString.FromString(site.Name));
        siteNode.AppendChild(group);
        root = new VirtualRootHierarchyNode([siteNode]);
    }

    [Fact]
    public void PathAndHierarchyIdsFollowParentsAndChildren()
    {
        // The path starts at the virtual root's name.
        Assert.Equal("Em2s > North > Machines > Press", machineNode.GetNodePath());
        // For the site, the asserted order is itself, then the root, then its descendants.
        Assert.Equal([siteNode.Id, root.Id, group.Id, machineNode.Id], siteNode.GetNodeHierarchyIds());
    }

    [Fact]
    public void RelevantParentPassesOverNodesNotRelevantAsContext()
    {
        Assert.Same(siteNode, machineNode.RelevantParent);
        Assert.Same(siteNode, group.RelevantParent);
        Assert.Null(root.RelevantParent);
    }

    [Fact]
    public void HierarchyIsSetOnceForTheWholeSubtree()
    {
        var error = Assert.Throws<InvalidOperationException>(() => machineNode.Hierarchy);
        Assert.Equal("The hierarchy node belongs to no hierarchy.", error.Message);

        var definition = new HierarchyDefinition("Plants");
        // Set on the root only; the machine two levels down is then expected to report the same
        // definition.
        root.Hierarchy = definition;

        Assert.Same(definition, machineNode.Hierarchy);
        error = Assert.Throws<InvalidOperationException>(() => group.Hierarchy = new HierarchyDefinition("Other"));
        Assert.Equal("The hierarchy of a hierarchy node can't be changed once it is set.", error.Message);
    }

    [Fact]
    public void TypeNameComesFromTheEntityDataContract()
    {
        Assert.Equal("FendaVia.Em2s.Tests.Machine", machineNode.TypeName);
        // Site has no DataContract attribute, so no type name is expected.
        Assert.Null(siteNode.TypeName);
    }
}
