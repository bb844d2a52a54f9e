/*
 * Test module context that resolves each requested service from a built provider, throwing when
 * that service isn't registered.
 */
namespace FendaVia.Em2s.Tests;

using FendaVia.Em2s.Execution;
using Microsoft.Extensions.DependencyInjection;

public sealed class ModuleLoadedContext(IServiceProvider provider) : IExecutionApplicationModuleLoadedContext
{
    public T GetService<T>()
    {
        return (T)provider.GetRequiredService(typeof(T));
    }
}
