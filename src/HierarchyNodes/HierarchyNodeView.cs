/*
 * Read-only view tree over HierarchyNode objects. It is built bottom-up: each constructor receives
 * finished child views, links them to itself as parent if they have none, and merges their id
 * indexes into its own. As a result, every view can look up any node or entity in its subtree by
 * id. CreateFrom rebuilds a whole view tree from a node tree or from another view tree, or
 * replaces the children of one view. The query methods either walk up the Parent chain, matching
 * on entity type, or walk down through this view and its children or through the whole subtree.
 */
namespace FendaVia.Em2s.Hierarchies;

using System;
using System.Collections.Generic;
using System.Linq;

public sealed class HierarchyNodeView : IHierarchyNodeView
{
    private readonly HierarchyNode node;
    /// <summary>
    /// Maps node ids to views for this view and every descendant. This view's own entry is added
    /// first, and after that the first entry for a key wins.
    /// </summary>
    private readonly Dictionary<Guid, HierarchyNodeView> nodesIndex = new();
    /// <summary>
    /// Same as nodesIndex but keyed by entity id, and only for views whose node is an
    /// EntityHierarchyNode.
    /// </summary>
    private readonly Dictionary<Guid, HierarchyNodeView> nodesEntityIdIndex = new();
    private readonly IReadOnlyList<HierarchyNodeView> children;
    /// <summary>
    /// Nodes of the child views, in the same order, exposed through the IHierarchyNodeView
    /// interface.
    /// </summary>
    private readonly IReadOnlyList<HierarchyNode> childrenNodes;
    private HierarchyNodeView? parent;

    public HierarchyNodeView(HierarchyNode node)
        : this(node, Array.Empty<HierarchyNodeView>())
    {
        ValidationHelper.IsNotNull(node);
    }

    public HierarchyNodeView(HierarchyNode node, IEnumerable<HierarchyNodeView> children)
    {
        ValidationHelper.IsNotNull(node);

        if (children == null)
        {
            throw new ArgumentNullException(nameof(children));
        }

        this.node = node;

        // Adding its own entries before merging the children's means a descendant sharing an id
        // cannot displace this view.
        nodesIndex.Add(node.Id, this);

        if (node is EntityHierarchyNode entityNode)
        {
            nodesEntityIdIndex.Add(entityNode.Entity.Id, this);
        }

        // The shortcut applies only to an empty collection. Any other empty sequence goes through
        // the else branch and produces empty lists.
        if (children is ICollection<HierarchyNodeView> collection && collection.Count == 0)
        {
            this.children = Array.Empty<HierarchyNodeView>();
            childrenNodes = Array.Empty<HierarchyNode>();
        }
        else
        {
            // Materializing once matters because CreateRecursivelyFromNode passes a lazy Select.
            // Enumerating that more than once would build new, different child views each time.
            this.children = children.ToList();
            var childrenNodesList = new List<HierarchyNode>(this.children.Count);
            childrenNodes = childrenNodesList;

            foreach (var child in this.children)
            {
                // A child view reused from another tree, as with CreateFrom(root, newChildren),
                // keeps its original parent, so Parent can point outside this tree.
                if (child.parent == null)
                {
                    child.parent = this;
                }

                CopyChildNodeIndex(child);
                childrenNodesList.Add(child.Node);
            }
        }
    }

    public Guid Id => Node.Id;

    public LocalizableString Name => Node.Name;

    public bool HasChildren => Children.Count > 0;

    public HierarchyNode Node => node;

    public HierarchyDefinition Hierarchy => node.Hierarchy;

    public HierarchyNodeView? Parent => parent;

    public IReadOnlyList<HierarchyNodeView> Children => children;

    IReadOnlyList<HierarchyNode> IHierarchyNodeView.Children => childrenNodes;

    public static HierarchyNodeView CreateFrom(HierarchyNode root)
    {
        ValidationHelper.IsNotNull(root);

        return CreateRecursivelyFromNode(root);
    }

    /// <summary>
    /// With newChildren, wraps the same node around the given views as they are, without copying
    /// them. Without newChildren, rebuilds the whole subtree as fresh views.
    /// </summary>
    public static HierarchyNodeView CreateFrom(HierarchyNodeView root, IEnumerable<HierarchyNodeView>? newChildren = null)
    {
        ValidationHelper.IsNotNull(root);

        if (newChildren != null)
        {
            return new HierarchyNodeView(root.Node, newChildren);
        }
        else
        {
            return CreateRecursivelyFromNode(root);
        }
    }

    /// <summary>
    /// Covers only this view's subtree. An id outside it returns null, even if the id exists
    /// elsewhere in the tree.
    /// </summary>
    public HierarchyNodeView? Find(Guid id)
    {
        ValidationHelper.IsValidId(id);

        nodesIndex.TryGetValue(id, out var node);

        return (node?.Id == id) ? node : null;
    }

    public HierarchyNodeView? FindEntity(Guid id)
    {
        ValidationHelper.IsValidId(id);

        // Looks up by entity id, not node id. Views without an entity are never found here.
        nodesEntityIdIndex.TryGetValue(id, out var node);

        return (node?.Node is EntityHierarchyNode entityNode && entityNode.Entity.Id == id) ? node : null;
    }

    public HierarchyNodeView? FindParent<TEntity>() where TEntity : IEntityBase
    {
        return FindParent(typeof(TEntity));
    }

    public HierarchyNodeView? FindParent(Type type)
    {
        ValidationHelper.IsNotNull(type);

        var predicate = new Func<HierarchyNodeView, bool>(node =>
        {
            if (node.Node is EntityHierarchyNode entityNode
                && type.IsAssignableFrom(entityNode.Entity.GetType()))
            {
                return true;
            }

            return false;
        });

        // DirectChildren stops the upward walk at the first match, so the result is the nearest
        // ancestor whose entity is of the given type. Non-matching ancestors in between are
        // skipped.
        return FindParents(this, HierarchyLevel.DirectChildren, predicate).SingleOrDefault();
    }

    public IEnumerable<HierarchyNodeView> FindParents<TEntity>(HierarchyLevel level) where TEntity : IEntityBase
    {
        ValidationHelper.IsDefined(level);

        return FindParents(typeof(TEntity), level);
    }

    public IEnumerable<HierarchyNodeView> FindParents(Type type, HierarchyLevel level)
    {
        ValidationHelper.IsNotNull(type);
        ValidationHelper.IsDefined(level);

        var predicate = new Func<HierarchyNodeView, bool>(node =>
        {
            if (node.Node is EntityHierarchyNode entityNode
                && type.IsAssignableFrom(entityNode.Entity.GetType()))
            {
                return true;
            }

            return false;
        });

        // With a level other than DirectChildren, the result includes every matching ancestor,
        // nearest first.
        return FindParents(this, level, predicate);
    }

    public IEnumerable<TEntity> SelectEntities<TEntity>(HierarchyLevel hierarchyLevel) where TEntity : IEntityBase
    {
        ValidationHelper.IsDefined(hierarchyLevel);

        IEnumerable<HierarchyNodeView> views;

        // AllDescendant covers this view and its whole subtree. Every other level covers only this
        // view and its direct children.
        if (hierarchyLevel is HierarchyLevel.AllDescendant)
        {
            views = SelectRecursive();
        }
        else
        {
            views = Select();
        }

        // Distinct drops an entity that appears in more than one node.
        return views.Select(node => node.Node)
                    .OfType<EntityHierarchyNode>()
                    .Select(node => node.Entity)
                    .OfType<TEntity>()
                    .Distinct();
    }

    public IEnumerable<HierarchyNodeView> SelectEntityNodes<TEntity>(HierarchyLevel hierarchyLevel) where TEntity : IEntityBase
    {
        ValidationHelper.IsDefined(hierarchyLevel);

        IEnumerable<HierarchyNodeView> views;

        if (hierarchyLevel is HierarchyLevel.AllDescendant)
        {
            views = SelectRecursive();
        }
        else
        {
            views = Select();
        }

        // Returns views rather than entities, so views sharing an entity are not deduplicated.
        return views.Where(n => n.Node is EntityHierarchyNode node && node.Entity is TEntity);
    }

    public IEnumerable<HierarchyNodeView> FlattenHierarchyNodeViews()
    {
        return SelectRecursive();
    }

    public IEnumerable<IEntityBase> SelectEntities(Type type, HierarchyLevel hierarchyLevel)
    {
        ValidationHelper.IsNotNull(type);
        ValidationHelper.IsDefined(hierarchyLevel);

        // Rejects types that cannot be entities, with an ArgumentException that has no message.
        if (!typeof(IEntityBase).IsAssignableFrom(type))
        {
            throw new ArgumentException();
        }

        IEnumerable<HierarchyNodeView> views;

        if (hierarchyLevel is HierarchyLevel.AllDescendant)
        {
            views = SelectRecursive();
        }
        else
        {
            views = Select();
        }

        return views.Select(node => node.Node)
                    .OfType<EntityHierarchyNode>()
                    .Select(node => node.Entity)
                    .OfType(type)
                    .Distinct();
    }

    public IEnumerable<TEntity> SelectParentEntities<TEntity>(HierarchyLevel hierarchyLevel) where TEntity : IEntityBase
    {
        ValidationHelper.IsDefined(hierarchyLevel);

        return FindParents<TEntity>(hierarchyLevel).Select(node => node.Node)
                                                   .OfType<EntityHierarchyNode>()
                                                   .Select(node => node.Entity)
                                                   .OfType<TEntity>()
                                                   .Distinct();
    }

    public IEnumerable<IEntityBase> SelectParentEntities(Type type, HierarchyLevel hierarchyLevel)
    {
        ValidationHelper.IsNotNull(type);
        ValidationHelper.IsDefined(hierarchyLevel);

        if (!typeof(IEntityBase).IsAssignableFrom(type))
        {
            throw new ArgumentException();
        }

        // No further type filter is needed, because FindParents already matched on the type.
        return FindParents(type, hierarchyLevel).Select(node => node.Node)
                                                .OfType<EntityHierarchyNode>()
                                                .Select(node => node.Entity)
                                                .Distinct();
    }

    public HierarchyPath GetAncestors()
    {
        var current = this;
        var ancestors = new List<HierarchyNodeView>();

        while (current is not null)
        {
            ancestors.Add(current);
            current = current.Parent;
        }

        // Reversing puts the root first.
        ancestors.Reverse();

        // A virtual root is dropped from the path unless it is the only node, which keeps the path
        // non-empty as HierarchyPath requires. Example: for VirtualRoot → A → B, calling this on B
        // gives A > B, and calling it on the virtual root gives the virtual root alone.
        if (ancestors[0].node is VirtualRootHierarchyNode && ancestors.Count > 1)
        {
            return new HierarchyPath(ancestors.Skip(1).ToArray());
        }
        else
        {
            return new HierarchyPath(ancestors);
        }
    }

    public override string ToString()
    {
        return Node.ToString();
    }

    /// <summary>
    /// Accepts either a HierarchyNode or a view. Given a view, it recurses over that view's child
    /// views; given a node, over its child nodes. Children are built before the parent's
    /// constructor runs, so their indexes are complete by the time they are merged.
    /// </summary>
    private static HierarchyNodeView CreateRecursivelyFromNode(IHierarchyNodeView nodeView)
    {
        IEnumerable<HierarchyNodeView> children;

        if (nodeView.Children.Count == 0)
        {
            children = Array.Empty<HierarchyNodeView>();
        }
        else
        {
            children = nodeView is HierarchyNodeView view
                ? view.Children.Select(CreateRecursivelyFromNode)
                : nodeView.Children.Select(CreateRecursivelyFromNode);
        }

        return new HierarchyNodeView(nodeView.Node, children);
    }

    /// <summary>
    /// Recursively walks up the Parent chain, one ancestor per level. A match stops the walk only
    /// at DirectChildren level; a non-match always continues to the next ancestor.
    /// </summary>
    private static IEnumerable<HierarchyNodeView> FindParents(HierarchyNodeView node, HierarchyLevel level, Func<HierarchyNodeView, bool> predicate)
    {
        var parent = node.Parent;

        if (parent != null)
        {
            if (predicate(parent))
            {
                yield return parent;

                if (level != HierarchyLevel.DirectChildren)
                {
                    foreach (var item in FindParents(parent, level, predicate))
                    {
                        yield return item;
                    }
                }
            }
            else
            {
                foreach (var item in FindParents(parent, level, predicate))
                {
                    yield return item;
                }
            }
        }
    }

    /// <summary>
    /// Depth-first pre-order walk: this view first, then each child's subtree in turn.
    /// </summary>
    private IEnumerable<HierarchyNodeView> SelectRecursive()
    {
        yield return this;

        foreach (var child in Children)
        {
            var results = child.SelectRecursive();

            foreach (var item in results)
            {
                yield return item;
            }
        }
    }

    /// <summary>
    /// Only this view and its direct children, not grandchildren.
    /// </summary>
    private IEnumerable<HierarchyNodeView> Select()
    {
        yield return this;

        foreach (var child in Children)
        {
            yield return child;
        }
    }

    private void CopyChildNodeIndex(HierarchyNodeView child)
    {
        foreach (var item in child.nodesIndex)
        {
            // TryAdd keeps the first entry, so when two child subtrees share an id, the earlier
            // child wins.
            nodesIndex.TryAdd(item.Key, item.Value);
        }

        foreach (var item in child.nodesEntityIdIndex)
        {
            nodesEntityIdIndex.TryAdd(item.Key, item.Value);
        }
    }
}
