/*
 * Minimal entity contract that exposes only a read-only Guid identifier.
 */
namespace FendaVia.Em2s;

public interface IEntityBase {
    Guid Id { get; }
}
