/*
 * Empty non-generic base of the generic default-view marker interface.
 */
namespace FendaVia.Em2s.Hierarchies;

public interface IHierarchyViewWithDefaultView {
}
