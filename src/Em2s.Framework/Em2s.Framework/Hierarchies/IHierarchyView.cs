/*
 * Turns a root node view into a filtered view of the hierarchy.
 */
namespace FendaVia.Em2s.Hierarchies;
public interface IHierarchyView {
    HierarchyNodeView Filter(HierarchyNodeView root);
}
