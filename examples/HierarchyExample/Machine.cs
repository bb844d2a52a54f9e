/*
 * Example entity that a plant hierarchy places under the site whose Id matches SiteId.
 */
namespace HierarchyExample;

using FendaVia.Em2s;

public sealed class Machine : EntityBase
{
    public required string Name { get; init; }

    public Guid SiteId { get; init; }
}
