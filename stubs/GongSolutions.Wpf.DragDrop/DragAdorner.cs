// Stand-in for gong-wpf-dragdrop (GongSolutions.Wpf.DragDrop), written for this project.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// The preview that follows the mouse during a drag, over the source window's content: the
    /// dragged items in the DragAdornerTemplate, or the data in the EffectNoneAdornerTemplate while
    /// the drop is refused and that template is set.
    /// </summary>
    internal sealed class DragAdorner : Adorner
    {
        private readonly ContentPresenter _presenter = new();
        private readonly UIElement _preview;
        private Point _position;

        public DragAdorner(UIElement adornedElement, UIElement preview) : base(adornedElement)
        {
            _preview = preview;
            IsHitTestVisible = false;
            AddVisualChild(_presenter);
        }

        public void Update(object data, DataTemplate effectNoneTemplate, Point position)
        {
            _presenter.ContentTemplate = effectNoneTemplate;
            _presenter.Content = effectNoneTemplate != null ? data : _preview;
            _position = position;
            InvalidateArrange();
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _presenter;

        protected override Size MeasureOverride(Size constraint)
        {
            _presenter.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _presenter.Arrange(new Rect(_position, _presenter.DesiredSize));
            return finalSize;
        }
    }
}
