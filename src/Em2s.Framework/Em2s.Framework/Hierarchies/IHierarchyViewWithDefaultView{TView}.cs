/*
 * Marker naming the view type TView as a class's default hierarchy view.
 */
namespace FendaVia.Em2s.Hierarchies;

public interface IHierarchyViewWithDefaultView<TView> : IHierarchyViewWithDefaultView where TView : IHierarchyView {
}
