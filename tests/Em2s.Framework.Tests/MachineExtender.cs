/*
 * For the parent node being extended, yields a new node for each machine whose AreaId equals that
 * parent's entity Id; a parent with no matching machine gets no nodes.
 */
namespace FendaVia.Em2s.Tests;

using FendaVia.Em2s.Hierarchies;

public sealed class MachineExtender : IEntityHierarchyNodeExtender
{
    public IEnumerable<HierarchyNode> Extend(IEntityHierarchyNodeExtenderContext context)
    {
        return context.Provider.Get<Machine>()
                               .Where(machine => machine.AreaId == context.ParentNode.Entity.Id)
                               .Select(machine => new EntityHierarchyNode(machine, LocalizableString.FromString(machine.Name)));
    }
}
