/*
 * Carries the service collection that startup registrations add to; a null collection is refused
 * when the context is constructed.
 */
using Microsoft.Extensions.DependencyInjection;

namespace FendaVia.Em2s.Runtime;

public class RuntimeInitializationContext {
    public RuntimeInitializationContext(IServiceCollection services) {
        ValidationHelper.IsNotNull(services);

        Services = services;
    }

    public IServiceCollection Services { get; }
}
