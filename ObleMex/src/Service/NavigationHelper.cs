using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.Service
{
    /// <summary>
    /// The parts of the navigation that need no WPF types: which class called the navigation
    /// service, and which view and view model names a <see cref="ViewModelType"/> stands for.
    /// </summary>
    public static class NavigationHelper
    {
        private const string ViewSuffix = "View";
        private const string ViewModelSuffix = "ViewModel";

        /// <summary>
        /// The class whose method called the service: the first frame of the stack that is not
        /// declared in <paramref name="serviceType"/>, taken out of the compiler-generated classes of
        /// lambdas and async methods. Gives <paramref name="serviceType"/> itself when no such frame
        /// exists, so the result is never null.
        /// </summary>
        public static Type GetCallerType(StackTrace stackTrace, Type serviceType)
        {
            foreach (var frame in stackTrace.GetFrames() ?? new StackFrame[0])
            {
                var declaringType = frame.GetMethod()?.DeclaringType;
                if (declaringType == null)
                {
                    continue;
                }

                var callerType = GetOuterType(declaringType);
                if (callerType != serviceType)
                {
                    return callerType;
                }
            }

            return serviceType;
        }

        /// <summary>
        /// The user-written class around a compiler-generated one (closure, lambda cache, async
        /// state machine, iterator); any other class is returned as it is.
        /// </summary>
        public static Type GetOuterType(Type type)
        {
            while (type.DeclaringType != null
                   && (type.IsDefined(typeof(CompilerGeneratedAttribute), false) || type.Name.StartsWith("<")))
            {
                type = type.DeclaringType;
            }

            return type;
        }

        /// <summary>
        /// The class name of the view of a screen: &lt;Name&gt;View, except the main window, the
        /// monitoring page (a tab view) and the scheduler creation (the scheduler view).
        /// </summary>
        public static string GetViewName(ViewModelType type)
        {
            switch (type)
            {
                case ViewModelType.Main:
                    return "MainWindow";
                case ViewModelType.Monitoring:
                    return "MonitoringTabView";
                case ViewModelType.McashAdjustmentSchedulerCreate:
                    return "McashAdjustmentView";
                default:
                    return type + ViewSuffix;
            }
        }

        /// <summary>
        /// The class name of the view model of a screen: the view attribute's view model type when
        /// it names one, otherwise the screen's own, followed by "ViewModel".
        /// </summary>
        public static string GetViewModelName(ViewModelType type, ViewModelType? attributeType)
        {
            var viewModelType = attributeType.HasValue && attributeType.Value != ViewModelType.Instance ? attributeType.Value : type;

            return viewModelType + ViewModelSuffix;
        }

        /// <summary>
        /// The first class of <paramref name="assembly"/> named <paramref name="name"/> that is
        /// <typeparamref name="T"/> or derives from it; null when there is none.
        /// </summary>
        public static Type FindType<T>(Assembly assembly, string name)
        {
            return assembly.GetTypes().FirstOrDefault(t => t.Name == name && !t.IsAbstract && typeof(T).IsAssignableFrom(t));
        }
    }
}
