using System;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Some view models' service constructors chain to their design-time constructor, which asks
    /// DesignerProperties.GetIsInDesignMode. Their tests run once the PresentationFramework shim
    /// answers it, and are skipped (not failed) until then.
    /// </summary>
    internal static class DesignModeShim
    {
        public static readonly string Missing =
            Type.GetType("System.ComponentModel.DesignerProperties, PresentationFramework")?.GetMethod("GetIsInDesignMode") == null
                ? "The PresentationFramework test shim lacks DesignerProperties.GetIsInDesignMode(DependencyObject)."
                : null;
    }

    internal sealed class DesignModeFactAttribute : FactAttribute
    {
        public DesignModeFactAttribute() => Skip = DesignModeShim.Missing;
    }

    internal sealed class DesignModeTheoryAttribute : TheoryAttribute
    {
        public DesignModeTheoryAttribute() => Skip = DesignModeShim.Missing;
    }
}
