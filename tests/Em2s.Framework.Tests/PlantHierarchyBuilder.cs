/*
 * Builds the Plants test tree: a virtual root over one node per site, each holding an Areas
 * grouping node (flagged as not relevant as context) that lists the site's areas. It also names
 * SouthlessView as its default view.
 */
namespace FendaVia.Em2s.Tests;

using FendaVia.Em2s.Hierarchies;

public sealed class PlantHierarchyBuilder : INamedHierarchyBuilder, IHierarchyViewWithDefaultView<SouthlessView>
{
    public string Name => "Plants";

    public HierarchyNode Build(IHierarchyBuilderContext context)
    {
        var areas = context.Provider.Get<Area>().ToList();
        var siteNodes = new List<HierarchyNode>();

        foreach (var site in context.Provider.Get<Site>())
        {
            // Each site gets its own group, even when the site has no areas.
            var group = new HierarchyNode(LocalizableString.FromString("Areas"), isNotRelevantAsContext: true);

            foreach (var area in areas.Where(area => area.SiteId == site.Id))
            {
                group.AppendChild(new EntityHierarchyNode(area, LocalizableString.FromString(area.Name)));
            }

            var siteNode = new EntityHierarchyNode(site, LocalizableString.FromString(site.Name));
            siteNode.AppendChild(group);
            siteNodes.Add(siteNode);
        }

        return new VirtualRootHierarchyNode(siteNodes);
    }
}
