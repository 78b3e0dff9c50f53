/*
 * Window tagged ViewType.Popup whose constructor only loads its XAML-defined content and adds no
 * logic.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;
using System.Windows.Controls;
using ObleMex.Core;

namespace ObleMex.View.Popup
{
	[View(ViewType.Popup)]
	public partial class OrderFilteringView : Window
	{
		public OrderFilteringView()
		{
			InitializeComponent();
		}
	}
}
