/*
 * Receives callbacks from the assignment map script through COM and turns each into a .NET event:
 * page load, map center change, and agent selection with the agent id as text. A call with no
 * subscriber does nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace ObleMex.Core.Presentation.Script
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public class AssignmentMapScriptHandler
    {
        public event EventHandler ScriptLoaded;
        public event EventHandler MapCenterChanged;
        public event EventHandler<string> AgentSelected;

        public void Loaded()
        {
            this.ScriptLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void CenterChanged()
        {
            this.MapCenterChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SelectedAgent(string id)
        {
            this.AgentSelected?.Invoke(this, id);
        }
    }
}
