/*
 * Shared fixture: two sites, one area under each, and Press under Assembly, all loaded into one
 * store. CreateServices wires the hierarchy services, that store and the Plants builder,
 * optionally with the machine extender. GetRoot builds a fresh provider and returns the Plants
 * root.
 */
namespace FendaVia.Em2s.Tests;

using FendaVia.Em2s.Execution;
using FendaVia.Em2s.Hierarchies;
using FendaVia.Em2s.Runtime;
using Microsoft.Extensions.DependencyInjection;

public sealed class TestPlant
{
    public TestPlant()
    {
        // Set in the constructor because they need the North and South Ids, which the property
        // initializers have already assigned.
        Assembly = new Area { Id = Guid.NewGuid(), Name = "Assembly", SiteId = North.Id };
        Packing = new Area { Id = Guid.NewGuid(), Name = "Packing", SiteId = South.Id };
        Press = new Machine { Id = Guid.NewGuid(), Name = "Press", AreaId = Assembly.Id };
        Store.Load([North, South, Assembly, Packing, Press]);
    }

    public Site North { get; } = new() { Id = Guid.NewGuid(), Name = "North" };

    public Site South { get; } = new() { Id = Guid.NewGuid(), Name = "South" };

    public Area Assembly { get; }

    public Area Packing { get; }

    public Machine Press { get; }

    public EntityStore Store { get; } = new();

    public ServiceCollection CreateServices(bool withMachineExtender = false)
    {
        var services = new ServiceCollection();
        services.AddHierarchy();
        services.AddSingleton<IEntityStore>(Store);

        var context = new RuntimeInitializationContext(services).RegisterNamedHierarchyBuilder<PlantHierarchyBuilder>();

        if (withMachineExtender)
        {
            context.RegisterEntityHierarchyNodeExtender<Area, MachineExtender>("plants");
        }

        return services;
    }

    public HierarchyNodeView GetRoot(bool withMachineExtender = false)
    {
        // Each call builds a new provider, so every returned root comes from a separate build.
        var service = CreateServices(withMachineExtender).BuildServiceProvider().GetRequiredService<IHierarchyService>();

        return service.GetRootNode(service.GetDefinition("Plants"));
    }
}
