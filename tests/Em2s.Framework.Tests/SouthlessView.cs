/*
 * View that keeps the root and drops each first-level child named South; only that level is
 * checked.
 */
namespace FendaVia.Em2s.Tests;

using FendaVia.Em2s.Hierarchies;

public sealed class SouthlessView : IHierarchyView
{
    public HierarchyNodeView Filter(HierarchyNodeView root)
    {
        return HierarchyNodeView.CreateFrom(root, root.Children.Where(child => child.Name.Value != "South"));
    }
}
