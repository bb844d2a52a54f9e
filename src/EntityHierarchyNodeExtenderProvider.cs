/*
 * Finds the extenders that apply to one hierarchy and entity type, and creates them. It filters
 * the registrations by hierarchy name, ignoring case, and by entity type, then asks the service
 * provider for an instance of each matching extender type.
 */
namespace FendaVia.Em2s.Hierarchies;

using System;
using System.Collections.Generic;
using System.Linq;

internal class EntityHierarchyNodeExtenderProvider
{
    private readonly IEnumerable<EntityHierarchyNodeExtenderRegistration> registrations;
    private readonly IServiceProvider serviceProvider;

    public EntityHierarchyNodeExtenderProvider(IEnumerable<EntityHierarchyNodeExtenderRegistration> registrations, IServiceProvider serviceProvider)
    {
        this.registrations = registrations;
        this.serviceProvider = serviceProvider;
    }

    public IEntityHierarchyNodeExtender[] GetEntityHierarchyNodeExtenders(string hierarchyName, Type entityType)
    {
        // A registration for a base type also matches derived entity types, because of
        // IsExtending. If the provider cannot supply an extender, or supplies an object that is
        // not an IEntityHierarchyNodeExtender, the `as` cast leaves a null entry in the array.
        return registrations.Where(r => string.Equals(r.HierarchyName, hierarchyName, StringComparison.OrdinalIgnoreCase) && r.IsExtending(entityType))
                            .Select(r => r.ExtenderType)
                            .Select(t => serviceProvider.GetService(t) as IEntityHierarchyNodeExtender)
                            .ToArray();
    }
}
