/*
 * Holds one agent and a selection flag so a list row can show the agent and whether it is checked.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows;
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Presentation.ViewModel.ItemTemplate
{
    public class AgentListItem
    {
        public Domain.Model.Agent Agent { get; set; }
        public bool IsSelected { get; set; }
    }
}
