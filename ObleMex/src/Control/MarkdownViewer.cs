/*
 * Renders Markdown through Markdig.Wpf, adding a validity flag, a width cap for remote images and
 * a filtered hyperlink command. Setting Markdown runs SetBaseMarkdown, which copies the text into
 * the base viewer's Markdown and sets IsValid according to whether that assignment threw. If it
 * threw, the viewer shows the text of the markdown_error resource instead. RefreshDocument builds
 * the FlowDocument with CustomRenderer, whose LinkInlineRenderer turns images with absolute URLs
 * into PixelLimitImage controls. Each of these images downloads its bytes when loaded, decodes
 * them, and decodes them again at MaxImagePixelWidth if they are wider.
 */
using Markdig.Renderers;
using Markdig.Wpf;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ObleMex.Core.Properties;

namespace ObleMex.Control
{
  public class MarkdownViewer : Markdig.Wpf.MarkdownViewer
  {
    /// <summary>
    /// Defaults to true and becomes false only when SetBaseMarkdown catches an exception.
    /// </summary>
    public static readonly DependencyProperty IsValidProperty =
        DependencyProperty.Register("IsValid", typeof(bool), typeof(MarkdownViewer), new PropertyMetadata(true));

    public static readonly DependencyProperty MarkdownProperty =
        DependencyProperty.Register("Markdown", typeof(string), typeof(MarkdownViewer), new PropertyMetadata((s, _) =>
        {
          if (s is MarkdownViewer viewer)
          {
            viewer.SetBaseMarkdown();
          }
        }));

    /// <summary>
    /// Defaults to 1000 and is read on each RefreshDocument call, so a change takes effect at the
    /// next document refresh.
    /// </summary>
    public static readonly DependencyProperty MaxImagePixelWidthProperty =
        DependencyProperty.Register("MaxImagePixelWidth", typeof(int), typeof(MarkdownViewer), new PropertyMetadata(1000));

    public bool IsValid {
      get => (bool)GetValue(IsValidProperty);
      set => SetValue(IsValidProperty, value);
    }


    /// <summary>Markdown文字列を指定</summary>
    public string Markdown {
      get => (string)GetValue(MarkdownProperty);
      set => SetValue(MarkdownProperty, value);
    }

    public int MaxImagePixelWidth {
      get => (int)GetValue(MaxImagePixelWidthProperty);
      set => SetValue(MaxImagePixelWidthProperty, value);
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // Routes Markdig.Wpf's Hyperlink command to ExecuteHyperlink.
      CommandBindings.Add(new CommandBinding(Commands.Hyperlink, ExecuteHyperlink));
    }

    protected override void RefreshDocument()
    {
      // Replaces the base rendering so the custom renderer is used; a null base Markdown yields a
      // null Document, and a null Pipeline falls back to DefaultPipeline.
      Document = base.Markdown is not null ? Markdig.Wpf.Markdown.ToFlowDocument(base.Markdown, Pipeline ?? DefaultPipeline, new CustomRenderer(MaxImagePixelWidth)) : null;
    }

    private void ExecuteHyperlink(object sender, ExecutedRoutedEventArgs e)
    {
      // Opens only absolute http or https URIs; empty text, a bare "#", relative paths and schemes
      // such as mailto are ignored.
      string parameter = e.Parameter?.ToString();
      if (!string.IsNullOrWhiteSpace(parameter) && !parameter.Equals("#") &&
          Uri.TryCreate(parameter, UriKind.Absolute, out var uri) &&
          (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
      {
        Process.Start(uri.AbsoluteUri);
      }
    }

    private void SetBaseMarkdown()
    {
      try
      {
        // Rendering errors surface when the base property is assigned, so the assignment sits
        // inside the try and IsValid reflects its outcome.
        base.Markdown = Markdown;
        IsValid = true;
      }
      catch
      {
        base.Markdown = ObleMex.Core.Properties.Resources.markdown_error;
        IsValid = false;
      }
    }

    private class CustomRenderer(int maxImagePixelWidth) : WpfRenderer
    {
      private readonly int _maxImagePixelWidth = maxImagePixelWidth;

      /// <summary>
      /// The link renderer is added before the base renderers load, which places it ahead of the
      /// stock link renderer in the list; Markdig uses the first renderer in the list that accepts
      /// an object.
      /// </summary>
      protected override void LoadRenderers()
      {
        ((System.Collections.Generic.List<Markdig.Renderers.IMarkdownObjectRenderer>)ObjectRenderers).Add(new LinkInlineRenderer(_maxImagePixelWidth));
        base.LoadRenderers();
      }
    }

    private class LinkInlineRenderer(int maxImagePixelWidth) : Markdig.Renderers.Wpf.Inlines.LinkInlineRenderer
    {
      private readonly int _maxImagePixelWidth = maxImagePixelWidth;

      protected override void Write(WpfRenderer renderer, Markdig.Syntax.Inlines.LinkInline link)
      {
        // A dynamic URL, when one is provided, takes precedence over the parsed one. Non-images
        // and images with relative URLs go to the base renderer, as do images whose control
        // creation throws.
        var url = link.GetDynamicUrl?.Invoke() ?? link.Url;
        if (link?.IsImage == true &&
            Uri.IsWellFormedUriString(url, UriKind.Absolute))
        {
          try
          {
            var image = new PixelLimitImage(url, _maxImagePixelWidth);
            image.SetResourceReference(StyleProperty, Styles.ImageStyleKey);
            renderer.WriteInline(new InlineUIContainer(image));
          }
          catch
          {
            base.Write(renderer, link);
          }
        }
        else
        {
          base.Write(renderer, link);
        }
      }
    }

    private class PixelLimitImage : Image
    {
      public string UriSourceForDecode { get; set; }

      public int? MaxPixelWidth { get; set; }

      public PixelLimitImage(string uriSourceForDecode, int maxPixelWidth)
      {
        // The image decodes on Loaded rather than in the constructor, and Unloaded detaches both
        // handlers, so a later reload does not decode again.
        Loaded += PixelLimitImage_Loaded;
        Unloaded += PixelLimitImage_Unloaded;
        UriSourceForDecode = uriSourceForDecode;
        MaxPixelWidth = maxPixelWidth;
      }

      private async void PixelLimitImage_Loaded(object sender, RoutedEventArgs e)
      {
        await DecodeImage();
      }

      private void PixelLimitImage_Unloaded(object sender, RoutedEventArgs e)
      {
        Loaded -= PixelLimitImage_Loaded;
        Unloaded -= PixelLimitImage_Unloaded;
        // Drops the bitmap reference, then collects, waits for finalizers and collects again, so
        // objects freed through finalization in the first pass are reclaimed in the second.
        Source = null;

        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
      }

      private async Task DecodeImage()
      {
        try
        {
          if (string.IsNullOrWhiteSpace(UriSourceForDecode))
          {
            return;
          }

          // GetStreamFromUri returns null for a non-absolute address, and in that case Source
          // stays unset.
          using var stream = await GetStreamFromUri(UriSourceForDecode);
          if (stream is null)
          {
            return;
          }

          var bitmapImage = CreateBitmapImage(stream);
          // With the default cap of 1000 and an image 2400 pixels wide, the first decode reports
          // 2400. The stream, which the first decode read to the end, is rewound and decoded again
          // with DecodePixelWidth 1000, and the height is scaled to keep the aspect ratio.
          if (MaxPixelWidth is not null && bitmapImage.PixelWidth > MaxPixelWidth)
          {
            stream.Seek(0, SeekOrigin.Begin);
            bitmapImage = CreateBitmapImage(stream, MaxPixelWidth.Value);
          }
          Source = bitmapImage;
        }
        catch
        {
          // A failure in either the download or the decode falls back to letting BitmapImage load
          // the address itself, without the width cap.
          Source = new BitmapImage(new Uri(UriSourceForDecode, UriKind.RelativeOrAbsolute));
        }
      }

      private async Task<Stream> GetStreamFromUri(string uri)
      {
        if (!Uri.IsWellFormedUriString(uri, UriKind.Absolute))
        {
          return null;
        }

        byte[] bytes = null;
        using var wc = new WebClient();
        bytes = await wc.DownloadDataTaskAsync(uri);
        return new MemoryStream(bytes);
      }

      private BitmapImage CreateBitmapImage(Stream stream, int decodePixelWidth = 0)
      {
        var bitmap = new BitmapImage();
        bitmap.BeginInit();
        // OnLoad decodes fully during EndInit, so the stream can be disposed when DecodeImage
        // returns; a decodePixelWidth of 0 keeps the native width.
        bitmap.CacheOption = BitmapCacheOption.OnLoad;
        bitmap.DecodePixelWidth = decodePixelWidth;
        bitmap.StreamSource = stream;
        bitmap.EndInit();

        // Always call Freeze for performance.
        if (bitmap.CanFreeze)
        {
          // A frozen bitmap can no longer be modified and can be used from other threads.
          bitmap.Freeze();
        }

        return bitmap;
      }
    }
  }
}
