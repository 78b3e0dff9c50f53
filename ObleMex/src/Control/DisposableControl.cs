using System;

namespace ObleMex.Control;

/// <summary>
/// A control that releases its resources through Dispose. Subclasses override Dispose(bool).
/// </summary>
public abstract class DisposableControl : System.Windows.Controls.Control, IDisposable
{
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
}
