/*
 * Detects the WebView2 runtime and installs it. The installer downloads the bootstrapper into a
 * fresh random temp folder, runs it elevated with /silent /install, waits for it to exit, and then
 * checks for the runtime again. The optional callback gets status text before the download and
 * before the install. Afterwards the temp file and folder are deleted, whether or not the install
 * worked.
 */
using Microsoft.Web.WebView2.Core;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace ObleMex.Update
{
    public static class WebView2RuntimeHelper
    {
        private const string BootstrapperUrl = "https://go.microsoft.com/fwlink/p/?LinkId=2124703";
        private const string SetupFileName = "MicrosoftEdgeWebview2Setup.exe";

        public static bool IsInstalled()
        {
            try
            {
                var version = CoreWebView2Environment.GetAvailableBrowserVersionString();
                // Any exception, and also a null or empty version string, counts as not installed.
                return !string.IsNullOrEmpty(version);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// WebView2 런타임 다운로드 후 /silent /install로 자동 설치
        /// </summary>
        public static async Task<bool> InstallSilentlyAsync(Action<string> onStatusChanged = null)
        {
            // A random subfolder keeps separate runs apart, which matters because
            // FileMode.CreateNew below fails if the file already exists.
            string tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string tempPath = Path.Combine(tempDir, SetupFileName);

            try
            {
                onStatusChanged?.Invoke("WebView2 런타임 다운로드 중...\n시간이 다소 소요될 수 있습니다.");

                using (var client = new HttpClient())
                {
                    var response = await client.GetAsync(BootstrapperUrl);
                    response.EnsureSuccessStatusCode();

                    Directory.CreateDirectory(tempDir);

                    using (var fileStream = new FileStream(tempPath, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                    {
                        await response.Content.CopyToAsync(fileStream);
                    }
                }

                onStatusChanged?.Invoke("WebView2 런타임 설치 중...\n시간이 다소 소요될 수 있습니다.");

                var startInfo = new ProcessStartInfo
                {
                    FileName = tempPath,
                    Arguments = "/silent /install",
                    UseShellExecute = true,
                    Verb = "runas"
                };

                // With UseShellExecute, the runas verb requests elevation; if that is refused,
                // Process.Start throws and the exception reaches the caller after cleanup.
                var process = Process.Start(startInfo);
                await Task.Run(() => process?.WaitForExit());

                // The installer's exit code is not checked; the result comes from detecting the
                // runtime again.
                return IsInstalled();
            }
            finally
            {
                try { File.Delete(tempPath); } catch { /* ignore */ }
                // Non-recursive Directory.Delete only removes an empty folder, so the file is
                // deleted first; failures in either step are ignored.
                try { Directory.Delete(tempDir); } catch { /* ignore */ }
            }
        }
    }
}
