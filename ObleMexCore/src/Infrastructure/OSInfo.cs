/*
 * Reads the running Windows version once, in the static constructor, and exposes it through static
 * properties. CheckWindowsVersion calls RtlGetVersion, stores the numeric Version and service-pack
 * text, then derives a display Name and an Edition from the same structure. Name and the
 * IsWindows10/IsWindows11 checks depend on Version, so Version must be assigned before
 * GetWindowsName runs. ProcessorArchitecture and OSBits are not cached, and each read queries the
 * system again. FullName joins whichever parts are non-empty into one display string.
 */
using System;
using System.Runtime.InteropServices;

using static ObleMex.Core.Infrastructure.Win32;

namespace ObleMex.Core.Infrastructure
{
    public static class OSInfo
    {
        private const int Windows10Or11MajorVersion = 10;
        private const int Windows10Or11MinorVersion = 0;

        /// <summary>
        /// Windows 10 and 11 both report major version 10, so only the build tells them apart:
        /// builds from 10240 up to but not including 22000 count as Windows 10, and 22000 and above
        /// count as Windows 11.
        /// </summary>
        private const int Windows10MinimumBuildNumber = 10240;
        private const int Windows11MinimumBuildNumber = 22000;

        /// <summary>
        /// Upper bounds for server naming in GetWindowsName. A server build up to and including
        /// 14393 is named 2016, one up to and including 17763 is named 2019, one below 20000 gets
        /// the generic name, and 20000 or more is named 2022.
        /// </summary>
        private const int Server2016MinimumBuildNumber = 14393;
        private const int Server2019MinimumBuildNumber = 17763;
        private const int Server2022MinimumBuildNumber = 20000;

        /// <summary>
        /// These four properties are set only by CheckWindowsVersion from the static constructor,
        /// so every reader sees the values fixed at the first access to the class.
        /// </summary>
        public static Version Version { get; private set; }
        public static string Name { get; private set; }
        public static string Edition { get; private set; }
        public static string ServicePack { get; private set; }

        /// <summary>
        /// Build 19045 makes IsWindows10 true and IsWindows11 false, and build 22631 gives the
        /// reverse. Both checks look at the build alone, so a server build in the same range counts
        /// too. Both read Version, which the static constructor fills before any caller can reach
        /// them.
        /// </summary>
        public static bool IsWindows10 => Version.Build >= Windows10MinimumBuildNumber && Version.Build < Windows11MinimumBuildNumber;
        public static bool IsWindows11 => Version.Build >= Windows11MinimumBuildNumber;

        /// <summary>
        /// Reports the bitness of the operating system, not of the process: a 32-bit process on a
        /// 64-bit system still gets Bit64.
        /// </summary>
        public static SoftwareArchitecture OSBits => Environment.Is64BitOperatingSystem ? SoftwareArchitecture.Bit64 : SoftwareArchitecture.Bit32;

        public static ProcessorArchitecture ProcessorArchitecture
        {
            get
            {
                // GetNativeSystemInfo reports the machine's own architecture even when a 32-bit
                // process runs under WOW64. The struct is filled fresh on every read of this
                // property, and GetWindowsName reads it for version 5.2.
                SYSTEM_INFO sysInfo = new SYSTEM_INFO();
                GetNativeSystemInfo(ref sysInfo);
                switch (sysInfo.uProcessorInfo.wProcessorArchitecture)
                {
                    case ProcessorType.PROCESSOR_ARCHITECTURE_IA64:
                        return ProcessorArchitecture.Itanium64;
                    case ProcessorType.PROCESSOR_ARCHITECTURE_AMD64:
                        return ProcessorArchitecture.Bit64;
                    case ProcessorType.PROCESSOR_ARCHITECTURE_INTEL:
                        return ProcessorArchitecture.Bit32;
                    // Any architecture code other than the three listed maps to Unknown.
                    default:
                        return ProcessorArchitecture.Unknown;
                }
            }
        }

        public static string FullName
        {
            get
            {
                // Null or empty parts are dropped before the join, so no doubled spaces appear.
                // For example, Name "Windows 10", Edition "Professional", an empty service pack
                // and OSBits Bit64 give "Windows 10 Professional Bit64". OSBits always contributes
                // its enum name.
                var parts = new[] { Name, Edition, ServicePack, OSBits.ToString() };
                return string.Join(" ", Array.FindAll(parts,    x => (!string.IsNullOrEmpty(x))));
            }
        }

        /// <summary>
        /// Runs once, before the first access to any static member. An exception thrown here would
        /// surface as a TypeInitializationException on that access and on every later one.
        /// </summary>
        static OSInfo()
        {
            CheckWindowsVersion();
        }

        private static void CheckWindowsVersion()
        {
            // dwOSVersionInfoSize must hold the struct's size before the call, because the API
            // uses it to know which structure layout it is filling.
            var osInfo = new OSVERSIONINFOEXW { dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEXW)) };
            RtlGetVersion(ref osInfo);

            // Major, minor and build come from RtlGetVersion, while the revision comes from
            // Environment.OSVersion. Version is assigned before Name because GetWindowsName reads
            // IsWindows10, which dereferences Version.
            Version = new Version(osInfo.dwMajorVersion, osInfo.dwMinorVersion, osInfo.dwBuildNumber, Environment.OSVersion.Version.Revision);
            // When szCSDVersion is empty, FullName leaves the service pack out.
            ServicePack = osInfo.szCSDVersion;
            Name = GetWindowsName(osInfo);
            Edition = GetProductEdition(osInfo);
        }

        /// <summary>
        /// Names the release from the platform ID first, then from the major and minor version and
        /// wProductType. A wProductType of 1 selects the client name, and any other value selects
        /// the server name. A pair with no matching case leaves through the break statements and
        /// ends at "Unknown".
        /// </summary>
        private static string GetWindowsName(OSVERSIONINFOEXW info)
        {
            // Legacy non-NT platforms and non-Windows platforms are named from PlatformID alone,
            // without looking at info.
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32S:
                    return "Windows 3.1";
                case PlatformID.Win32Windows:
                    return "Windows 95/98/Me";
                case PlatformID.WinCE:
                    return "Windows CE";
                case PlatformID.Unix:
                case PlatformID.MacOSX:
                case PlatformID.Xbox:
                    return "Unknown";

                default:
                    // Only major versions 5, 6 and 10 get a name here. Any other major version
                    // breaks out to "Unknown".
                    switch (info.dwMajorVersion)
                    {
                        case 5:
                            switch (info.dwMinorVersion)
                            {
                                case 0:
                                    return "Windows 2000";
                                case 1:
                                    return "Windows XP";
                                case 2:
                                    // Version 5.2 is shared. A client (product type 1) on a 64-bit
                                    // processor is named Windows XP, and anything else at 5.2 is
                                    // named Server 2003.
                                    if (info.wProductType == 1 && ProcessorArchitecture == ProcessorArchitecture.Bit64)
                                    {
                                        return "Windows XP";
                                    }
                                    else
                                    {
                                        return "Windows Server 2003";
                                    }
                            }
                            // Minor versions above 2 reach this break and end at "Unknown".
                            break;
                        // For version 6.x, minors 0 to 3 each map to a client name when
                        // wProductType is 1 and to the matching server name otherwise. For
                        // example, 6.1 with product type 1 gives Windows 7, and 6.1 with product
                        // type 3 gives Server 2008 R2.
                        case 6:
                            switch (info.dwMinorVersion)
                            {
                                case 0:
                                    if (info.wProductType == 1)
                                    {
                                        return "Windows Vista";
                                    }
                                    else
                                    {
                                        return "Windows Server 2008";
                                    }
                                case 1:
                                    if (info.wProductType == 1)
                                    {
                                        return "Windows 7";
                                    }
                                    else
                                    {
                                        return "Windows Server 2008 R2";
                                    }
                                case 2:
                                    if (info.wProductType == 1)
                                    {
                                        return "Windows 8";
                                    }
                                    else
                                    {
                                        return "Windows Server 2012";
                                    }
                                case 3:
                                    if (info.wProductType == 1)
                                    {
                                        return "Windows 8.1";
                                    }
                                    else
                                    {
                                        return "Windows Server 2012 R2";
                                    }
                            }
                            // Minor versions above 3 reach this break and end at "Unknown".
                            break;
                        // Clients at 10.x are told apart by IsWindows10, which reads the same
                        // build through Version.
                        case 10:
                            if (info.wProductType == 1)
                            {
                                if (IsWindows10)
                                {
                                    return "Windows 10";
                                }
                                else
                                {
                                    return "Windows 11";
                                }
                            }
                            else
                            {
                                // Traced examples for server builds: 14393 gives 2016, 17763 gives
                                // 2019, 19042 gives the generic "Windows Server", and 20348 gives
                                // 2022. The first two comparisons use <= and the third uses <.
                                if (info.dwBuildNumber <= Server2016MinimumBuildNumber)
                                {
                                    return "Windows Server 2016";
                                }
                                else if (info.dwBuildNumber <= Server2019MinimumBuildNumber)
                                {
                                    return "Windows Server 2019";
                                }
                                else if (info.dwBuildNumber < Server2022MinimumBuildNumber)
                                {
                                    return "Windows Server";
                                }
                                else
                                {
                                    return "Windows Server 2022";
                                }
                            }
                    }
                    break;
            }

            // Reached by every platform, major version or minor version combination that no case
            // above matched.
            return "Unknown";
        }

        /// <summary>
        /// Unlike GetWindowsName, this reads major and minor from Environment.OSVersion, which a
        /// process may see as 6.2 or as 10.0 on Windows 10 and 11; both look the product up.
        /// Returns an empty string when nothing matches, and FullName then leaves the edition out.
        /// </summary>
        private static string GetProductEdition(OSVERSIONINFOEXW info)
        {
            int majorVersion = Environment.OSVersion.Version.Major;
            int minorVersion = Environment.OSVersion.Version.Minor;

            switch (majorVersion)
            {
                case 5:
                    // For major version 5, product type 1 picks a client edition from suite mask
                    // bit 0x200: Home Edition when the bit is set, Professional when it is not.
                    // Product type 3 returns Server, and any other product type breaks out to the
                    // empty string.
                    switch (info.wProductType)
                    {
                        case 1:
                            if ((info.wSuiteMask & 0x200) == 0x200)
                            {
                                return "Home Edition";
                            }
                            else
                            {
                                return "Professional";
                            }
                        case 3:
                            return "Server";
                    }
                    break;
                case 6:
                case 10:
                    // Product info is looked up only for major versions 6 and 10, and only when
                    // GetProductInfo returns true. Product numbers with no case here fall through
                    // to the empty string.
                    if (GetProductInfo(majorVersion, minorVersion, info.wServicePackMajor, info.wServicePackMinor, out int productTypeNumber))
                    {
                        // Case 0 returns the non-empty "Unknown product", so FullName still shows
                        // an edition in that case, unlike an unmatched number. As an example,
                        // product number 48 returns "Professional" and number 101 returns "Home".
                        switch (productTypeNumber)
                        {
                            case 6:
                                return "Business";
                            case 16:
                                return "Business N";
                            case 18:
                                return "HPC Edition";
                            case 64:
                                return "Server Hyper Core V";
                            case 101:
                                return "Home";
                            case 99:
                                return "Home China";
                            case 98:
                                return "Home N";
                            case 100:
                                return "Home Single Language";
                            case 80:
                                return "Server Datacenter (evaluation installation)";
                            case 145:
                                return "Server Datacenter, Semi-Annual Channel (core installation)";
                            case 146:
                                return "Server Standard, Semi-Annual Channel (core installation)";
                            case 8:
                                return "Server Datacenter (full installation)";
                            case 12:
                                return "Server Datacenter (core installation)";
                            case 39:
                                return "Datacenter Server without Hyper-V (core installation)";
                            case 37:
                                return "Datacenter Server without Hyper-V";
                            case 121:
                                return "Education";
                            case 122:
                                return "Education N";
                            case 65:
                                return "Embedded";
                            case 4:
                                return "Enterprise";
                            case 70:
                                return "Enterprise E";
                            case 72:
                                return "Enterprise Evaluation";
                            case 27:
                                return "Enterprise N";
                            case 84:
                                return "Enterprise N Evaluation";
                            case 125:
                                return "Enterprise LTSC";
                            case 129:
                                return "Enterprise LTSC Evaluation";
                            case 126:
                                return "Enterprise LTSC N";
                            case 130:
                                return "Enterprise LTSC N Evaluation";
                            case 10:
                                return "Server Enterprise (full installation)";
                            case 14:
                                return "Server Enterprise (core installation)";
                            case 41:
                                return "Server Enterprise without Hyper-V (core installation)";
                            case 15:
                                return "Server Enterprise for Itanium-based Systems";
                            case 38:
                                return "Server Enterprise without Hyper-V (full installation)";
                            case 60:
                                return "Essential Server Solution Additional";
                            case 62:
                                return "Essential Server Solution Additional SVC";
                            case 59:
                                return "Essential Server Solution Management";
                            case 61:
                                return "Essential Server Solution Management SVC";
                            case 2:
                                return "Home Basic";
                            case 5:
                                return "Home Basic N";
                            case 3:
                                return "Home Premium";
                            case 26:
                                return "Home Premium N";
                            case 34:
                                return "Home Server 2011";
                            case 42:
                                return "Microsoft Hyper-V Server";
                            case 123:
                                return "IoT Core";
                            case 131:
                                return "IoT Core Commercial";
                            case 30:
                                return "Essential Business Management Server";
                            case 32:
                                return "Essential Business Messaging Server";
                            case 31:
                                return "Essential Business Security Server";
                            case 104:
                                return "Mobile";
                            case 133:
                                return "Mobile Enterprise";
                            case 77:
                                return "MultiPoint Server Premium (full installation)";
                            case 76:
                                return "MultiPoint Server Standard (full installation)";
                            case 161:
                                return "Pro for Workstations";
                            case 162:
                                return "10 Pro for Workstations N";
                            case 48:
                                return "Professional";
                            case 49:
                                return "Professional N";
                            case 103:
                                return "Professional with Media Center";
                            case 50:
                                return "Small Business Server 2011 Essentials";
                            case 54:
                                return "Server For SB Solutions EM";
                            case 51:
                                return "Server for SB Solutions";
                            case 55:
                                return "Server for SB Solutions EM";
                            case 24:
                                return "Server 2008 for Windows Essential Server Solutions";
                            case 35:
                                return "Server 2008 without Hyper-V for Windows Essential Server Solutions";
                            case 33:
                                return "Server Foundation";
                            case 9:
                                return "Small Business Server";
                            case 25:
                                return "Small Business Server Premium";
                            case 63:
                                return "Small Business Server Premium (core installation)";
                            case 56:
                                return "MultiPoint Server";
                            case 79:
                                return "Standard Server (evaluation installation)";
                            case 7:
                                return "Standard Server";
                            case 13:
                                return "Standard Server (core installation)";
                            case 40:
                                return "Standard without Hyper-V (core installation)";
                            case 36:
                                return "Standard without Hyper-V";
                            case 52:
                                return "Server Solutions Premium";
                            case 53:
                                return "Server Solutions Premium (core installation)";
                            case 11:
                                return "Starter";
                            case 47:
                                return "Starter N";
                            case 23:
                                return "Storage Server Enterprise";
                            case 46:
                                return "Storage Server Enterprise (core installation)";
                            case 20:
                                return "Storage Server Express";
                            case 43:
                                return "Storage Server Express (core installation)";
                            case 96:
                                return "Storage Server Standard (evaluation installation)";
                            case 21:
                                return "Storage Server Standard";
                            case 44:
                                return "Storage Server Standard (core installation)";
                            case 95:
                                return "Storage Server Workgroup (evaluation installation)";
                            case 22:
                                return "Storage Server Workgroup";
                            case 45:
                                return "Storage Server Workgroup (core installation)";
                            case 1:
                                return "Ultimate";
                            case 28:
                                return "Ultimate N";
                            case 0:
                                return "Unknown product";
                            case 17:
                                return "Web Server (full installation)";
                            case 29:
                                return "Web Server (core installation)";
                        }
                    }
                    break;
            }

            // Reached for major versions other than 5, 6 and 10, for unmatched product types or
            // product numbers, and whenever GetProductInfo returns false.
            return string.Empty;
        }
    }
}
