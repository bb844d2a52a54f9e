/*
 * Ordered, read-only list of at least one view, with a display name that joins the node names.
 */
namespace FendaVia.Em2s.Hierarchies;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public sealed class HierarchyPath
{
    private readonly ReadOnlyCollection<HierarchyNodeView> hierarchyNodes;

    public HierarchyPath(IReadOnlyList<HierarchyNodeView> hierarchyNodes)
    {
        ValidationHelper.AllItemsAreNotNull(hierarchyNodes);
        // An empty path is rejected, so Nodes always has a first element.
        ValidationHelper.IsGreaterThan(hierarchyNodes.Count, 0);

        this.hierarchyNodes = hierarchyNodes.ToReadOnlyCollection();
    }

    /// <summary>
    /// Names are joined in the order supplied. For example, nodes A then B give "A &gt; B".
    /// </summary>
    public string FullName => string.Join(" > ", Nodes.Select(node => node.Name));

    public ReadOnlyCollection<HierarchyNodeView> Nodes => hierarchyNodes;

    public override string ToString()
    {
        return FullName;
    }
}
