/*
 * Keeps the entity set in memory; Load replaces any earlier set wholesale, and IsLoaded stays true
 * from then on.
 */
namespace FendaVia.Em2s.Execution;

public class EntityStore : IEntityStore {
    private IReadOnlyList<EntityBase> entities = Array.Empty<EntityBase>();

    public bool IsLoaded { get; private set; }

    public IEnumerable<EntityBase> Entities => entities;

    public void Load(IEnumerable<EntityBase> entities) {
        ValidationHelper.IsNotNull(entities);

        // Copied first, so a lazy sequence is enumerated once and later changes to the source
        // don't reach the store.
        var loaded = entities.ToList();
        ValidationHelper.AllItemsAreNotNull(loaded, nameof(entities));

        this.entities = loaded;
        IsLoaded = true;
    }
}
