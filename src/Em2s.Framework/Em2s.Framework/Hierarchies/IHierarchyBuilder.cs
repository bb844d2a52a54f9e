/*
 * Builds a hierarchy's root node, possibly null, from a context.
 */
namespace FendaVia.Em2s.Hierarchies;

public interface IHierarchyBuilder {
    HierarchyNode Build(IHierarchyBuilderContext context);
}
