/*
 * Hierarchy node that carries an entity and derives a type name from the entity's runtime class
 * through the data-contract metadata helpers.
 */
namespace FendaVia.Em2s.Hierarchies;

using FendaVia.Em2s.Metadata;

public class EntityHierarchyNode : HierarchyNode
{
    /// <summary>
    /// Cache for TypeName, filled on first successful resolution.
    /// </summary>
    private string? typeName = null;

    public EntityHierarchyNode(EntityBase entity, LocalizableString name, Guid? id = default, bool isNotRelevantAsContext = false)
        : base(name, id, isNotRelevantAsContext)
    {
        ValidationHelper.IsNotNull(entity);

        Entity = entity;
    }

    public EntityBase Entity { get; }

    public string? TypeName
    {
        get
        {
            // The name is resolved again on each access while the cache is empty. If the
            // data-contract name or namespace is null, nothing is cached and the result stays
            // null.
            if (string.IsNullOrWhiteSpace(typeName))
            {
                var t = Entity.GetType();

                var name = MetadataHelper.GetDataContractName(t);
                var ns = MetadataHelper.GetDataContractNamespace(t);

                if(ns != null && name != null)
                {
                    typeName = MetadataHelper.GetDataContractFullName(ns, name);
                }
            }

            return typeName;
        }
    }
}
