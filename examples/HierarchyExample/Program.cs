/*
 * Loads two sites and three machines into an entity store, registers the hierarchy services and
 * the Plants builder, then builds the tree. It prints the tree indented by depth, the path of the
 * Press machine, and the name of the North site's node looked up by node Id.
 */
using FendaVia.Em2s.Execution;
using FendaVia.Em2s.Hierarchies;
using FendaVia.Em2s.Runtime;
using HierarchyExample;
using Microsoft.Extensions.DependencyInjection;

var north = new Site { Id = Guid.NewGuid(), Name = "North plant" };
var south = new Site { Id = Guid.NewGuid(), Name = "South plant" };
var press = new Machine { Id = Guid.NewGuid(), Name = "Press", SiteId = north.Id };

var store = new EntityStore();
store.Load([north, south, press,
    new Machine { Id = Guid.NewGuid(), Name = "Lathe", SiteId = north.Id },
    new Machine { Id = Guid.NewGuid(), Name = "Welder", SiteId = south.Id }]);

var services = new ServiceCollection();
services.AddHierarchy();
services.AddSingleton<IEntityStore>(store);
new RuntimeInitializationContext(services).RegisterNamedHierarchyBuilder<PlantHierarchyBuilder>();

using var provider = services.BuildServiceProvider();
var hierarchies = provider.GetRequiredService<IHierarchyService>();
var plants = hierarchies.GetDefinition("Plants");
var root = hierarchies.GetRootNode(plants);

Print(root, 0);
Console.WriteLine($"Path of {press.Name}: {hierarchies.GetEntityPath(plants, press.Id)}");

// Node Ids are not entity Ids, so the site's node is found by entity Id first, and its own Id is
// then passed to GetNode.
var northNodeId = root.FindEntity(north.Id)!.Id;
Console.WriteLine($"Node {northNodeId}: {hierarchies.GetNode(plants, northNodeId).Name}");

// Depth-first print where each level adds two spaces, so a machine at depth 2 is indented by four.
static void Print(HierarchyNodeView node, int depth)
{
    Console.WriteLine($"{new string(' ', depth * 2)}{node.Name}");

    foreach (var child in node.Children)
    {
        Print(child, depth + 1);
    }
}
