/*
 * Exposes a node together with a read-only list of its children.
 */
namespace FendaVia.Em2s.Hierarchies;

interface IHierarchyNodeView {
    HierarchyNode Node { get; }

    IReadOnlyList<HierarchyNode> Children { get; }
}
