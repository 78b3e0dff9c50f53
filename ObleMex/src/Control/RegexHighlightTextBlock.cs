/*
 * Splits Text into runs so every stretch matched by RegexPattern is shown with HighlightStyle and
 * the stretches between matches stay plain. A rebuild runs when RegexPattern or HighlightStyle
 * changes through OnChangedValue, when Text changes through a value-changed handler on the Text
 * property descriptor, and on Loaded. Each rebuild clears Inlines and appends runs in match order,
 * with _isCreating set while it runs.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ObleMex.Core.Application.Util;
using Application = System.Windows.Application;

namespace ObleMex.Control
{
    public class RegexHighlightTextBlock : TextBlock
    {
        #region Fields

        /// <summary>
        /// True only while CreateHighlightingText is rebuilding Inlines, so a rebuild started
        /// during that time returns at once instead of nesting.
        /// </summary>
        bool _isCreating;

        #endregion

        #region DependencyProperies

        public string RegexPattern
        {
            get { return (string)GetValue(RegexPatternProperty); }
            set { SetValue(RegexPatternProperty, value); }
        }

        public static readonly DependencyProperty RegexPatternProperty =
            DependencyProperty.Register("RegexPattern", typeof(string), typeof(RegexHighlightTextBlock),
                new UIPropertyMetadata(OnChangedValue));

        public Style HighlightStyle
        {
            get { return (Style)GetValue(HighlightStyleProperty); }
            set { SetValue(HighlightStyleProperty, value); }
        }

        public static readonly DependencyProperty HighlightStyleProperty =
             DependencyProperty.Register("HighlightStyle", typeof(Style), typeof(RegexHighlightTextBlock), new UIPropertyMetadata(null, OnChangedValue));

        #endregion

        #region DependencyProperyCallback

        static void OnChangedValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RegexHighlightTextBlock)?.CreateHighlightingText();
        }
        #endregion

        #region Initialize

        readonly DependencyPropertyDescriptor _textPropertyDescriptor =
           DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock));

        readonly EventHandler _textChangedHandler;

        public RegexHighlightTextBlock()
        {
            // Text has no change callback of its own here, so a value-changed handler on the
            // descriptor rebuilds the highlighting whenever Text changes while the control is in use.
            _textChangedHandler = (sender, args) => { CreateHighlightingText(); };
            this._textPropertyDescriptor.AddValueChanged(this, _textChangedHandler);
            Loaded += (sender, args) =>
            {
                // Removing before adding keeps exactly one registration when the control is
                // loaded, including when the one made in the constructor is still attached.
                this._textPropertyDescriptor.RemoveValueChanged(this, _textChangedHandler);
                this._textPropertyDescriptor.AddValueChanged(this, _textChangedHandler);
                CreateHighlightingText();
            };
            // Detaching here stops Text changes from rebuilding while the control is unloaded, and
            // Loaded attaches the handler again.
            Unloaded += (sender, args) => this._textPropertyDescriptor.RemoveValueChanged(this, _textChangedHandler);
        }

        void CreateHighlightingText()
        {
            // A null pattern, one that fails IsValidRegex, or blank Text leaves Inlines as they
            // are.
            if (_isCreating || string.IsNullOrWhiteSpace(Text) || RegexPattern?.IsValidRegex() != true)
                return;

            MatchCollection matchCollection = new Regex(RegexPattern).Matches(Text);
            var prevMatchEnd = 0;
            var text = Text;

            // With no match the existing Inlines are kept, since this return comes before Clear.
            if (matchCollection.Count <= 0) return;
            _isCreating = true;

            this.Inlines.Clear();
            foreach (Match match in matchCollection)
            {
                // Plain run for the text between the previous match end and this match; for Text
                // "ab12cd" and pattern \d+ this yields "ab", then the styled "12", then "cd" from
                // the tail step below.
                if (match.Index > prevMatchEnd)
                    this.Inlines.Add(new Run { Text = text.Substring(prevMatchEnd, match.Index - prevMatchEnd) });
                var run = new Run { Text = match.Value };
                run.Style = this.HighlightStyle;

                this.Inlines.Add(run);
                prevMatchEnd = match.Index + match.Length;
            }

            if (prevMatchEnd < text.Length)
                this.Inlines.Add(new Run { Text = text.Substring(prevMatchEnd, text.Length - prevMatchEnd) });

            _isCreating = false;
        }

        #endregion
    }
}
