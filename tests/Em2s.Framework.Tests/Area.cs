/*
 * Test entity grouped under a site through SiteId; machines point to it through their AreaId.
 */
namespace FendaVia.Em2s.Tests;

public sealed class Area : EntityBase
{
    public required string Name { get; init; }

    public Guid SiteId { get; init; }
}
