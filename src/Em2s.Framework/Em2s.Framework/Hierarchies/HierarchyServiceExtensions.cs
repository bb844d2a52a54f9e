/*
 * Adds view-less query overloads plus registration helpers for dependency injection and module
 * loading. The view-less GetEntityPath, GetNode and GetRootNode pass a private view that returns
 * the root unchanged, so callers see the unfiltered tree. AddHierarchy adds the entity provider
 * only if none is registered and refuses a second IHierarchyService or extender provider
 * registration. It wires the service through AddVersioned together with the maintenance-mode
 * implementation. The obsolete runtime helpers add extender registration records and named
 * builders directly to the service collection.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using FendaVia.Em2s.Execution;
using FendaVia.Em2s.Runtime;

namespace FendaVia.Em2s.Hierarchies {
    public static class HierarchyServiceExtensions {
        /// <summary>
        /// Makes none of the argument checks its sibling overloads make, so a null service fails
        /// with NullReferenceException rather than a validation error.
        /// </summary>
        public static HierarchyPath GetEntityPath(this IHierarchyService service, HierarchyDefinition definition, Guid entityId) {
            return service.GetEntityPath(definition, entityId, DummyHierarchyView.Instance);
        }

        public static HierarchyNodeView GetNode(this IHierarchyService service, HierarchyDefinition definition, Guid id) {
            ValidationHelper.IsNotNull(service, nameof(service));
            ValidationHelper.IsNotNull(definition, nameof(definition));
            ValidationHelper.IsValidId(id, nameof(id));

            return service.GetNode(definition, id, DummyHierarchyView.Instance);
        }

        public static HierarchyNodeView GetRootNode(this IHierarchyService service, HierarchyDefinition definition) {
            ValidationHelper.IsNotNull(service, nameof(service));
            ValidationHelper.IsNotNull(definition, nameof(definition));

            return service.GetRootNode(definition, DummyHierarchyView.Instance);
        }

        /// <summary>
        /// A second call throws at the IHierarchyService check. The provider is added only when no
        /// IHierarchyEntityProvider is registered yet, so a custom provider registered earlier is
        /// kept.
        /// </summary>
        public static IServiceCollection AddHierarchy(this IServiceCollection services) {
            services.TryAddTransient<IHierarchyEntityProvider, EntityStoreHierarchyEntityProvider>();

            // Matches on service type, so any earlier IHierarchyService registration blocks this
            // call, not only HierarchyService.
            if (services.Any(s => s.ServiceType == typeof(IHierarchyService))) {
                throw new InvalidOperationException("A service implementing IHierarchyService was already registered");
            }

            services.AddVersioned<IHierarchyService, HierarchyService, RuntimeMaintenanceModeHierarchyService>();

            // Compares ImplementationType, which is set only for type-based registrations, not for
            // instance or factory ones.
            if (services.Any(s => s.ImplementationType == typeof(EntityHierarchyNodeExtenderProvider))) {
                throw new InvalidOperationException($"Service {nameof(EntityHierarchyNodeExtenderProvider)} was already registered");
            }

            services.AddTransient<EntityHierarchyNodeExtenderProvider>();

            return services;
        }

        /// <summary>
        /// Registers the service and provider through the entity store module setup instead of an
        /// IServiceCollection.
        /// </summary>
        public static void AddHierarchyService(this ExecutionApplicationModuleSetup setup) {
            setup.RegisterEntityStoreService<IHierarchyService, HierarchyService>();
            setup.RegisterEntityStoreService<IHierarchyEntityProvider, EntityStoreHierarchyEntityProvider>();
        }

        /// <summary>
        /// Resolves whichever IHierarchyService the context provides. With HierarchyService,
        /// reusing a name replaces the earlier hierarchy and its cached tree.
        /// </summary>
        public static void RegisterHierarchy(this IExecutionApplicationModuleLoadedContext context, string name, IHierarchyBuilder builder) {
            ValidationHelper.IsNotNull(context, nameof(context));
            ValidationHelper.IsNotNullOrWhiteSpace(name, nameof(name));
            ValidationHelper.IsNotNull(builder, nameof(builder));

            var hierarchyService = context.GetService<IHierarchyService>();

            hierarchyService.Register(name, builder);
        }

        /// <summary>
        /// Throws when a record with the same entity type and extender type, and a hierarchy name
        /// equal ignoring case, already sits in the collection as an instance registration.
        /// Otherwise it adds the record as a singleton instance and the extender type as transient.
        /// </summary>
        [Obsolete(UseHierarchyFeatureOptionsInsteadObsoleteMessage)]
        public static RuntimeInitializationContext RegisterEntityHierarchyNodeExtender<TEntity, TEntityHierarchyNodeExtender>(
            this RuntimeInitializationContext context, string hierarchyName)
                where TEntity : IEntityBase
                where TEntityHierarchyNodeExtender : IEntityHierarchyNodeExtender {

            ValidationHelper.IsNotNullOrWhiteSpace(hierarchyName, nameof(hierarchyName));

            var alreadyRegistered = context.Services.Any(s =>
                s.ImplementationInstance is EntityHierarchyNodeExtenderRegistration reg &&
                reg.EntityType == typeof(TEntity) &&
                reg.ExtenderType == typeof(TEntityHierarchyNodeExtender) &&
                string.Equals(reg.HierarchyName, hierarchyName, StringComparison.OrdinalIgnoreCase));

            if (alreadyRegistered) {
                throw new InvalidOperationException($"The extender '{typeof(TEntityHierarchyNodeExtender)}' for the entity type '{typeof(TEntity)}' on the hierarchy '{hierarchyName}' was already registered");
            }

            context.Services.AddSingleton(new EntityHierarchyNodeExtenderRegistration(hierarchyName, typeof(TEntity), typeof(TEntityHierarchyNodeExtender)));
            context.Services.AddTransient(typeof(TEntityHierarchyNodeExtender));

            return context;
        }

        /// <summary>
        /// Adds T as one more INamedHierarchyBuilder, so it is among the builders the container
        /// yields for IEnumerable&lt;INamedHierarchyBuilder&gt;. It also registers T's default view
        /// type as transient unless that type is already registered.
        /// </summary>
        [Obsolete(UseHierarchyFeatureOptionsInsteadObsoleteMessage)]
        public static RuntimeInitializationContext RegisterNamedHierarchyBuilder<T>(this RuntimeInitializationContext context) where T : INamedHierarchyBuilder {
            context.Services.AddTransient(typeof(INamedHierarchyBuilder), typeof(T));

            var hierarchyViewType = typeof(T).GetDefaultHierarchyViewType();

            if (hierarchyViewType != null) {
                context.Services.TryAddTransient(hierarchyViewType);
            }

            return context;
        }

        public const string UseHierarchyFeatureOptionsInsteadObsoleteMessage = "This method is now accessible through the RuntimeInitializationContext.Features.Hierarchy() options.";

        /// <summary>
        /// Identity view that returns the root it is given. It holds no state, so one shared
        /// instance serves every call.
        /// </summary>
        private sealed class DummyHierarchyView : IHierarchyView {
            private static readonly IHierarchyView InstanceValue = new DummyHierarchyView();
            private DummyHierarchyView() { }
            public static IHierarchyView Instance => InstanceValue;
            public HierarchyNodeView Filter(HierarchyNodeView root) => root;
        }
    }
}
