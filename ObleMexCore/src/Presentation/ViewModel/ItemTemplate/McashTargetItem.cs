/*
 * Pairs an optional id with a display name for a selectable target.
 */
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Presentation.ViewModel.ItemTemplate
{
    public class McashTargetItem
    {
        public long? Id { get; set; }
        public string Name { get; set; }
    }
}
