/*
 * Keeps the committed value in OriginalText apart from the Text being typed. Return or the confirm
 * button commits the value, and Escape or the cancel button puts Text back from OriginalText.
 * Committing writes Text into OriginalText, which binds two-way by default. It then runs
 * ConfirmCommand if CanExecute allows it and leaves editing mode. The edit button sets IsEditing
 * and selects the text. The command's CanExecute drives the box's IsEnabled through a weak event
 * subscription.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObleMex.Control
{
    [TemplatePart(Name = "PART_CancelButton", Type = typeof(System.Windows.Controls.Button))]
    [TemplatePart(Name = "PART_ConfirmButton", Type = typeof(System.Windows.Controls.Button))]
    [TemplatePart(Name = "PART_EditButton", Type = typeof(System.Windows.Controls.Button))]
    public class ConfirmationTextBox : System.Windows.Controls.TextBox
    {
        /// <summary>
        /// Changing this from outside, for example through a binding, overwrites Text and ends
        /// editing unless Text already holds the new value.
        /// </summary>
        public static readonly DependencyProperty OriginalTextProperty = DependencyProperty.Register(
                nameof(OriginalText),
                typeof(string),
                typeof(ConfirmationTextBox),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnChangeOriginalText)));

        public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register(
                nameof(IsEditing),
                typeof(bool),
                typeof(ConfirmationTextBox),
                new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(
                nameof(IsEditable),
                typeof(bool),
                typeof(ConfirmationTextBox),
                new PropertyMetadata(true));

        public static readonly DependencyProperty ConfirmCommandProperty = DependencyProperty.Register(
                nameof(ConfirmCommand),
                typeof(ICommand),
                typeof(ConfirmationTextBox),
                new UIPropertyMetadata(new PropertyChangedCallback(OnCommandChanged)));

        public string OriginalText
        {
            get => (string)GetValue(OriginalTextProperty);
            set => SetValue(OriginalTextProperty, value);
        }

        public bool IsEditing
        {
            get => (bool)GetValue(IsEditingProperty);
            set => SetValue(IsEditingProperty, value);
        }

        public bool IsEditable
        {
            get => (bool)GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        public ICommand ConfirmCommand
        {
            get => (ICommand)GetValue(ConfirmCommandProperty);
            set => SetValue(ConfirmCommandProperty, value);
        }

        static ConfirmationTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConfirmationTextBox), new FrameworkPropertyMetadata(typeof(ConfirmationTextBox)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each button part is optional; a template that lacks one simply gets no handler for
            // it.
            if (GetTemplateChild("PART_CancelButton") is Button cancelButton)
            {
                cancelButton.Click += CancelButton_Click;
            }

            if (GetTemplateChild("PART_ConfirmButton") is Button confirmButton)
            {
                confirmButton.Click += ConfirmButton_Click;
            }

            if (GetTemplateChild("PART_EditButton") is Button editButton)
            {
                editButton.Click += EditingButton_Click;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Return commits and Escape discards; the base TextBox handling runs first.
            if (e.Key == Key.Return)
            {
                Confirm();
            }
            else if (e.Key == Key.Escape)
            {
                Reset();
            }
        }

        private static void OnChangeOriginalText(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // When Confirm sets OriginalText from Text, the two are already equal, so this check
            // stops a commit from calling Reset again.
            if (sender is ConfirmationTextBox textBox && textBox.Text != (string)e.NewValue)
            {
                textBox.Reset();
            }
        }

        private static void OnCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ConfirmationTextBox textBox)
            {
                textBox.OnCommandChanged((ICommand)e.OldValue, (ICommand)e.NewValue);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Reset();
        }

        private void EditingButton_Click(object sender, RoutedEventArgs e)
        {
            IsEditing = true;
            SelectAll();
        }

        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            Confirm();
        }

        private void Confirm()
        {
            // OriginalText is written before the command runs, so a two-way bound source already
            // holds the new text when the command executes.
            OriginalText = Text;
            // CanExecute and Execute are called with a null parameter; a null command skips
            // straight to leaving editing mode.
            if (ConfirmCommand?.CanExecute(null) == true)
            {
                ConfirmCommand.Execute(null);
            }
            IsEditing = false;
        }

        private void Reset()
        {
            Text = OriginalText;
            IsEditing = false;
        }

        private void OnCommandChanged(ICommand oldCommand, ICommand newCommand)
        {
            if (oldCommand != null)
            {
                // The weak event manager lets the command raise CanExecuteChanged without keeping
                // this text box alive.
                CanExecuteChangedEventManager.RemoveHandler(oldCommand, OnCanExecuteChanged);
            }
            if (newCommand != null)
            {
                CanExecuteChangedEventManager.AddHandler(newCommand, OnCanExecuteChanged);
            }
            // Brings IsEnabled in line with the new command at once, without waiting for its next
            // CanExecuteChanged.
            UpdateCanExecute();
        }

        private void OnCanExecuteChanged(object sender, System.EventArgs e)
        {
            UpdateCanExecute();
        }

        private void UpdateCanExecute()
        {
            // With no command, IsEnabled is left at whatever it last was, not reset to true.
            if (ConfirmCommand != null)
            {
                IsEnabled = ConfirmCommand.CanExecute(null);
            }
        }
    }
}
