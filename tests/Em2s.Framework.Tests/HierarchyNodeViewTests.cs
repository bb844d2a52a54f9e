/*
 * Tests views of the test plant's built tree, with the machine extender adding Press under
 * Assembly. They cover lookup by node or entity id, parent and descendant search by entity type at
 * one or all levels, copies of filtered views, and ancestor paths.
 */
namespace FendaVia.Em2s.Tests;

using FendaVia.Em2s.Hierarchies;

public class HierarchyNodeViewTests
{
    private readonly TestPlant plant = new();
    private readonly HierarchyNodeView root;
    private readonly HierarchyNodeView press;

    public HierarchyNodeViewTests()
    {
        // Press appears in the tree only because the extender is on.
        root = plant.GetRoot(withMachineExtender: true);
        press = root.FindEntity(plant.Press.Id)!;
    }

    [Fact]
    public void FindsNodesByIdAndByEntityId()
    {
        Assert.Same(press, root.Find(press.Id));
        Assert.Equal("Press", press.Name.Value);
        // Find matches node ids only, so an entity id finds nothing there, and FindEntity is the
        // reverse.
        Assert.Null(root.Find(plant.Press.Id));
        Assert.Null(root.FindEntity(press.Id));
        Assert.Null(root.FindEntity(Guid.NewGuid()));
        // Guid.Empty is refused as an argument instead of reported as not found.
        Assert.Throws<ArgumentException>(() => root.Find(Guid.Empty));
    }

    [Fact]
    public void FindsParentsOfAnEntityTypeAtEitherLevel()
    {
        Assert.Equal("North", press.FindParent<Site>()!.Name.Value);
        Assert.Null(root.FindParent(typeof(Site)));
        // Press's direct parent is Assembly; across all levels the search also reaches North,
        // while the Areas group and the root, which hold no entity, are not returned.
        Assert.Equal(["Assembly"], press.FindParents<EntityBase>(HierarchyLevel.DirectChildren).Select(node => node.Name.Value));
        Assert.Equal(["Assembly", "North"], press.FindParents(typeof(EntityBase), HierarchyLevel.AllDescendant).Select(node => node.Name.Value));
        Assert.Equal([plant.North], press.SelectParentEntities<Site>(HierarchyLevel.AllDescendant));
        Assert.Equal([plant.Assembly], press.SelectParentEntities(typeof(EntityBase), HierarchyLevel.DirectChildren));
    }

    [Fact]
    public void SelectsEntitiesOfDirectChildrenOrAllDescendants()
    {
        var north = root.FindEntity(plant.North.Id)!;

        // North's direct child is the Areas group, so only the all-levels search reaches Assembly.
        Assert.Empty(north.SelectEntities<Area>(HierarchyLevel.DirectChildren));
        Assert.Equal([plant.Assembly], north.SelectEntities<Area>(HierarchyLevel.AllDescendant));
        Assert.Equal([plant.North, plant.South], root.SelectEntities(typeof(Site), HierarchyLevel.AllDescendant));
        Assert.Equal([plant.North, plant.South], root.SelectEntities(typeof(Site), HierarchyLevel.DirectChildren));
        Assert.Equal([press], root.SelectEntityNodes<Machine>(HierarchyLevel.AllDescendant));
        // Eight views: the root, two sites, two Areas groups, two areas and Press.
        Assert.Equal(8, root.FlattenHierarchyNodeViews().Count());
        Assert.Throws<ArgumentException>(() => root.SelectEntities(typeof(string), HierarchyLevel.AllDescendant));
        Assert.Throws<ArgumentException>(() => root.SelectParentEntities(typeof(string), HierarchyLevel.AllDescendant));
        Assert.Throws<ArgumentOutOfRangeException>(() => root.SelectEntities<Area>((HierarchyLevel)5));
    }

    [Fact]
    public void CopyOfAFilteredViewKeepsTheFilterBelowTheFirstLevel()
    {
        var north = root.FindEntity(plant.North.Id)!;
        // A root copy that keeps only a childless copy of North.
        var filtered = HierarchyNodeView.CreateFrom(root, [HierarchyNodeView.CreateFrom(north, [])]);

        // Copying the filtered root keeps North childless, so the flattened list is just the root
        // and North.
        Assert.Equal(["Em2s", "North"], HierarchyNodeView.CreateFrom(filtered).FlattenHierarchyNodeViews().Select(node => node.Name.Value));
    }

    [Fact]
    public void AncestorsLeaveTheVirtualRootOutUnlessItStandsAlone()
    {
        // The grouping node stays in the path, but the virtual root is left out.
        Assert.Equal(["North", "Areas", "Assembly", "Press"], press.GetAncestors().Nodes.Select(node => node.Name.Value));
        // When the root stands alone, the path keeps it.
        Assert.Equal("Em2s", root.GetAncestors().FullName);
        // An empty node list is not a valid path.
        Assert.Throws<ArgumentOutOfRangeException>(() => new HierarchyPath(Array.Empty<HierarchyNodeView>()));
    }
}
