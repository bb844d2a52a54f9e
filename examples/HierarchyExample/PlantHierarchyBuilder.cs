/*
 * Builds the "Plants" hierarchy: one node per site, each with a child node for every machine whose
 * SiteId equals that site's Id, all gathered under a virtual root.
 */
namespace HierarchyExample;

using FendaVia.Em2s;
using FendaVia.Em2s.Hierarchies;

public sealed class PlantHierarchyBuilder : INamedHierarchyBuilder
{
    public string Name => "Plants";

    public HierarchyNode Build(IHierarchyBuilderContext context)
    {
        // Listed once, so every site's filter scans the same in-memory list.
        var machines = context.Provider.Get<Machine>().ToList();

        var siteNodes = context.Provider.Get<Site>()
            .Select(site => new EntityHierarchyNode(site, LocalizableString.FromString(site.Name)))
            .ToList();

        foreach (var siteNode in siteNodes)
        {
            foreach (var machine in machines.Where(machine => machine.SiteId == siteNode.Entity.Id))
            {
                siteNode.AppendChild(new EntityHierarchyNode(machine, LocalizableString.FromString(machine.Name)));
            }
        }

        return new VirtualRootHierarchyNode(siteNodes);
    }
}
