/*
 * Adds input rules to WPF TextBoxes through attached properties. TextInputType selects a mode that
 * wires typing, key and paste handlers to reject characters outside the mode's regex. For numeric
 * modes it also wires a TextChanged handler that rewrites the text: masking and grouping card
 * numbers, clearing zero for NoneZeroNumber and inserting thousands separators for
 * NumberWithComma. Separate properties add a paste error tooltip, Shift+Enter newlines and a
 * length cap. Handlers are static and read the mode from the sender on each event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WPF = System.Windows.Controls;

namespace ObleMex.Helper
{
    public class TextBoxHelper
    {
        /// <summary>
        /// The first three patterns each match a disallowed character, so a match means reject; the
        /// last must match the whole text, accepting 1234 or 1,234,567 but not 12,34.
        /// </summary>
        private const string PATTERN_NUMBER = "[^0-9]+"; // 숫자
        private const string PATTERN_ID = "[^a-z0-9_]";
        private const string PATTERN_HANGUL_ENGLISH = "[^a-zA-Z가-힣]"; // 한글.영문
        private const string PATTERN_DIGIT_GROUPING = @"^(?:\d+|\d{1,3}(,\d{3})*)$";


        public static readonly DependencyProperty TextInputTypeProperty =
            DependencyProperty.RegisterAttached("TextInputType", typeof(TextInputType), typeof(TextBoxHelper),
                new FrameworkPropertyMetadata(ChangedTextInputTypeProperty));

        public static void SetTextInputType(DependencyObject obj, TextInputType value)
        {
            obj.SetValue(TextInputTypeProperty, value);
        }

        public static TextInputType GetTextInputType(DependencyObject obj)
        {
            return (TextInputType)obj.GetValue(TextInputTypeProperty);
        }

        /// <summary>
        /// When true, OnPaste shows the invalid-input tooltip after cancelling a paste.
        /// </summary>
        public static readonly DependencyProperty ShowPasteErrorTooltipProperty =
            DependencyProperty.RegisterAttached("ShowPasteErrorTooltip", typeof(bool), typeof(TextBoxHelper), new PropertyMetadata(false));

        public static bool GetShowPasteErrorTooltip(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowPasteErrorTooltipProperty);
        }

        public static void SetShowPasteErrorTooltip(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowPasteErrorTooltipProperty, value);
        }

        /// <summary>
        /// Every handler is removed before the new mode is applied, so changing modes never leaves
        /// an old handler attached or attaches one twice.
        /// </summary>
        private static void ChangedTextInputTypeProperty(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var textInputType = (TextInputType)e.NewValue;

            if (obj is WPF.TextBox textBox)
            {
                textBox.PreviewTextInput -= TextBox_PreviewTextInput;
                textBox.TextChanged -= TextBox_TextChanged;
                textBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
                DataObject.RemovePastingHandler(textBox, OnPaste);

                switch (textInputType)
                {
                    // Normal returns right after the removal and leaves the box unfiltered.
                    case TextInputType.Normal:
                        return;
                    case TextInputType.HangulEnglish:
                        break;
                    default:
                        // All other modes turn the input method editor off; HangulEnglish keeps
                        // it, since its pattern admits Hangul syllables.
                        InputMethod.SetIsInputMethodEnabled(textBox, false);
                        break;
                }

                textBox.PreviewTextInput += TextBox_PreviewTextInput;
                textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
                DataObject.AddPastingHandler(textBox, OnPaste);

                // Phone, ID and HangulEnglish are only filtered; the remaining modes also get the
                // reformatting TextChanged handler.
                if (textInputType != TextInputType.Phone
                    && textInputType != TextInputType.ID
                    && textInputType != TextInputType.HangulEnglish)
                {
                    textBox.TextChanged += TextBox_TextChanged;
                }
            }
        }

        /// <summary>
        /// Rejects typed text containing any character the mode's pattern flags: ID allows a to z,
        /// digits and underscore, HangulEnglish allows Latin letters and Hangul syllables, and
        /// every other mode allows digits only.
        /// </summary>
        private static void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = sender as WPF.TextBox;
            var textInputType = TextBoxHelper.GetTextInputType(textBox);

            string pattern = null;
            switch (textInputType)
            {
                case TextInputType.ID:
                    pattern = PATTERN_ID;
                    break;
                case TextInputType.HangulEnglish:
                    pattern = PATTERN_HANGUL_ENGLISH;
                    break;
                default:
                    pattern = PATTERN_NUMBER;
                    break;
            }

            // Card digits may only be typed with the caret at the end, because TextChanged
            // rebuilds the whole masked, separated string from the characters in order.
            if (textInputType == TextInputType.CardNumber && textBox.SelectionStart < textBox.Text.Length)
            {
                e.Handled = true;
                return;
            }

            Regex re = new Regex(pattern);
            e.Handled = re.IsMatch(e.Text);
        }

        /// <summary>
        /// An assignment that changes Text runs this handler again, so each formatting step must
        /// give the same result when applied to its own output, as the card and comma formats do.
        /// </summary>
        private static void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as WPF.TextBox;
            var textInputType = TextBoxHelper.GetTextInputType(textBox);
            if (textInputType == TextInputType.CardNumber)
            {
                var CARD_NUMBER_SEPARATOR = "-";
                var REPLACE_CHAR = '*';
                var START_REPLACE_CHARACTER_NUMBER = 7;
                var END_REPLACE_CHARACTER_NUMBER = 12;
                // Separators are stripped so the count covers digits and mask characters only.
                var cardNumberText = textBox.Text.Replace(CARD_NUMBER_SEPARATOR, string.Empty);
                // More than 16 counted characters removes the final character; that assignment
                // reruns this handler, which then formats the shorter text.
                if (cardNumberText.Length > 16)
                {
                    var removeTargetIndex = textBox.Text.Length - 1;
                    textBox.Text = textBox.Text.Substring(0, removeTargetIndex);
                    textBox.SelectionStart = textBox.Text.Length;
                    return;
                }

                if (cardNumberText.Length >= 4)
                {
                    var newCardNumberTextMaker = new StringBuilder();
                    var newStringNumbers = cardNumberText.ToArray();
                    for (var i = 0; i < newStringNumbers.Length; i++)
                    {
                        var child = newStringNumbers[i];
                        var index = i + 1;
                        // Positions 7 to 12, counted from 1, become *, and a - follows every
                        // fourth character except the last. So 1234567890123456 becomes
                        // 1234-56**-****-3456 and 1234567 becomes 1234-56*; fewer than 4
                        // characters stay as typed.
                        if (index >= START_REPLACE_CHARACTER_NUMBER && index <= END_REPLACE_CHARACTER_NUMBER)
                        {
                            newCardNumberTextMaker.Append(REPLACE_CHAR);
                        }
                        else
                        {
                            newCardNumberTextMaker.Append(child);
                        }

                        if (i > 0 && index % 4 == 0 && index < newStringNumbers.Length)
                        {
                            newCardNumberTextMaker.Append(CARD_NUMBER_SEPARATOR);
                        }
                    }
                    textBox.Text = newCardNumberTextMaker.ToString();
                    // The caret is put at the end, keeping further typing where PreviewTextInput
                    // allows it.
                    textBox.SelectionStart = textBox.Text.Length;
                    return;
                }
            }
            else
            {
                // Commas are removed before parsing, so text already formatted by NumberWithComma
                // parses again.
                var textWithoutCommas = textBox.Text.Replace(",", string.Empty);

                // 빈 문자열이면 null
                if (textBox.Text == string.Empty)
                {
                    textBox.Text = null;
                    return;
                }

                // 숫자타입의 값일 경우
                if (int.TryParse(textWithoutCommas, out int result))
                {
                    // 0 포함 정수는 0으로 리셋
                    if (textInputType == TextInputType.NoneZeroNumber && result == 0)
                    {
                        textBox.Text = null;
                        return;
                    }

                    // nnn,nnn,nnn 포맷
                    if (textInputType == TextInputType.NumberWithComma)
                    {
                        // Uses the current culture's group separator with no decimals, so 1234567
                        // becomes 1,234,567 under a comma-grouping culture.
                        textBox.Text = result.ToString("n0");
                        textBox.SelectionStart = textBox.Text.Length;
                    }
                }
            }
        }

        private static void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked in every mode that wires this handler, that is, all modes except
            // Normal.
            e.Handled = e.Key == Key.Space;

            // A card number can only be shortened from the end. Deleting mid-text would shift
            // digits across the mask and separators.
            var textBox = sender as WPF.TextBox;
            if ((e.Key == Key.Back || e.Key == Key.Delete)
                && TextBoxHelper.GetTextInputType(textBox) == TextInputType.CardNumber
                && textBox.SelectionStart + textBox.SelectionLength < textBox.Text.Length)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Lets a paste through only when the clipboard holds a string the mode accepts; anything
        /// else, including non-text data, cancels the paste.
        /// </summary>
        private static void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            var textBox = sender as WPF.TextBox;
            var textInputType = TextBoxHelper.GetTextInputType(textBox);
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var clipboardText = e.DataObject.GetData(typeof(string)) as string;

                string pattern = null;
                switch (textInputType)
                {
                    case TextInputType.ID:
                        pattern = PATTERN_ID;
                        break;
                    case TextInputType.HangulEnglish:
                        pattern = PATTERN_HANGUL_ENGLISH;
                        break;
                    case TextInputType.NumberWithComma:
                        pattern = PATTERN_DIGIT_GROUPING;
                        break;
                    default:
                        pattern = PATTERN_NUMBER;
                        break;
                }

                var re = new Regex(pattern);

                // NumberWithComma uses the whole-text grouping pattern, so a match allows the
                // paste; other modes use a reject pattern, so no match allows it. For example,
                // 1,234 passes and 12,34 is cancelled.
                if (textInputType == TextInputType.NumberWithComma && re.IsMatch(clipboardText) || textInputType != TextInputType.NumberWithComma && !re.IsMatch(clipboardText))
                {
                    return;
                }
            }

            e.CancelCommand();

            // tooltip 띄움
            if (GetShowPasteErrorTooltip(textBox))
                ShowTooltip(textBox, Core.Properties.Resources.invalid_input_message);
        }

        /// <summary>
        /// Replaces the box's ToolTip with an open one placed above it. A two-second
        /// DispatcherTimer then closes it, clears ToolTip and stops itself after its first tick.
        /// </summary>
        private static void ShowTooltip(WPF.TextBox textBox, string message)
        {
            var tooltip = new ToolTip
            {
                Content = message,
                IsOpen = true,
                PlacementTarget = textBox,
                FontSize = 11,
                Placement = System.Windows.Controls.Primitives.PlacementMode.Top
            };
            textBox.ToolTip = tooltip;

            // 툴팁 삭제용 타이머
            var timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(2)
            };

            timer.Tick += delegate
            {
                tooltip.IsOpen = false;
                textBox.ToolTip = null;
                timer.Stop();
            };
            timer.Start();
        }

        /// <summary>
        /// Shift + enter 누를 시 개행
        /// </summary>
        public static readonly DependencyProperty ShiftEnterForNewLineProperty =
           DependencyProperty.RegisterAttached("ShiftEnterForNewLine", typeof(bool), typeof(TextBoxHelper),
               new UIPropertyMetadata(false, OnChangeShiftEnterForNewLine));

        public static bool GetShiftEnterForNewLine(DependencyObject obj) { return (bool)obj.GetValue(ShiftEnterForNewLineProperty); }

        public static void SetShiftEnterForNewLine(DependencyObject obj, bool value) { obj.SetValue(ShiftEnterForNewLineProperty, value); }

        /// <summary>
        /// Only a change from false to true subscribes OnKeyDown, and only true to false
        /// unsubscribes it, so the handler is attached at most once per box.
        /// </summary>
        private static void OnChangeShiftEnterForNewLine(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is WPF.TextBox)
            {
                var tb = obj as WPF.TextBox;
                var oldValue = (System.Boolean)e.OldValue;
                var newValue = (System.Boolean)e.NewValue;
                if (!oldValue && newValue)
                {
                    tb.KeyDown += OnKeyDown;
                }
                else if (oldValue && !newValue)
                {
                    tb.KeyDown -= OnKeyDown;
                }
            }
        }

        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            var tb = sender as WPF.TextBox;
            // Only the left Shift key is checked. The caret index is read before Text is replaced
            // and restored one past the newline, so caret 3 in abcdef gives abc, newline, def with
            // the caret at 4.
            if (e.Key == Key.Enter && Keyboard.IsKeyDown(Key.LeftShift))
            {
                var cursor = tb.CaretIndex;
                tb.Text = tb.Text.Insert(tb.CaretIndex, "\n");
                tb.CaretIndex = cursor + 1;
            }
        }

        /// <summary>
        /// 최대 길이
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.RegisterAttached("MaxLength", typeof(int), typeof(TextBoxHelper),
            new FrameworkPropertyMetadata(ChangedMaxLengthProperty));

        public static void SetMaxLength(DependencyObject obj, int value) { obj.SetValue(MaxLengthProperty, value); }

        public static int GetMaxLength(DependencyObject obj) { return (int)obj.GetValue(MaxLengthProperty); }

        /// <summary>
        /// Removing before adding keeps exactly one TextLengthChanged subscription, however often
        /// MaxLength changes.
        /// </summary>
        private static void ChangedMaxLengthProperty(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if ((obj as WPF.TextBox) is WPF.TextBox textBox)
            {
                textBox.TextChanged -= new TextChangedEventHandler(TextBox_TextLengthChanged);
                textBox.TextChanged += new TextChangedEventHandler(TextBox_TextLengthChanged);
            }
        }

        /// <summary>
        /// Cuts text down to its first MaxLength characters, so with MaxLength 5, abcdefg becomes
        /// abcde; the shortened assignment reruns this handler, which then passes the length check.
        /// </summary>
        private static void TextBox_TextLengthChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = (sender as WPF.TextBox);
            var maxLength = GetMaxLength(textBox);

            if (textBox.Text.Length > maxLength)
            {
                textBox.Text = textBox.Text.Remove(maxLength);
                // Moving the caret to the end is queued on the dispatcher, so it runs after the
                // current text change has been processed.
                textBox.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    textBox.SelectionStart = textBox.Text.Length;
                }));
            }
        }
    }
}
