/*
 * Contract for registering named hierarchy builders and querying definitions, nodes, roots and
 * entity paths, each query filtered through a view.
 */
namespace FendaVia.Em2s.Hierarchies;

public interface IHierarchyService {
    HierarchyDefinition GetDefinition(string name);
    HierarchyNodeView GetNode(HierarchyDefinition definition, Guid id, IHierarchyView view);
    HierarchyNodeView GetRootNode(HierarchyDefinition definition, IHierarchyView view);

    void Register(string name, IHierarchyBuilder builder);

    HierarchyPath GetEntityPath(HierarchyDefinition definition, Guid entityId, IHierarchyView view);
}
