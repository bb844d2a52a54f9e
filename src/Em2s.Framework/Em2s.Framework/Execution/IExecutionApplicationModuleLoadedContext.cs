/*
 * Lets code that runs after a module has loaded resolve services by type.
 */
namespace FendaVia.Em2s.Execution;

public interface IExecutionApplicationModuleLoadedContext {
    T GetService<T>();
}
