using System;

namespace MelriZa.Utils
{
    public static class SystemUtils
    {
        /// <summary>
        /// Windows 11 reports version 10.0 with a build number from 22000 up.
        /// </summary>
        public static bool IsWindows11()
        {
            return OperatingSystem.IsWindowsVersionAtLeast(10, 0, 22000);
        }
    }
}
