/*
 * Wraps System.Diagnostics.Process to check for a running process by name and to start a file.
 * Failures become a false result or an optional log entry instead of exceptions.
 */
using System;
using System.Diagnostics;
using log4net;

namespace ObleMex.Core.Presentation.Helper
{
    public static class ProcessHelper
    {
        // 특정 프로세스가 현재 실행 중인지 확인한다.
        public static bool IsRunning(string processName)
        {
            try
            {
                // GetProcessesByName expects the name without its extension; any failure is
                // reported as not running.
                var processes = Process.GetProcessesByName(processName);
                return processes.Length != 0;
            }
            catch
            {
                return false;
            }
        }

        // 특정 프로세스 파일을 실행한다.
        public static void Run(string fileName, ILog log = null)
        {
            try
            {
                // Disposing releases only this object's handle; the started process keeps running.
                using (var process = new Process())
                {
                    process.StartInfo.FileName = fileName;
                    process.Start();
                }
            }
            catch (Exception e)
            {
                log?.Error("Failed to run process >> " + fileName, e);
            }
        }
    }
}
