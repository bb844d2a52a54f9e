/*
 * Test entity placed under an area by AreaId; its DataContract supplies the node's type name.
 */
namespace FendaVia.Em2s.Tests;

using System.Runtime.Serialization;

[DataContract(Name = "Machine", Namespace = "FendaVia.Em2s.Tests")]
public sealed class Machine : EntityBase
{
    public required string Name { get; init; }

    public Guid AreaId { get; init; }
}
