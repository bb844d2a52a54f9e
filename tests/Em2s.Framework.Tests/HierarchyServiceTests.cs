/*
 * Tests the hierarchy service on the test plant. The tests cover lazy one-time building with a log
 * message, refusal of a repeated setup and of an unloaded store, re-registration at run time,
 * module setup, unknown names, node and path lookup, the builder's default view, extenders and the
 * maintenance placeholder.
 */
namespace FendaVia.Em2s.Tests;

using FendaVia.Em2s.Execution;
using FendaVia.Em2s.Hierarchies;
using FendaVia.Em2s.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

public class HierarchyServiceTests
{
    private readonly TestPlant plant = new();

    [Fact]
    public void BuildsRegisteredHierarchyOnceLazilyFromEntityStoreAndLogsIt()
    {
        var logs = new RecordingLoggerProvider();
        var services = plant.CreateServices();
        services.AddLogging(logging => logging.AddProvider(logs));
        using var provider = services.BuildServiceProvider();

        // Looking up the definition alone must not build anything, so nothing is logged yet;
        // "plants" is expected to find the definition named Plants.
        var definition = provider.GetRequiredService<IHierarchyService>().GetDefinition("plants");
        Assert.Empty(logs.Messages);

        var root = provider.GetRequiredService<IHierarchyService>().GetRootNode(definition);
        // A second resolve must reuse the same built root node, and the build message must be
        // logged exactly once.
        var again = provider.GetRequiredService<IHierarchyService>().GetRootNode(definition);

        Assert.Equal("Plants", definition.Name);
        Assert.Equal(["North", "South"], root.Children.Select(child => child.Name.Value));
        Assert.Same(root.Node, again.Node);
        Assert.Single(logs.Messages, message => message == "Building hierarchy Plants...");
    }

    [Fact]
    public void RefusesSecondAddHierarchyAndUnloadedEntityStore()
    {
        // CreateServices already called AddHierarchy, so calling it again throws.
        Assert.Throws<InvalidOperationException>(() => plant.CreateServices().AddHierarchy());

        var services = plant.CreateServices();
        // A never-loaded store is registered after the plant's one; the later registration wins
        // for a single resolve, so reading fails.
        services.AddSingleton<IEntityStore>(new EntityStore());
        var service = services.BuildServiceProvider().GetRequiredService<IHierarchyService>();

        var error = Assert.Throws<InvalidOperationException>(() => service.GetRootNode(service.GetDefinition("Plants")));
        Assert.Equal("EntityStoreNotLoaded", error.Message);
    }

    [Fact]
    public void RegisterAtRunTimeReplacesTheBuiltHierarchy()
    {
        var service = plant.CreateServices().BuildServiceProvider().GetRequiredService<IHierarchyService>();
        Assert.Equal(2, service.GetRootNode(service.GetDefinition("Plants")).Children.Count);

        // The shared store is reloaded with a third site, and re-registering the builder under the
        // same name must rebuild, so East appears.
        plant.Store.Load(plant.Store.Entities.Append(new Site { Id = Guid.NewGuid(), Name = "East" }));
        service.Register("Plants", new PlantHierarchyBuilder());

        Assert.Equal(["North", "South", "East"], service.GetRootNode(service.GetDefinition("Plants")).Children.Select(child => child.Name.Value));
    }

    [Fact]
    public void ModuleRegistersHierarchyOnItsEntityStoreServices()
    {
        var services = new ServiceCollection();
        services.AddSingleton<IEntityStore>(plant.Store);
        // Module setup registers the service on the given collection instead of calling
        // AddHierarchy.
        new ExecutionApplicationModuleSetup(services).AddHierarchyService();
        using var provider = services.BuildServiceProvider();

        // The builder is registered after the provider is built, through a context that resolves
        // services from that provider.
        new ModuleLoadedContext(provider).RegisterHierarchy("Plants", new PlantHierarchyBuilder());

        var service = provider.GetRequiredService<IHierarchyService>();
        Assert.Equal("North > Areas > Assembly", service.GetEntityPath(service.GetDefinition("Plants"), plant.Assembly.Id).FullName);
    }

    [Fact]
    public void UnknownHierarchyHasNoDefinitionAndCannotBeRead()
    {
        var service = plant.CreateServices().BuildServiceProvider().GetRequiredService<IHierarchyService>();

        // An unknown name gives null, but reading a hand-made definition with that name throws.
        Assert.Null(service.GetDefinition("Unknown"));
        var error = Assert.Throws<InvalidOperationException>(() => service.GetRootNode(new HierarchyDefinition("Unknown")));
        Assert.Equal("The hierarchy 'Unknown' is not registered.", error.Message);
    }

    [Fact]
    public void GetsNodeByIdAndEntityPathWithoutVirtualRoot()
    {
        var service = plant.CreateServices().BuildServiceProvider().GetRequiredService<IHierarchyService>();
        var definition = service.GetDefinition("Plants");
        // The path leaves out the virtual root: it starts at North and passes through the Areas
        // group.
        var path = service.GetEntityPath(definition, plant.Assembly.Id);

        Assert.Equal("North > Areas > Assembly", path.FullName);
        // GetNode with a path node's id must return that same underlying node.
        Assert.Same(path.Nodes[1].Node, service.GetNode(definition, path.Nodes[1].Id).Node);

        var unknown = Guid.NewGuid();
        var error = Assert.Throws<InvalidOperationException>(() => service.GetEntityPath(definition, unknown));
        Assert.Equal($"No node of the entity '{unknown}' was found in the hierarchy 'Plants'.", error.Message);
        // Empty ids are refused as arguments, naming entityId and id respectively.
        Assert.Equal("entityId", Assert.Throws<ArgumentException>(() => service.GetEntityPath(definition, Guid.Empty)).ParamName);
        Assert.Equal("id", Assert.Throws<ArgumentException>(() => service.GetNode(definition, Guid.Empty)).ParamName);
    }

    [Fact]
    public void BuildersDefaultViewFiltersRootNodeAndPaths()
    {
        using var provider = plant.CreateServices().BuildServiceProvider();
        var service = provider.GetRequiredService<IHierarchyService>();
        var definition = service.GetDefinition("Plants");
        var southId = service.GetRootNode(definition).FindEntity(plant.South.Id)!.Id;

        // The builder declares SouthlessView as its default, so the definition yields an instance
        // of that view.
        var view = definition.GetEmbeddedHierarchyView(provider)!;

        Assert.IsType<SouthlessView>(view);
        Assert.Equal(["North"], service.GetRootNode(definition, view).Children.Select(child => child.Name.Value));
        // With the view applied, South's node is filtered out, so GetNode returns null instead of
        // throwing.
        Assert.Null(service.GetNode(definition, southId, view));
        Assert.Equal("North > Areas > Assembly", service.GetEntityPath(definition, plant.Assembly.Id, view).FullName);
        // Packing sits under South, so no path to it exists through the view.
        Assert.Throws<InvalidOperationException>(() => service.GetEntityPath(definition, plant.Packing.Id, view));
    }

    [Fact]
    public void ExtenderAddsNodesUnderItsEntitiesOnceRegistered()
    {
        var services = plant.CreateServices(withMachineExtender: true);
        var service = services.BuildServiceProvider().GetRequiredService<IHierarchyService>();
        var definition = service.GetDefinition("Plants");

        // Press is reachable only through MachineExtender, which adds machines under their area.
        var path = service.GetEntityPath(definition, plant.Press.Id);

        Assert.Equal("North > Areas > Assembly > Press", path.FullName);
        // A node added by the extender reports the definition too.
        Assert.Same(definition, path.Nodes[^1].Hierarchy);
        // Registering the same Area extender again, with the name in upper case, is expected to
        // throw.
        Assert.Throws<InvalidOperationException>(() =>
            new RuntimeInitializationContext(services).RegisterEntityHierarchyNodeExtender<Area, MachineExtender>("PLANTS"));
    }

    [Fact]
    public void MaintenanceModeSwitchesToPlaceholderServiceAndBack()
    {
        using var provider = plant.CreateServices().BuildServiceProvider();
        var maintenanceMode = provider.GetRequiredService<RuntimeMaintenanceMode>();

        // The flag is read on each resolve, so enabling it first yields the placeholder.
        maintenanceMode.IsEnabled = true;
        var placeholder = provider.GetRequiredService<IHierarchyService>();
        // The placeholder returns a definition even for an unknown name, a root without children
        // and an empty path.
        var definition = placeholder.GetDefinition("Unknown");

        Assert.Equal("Unknown", definition.Name);
        Assert.False(placeholder.GetRootNode(definition).HasChildren);
        Assert.Equal(string.Empty, placeholder.GetEntityPath(definition, plant.North.Id).FullName);

        // Turning the flag off makes the next resolve return the real service again.
        maintenanceMode.IsEnabled = false;
        var service = provider.GetRequiredService<IHierarchyService>();

        Assert.Null(service.GetDefinition("Unknown"));
        Assert.Equal(2, service.GetRootNode(service.GetDefinition("Plants")).Children.Count);
    }
}
