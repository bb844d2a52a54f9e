/*
 * Example entity whose nodes form the first level of the plant hierarchy.
 */
namespace HierarchyExample;

using FendaVia.Em2s;

public sealed class Site : EntityBase
{
    public required string Name { get; init; }
}
