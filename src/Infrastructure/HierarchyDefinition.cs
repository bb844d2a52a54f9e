/*
 * Names a hierarchy and optionally names a view type that is resolved from a service provider on
 * request.
 */
namespace FendaVia.Em2s.Hierarchies;

using System;

public sealed class HierarchyDefinition
{
    private readonly string name;

    public HierarchyDefinition(string name, Type? hierarchyViewType = null)
    {
        ValidationHelper.IsNotNullOrWhiteSpace(name);

        this.name = name;
        HierarchyViewType = hierarchyViewType;
    }

    public string Name => name;

    public Type? HierarchyViewType { get; }

    public override string ToString()
    {
        return Name;
    }

    public IHierarchyView? GetEmbeddedHierarchyView(IServiceProvider provider)
    {
        if (HierarchyViewType == null)
        {
            return null;
        }

        // Returns null when the provider has no such service. The cast throws if the resolved
        // object is not an IHierarchyView.
        return (IHierarchyView)provider.GetService(HierarchyViewType)!;
    }
}
