/*
 * Immutable record that links one extender type to a hierarchy name and an entity type, used by
 * the extender provider to select extenders.
 */
namespace FendaVia.Em2s.Hierarchies;

using System;
internal class EntityHierarchyNodeExtenderRegistration
{
    public EntityHierarchyNodeExtenderRegistration(string hierarchyName, Type entityType, Type extenderType)
    {
        ValidationHelper.IsNotNullOrWhiteSpace(hierarchyName);
        ValidationHelper.IsNotNull(entityType);
        ValidationHelper.IsNotNull(extenderType);

        HierarchyName = hierarchyName;
        EntityType = entityType;
        ExtenderType = extenderType;
    }

    public string HierarchyName { get; }
    public Type EntityType { get; }
    public Type ExtenderType { get; }

    public bool IsExtending(Type entityType)
    {
        // Returns true for the registered type and for any subtype or implementer of it. For
        // example, a registration for EntityBase matches every entity class derived from it.
        return EntityType.IsAssignableFrom(entityType);
    }
}
