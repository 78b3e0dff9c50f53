/*
 * Starts the WPF desktop client. It runs the update check first and then allows only one running
 * instance per entry-assembly name. It sets up error reporting, culture, browser and popup
 * settings, and certificate validation, then builds the dependency container and starts the core
 * application. On exit it cleans up the core, logging, error reporting and the instance lock, and
 * then ends the process. Exceptions from WPF, background threads, unobserved tasks and messenger
 * broadcasts all go through one reporting method.
 */
using ChromeTabs;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using Sentry;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Markup;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Infrastructure;
using ObleMex.Core.Infrastructure.Service.Interface;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Service;
using ObleMex.Update;

namespace ObleMex
{
    public partial class App : Application
    {
        /// <summary>
        /// Held for the whole process lifetime and released in Release; only the first instance
        /// creates it as owner.
        /// </summary>
        private Mutex _mutex;
        /// <summary>
        /// Handle returned by SentrySdk.Init; disposing it in Release happens before the process is
        /// forced to exit.
        /// </summary>
        private IDisposable _sentryObject;

        /// <summary>
        /// Runs before any instance member, so the log folder and log4net are ready before the
        /// first log call.
        /// </summary>
        static App()
        {
            ConfigureLogging();
        }

        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // While the update check runs, a window that opens and then closes does not end the
            // application.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // When this returns true, startup stops here and the main application is never run.
            bool shouldExit = await AppUpdateService.InitializeAsync();

            if (shouldExit)
            {
                return;
            }

            // Switched back before the main UI is created, so closing the last window ends the
            // process as usual.
            ShutdownMode = ShutdownMode.OnLastWindowClose;
            RunApplication();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            try
            {
                // Each cleanup step shares one catch, so a failure here skips LogManager.Shutdown
                // but still reaches Release below.
                CoreApp.Current.CleanUp();

                LogManager.Shutdown();
            }
            catch
            {
                // ignored
            }

            try
            {
                Release();
            }
            catch
            {
                // ignored
            }
        }

        private static void ConfigureLogging()
        {
            var logPath = Path.Combine(CoreApp.AppDataPath, "log");
            if (!Directory.Exists(logPath))
            {
                Directory.CreateDirectory(logPath);
            }

            // The trailing separator lets the configuration append a file name straight onto the
            // LogPath property, and it is set before XmlConfigurator reads the application
            // configuration.
            GlobalContext.Properties["LogPath"] = logPath + Path.DirectorySeparatorChar;
            log4net.Config.XmlConfigurator.Configure();
        }

        private void RunApplication()
        {
            var appName = Assembly.GetEntryAssembly().GetName().Name;

            // The name is the entry assembly's name, so a second launch of the same executable
            // finds the mutex already taken and gets isCreatedNew false.
            _mutex = new Mutex(true, appName, out bool isCreatedNew);

            if (isCreatedNew)
            {
                SetAddRemoveProgramsIcon();
                Setup();
            }
            else
            {
                Shutdown();
            }
        }

        private void SetAddRemoveProgramsIcon()
        {
        }

        private void Setup()
        {
            // Sentry is initialized first so that failures in the later setup steps can be
            // reported.
            InitializeSentry();
            InitializeExceptionHandler();
            SetLocalization();
            SetWebBrowserDPI();
            SetPopupAlignment();
            ServicePointManager.ServerCertificateValidationCallback += CertCallback;

            UIThreadHelper.Initialize();

            var services = new ServiceCollection();
            services.AddSingleton<INavigationService, NavigationService>();
            services.AddSingleton<IAlertService, AlertService>();
            services.AddSingleton<ISoundService, SoundService>();
            
            CoreApp.Current.RegisterCoreServices(services);
            CoreApp.Current.RegisterViewModels(services);

            var serviceProvider = services.BuildServiceProvider();

            // The provider is handed to Ioc.Default before CoreApp.Start runs, so the container is
            // configured before the core starts.
            Ioc.Default.ConfigureServices(serviceProvider);

            CoreApp.Current.Start();

            // Exceptions broadcast through the messenger are reported as non-fatal and carry their
            // extra text along.
            WeakReferenceMessenger.Default.Register<ExceptionMessage>(this, (r, message) =>
            {
                SendExceptionToSentry(message.Exception, false, message.AdditionalInfo);
            });
        }

        private void InitializeSentry()
        {
            _sentryObject = SentrySdk.Init(o =>
            {
                o.Dsn = ConfigurationManager.AppSettings.Get("sentry_dsn");
                o.Release = CoreApp.Version;
                o.Environment = CoreApp.Environment.ToString();
            });
        }

        private void InitializeExceptionHandler()
        {
            // wpf exception
            DispatcherUnhandledException += (s, e) =>
            {
                SendExceptionToSentry(e.Exception, true);

                ShowExceptionMessage(e.Exception);

                // Marking it handled stops WPF's default crash, and the explicit Shutdown then
                // closes the application in an orderly way.
                e.Handled = true;
                Shutdown();
            };

            // background exception
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                var ex = e.ExceptionObject as Exception;
                SendExceptionToSentry(ex, true);
                
                // Unlike dispatcher exceptions, this event cannot stop the process from
                // terminating, so only reporting and the message are done here.
                ShowExceptionMessage(ex);
            };

            // task exception
            TaskScheduler.UnobservedTaskException += (s, e) =>
            {
                // Marking the task exception as observed keeps the runtime's escalation policy
                // from treating it as an unhandled crash.
                e.SetObserved();
                
                SendExceptionToSentry(e.Exception, false);
            };
        }

        /// <summary>
        /// Because of these Conditional attributes, calls to this method are removed at compile
        /// time unless one of the listed symbols is defined.
        /// </summary>
        [Conditional("RELEASE")]
        [Conditional("QA1")]
        [Conditional("QA2")]
        [Conditional("QA3")]
        [Conditional("QA4")]
        private void SendExceptionToSentry(Exception exception, bool isFatal, string additionalInfo = null)
        {
            var userSettingService = ViewModelLocator.GetInstance<IUserSettingsService>();
            var currentUser = userSettingService.User?.CurrentUser;

            var sentryEvent = new SentryEvent(exception)
            {
                Level = isFatal ? SentryLevel.Fatal : SentryLevel.Error                
            };

            sentryEvent.SetExtra("OSFullName", OSInfo.FullName);
            if (additionalInfo != null)
            {
                sentryEvent.SetExtra("AdditionalInfo", additionalInfo);
            }

            // User details are attached only when a signed-in user exists, and then include the
            // manager type and the current view reported by the analytics service.
            if (currentUser != null)
            {
                sentryEvent.User = new SentryUser
                {
                    Id = currentUser.UserId,
                    Username = currentUser.Name,
                    Other = new Dictionary<string, string>
                    {
                        { "ManagerType", userSettingService.User?.ManagerType?.ToString() },
                        { "CurrentView", ViewModelLocator.GetInstance<IAnalyticsService>().CurrentView },
                    }
                };
            }

            SentrySdk.CaptureEvent(sentryEvent);
        }

        private void ShowExceptionMessage(Exception ex)
        {
            var exceptionMessage = new StringBuilder();
            // Shows a fixed text plus the exception message and the inner exception message, which
            // may be an empty line.
            exceptionMessage.AppendLine("오류가 발생하여 프로그램이 종료됩니다.")
                .AppendLine()
                .AppendLine("오류 정보 :")
                .AppendLine(ex.Message)
                .AppendLine(ex.InnerException?.Message);

            MessageBox.Show(exceptionMessage.ToString(), "배달 매니저 오류",
                      MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void SetWebBrowserDPI()
        {
            const string REGISTRY_VALUE_PATH = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_96DPI_PIXEL";

            try
            {
                var webBrowserKey = Registry.CurrentUser.OpenSubKey(REGISTRY_VALUE_PATH, true);
                if (webBrowserKey == null)
                {
                    webBrowserKey = Registry.CurrentUser.CreateSubKey(REGISTRY_VALUE_PATH);
                }

                var execName = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);

                // The value is written only when missing, so an existing per-executable setting is
                // kept.
                var value = webBrowserKey.GetValue(execName);
                if (value == null)
                {
                    webBrowserKey.SetValue(execName, "1", RegistryValueKind.DWord);
                }

                webBrowserKey.Close();
            }
            catch (Exception ex)
            {
                // A registry failure is reported as non-fatal, and startup continues.
                SendExceptionToSentry(ex, false);
            }
        }

        private static void SetPopupAlignment()
        {
            // When Windows is set to drop menus right-aligned, the private static field behind
            // this property is forced to false so popups align the default way for the whole
            // process.
            if (SystemParameters.MenuDropAlignment)
            {
                var field = typeof(SystemParameters).GetField("_menuDropAlignment", BindingFlags.NonPublic | BindingFlags.Static);
                
                field.SetValue(null, false);
            }
        }

        private bool CertCallback(object obj, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Certificates without policy errors are accepted right away.
            if (errors == SslPolicyErrors.None)
            {
                return true;
            }

            HttpWebRequest webRequest = obj as HttpWebRequest;
            if (webRequest != null)
            {
                // For HttpWebRequest senders the request host is compared with the host of the
                // configured server_url; any other sender is rejected below.
                var server = ConfigurationManager.AppSettings.Get("server_url");

                Uri url = new Uri(server);
                
                return errors == SslPolicyErrors.None && url.Host == webRequest.RequestUri.Host;
            }

            return false;
        }

        private void SetLocalization()
        {
            var cultureInfo = new CultureInfo("ko-KR");

            // convert culture datetime format pattern to 4 digit year
            cultureInfo.DateTimeFormat.ShortDatePattern = "yyyy-MM-dd";

            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Core.Properties.Resources.Culture = cultureInfo;

            // Sets the default Language of every FrameworkElement so that bindings format with
            // this culture; WPF allows this metadata override only once per type.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                                                               new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(cultureInfo.IetfLanguageTag)));
        }

        private void Release()
        {
            _sentryObject?.Dispose();

            if (_mutex != null)
            {
                // ReleaseMutex is called before Close, and Environment.Exit then ends the process
                // even if other foreground threads are still running.
                _mutex.ReleaseMutex();
                _mutex.Close();
            }
            
            System.Environment.Exit(System.Environment.ExitCode);
        }
    }
}
