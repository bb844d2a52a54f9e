namespace FendaVia.Em2s.Hierarchies;

/// <summary>
/// Represents a virtual root node which contains multiple (non-virtual) root nodes.
/// By default, the virtual root node has the name 'Em2s'.
/// </summary>
public class VirtualRootHierarchyNode : HierarchyNode {
    public VirtualRootHierarchyNode(IReadOnlyList<HierarchyNode> rootNodes) :
        this(LocalizableString.FromString("Em2s"), rootNodes) { }

    public VirtualRootHierarchyNode(LocalizableString name, IReadOnlyList<HierarchyNode> rootNodes) :
        base(name, rootNodes, DefaultTemporaryRootNodeId, false) { }

    /// <summary>
    /// Fixed value, so every build gives the virtual root the same id.
    /// </summary>
    public static readonly Guid DefaultTemporaryRootNodeId = Guid.Parse("2a4f80df-d697-40ee-9c34-5ecb221648df");
}
