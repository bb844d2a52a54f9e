/*
 * Holds an optional root node as a view tree built once at construction. Root stays null when no
 * node is given.
 */
namespace FendaVia.Em2s.Hierarchies;


internal sealed class Hierarchy
{
    private readonly HierarchyNodeView? root;

    public Hierarchy(HierarchyNode? root)
    {
        if (root != null)
        {
            this.root = HierarchyNodeView.CreateFrom(root);
        }
    }

    public HierarchyNodeView? Root => root;
}
