/*
 * Chooses between a node's immediate children and every descendant below it.
 */
namespace FendaVia.Em2s.Hierarchies {
    public enum HierarchyLevel {
        DirectChildren,
        AllDescendant
    }
}
