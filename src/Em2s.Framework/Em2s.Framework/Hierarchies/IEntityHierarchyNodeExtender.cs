/*
 * Supplies extra child nodes to attach under an entity hierarchy node.
 */
namespace FendaVia.Em2s.Hierarchies;

public interface IEntityHierarchyNodeExtender {
    IEnumerable<HierarchyNode> Extend(IEntityHierarchyNodeExtenderContext context);
}
