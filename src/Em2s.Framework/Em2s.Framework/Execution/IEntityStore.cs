/*
 * Read-only access to the entity set, plus a flag telling whether it has been loaded.
 */
namespace FendaVia.Em2s.Execution;

public interface IEntityStore {
    bool IsLoaded { get; }

    IEnumerable<EntityBase> Entities { get; }
}
