/*
 * Hosts a WebView2 taken from the control template. It loads SourceUri once the browser element is
 * loaded. It shows ScriptHandler to page script as a host object, and it runs page functions
 * whenever the bound IScriptExecutor raises ScriptExcuted. During navigation a template loading
 * view is shown, then hidden. The outcomes reach the view model through
 * NavigationCompletedCommand, ScriptErrorOccurredCommand and UnloadedCommand. The control disposes
 * itself when it is unloaded or its parent window starts closing, and CleanUp detaches every
 * handler that OnApplyTemplate and the ScriptExecutor callback attached.
 */
using System;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Input;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Script.Interface;
using ObleMex.Helper;

namespace ObleMex.Control;

[TemplatePart(Name = WebViewPartName, Type = typeof(WebView2))]
[TemplatePart(Name = LoadingPartName, Type = typeof(LoadingView))]
public class WebViewControl : DisposableControl
{
    /// <summary>
    /// Page script reaches ScriptHandler under this name through the WebView2 host object bridge.
    /// </summary>
    const string HostObjectName = "external";
    const string WebViewPartName = "PART_WebView";
    const string LoadingPartName = "PART_Loading";
    
    /// <summary>
    /// Guards Dispose so that a second trigger, such as Unloaded followed by window Closing, skips
    /// CleanUp and the WebView2 dispose.
    /// </summary>
    bool _isDisposed;
    WebView2 _webView2;
    Window _parentWindow;
    LoadingView _loadingView;

    public static readonly DependencyProperty SourceUriProperty = DependencyProperty.Register(
        nameof(SourceUri),
        typeof(Uri),
        typeof(WebViewControl),
        new PropertyMetadata(OnSourceUriChanged));

    public static readonly DependencyProperty ScriptHandlerProperty = DependencyProperty.Register(
        nameof(ScriptHandler),
        typeof(object),
        typeof(WebViewControl),
        new PropertyMetadata(OnScriptHandlerChanged));

    public static readonly DependencyProperty ScriptExecutorProperty = DependencyProperty.Register(
        nameof(ScriptExecutor),
        typeof(IScriptExecutor),
        typeof(WebViewControl),
        new PropertyMetadata(OnScriptExecutorChanged));

    public static readonly DependencyProperty NavigationCompletedCommandProperty = DependencyProperty.Register(
        nameof(NavigationCompletedCommand),
        typeof(ICommand),
        typeof(WebViewControl),
        new PropertyMetadata());

    public static readonly DependencyProperty ScriptErrorOccurredCommandProperty = DependencyProperty.Register(
        nameof(ScriptErrorOccurredCommand),
        typeof(ICommand),
        typeof(WebViewControl),
        new PropertyMetadata());

    public static readonly DependencyProperty UnloadedCommandProperty = DependencyProperty.Register(
        nameof(UnloadedCommand),
        typeof(ICommand),
        typeof(WebViewControl),
        new PropertyMetadata());

    public static readonly DependencyProperty ScriptToInjectOnDocumentCreatedProperty = DependencyProperty.Register(
        nameof(ScriptToInjectOnDocumentCreated),
        typeof(string),
        typeof(WebViewControl),
        new PropertyMetadata(null));

    public Uri SourceUri
    {
        get => (Uri)GetValue(SourceUriProperty);
        set => SetValue(SourceUriProperty, value);
    }

    public object ScriptHandler
    {
        get => GetValue(ScriptHandlerProperty);
        set => SetValue(ScriptHandlerProperty, value);
    }

    public IScriptExecutor ScriptExecutor
    {
        get => (IScriptExecutor)GetValue(ScriptExecutorProperty);
        set => SetValue(ScriptExecutorProperty, value);
    }

    public ICommand NavigationCompletedCommand
    {
        get => (ICommand)GetValue(NavigationCompletedCommandProperty);
        set => SetValue(NavigationCompletedCommandProperty, value);
    }

    public ICommand ScriptErrorOccurredCommand
    {
        get => (ICommand)GetValue(ScriptErrorOccurredCommandProperty);
        set => SetValue(ScriptErrorOccurredCommandProperty, value);
    }

    public ICommand UnloadedCommand
    {
        get => (ICommand)GetValue(UnloadedCommandProperty);
        set => SetValue(UnloadedCommandProperty, value);
    }

    public string ScriptToInjectOnDocumentCreated
    {
        get => (string)GetValue(ScriptToInjectOnDocumentCreatedProperty);
        set => SetValue(ScriptToInjectOnDocumentCreatedProperty, value);
    }

    static WebViewControl()
    {
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WebViewControl), new FrameworkPropertyMetadata(typeof(WebViewControl)));
    }

    public WebViewControl()
    {
        Unloaded += WebViewControl_Unloaded;
    }

    /// <summary>
    /// Passes false, so finalization only sets the disposed flag and touches no managed objects.
    /// </summary>
    ~WebViewControl()
    {
        Dispose(false);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Disposal is tied to the window found here; with no Window ancestor, only Unloaded
        // triggers it.
        _parentWindow = this.FindVisualParent<Window>();
        if (_parentWindow != null)
        {
            _parentWindow.Closing += ParentWindow_Closing;
        }

        // All browser events are wired only when the template supplies a WebView2; without it,
        // SourceUri and ScriptHandler changes are ignored.
        if (GetTemplateChild(WebViewPartName) is WebView2 webView2)
        {
            _webView2 = webView2;

            _webView2.Loaded += WebView2_Loaded;
            _webView2.NavigationCompleted += WebView2_NavigationCompleted;
            _webView2.NavigationStarting += WebView2_NavigationStarting;
            _webView2.CoreWebView2InitializationCompleted += WebView2_CoreWebView2InitializationCompleted;
        }

        if (GetTemplateChild(LoadingPartName) is LoadingView loadingView)
        {
            _loadingView = loadingView;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            // Handlers are detached before the browser is disposed, so no event reaches this
            // control after disposal.
            if (disposing)
            {
                CleanUp();
                _webView2?.Dispose();
            }

            _isDisposed = true;
        }

        base.Dispose(disposing);
    }

    private void RaiseNavigationCompleted()
    {
        if (NavigationCompletedCommand?.CanExecute(null) ?? false)
        {
            NavigationCompletedCommand.Execute(null);
        }
    }

    private void RaiseUnloaded()
    {
        if (UnloadedCommand?.CanExecute(null) ?? false)
        {
            UnloadedCommand.Execute(null);
        }
    }

    private static void OnSourceUriChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Before the template is applied, the new Uri is not lost: WebView2_Loaded reads SourceUri
        // later. A null new value leaves the current page in place.
        if (d is WebViewControl control && control._webView2 != null)
        {
            if (e.NewValue is Uri newUri)
            {
                control._webView2.Source = newUri;
            }
        }
    }

    private static void OnScriptHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is WebViewControl control)
        {
            // Until the core browser exists, this step is skipped, and the
            // initialization-completed handler registers ScriptHandler instead.
            if (control._webView2?.CoreWebView2 != null)
            {
                control._webView2.CoreWebView2.AddHostObjectToScript(HostObjectName, e.NewValue);
            }
        }
    }

    private static void OnScriptExecutorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is WebViewControl control)
        {
            // The subscription moves from the old executor to the new one, so only the current
            // executor can run scripts here.
            if (e.OldValue is IScriptExecutor oldScriptExecutor)
            {
                oldScriptExecutor.ScriptExcuted -= control.ScriptExecutor_ScriptExcuted;
            }

            if (e.NewValue is IScriptExecutor newScriptExecutor)
            {
                newScriptExecutor.ScriptExcuted += control.ScriptExecutor_ScriptExcuted;
            }
        }
    }

    /// <summary>
    /// Backslashes are doubled first, so the backslashes that later replacements add are not
    /// doubled again. For example, a'b becomes a\'b and a line break becomes \n, fitting inside the
    /// single-quoted literal built by the caller. Double quotes are left as they are, and null
    /// becomes an empty string.
    /// </summary>
    private static string EscapeScriptArgument(object param)
    {
        var text = param?.ToString() ?? string.Empty;

        return text
            .Replace("\\", "\\\\")
            .Replace("'", "\\'")
            .Replace("\r", "\\r")
            .Replace("\n", "\\n");
    }

    private async void ScriptExecutor_ScriptExcuted(object sender, string scriptName, object param)
    {
        try
        {
            // Calls the page function with one string argument: scriptName "show" and param "it's"
            // give show('it\'s'). The name is used verbatim.
            await _webView2?.ExecuteScriptAsync($"{scriptName}('{EscapeScriptArgument(param)}')");
        }
        catch (Exception ex)
        {
            // As an async void handler, this catch is the only place failures are seen. The
            // failure is wrapped together with its parameter and handed to the command, or dropped
            // if the command is missing or refuses it.
            var scriptException = new ScriptException($"Script Name : {scriptName}", ex, param);

            if (ScriptErrorOccurredCommand?.CanExecute(scriptException) ?? false)
            {
                ScriptErrorOccurredCommand.Execute(scriptException);
            }
        }
    }

    private void WebView2_Loaded(object sender, RoutedEventArgs e)
    {
        // Setting Source also starts core initialization of the WebView2, which later raises
        // CoreWebView2InitializationCompleted.
        _webView2.Source = SourceUri;
    }

    private async void WebView2_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
    {
        // When initialization fails, no host object, injected script or cache setting is applied.
        if (!e.IsSuccess)
        {
            return;
        }

        if (ScriptHandler != null)
        {
            _webView2.CoreWebView2.AddHostObjectToScript(HostObjectName, ScriptHandler);
        }

        // The script is registered for documents created after this call, so it runs on each later
        // page load.
        if (!string.IsNullOrEmpty(ScriptToInjectOnDocumentCreated))
        {
            await _webView2.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync(ScriptToInjectOnDocumentCreated);
        }

        // Through DevTools Protocol calls, the browser cache is cleared and then disabled, so each
        // page load fetches from the network.
        await _webView2.CoreWebView2.CallDevToolsProtocolMethodAsync("Network.clearBrowserCache", "{}");
        await _webView2.CoreWebView2.CallDevToolsProtocolMethodAsync("Network.setCacheDisabled", "{\"cacheDisabled\":true}");
    }

    private void WebView2_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
    {
        if (_loadingView != null)
        {
            _loadingView.Visibility = Visibility.Visible;
        }
    }

    private void WebView2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
    {
        if (_loadingView != null)
        {
            _loadingView.Visibility = Visibility.Collapsed;
        }

        // The command runs after any navigation ends, whether it succeeded or not, because the
        // result is never checked.
        RaiseNavigationCompleted();
    }

    [SuppressMessage("Reliability", "CA2000:개체를 삭제하지 않음")]
    private void CleanUp()
    {
        if (_parentWindow != null)
        {
            _parentWindow.Closing -= ParentWindow_Closing;
        }

        if (_webView2 != null)
        {
            _webView2.Loaded -= WebView2_Loaded;
            _webView2.NavigationStarting -= WebView2_NavigationStarting;
            _webView2.NavigationCompleted -= WebView2_NavigationCompleted;
            _webView2.CoreWebView2InitializationCompleted -= WebView2_CoreWebView2InitializationCompleted;
        }

        // The handler is detached from the executor bound at cleanup time.
        if (ScriptExecutor != null)
        {
            ScriptExecutor.ScriptExcuted -= ScriptExecutor_ScriptExcuted;
        }
    }

    private void WebViewControl_Unloaded(object sender, RoutedEventArgs e)
    {
        // The handler removes itself first, so it runs only once.
        Unloaded -= WebViewControl_Unloaded;

        // The command runs before disposal, while the browser is still alive.
        RaiseUnloaded();

        Dispose();
    }

    private void ParentWindow_Closing(object sender, CancelEventArgs e)
    {
        // After an earlier Unloaded, this call finds the control already disposed and skips the
        // cleanup.
        Dispose();
    }
}
