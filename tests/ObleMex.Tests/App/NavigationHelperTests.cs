/*
 * Checks how NavigationHelper finds the class that asked for navigation, given a stack trace and
 * its own type, and how it names a screen's view and view model from a ViewModelType. The two
 * private methods call GetCallerType from inside a lambda and after an await. There the current
 * frame sits in nested types the language creates for the lambda and for the async state machine,
 * yet the class around them is expected back.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Service;
using Xunit;

namespace ObleMex.Tests.App
{
    /// <summary>
    /// How the navigation service names the caller (the token of its reply messages) and the view
    /// and view model of a screen.
    /// </summary>
    public class NavigationHelperTests
    {
        private Type CallerFromLambda()
        {
            // The stack trace is taken inside the lambda body, so its top frame is the lambda's
            // own method rather than CallerFromLambda.
            Func<Type> navigate = () => NavigationHelper.GetCallerType(new StackTrace(), typeof(NavigationHelper));
            return navigate();
        }

        private async Task<Type> CallerFromAsyncMethod()
        {
            // Task.Yield makes the rest run as a resumed continuation, so the stack trace comes
            // from the async state machine's later step, not from the method's first synchronous
            // part.
            await Task.Yield();
            return NavigationHelper.GetCallerType(new StackTrace(), typeof(NavigationHelper));
        }

        [Fact]
        public async Task ScreenIsNamedAndCallerIsTheClassAroundLambdasAndAsyncMethods()
        {
            Assert.Equal(typeof(NavigationHelperTests), CallerFromLambda());
            Assert.Equal(typeof(NavigationHelperTests), await CallerFromAsyncMethod());
            // Names are not always the enum name plus a suffix. Monitoring maps to
            // MonitoringTabView, and the scheduler create screen shares McashAdjustmentView. The
            // view model follows the second argument, except that with Instance the first one
            // names it.
            Assert.Equal("MonitoringTabView", NavigationHelper.GetViewName(ViewModelType.Monitoring));
            Assert.Equal("McashAdjustmentView", NavigationHelper.GetViewName(ViewModelType.McashAdjustmentSchedulerCreate));
            Assert.Equal("McashAdjustmentViewModel", NavigationHelper.GetViewModelName(ViewModelType.McashAdjustmentSchedulerCreate, ViewModelType.McashAdjustment));
            Assert.Equal("AgentMonitoringViewModel", NavigationHelper.GetViewModelName(ViewModelType.AgentMonitoring, ViewModelType.Instance));
        }
    }
}
