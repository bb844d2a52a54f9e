/*
 * Mutable switch that AddVersioned registers and reads again on each resolve.
 */
namespace FendaVia.Em2s.Runtime;

public class RuntimeMaintenanceMode {
    public bool IsEnabled { get; set; }
}
