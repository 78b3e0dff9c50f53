/*
 * Sets up the application's dependency-injection registrations and a few process-wide settings,
 * then starts navigation at the login screen. One lazily created instance is reached through
 * Current. The static members give the per-user data folder, the installed version read through
 * Velopack, and the fixed environment. RegisterCoreServices loads user settings first, passes the
 * version to TorviVex configuration, and registers settings, API clients and services as
 * singletons. RegisterViewModels registers every view model as transient. Start and CleanUp
 * resolve services through ViewModelLocator rather than the service collection, so the registered
 * services must already be reachable there.
 */
using log4net;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Configuration;
using System.IO;
using TorviVex;
using TorviVex.Api;
using TorviVex.Api.Interface;
using TorviVex.Model;
using TorviVex.Model.Order;
using ObleMex.Core.Application.Enums;
using ObleMex.Core.Application.Service;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Infrastructure;
using ObleMex.Core.Infrastructure.Service;
using ObleMex.Core.Infrastructure.Service.GoogleAnalytics;
using ObleMex.Core.Infrastructure.Service.Interface;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Page;
using ObleMex.Core.Presentation.ViewModel.Page.SubPage;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Presentation.ViewModel.Popup.SubPage;
using ConfigEnvironment = ObleMex.Core.Application.Enums.ConfigEnvironment;

namespace ObleMex.Core.Application
{
    public class CoreApp
    {
        /// <summary>
        /// Folder name placed under the local application data directory; AppDataPath appends the
        /// environment name below it.
        /// </summary>
        public const string AppDataFolderName = "ObleMexData";

        private static readonly ILog _logger = LogManager.GetLogger(typeof(CoreApp));

        private static CoreApp _instance;
        /// <summary>
        /// Created on the first access and the same instance returned on every later access.
        /// </summary>
        public static CoreApp Current => _instance ??= new CoreApp();

        public static string AppDataPath
        {
            get
            {
                // System.Environment is written out in full because inside this class the bare
                // name Environment refers to the static property declared below.
                var baseDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                // With Environment fixed at RELEASE, the path on Windows ends in
                // AppData\Local\ObleMexData\RELEASE; the folder is only computed here, not
                // created.
                return Path.Combine(baseDir, AppDataFolderName, Environment.ToString());
            }
        }

        public static string Version
        {
            // Recomputed on every read: a new Velopack UpdateManager is built from the update_url
            // app setting each time.
            get
            {
                try
                {
                    string settingUri = ConfigurationManager.AppSettings["update_url"];
                    // Without an update_url setting no UpdateManager is created and the getter
                    // falls through to Unknown.
                    if (!string.IsNullOrEmpty(settingUri))
                    {
                        Velopack.UpdateManager manager = new(settingUri);
                        // When the app is not running from a Velopack installation no version is
                        // available, so the getter also returns Unknown.
                        if (manager.IsInstalled)
                        {
                            return manager.CurrentVersion?.ToString() ?? "Unknown";
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while reading the setting or querying Velopack is only logged as
                    // a warning, so the getter returns Unknown instead of throwing.
                    _logger.Warn("Failed to get application version from Velopack.", ex);
                }

                return "Unknown";
            }
        }

        /// <summary>
        /// Fixed value; it also selects the subfolder that AppDataPath points to.
        /// </summary>
        public static ConfigEnvironment Environment => ConfigEnvironment.RELEASE;

        public void RegisterCoreServices(IServiceCollection services)
        {
            UserSettingsService userSettingsService = new();
            try
            {
                // If Read fails, the failure is reported below but this same instance is still
                // registered, so the app keeps working with whatever state it holds after the
                // failed read.
                userSettingsService.Read();
            }
            catch (Exception ex)
            {
                // The container is not built yet, so the alert service comes from the registrations
                // made so far (the app registers IAlertService before calling this method).
                services.BuildServiceProvider().GetService<IAlertService>().ShowError(ex);
                _logger.Error(ex);
            }

            // Version is read once here, before any API client is registered, so TorviVex receives
            // either the installed version or Unknown.
            TorviVex.Configuration.AppVersion = Version;

            // app settings
            services.AddSingleton<IUserSettingsService>(userSettingsService);
            // The same settings object also serves as the API configuration, so anything resolving
            // IApiConfig sees the settings loaded above.
            services.AddSingleton<IApiConfig>(userSettingsService);

            // app service
            services.AddSingleton<IApiErrorService, ApiErrorService>();

            // api
            services.AddSingleton<IAuthApi, AuthApi>();
            // Fully qualified because the Store API types live in sub-namespaces that are not
            // imported at the top of the file.
            services.AddSingleton<TorviVex.Api.Interface.Store.IStoreApi, TorviVex.Api.Store.StoreApi>();
            services.AddSingleton<ITermsOfUseApi, TermsOfUseApi>();
            services.AddSingleton<IMonitoringServiceApi, MonitoringServiceApi>();
            services.AddSingleton<IPartnerApi, PartnerApi>();
            services.AddSingleton<IOrderApi, OrderApi>();
            services.AddSingleton<IPaymentApi, PaymentApi>();
            services.AddSingleton<IGeoApi, GeoApi>();

            // service
            services.AddSingleton<IAuthService, AuthService>();
            services.AddSingleton<IPartnerService, PartnerService>();
            services.AddSingleton<IAgentPersonalExtraChargeService, AgentPersonalExtraChargeService>();
            services.AddSingleton<IOverloadService, OverloadService>();
            services.AddSingleton<IOrderService, OrderService>();
            services.AddSingleton<IMonitoringService, MonitoringService>();
            services.AddSingleton<IPaymentService, PaymentService>();
            services.AddSingleton<IStoreService, StoreService>();
            services.AddSingleton<ITermsOfUseService, TermsOfUseService>();
            // Registered as a ready-made instance built with the infrastructure app key, so the
            // container never constructs it or injects anything into it.
            services.AddSingleton<IAddressService>(new SKOpenApiService(InfraVariables.SkApiAppkey, 99));
            services.AddSingleton<IAnalyticsService, GoogleAnalyticsService>();
            services.AddSingleton<INotificationService, PushNotificationService>();
            services.AddSingleton<IGeoService, GeoService>();
            services.AddSingleton<IPollingService, PollingService>();
        }

        /// <summary>
        /// Transient registration creates a new view model on every resolution, so no two
        /// requesters share a view model instance.
        /// </summary>
        public void RegisterViewModels(IServiceCollection services)
        {
            // Core View Model
            services.AddTransient<MainViewModel>();

            services.AddTransient<MonitoringTabViewModel>();

            services.AddTransient<MonitoringViewModel>();

            services.AddTransient<AccountingViewModel>();
            services.AddTransient<AccountingPartnerViewModel>();
            services.AddTransient<AccountingAgentViewModel>();
            services.AddTransient<AccountingPersonalExtraChargeViewModel>();

            services.AddTransient<ExtraChargeViewModel>();
            services.AddTransient<ExtraChargeWeatherViewModel>();
            services.AddTransient<ExtraChargeOverloadViewModel>();

            services.AddTransient<ManagementViewModel>();
            services.AddTransient<ManagementPartnerViewModel>();
            services.AddTransient<ManagementOperatorViewModel>();
            services.AddTransient<ManagementAgentViewModel>();
            services.AddTransient<ManagementStoreViewModel>();

            services.AddTransient<SettingViewModel>();
            services.AddTransient<SettingAnnouncementViewModel>();
            services.AddTransient<SettingInformationViewModel>();
            services.AddTransient<SettingPreferencesViewModel>();
            services.AddTransient<SettingPrivacyTermsViewModel>();

            services.AddTransient<LoginViewModel>();
            services.AddTransient<AgentMonitoringViewModel>();
            services.AddTransient<OrderDetailViewModel>();
            services.AddTransient<PartnerManagementViewModel>();
            services.AddTransient<PartnerSelectionForAdminViewModel>();
            services.AddTransient<OperatorManagementViewModel>();
            services.AddTransient<AgentAdditionViewModel>();
            services.AddTransient<AgentManagementViewModel>();
            services.AddTransient<UnsharedTargetStoresViewModel>();
            services.AddTransient<StoreManagementViewModel>();
            services.AddTransient<SearchAddressViewModel>();
            services.AddTransient<SearchGeoAddressViewModel>();
            services.AddTransient<OrderAssignmentViewModel>();
            services.AddTransient<OrderListViewModel>();
            services.AddTransient<AnnouncementViewModel>();
            services.AddTransient<ChangeOrderStatusViewModel>();
            services.AddTransient<OrderHistoryViewModel>();
            services.AddTransient<McashTransactionViewModel>();
            services.AddTransient<McashTransactionRefundViewModel>();
            services.AddTransient<McashTransactionTransferViewModel>();
            services.AddTransient<McashHistoryViewModel>();
            services.AddTransient<McashPendingHistoryViewModel>();
            services.AddTransient<CertificationViewModel>();
            services.AddTransient<TipViewModel>();
            services.AddTransient<DataGridColumnSettingViewModel>();
            services.AddTransient<PrivacyAndTermsViewModel>();
            services.AddTransient<McashAdjustmentSchedulersViewModel>();
            services.AddTransient<McashAdjustmentViewModel>();
            services.AddTransient<TipViewModel>();
            services.AddTransient<McashAdjustmentTargetAgentsViewModel>();
            services.AddTransient<ChangePasswordViewModel>();
            services.AddTransient<DeliveryGuideViewModel>();
            services.AddTransient<StoreNoticeViewModel>();
            services.AddTransient<AgentNoticeViewModel>();
            services.AddTransient<OrderFilteringViewModel>();
            services.AddTransient<MultiOrdersAssignmentViewModel>();
            services.AddTransient<DestAddressChangeViewModel>();
            services.AddTransient<StoreMapViewModel>();
            services.AddTransient<StoreDeliveryMapViewModel>();
            services.AddTransient<StoreDeliveryRequestViewModel>();
            services.AddTransient<StoreDeliveryRequestTargetStoresViewModel>();
            services.AddTransient<AgentAssignmentConfirmationViewModel>();
            services.AddTransient<AgentUnassignmentConfirmationViewModel>();
            services.AddTransient<PreemptiveAssignmentViewModel>();
            services.AddTransient<OverloadRequestDetailViewModel>();
            services.AddTransient<OverloadRejectReasonInputViewModel>();
            services.AddTransient<OverloadPhotosViewModel>();
        }

        public void CleanUp()
        {
            // INotificationService
            ViewModelLocator.GetInstance<INotificationService>().CleanUp();
        }

        public void Start()
        {
            // Navigation starts at ViewModelType.Login; LoginViewModel is among the transient
            // registrations above.
            ViewModelLocator.GetInstance<INavigationService>().NavigateTo(ViewModelType.Login);
        }
    }
}
