/*
 * Registers a service whose implementation is chosen on every resolve by a shared maintenance
 * flag. Both implementations are singletons, and the transient TService factory returns one or the
 * other, so toggling IsEnabled changes what later resolves return.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace FendaVia.Em2s.Runtime;

public static class VersionedServiceCollectionExtensions {
    public static IServiceCollection AddVersioned<TService, TImplementation, TMaintenanceModeImplementation>(this IServiceCollection services)
        where TService : class
        where TImplementation : class, TService
        where TMaintenanceModeImplementation : class, TService {
        // TryAdd keeps a single flag, shared by every versioned service.
        services.TryAddSingleton<RuntimeMaintenanceMode>();
        services.AddSingleton<TImplementation>();
        services.AddSingleton<TMaintenanceModeImplementation>();
        services.AddTransient<TService>(provider => provider.GetRequiredService<RuntimeMaintenanceMode>().IsEnabled
            ? provider.GetRequiredService<TMaintenanceModeImplementation>()
            : provider.GetRequiredService<TImplementation>());

        return services;
    }
}
