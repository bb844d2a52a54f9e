/*
 * Test entity that forms the first level under the virtual root.
 */
namespace FendaVia.Em2s.Tests;

public sealed class Site : EntityBase
{
    public required string Name { get; init; }
}
