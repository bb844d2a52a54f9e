namespace FendaVia.Em2s.Hierarchies;

/// <summary>
/// Provides methods to create a new IHierarchyService.
/// </summary>
public interface IHierarchyServiceFactory {
    /// <summary>
    /// Creates a new IHierarchyService.
    /// </summary>
    /// <returns>A new <see cref="IHierarchyService"/>.</returns>
    IHierarchyService CreateHierarchyService();
}
