/*
 * Window that hosts a view model in contentControl and forwards navigation input to it: the back
 * and forward mouse buttons and Backspace (with Shift for redo) become undo or redo actions, and
 * F5 asks for a refresh. Each action is dropped when the hosted content is not a
 * ManagerViewModelBase. Window_Loaded starts the fade-in storyboard from the window resources.
 */
using ObleMex.Core.Presentation.ViewModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace ObleMex.View
{
  public partial class FloatingWindow : Window
  {
    public bool IsDocking { set; get; }

    public FloatingWindow()
    {
      InitializeComponent();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      var storyboard = Resources["FadeInContentAnim"] as Storyboard;
      // The null-conditional call skips the animation when the resource is missing or is not a
      // Storyboard.
      storyboard?.Begin();
    }

    #region Undo & Redo Configuration

    private void Window_MouseDown (object sender, MouseButtonEventArgs e)
    {
      // 뒤로가기 - 마우스 버튼
      if (e.XButton1 == MouseButtonState.Pressed)
      {
        SendUndoActionToMonitoring(UndoAction.Undo);
      }
      // 앞으로가기 - 마우스 버튼
      else if (e.XButton2 == MouseButtonState.Pressed)
      {
        SendUndoActionToMonitoring(UndoAction.Redo);
      }
    }

    private void Window_KeyDown (object sender, KeyEventArgs e)
    {
      // 뒤로가기 (Keyboard BackSpace Down)
      if (e.Key == Key.Back)
      {
        // Only the left Shift key is checked, so right Shift with Backspace still sends Undo.
        if (Keyboard.IsKeyDown(Key.LeftShift))
          SendUndoActionToMonitoring(UndoAction.Redo);
        else
          SendUndoActionToMonitoring(UndoAction.Undo);
        return;
      }

      // Refresh (F5)
      if (e.Key == Key.F5)
      {
        var monitoringViewModel = this.contentControl.Content as ManagerViewModelBase;
        monitoringViewModel?.OnRefresh();
      }
    }

    private void SendUndoActionToMonitoring (UndoAction action)
    {
      var monitoringViewModel = this.contentControl.Content as ManagerViewModelBase;
      monitoringViewModel?.OnUndoAction(action);
    }
    #endregion
  }
}
