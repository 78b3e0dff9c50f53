/*
 * Formats a TextBox's text and keeps an unformatted copy of it in OriginalText. Text flows in from
 * OnOriginalTextChanged and out from OnTextChanged. With Format set to NumberWithSeparator, each
 * edit is cut down to its digits, parsed as an int and shown with group separators, while
 * OriginalText takes the plain digits. With Format None, Text is left as typed and OriginalText is
 * never updated from it. A Space key is swallowed unless AllowsSpace is set, and a template delete
 * button clears the text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObleMex.Control;

[TemplatePart(Name = ElementDeleteButton, Type = typeof(Button))]
[TemplatePart(Name = ElementContentHost, Type = typeof(ScrollViewer))]
public class FormattableTextBox : TextBox
{
    const string ElementContentHost = "PART_ContentHost";
    const string ElementDeleteButton = "PART_DeleteButton";
    /// <summary>
    /// Matches each character that is not a decimal digit, so the Replace call keeps only digits
    /// and drops minus signs, separators and letters alike.
    /// </summary>
    const string NumberWithSeparatorFilterPattern = @"[^\d]";

    public static readonly DependencyProperty FormatProperty = DependencyProperty.Register(
        nameof(Format),
        typeof(TextFormat),
        typeof(FormattableTextBox),
        new FrameworkPropertyMetadata(TextFormat.None));

    public static readonly DependencyProperty AllowsSpaceProperty = DependencyProperty.Register(
        nameof(AllowsSpace),
        typeof(bool),
        typeof(FormattableTextBox),
        new FrameworkPropertyMetadata(false));

    /// <summary>
    /// Binds two-way by default, so the digits stored here reach the bound source, and any value
    /// set from outside is copied into Text.
    /// </summary>
    public static readonly DependencyProperty OriginalTextProperty = DependencyProperty.Register(
        nameof(OriginalText),
        typeof(string),
        typeof(FormattableTextBox),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnOriginalTextChanged));

    public static readonly DependencyProperty PlaceholderProperty = DependencyProperty.Register(
        nameof(Placeholder),
        typeof(string),
        typeof(FormattableTextBox),
        new FrameworkPropertyMetadata(string.Empty));

    public TextFormat Format
    {
        get => (TextFormat)GetValue(FormatProperty);
        set => SetValue(FormatProperty, value);
    }

    public bool AllowsSpace
    {
        get => (bool)GetValue(AllowsSpaceProperty);
        set => SetValue(AllowsSpaceProperty, value);
    }

    public string OriginalText
    {
        get => (string)GetValue(OriginalTextProperty);
        set => SetValue(OriginalTextProperty, value);
    }

    public string Placeholder
    {
        get => (string)GetValue(PlaceholderProperty);
        set => SetValue(PlaceholderProperty, value);
    }

    static FormattableTextBox()
    {
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FormattableTextBox), new FrameworkPropertyMetadata(typeof(FormattableTextBox)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        if (GetTemplateChild(ElementDeleteButton) is Button button)
        {
            // Clearing Text runs OnTextChanged, so in NumberWithSeparator mode OriginalText is
            // emptied as well; in None mode OriginalText keeps its old value.
            button.Click += (s, e) => Text = string.Empty;
        }
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        if (!AllowsSpace)
        {
            // Marking Space as handled keeps it from reaching text input; this assignment sets
            // Handled for every key while spaces are disallowed.
            e.Handled = e.Key == Key.Space;
        }

        base.OnPreviewKeyDown(e);
    }

    private static void OnOriginalTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormattableTextBox textBox)
        {
            // A null new value gives null here, because the as-cast fails.
            textBox.Text = e.NewValue as string;
        }
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        // Only NumberWithSeparator is reformatted; any other value except None falls through to
        // the base call with the text unchanged.
        if (Format == TextFormat.None)
        {
            base.OnTextChanged(e);
            return;
        }

        if (Format == TextFormat.NumberWithSeparator)
        {
            // For example "1,234a5" becomes "12345".
            var sanitizedText = System.Text.RegularExpressions.Regex.Replace(
                Text,
                NumberWithSeparatorFilterPattern,
                string.Empty);

            // Digit runs beyond the int range, such as ten nines, fail to parse and take the else
            // branch, clearing the box. Assigning OriginalText re-enters this method through
            // OnOriginalTextChanged before the formatted Text below is set, so the formatted
            // string is what remains. "12345" shows as "12,345" under a culture whose group
            // separator is a comma, and the caret moves to the end.
            if (int.TryParse(sanitizedText, out var number))
            {
                OriginalText = number.ToString();
                Text = number.ToString("N0");
                SelectionStart = Text.Length;
            }
            else
            {
                // Empty input and input without digits end here, so both properties become empty
                // and the caret returns to the start.
                OriginalText = string.Empty;
                Text = string.Empty;
                SelectionStart = 0;
            }
        }

        base.OnTextChanged(e);
    }
}
