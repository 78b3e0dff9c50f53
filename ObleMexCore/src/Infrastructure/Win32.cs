/*
 * Declares the Windows native calls and structures used to read the processor architecture, the OS
 * version and the product type. Each structure mirrors its native layout field by field, because
 * the native functions write straight into the structure passed by reference. The calls can only
 * be made on Windows.
 */
using System;
using System.Runtime.InteropServices;

namespace ObleMex.Core.Infrastructure
{
    /// <summary>
    /// Native Windows calls and structures used by OSInfo.
    /// </summary>
    internal static class Win32
    {
        /// <summary>
        /// Reports the native architecture of the machine, even when a 32-bit process runs under
        /// WOW64.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

        /// <summary>
        /// Returns an NTSTATUS; 0 is success.
        /// </summary>
        [DllImport("ntdll.dll")]
        public static extern int RtlGetVersion(ref OSVERSIONINFOEXW lpVersionInformation);

        /// <summary>
        /// Returns false when no product type can be given for the version passed in; the type
        /// arrives through the out parameter.
        /// </summary>
        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetProductInfo(int dwOSMajorVersion, int dwOSMinorVersion, int dwSpMajorVersion, int dwSpMinorVersion, out int pdwReturnedProductType);

        /// <summary>
        /// wProcessorArchitecture values of SYSTEM_INFO.
        /// </summary>
        public enum ProcessorType : ushort
        {
            PROCESSOR_ARCHITECTURE_INTEL = 0,
            PROCESSOR_ARCHITECTURE_IA64 = 6,
            PROCESSOR_ARCHITECTURE_AMD64 = 9,
            PROCESSOR_ARCHITECTURE_UNKNOWN = 0xFFFF
        }

        /// <summary>
        /// Explicit layout reproduces the native union, so the architecture word and the reserved
        /// word overlay the low and high halves of dwOemId.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct PROCESSOR_INFO_UNION
        {
            [FieldOffset(0)] public uint dwOemId;
            [FieldOffset(0)] public ProcessorType wProcessorArchitecture;
            [FieldOffset(2)] public ushort wReserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEM_INFO
        {
            public PROCESSOR_INFO_UNION uProcessorInfo;
            public uint dwPageSize;
            /// <summary>
            /// Pointer-sized fields follow the process bitness, so the layout matches the native
            /// structure in both 32-bit and 64-bit processes.
            /// </summary>
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public UIntPtr dwActiveProcessorMask;
            public uint dwNumberOfProcessors;
            public uint dwProcessorType;
            public uint dwAllocationGranularity;
            public ushort wProcessorLevel;
            public ushort wProcessorRevision;
        }

        /// <summary>
        /// Unicode marshalling matches the wide-character native structure, so szCSDVersion maps to
        /// a fixed 128-character buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct OSVERSIONINFOEXW
        {
            /// <summary>
            /// Must be set to the marshalled size of this structure before RtlGetVersion is called.
            /// </summary>
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public ushort wServicePackMajor;
            public ushort wServicePackMinor;
            public ushort wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }
    }
}
