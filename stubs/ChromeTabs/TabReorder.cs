// Stand-in for ChromeTabs, written for this project.
namespace ChromeTabs
{
    /// <summary>
    /// The parameter of <see cref="ChromeTabControl.ReorderTabsCommand"/>: a tab moved from one
    /// position of the control's items (view order) to another.
    /// </summary>
    public class TabReorder
    {
        public TabReorder(int fromIndex, int toIndex)
        {
            FromIndex = fromIndex;
            ToIndex = toIndex;
        }

        public int FromIndex { get; }

        public int ToIndex { get; }
    }
}
