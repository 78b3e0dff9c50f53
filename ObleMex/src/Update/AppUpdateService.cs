/*
 * Runs the startup sequence behind a splash window: first a Velopack update check against the
 * update_url app setting, then a WebView2 runtime check that installs the runtime silently if it
 * is missing. The splash is shown before either step and closed in a finally block.
 * InitializeAsync returns true only after an update was downloaded and ApplyUpdatesAndRestart was
 * called. Exceptions during the update check are logged and turned into false so startup goes on.
 * WebView2 failures are sent to Sentry and shown to the user in a warning box.
 */
using log4net;
using System;
using System.Configuration;
using System.Threading.Tasks;
using System.Windows;
using Velopack;

namespace ObleMex.Update
{
    public static class AppUpdateService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(AppUpdateService));

        /// <summary>
        /// 앱 초기화 시 호출: 스플래시 표시 + 업데이트 체크 + WebView2 런타임 확인
        /// </summary>
        /// <returns>true면 업데이트 적용(자동 재시작됨), false면 정상 진행</returns>
        public static async Task<bool> InitializeAsync()
        {
            var splash = new SplashWindow();
            splash.Show();

            try
            {
                // 1. 업데이트 체크
                bool isUpdateApplied = await CheckAndApplyUpdatesAsync(splash);
                // Returning early skips the WebView2 check, because applying the update is meant
                // to end the process.
                if (isUpdateApplied)
                    return true;

                // 2. WebView2 런타임 확인
                await EnsureWebView2RuntimeAsync(splash);

                return false;
            }
            finally
            {
                splash.Close();
            }
        }

        private static async Task<bool> CheckAndApplyUpdatesAsync(SplashWindow splash)
        {
            try
            {
                splash.StatusText = "업데이트 확인 중...";

                string updateUrl = ConfigurationManager.AppSettings["update_url"];
                // A missing or empty update_url setting skips the update check, and startup
                // continues.
                if (string.IsNullOrEmpty(updateUrl))
                {
                    return false;
                }

                UpdateManager updateManager;
                try
                {
                    updateManager = new UpdateManager(updateUrl);
                }
                catch (Exception ex)
                {
                    _logger.Warn("UpdateManager creation failed. Skipping update check.", ex);
                    return false;
                }

                // If the app is not a Velopack installation, there is nothing to update.
                if (!updateManager.IsInstalled)
                {
                    return false;
                }

                var newVersion = await updateManager.CheckForUpdatesAsync();

                if (newVersion is null)
                {
                    return false;
                }

                splash.StatusText = $"새 버전 다운로드 중... (v{newVersion.TargetFullRelease.Version})";

                await updateManager.DownloadUpdatesAsync(newVersion, progress =>
                {
                    // The splash properties are set through its Dispatcher, because the progress
                    // callback is not assumed to run on the splash's thread.
                    splash.Dispatcher.Invoke(() =>
                    {
                        splash.Progress = progress;
                        splash.StatusText = $"다운로드 중... {progress}%";
                    });
                });

                splash.StatusText = "업데이트 적용 중...";
                splash.Progress = 100;

                // 업데이트 적용 + 자동 재시작 (이 호출 이후 프로세스 종료됨)
                updateManager.ApplyUpdatesAndRestart(newVersion);

                // This is reached only if ApplyUpdatesAndRestart returns; true still reports that
                // an update was applied.
                return true;
            }
            catch (Exception ex)
            {
                // Failures in checking, downloading or applying land here, and none of them stops
                // the app.
                _logger.Error("Update check failed", ex);
                // 업데이트 실패해도 앱은 정상 실행
                return false;
            }
        }

        private static async Task EnsureWebView2RuntimeAsync(SplashWindow splash)
        {
            if (WebView2RuntimeHelper.IsInstalled())
                return;

            // The install reports no percentage, so the bar stays indeterminate until the finally
            // block resets it.
            splash.SetIndeterminate(true);

            string? errorDetail = null;
            try
            {
                bool result = await WebView2RuntimeHelper.InstallSilentlyAsync(status =>
                    splash.Dispatcher.Invoke(() => splash.StatusText = status));

                // A false result means the installer ran but IsInstalled still finds no runtime.
                if (!result)
                {
                    Sentry.SentrySdk.CaptureMessage("WebView2 런타임 설치 완료되었으나 감지 실패", Sentry.SentryLevel.Warning);
                    errorDetail = "설치 확인에 실패했습니다.";
                }
            }
            catch (Exception ex)
            {
                Sentry.SentrySdk.CaptureException(ex);
                errorDetail = "설치에 실패했습니다.\n\n" + ex.Message;
            }
            finally
            {
                splash.SetIndeterminate(false);

                // Indeterminate mode is turned off before the warning box appears. The box is
                // shown for both a failed detection and an exception, and nothing is shown if
                // neither one set errorDetail.
                if (errorDetail != null)
                {
                    MessageBox.Show(
                        "WebView2 " + errorDetail + "\n\n일부 기능이 제한될 수 있습니다.",
                        "알림", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }
    }
}
