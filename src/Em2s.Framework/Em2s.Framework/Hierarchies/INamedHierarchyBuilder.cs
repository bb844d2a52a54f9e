/*
 * Hierarchy builder that carries the name it registers under.
 */
namespace FendaVia.Em2s.Hierarchies;

public interface INamedHierarchyBuilder : IHierarchyBuilder {
    string Name { get; }
}
