/*
 * Builder context that also exposes the entity node being extended.
 */
namespace FendaVia.Em2s.Hierarchies;

public interface IEntityHierarchyNodeExtenderContext : IHierarchyBuilderContext {
    EntityHierarchyNode ParentNode { get; }
}
