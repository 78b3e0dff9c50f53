/*
 * Popup window code-behind whose only logic is loading its XAML markup.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
	[View(ViewType.Popup)]
	public partial class AgentManagementView : Window
	{
		public AgentManagementView()
		{
			InitializeComponent();
		}
	}
}
