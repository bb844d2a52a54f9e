/*
 * Mutable tree node with an id, a localizable name and string attributes. Children are added with
 * AppendChild, which also links each child back to its parent. A HierarchyDefinition can be
 * assigned only once and is passed down to the existing subtree. RelevantParent skips ancestors
 * flagged as not relevant as context.
 */
namespace FendaVia.Em2s.Hierarchies;

using System;
using System.Collections.Generic;

public class HierarchyNode : IHierarchyNodeView
{
    private readonly Guid id;
    private readonly LocalizableString name;
    private readonly bool isNotRelevantAsContext;
    private HierarchyNode? parent;
    private List<HierarchyNode>? children;
    private HierarchyDefinition? hierarchy;
    private HierarchyNode? relevantParent;

    /// <summary>
    /// Delegates to the list overload with an empty child array, so no child list is allocated.
    /// </summary>
    public HierarchyNode(LocalizableString name, Guid? id = default, bool isNotRelevantAsContext = false)
        : this(name, Array.Empty<HierarchyNode>(), id, isNotRelevantAsContext)
    {
        ValidationHelper.IsNotNull(name);
    }

    public HierarchyNode(LocalizableString name, IReadOnlyList<HierarchyNode> children, Guid? id = default, bool isNotRelevantAsContext = false)
    {
        ValidationHelper.IsNotNull(name);

        if (children == null)
        {
            throw new ArgumentNullException(nameof(children));
        }

        // A new id is generated when none is given, so ids are unique unless the caller supplies
        // duplicates.
        this.id = id ?? Guid.NewGuid();
        this.name = name;
        Attributes = new Dictionary<string, string>();
        this.isNotRelevantAsContext = isNotRelevantAsContext;

        // The child list is created only when there are children. Children returns a shared empty
        // array while it is still null.
        if (children.Count > 0)
        {
            this.children = new List<HierarchyNode>(children.Count);

            foreach (var child in children)
            {
                AppendChild(child);
            }
        }
    }

    public Guid Id => id;

    public LocalizableString Name => name;

    public IDictionary<string, string> Attributes { get; }

    public bool HasChildren => children?.Count > 0;

    public IReadOnlyList<HierarchyNode> Children => children ?? (IReadOnlyList<HierarchyNode>)Array.Empty<HierarchyNode>();

    public HierarchyNode? Parent => parent;

    public HierarchyNode? RelevantParent
    {
        get
        {
            // The result is computed once and cached. A null result, meaning no relevant ancestor,
            // is computed again on every access. Example: if the parent P is flagged and the
            // grandparent G is not, the result is G.
            if (relevantParent == null)
            {
                relevantParent = parent;

                while (relevantParent?.isNotRelevantAsContext == true)
                {
                    relevantParent = relevantParent.parent;
                }
            }

            return relevantParent;
        }
    }

    public HierarchyDefinition Hierarchy
    {
        get
        {
            if (hierarchy == null)
            {
                throw new InvalidOperationException(HierarchyResources.NoHierarchyForNode);
            }

            return hierarchy;
        }
        set
        {
            ValidationHelper.IsNotNull(value);

            // Once set, the hierarchy cannot change. Setting it on a parent whose child already
            // has a hierarchy therefore throws when the value is passed down to that child.
            if (hierarchy != null)
            {
                throw new InvalidOperationException(HierarchyResources.UnableChangeHierarchyNodeHiearchy);
            }

            hierarchy = value;

            // Only the children present at this moment receive the hierarchy. Children appended
            // later must be assigned a hierarchy separately.
            foreach (var child in Children)
            {
                child.Hierarchy = value;
            }
        }
    }

    HierarchyNode IHierarchyNodeView.Node => this;

    public override string ToString()
    {
        return Name.Value;
    }

    public virtual void AppendChild(HierarchyNode childNode)
    {
        ValidationHelper.IsNotNull(childNode);

        if (children == null)
        {
            children = new List<HierarchyNode>();
        }

        children.Add(childNode);

        // A node appended to a second parent keeps its first parent but appears in both parents'
        // Children lists.
        if (childNode.parent == null)
        {
            childNode.parent = this;
        }
    }
}
