/*
 * Fetches entities of a given type, either all of them or one by id.
 */
namespace FendaVia.Em2s.Hierarchies;
public interface IHierarchyEntityProvider {
    IEnumerable<T> Get<T>()
        where T : EntityBase;

    T Get<T>(Guid id)
        where T : EntityBase;
}
