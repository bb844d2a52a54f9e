/*
 * Base for stored entities; it adds a settable Id to the read-only IEntityBase contract.
 */
namespace FendaVia.Em2s;

public abstract class EntityBase : IEntityBase {
    public Guid Id { get; set; }
}
