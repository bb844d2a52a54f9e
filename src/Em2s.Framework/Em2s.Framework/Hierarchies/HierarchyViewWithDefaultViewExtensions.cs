/*
 * Detects whether a type implements the generic default-view interface and, if so, returns that
 * interface's type argument, else null. Single throws when several such interfaces are
 * implemented.
 */
namespace FendaVia.Em2s.Hierarchies;

public static class HierarchyViewWithDefaultViewExtensions {
    private static readonly Type HierarchyViewWithDefaultViewGenericType = typeof(IHierarchyViewWithDefaultView<>);

    public static bool IsHierarchyWithDefaultView(this Type type) {
        return type.IsAssignableFromGenericType(HierarchyViewWithDefaultViewGenericType);
    }

    public static Type GetDefaultHierarchyViewType(this Type type) {
        return type.IsHierarchyWithDefaultView()
            ? type.GetInterfaces().Single(i => i.IsHierarchyWithDefaultView()).GenericTypeArguments.Single()
            : null;
    }
}
