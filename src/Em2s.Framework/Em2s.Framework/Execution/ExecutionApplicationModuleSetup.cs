/*
 * Holds a service collection, refusing null, so that a module can register singleton services on
 * it later through RegisterEntityStoreService calls.
 */
using Microsoft.Extensions.DependencyInjection;

namespace FendaVia.Em2s.Execution;

public class ExecutionApplicationModuleSetup {
    private readonly IServiceCollection entityStoreServices;

    public ExecutionApplicationModuleSetup(IServiceCollection entityStoreServices) {
        ValidationHelper.IsNotNull(entityStoreServices);

        this.entityStoreServices = entityStoreServices;
    }

    public void RegisterEntityStoreService<TService, TImplementation>()
        where TService : class
        where TImplementation : class, TService {
        entityStoreServices.AddSingleton<TService, TImplementation>();
    }
}
