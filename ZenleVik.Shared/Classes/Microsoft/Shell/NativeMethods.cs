using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Interop;

namespace ZenleVik.Shared.Classes.Microsoft.Shell
{
    /// <summary>
    /// Specifies the window messages to handle in WndProc.
    /// </summary>
    enum WM
    {
        /// <summary>
        /// The WM_COPYDATA message is sent when an application passes data to another application.
        /// </summary>
        COPYDATA = 0x004A,

        /// <summary>
        /// The WM_USER constant is used by applications to help define private messages for use by private window classes.
        /// </summary>
        USER = 0x0400,
    }

    /// <summary>
    /// Native wrappers
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class NativeMethods
    {
        public delegate IntPtr MessageHandler(WM uMsg, IntPtr wParam, IntPtr lParam, out bool handled);

        [DllImport("shell32.dll", EntryPoint = "CommandLineToArgvW", CharSet = CharSet.Unicode)]
        static extern IntPtr _CommandLineToArgvW(
            [MarshalAs(UnmanagedType.LPWStr)] string cmdLine, out int numArgs);

        /// <summary>
        /// Convert a string of command line arguments to an array of arguments.
        /// </summary>
        /// <remarks>http://msdn.microsoft.com/library/default.asp?url=/library/en-us/shellcc/platform/shell/reference/shellfunc/commandlinetoargvw.asp</remarks>
        public static string[] CommandLineToArgvW(string cmdLine)
        {
            // Starts at zero so the finally block frees nothing if the call never returned.
            IntPtr argv = IntPtr.Zero;
            try
            {
                int numArgs = 0;
                argv = _CommandLineToArgvW(cmdLine, out numArgs);
                if (argv == IntPtr.Zero)
                {
                    // Win32Exception with no arguments takes the last Win32 error.
                    throw new Win32Exception();
                }
                var result = new string[numArgs];

                for (int i = 0; i < numArgs; ++i)
                {
                    // argv is an array of pointers, so each entry is read at i times the pointer
                    // size.
                    IntPtr currArg = Marshal.ReadIntPtr(argv, i * Marshal.SizeOf(typeof(IntPtr)));
                    result[i] = Marshal.PtrToStringUni(currArg);
                }

                return result;
            }
            finally
            {
                // The array comes from a single allocation and must be released with LocalFree,
                // even after a failed conversion.
                _LocalFree(argv);
            }
        }

        [DllImport("kernel32.dll", EntryPoint = "LocalFree", SetLastError = true)]
        static extern IntPtr _LocalFree(IntPtr hMem);
    }
}
