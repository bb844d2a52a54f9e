/*
 * Keeps a registry of named hierarchies, matched ignoring case. Each name maps to an entry that
 * builds its node tree on first access and then caches it. Register stores a definition, builder
 * and the shared provider under a name and replaces any earlier entry; builders passed to the
 * constructor are registered under their own names. GetRootNode finds the entry by the
 * definition's name, forces the build and passes the root through the caller's view, and GetNode
 * and GetEntityPath search within that filtered root. When an extender provider is given, a build
 * lets extenders append extra children under entity nodes, children before parents.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Extensions.Logging;

namespace FendaVia.Em2s.Hierarchies {
    internal sealed class HierarchyService : IHierarchyService {
        /// <summary>
        /// Keyed by hierarchy name with an ordinal ignore-case comparer, so "Sites" and "sites"
        /// address the same entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, HierarchyEntry> hierarchies;
        private readonly IHierarchyEntityProvider provider;
        private readonly EntityHierarchyNodeExtenderProvider entityHierarchyNodeExtenderProvider;
        private readonly ILogger<HierarchyService> logger;

        /// <summary>
        /// Only provider is required; the other arguments may be null. Injected builders register
        /// in enumeration order, so a later builder whose name matches an earlier one (ignoring
        /// case) replaces it.
        /// </summary>
        public HierarchyService(IHierarchyEntityProvider provider, IEnumerable<INamedHierarchyBuilder> hierarchyBuilders = null, EntityHierarchyNodeExtenderProvider entityHierarchyNodeExtenderProvider = null, ILogger<HierarchyService> logger = null) {
            ValidationHelper.IsNotNull(provider, nameof(provider));

            this.provider = provider;
            this.entityHierarchyNodeExtenderProvider = entityHierarchyNodeExtenderProvider;
            this.logger = logger;
            hierarchies = new ConcurrentDictionary<string, HierarchyEntry>(StringComparer.OrdinalIgnoreCase);

            if (hierarchyBuilders != null) {
                foreach (INamedHierarchyBuilder builder in hierarchyBuilders) {
                    Register(builder.Name, builder);
                }
            }
        }

        /// <summary>
        /// A builder implementing IHierarchyViewWithDefaultView supplies the type argument of its
        /// generic default-view interface, if it has one; otherwise the definition's default view
        /// type is null. The new entry holds no built tree, so re-registering a name drops any
        /// cached tree for it.
        /// </summary>
        public void Register(string name, IHierarchyBuilder builder) {
            Type defaultHierarchyViewType = null;

            if (builder is IHierarchyViewWithDefaultView builderWithDefaultView) {
                defaultHierarchyViewType = builderWithDefaultView.GetType().GetDefaultHierarchyViewType();
            }

            var entry = new HierarchyEntry(new HierarchyDefinition(name, defaultHierarchyViewType), builder, provider, this, entityHierarchyNodeExtenderProvider, logger);

            // We force registration because it should be possible to re-register a hierarchy at any time
            hierarchies.TryRemove(name, out _);
            hierarchies.TryAdd(name, entry);
        }

        /// <summary>
        /// Throws when the name is unregistered (via GetRootNode), when the built tree has no root,
        /// or when the entity is not found in the view-filtered tree. The path is whatever the
        /// found node's GetAncestors returns.
        /// </summary>
        public HierarchyPath GetEntityPath(HierarchyDefinition definition, Guid entityId, IHierarchyView view) {
            ValidationHelper.IsNotNull(definition, nameof(definition));
            ValidationHelper.IsValidId(entityId, nameof(entityId));

            HierarchyNodeView rootNode = GetRootNode(definition, view);
            HierarchyNodeView entityNode = rootNode?.FindEntity(entityId);

            if (entityNode == null) {
                throw new InvalidOperationException(HierarchyResources.HierarchyEntityNodeNotFound.FormatCurrentCulture(entityId, definition.Name));
            }

            return entityNode.GetAncestors();
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing as GetRootNode does. A null name
        /// makes the dictionary lookup throw ArgumentNullException.
        /// </summary>
        public HierarchyDefinition GetDefinition(string name) {
            if (!hierarchies.TryGetValue(name, out HierarchyEntry entry)) {
                return null;
            }
            return entry.Definition;
        }

        /// <summary>
        /// Returns null when the built tree has no root. Otherwise the search runs on the
        /// view-filtered root, so only nodes kept by the view can be found.
        /// </summary>
        public HierarchyNodeView GetNode(HierarchyDefinition definition, Guid id, IHierarchyView view) {
            HierarchyNodeView root = GetRootNode(definition, view);

            if (root == null) {
                return null;
            }

            return root.Find(id);
        }

        /// <summary>
        /// Reading entry.Hierarchy triggers the build the first time a name is queried, so that
        /// caller pays the build cost. A null root is returned directly without consulting the
        /// view.
        /// </summary>
        public HierarchyNodeView GetRootNode(HierarchyDefinition definition, IHierarchyView view) {

            if (!hierarchies.TryGetValue(definition.Name, out HierarchyEntry entry)) {
                throw new InvalidOperationException(HierarchyResources.HierarchyNotRegistered.FormatCurrentCulture(definition.Name));
            }

            if (entry.Hierarchy.Root == null) {
                return null;
            }

            return view.Filter(entry.Hierarchy.Root);
        }

        /// <summary>
        /// Pairs a definition with its builder and caches the built tree; the hierarchy field stays
        /// null until the Hierarchy getter first runs.
        /// </summary>
        private sealed class HierarchyEntry {
            private readonly IHierarchyService hierarchyService;
            private readonly IHierarchyBuilder builder;
            private readonly IHierarchyEntityProvider provider;
            private readonly HierarchyDefinition definition;
            private Hierarchy hierarchy;
            private readonly EntityHierarchyNodeExtenderProvider entityHierarchyNodeExtenderProvider;
            private readonly ILogger<HierarchyService> logger;

            public HierarchyEntry(HierarchyDefinition definition, IHierarchyBuilder builder, IHierarchyEntityProvider provider, IHierarchyService hierarchyService, EntityHierarchyNodeExtenderProvider entityHierarchyNodeExtenderProvider = null, ILogger<HierarchyService> logger = null) {
                ValidationHelper.IsNotNull(definition, nameof(definition));
                ValidationHelper.IsNotNull(builder, nameof(builder));
                ValidationHelper.IsNotNull(provider, nameof(provider));

                this.definition = definition;
                this.builder = builder;
                this.provider = provider;
                this.hierarchyService = hierarchyService;
                this.entityHierarchyNodeExtenderProvider = entityHierarchyNodeExtenderProvider;
                this.logger = logger;
            }

            public HierarchyDefinition Definition => definition;

            /// <summary>
            /// Builds on first read and logs the elapsed milliseconds. Build always returns a
            /// Hierarchy object, so later reads reuse it even when its root is null and never
            /// rebuild.
            /// </summary>
            public Hierarchy Hierarchy {
                get {
                    if (hierarchy == null) {
                        logger?.LogInformation("Building hierarchy {HierarchyName}...", definition.Name);

                        var hierarchyBuildTime = Stopwatch.StartNew();

                        hierarchy = Build();

                        hierarchyBuildTime.Stop();

                        logger?.LogInformation("Hierarchy {HierarchyName} has been built in {HierarchyBuildTime:N0} ms.", definition.Name, hierarchyBuildTime.ElapsedMilliseconds);
                    }

                    return hierarchy;
                }
            }

            /// <summary>
            /// Only the root node gets the definition here; nodes added by extenders copy it from
            /// their parent. Extenders run only when the builder returned a root and an extender
            /// provider was supplied.
            /// </summary>
            private Hierarchy Build() {
                var builderContext = new HierarchyBuilderContext(provider);

                HierarchyNode root = builder.Build(builderContext);


                if (root != null) {
                    root.Hierarchy = definition;

                    if (entityHierarchyNodeExtenderProvider != null) {
                        ExtendEntityHierarchyNodes(root);
                    }
                }

                return new Hierarchy(root);
            }

            /// <summary>
            /// Post-order walk. Nodes appended to a node here are not passed back to extenders,
            /// while everything below it was already processed. Appending only after the child loop
            /// also keeps node.Children unchanged while it is enumerated.
            /// </summary>
            private void ExtendEntityHierarchyNodes(HierarchyNode node) {
                // Children first
                foreach (HierarchyNode child in node.Children) {
                    ExtendEntityHierarchyNodes(child);
                }

                // Then node itself
                if (node is EntityHierarchyNode entityNode) {
                    // Extenders are chosen by hierarchy name and the entity's runtime type, and
                    // each call gets a fresh context whose ParentNode is this node.
                    foreach (IEntityHierarchyNodeExtender extender in entityHierarchyNodeExtenderProvider.GetEntityHierarchyNodeExtenders(Definition.Name, entityNode.Entity.GetType())) {
                        IEnumerable<HierarchyNode> childNodes = extender.Extend(new EntityHierarchyNodeExtenderContext(provider, entityNode));

                        foreach (HierarchyNode childNode in childNodes) {
                            entityNode.AppendChild(childNode);

                            // Added nodes take the parent node's Hierarchy value, so they report
                            // the same definition as the node they hang under.
                            childNode.Hierarchy = entityNode.Hierarchy;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exposes only the entity provider to builders; a new instance is created for each build.
        /// </summary>
        private sealed class HierarchyBuilderContext : IHierarchyBuilderContext {
            private readonly IHierarchyEntityProvider provider;

            public HierarchyBuilderContext(IHierarchyEntityProvider provider) {
                ValidationHelper.IsNotNull(provider, nameof(provider));

                this.provider = provider;
            }

            public IHierarchyEntityProvider Provider => provider;
        }

        private sealed class EntityHierarchyNodeExtenderContext : IEntityHierarchyNodeExtenderContext {
            public EntityHierarchyNodeExtenderContext(IHierarchyEntityProvider provider, EntityHierarchyNode parentNode) {
                Provider = provider;
                ParentNode = parentNode;
            }

            public IHierarchyEntityProvider Provider { get; }

            public EntityHierarchyNode ParentNode { get; }
        }
    }
}
