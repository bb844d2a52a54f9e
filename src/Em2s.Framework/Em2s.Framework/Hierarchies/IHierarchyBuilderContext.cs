/*
 * Gives builders the entity provider to use during construction.
 */
namespace FendaVia.Em2s.Hierarchies;

public interface IHierarchyBuilderContext {
    IHierarchyEntityProvider Provider { get; }
}
