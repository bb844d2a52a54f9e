/*
 * Tree navigation helpers for HierarchyNode. One collects the ids related to a node along its
 * ancestor chain and across its subtree. The other builds a display path from the root down.
 */
namespace FendaVia.Em2s.Hierarchies;

using System;
using System.Collections.Generic;

public static class HierarchyNodeExtensions
{
    /// <summary>
    /// Lazily yields the node's own id, then its ancestors' ids up to the root, then all descendant
    /// ids breadth-first. Example: for B, with parent A and children C and D, where C has child E,
    /// the order is B, A, C, D, E.
    /// </summary>
    public static IEnumerable<Guid> GetNodeHierarchyIds(this HierarchyNode node)
    {
        HierarchyNode? currentNode = node;

        while (currentNode != null)
        {
            yield return currentNode.Id;
            currentNode = currentNode.Parent;
        }

        if (node != null && node.HasChildren)
        {
            var queue = new Queue<HierarchyNode>();
            queue.Enqueue(node);

            while (queue.Count > 0)
            {
                currentNode = queue.Dequeue();

                foreach (var childNode in currentNode.Children)
                {
                    yield return childNode.Id;

                    if (childNode.HasChildren)
                    {
                        queue.Enqueue(childNode);
                    }
                }
            }
        }
    }

    public static string GetNodePath(this HierarchyNode entityNode)
    {
        if (entityNode.Parent == null)
        {
            // Recursion ends at the root, so the path lists names from the root down, separated by
            // " > ", for example "A > B > C".
            return entityNode.Name;
        }
        else
        {
            return $"{entityNode.Parent.GetNodePath()} > {entityNode.Name}";
        }
    }
}
