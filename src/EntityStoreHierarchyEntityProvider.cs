/*
 * Gives hierarchy code access to entities held in an entity store. Both lookups refuse to run
 * until the store reports it is loaded.
 */
namespace FendaVia.Em2s.Hierarchies;

using FendaVia.Em2s.Execution;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class EntityStoreHierarchyEntityProvider : IHierarchyEntityProvider
{
    private readonly IEntityStore entityStore;

    public EntityStoreHierarchyEntityProvider(IEntityStore entityStore)
    {
        ValidationHelper.IsNotNull(entityStore);

        this.entityStore = entityStore;
    }

    public IEnumerable<T> Get<T>() where T : EntityBase
    {
        // Failing fast here keeps a store that has not been loaded from looking like an empty set
        // of entities.
        if (!entityStore.IsLoaded)
        {
            throw new InvalidOperationException("EntityStoreNotLoaded");
        }

        return entityStore.Entities.OfType<T>();
    }

    public T? Get<T>(Guid id) where T : EntityBase
    {
        if (!entityStore.IsLoaded)
        {
            throw new InvalidOperationException("EntityStoreNotLoaded");
        }

        // Returns null when no entity of type T has this id. SingleOrDefault throws if more than
        // one entity has it.
        return Get<T>().SingleOrDefault(t => t.Id == id);
    }
}
