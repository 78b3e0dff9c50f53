/*
 * Window tagged ViewType.Popup; its constructor only loads the layout defined in XAML.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;
using System.Windows.Controls;
using ObleMex.Core;

namespace ObleMex.View.Popup
{
	[View(ViewType.Popup)]
	public partial class AgentNoticeView : Window
	{
		public AgentNoticeView()
		{
			InitializeComponent();
		}
	}
}
