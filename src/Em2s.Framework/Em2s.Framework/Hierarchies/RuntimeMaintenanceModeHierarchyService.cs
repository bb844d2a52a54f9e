/*
 * Answers every query with newly made placeholder objects instead of building anything. Callers
 * get a definition with no default view, single empty-named nodes and a one-node path. GetNode's
 * node carries the requested id, while the root and path nodes have none. Register does nothing,
 * and the view argument is never applied.
 */
namespace FendaVia.Em2s.Hierarchies {
    internal class RuntimeMaintenanceModeHierarchyService : IHierarchyService {
        HierarchyDefinition IHierarchyService.GetDefinition(string name) {
            return new HierarchyDefinition(name, null);
        }

        HierarchyNodeView IHierarchyService.GetNode(HierarchyDefinition definition, Guid id, IHierarchyView view) {
            return new HierarchyNodeView(new HierarchyNode(LocalizableString.Empty, id, false));
        }

        HierarchyNodeView IHierarchyService.GetRootNode(HierarchyDefinition definition, IHierarchyView view) {
            return new HierarchyNodeView(new HierarchyNode(LocalizableString.Empty, null, false));
        }

        void IHierarchyService.Register(string name, IHierarchyBuilder builder) { }

        public HierarchyPath GetEntityPath(HierarchyDefinition definition, Guid entityId, IHierarchyView view) {
            return new HierarchyPath(new HierarchyNodeView[] { new HierarchyNodeView(new HierarchyNode(LocalizableString.Empty, null, false)) });
        }
    }
}
