/*
 * Declares WinINet's per-connection option structures and constants and imports InternetSetOption,
 * so proxy settings can be passed as an option list with INTERNET_OPTION_PER_CONNECTION_OPTION.
 */
using System;
using System.Runtime.InteropServices;

namespace DaiLi
{
    /**
     *  WinINet的INTERNET_PER_CONN_OPTION_LIST
     */
    [StructLayout(LayoutKind.Sequential)]
    public struct InternetPerConnOptionList
    {
        public int dwSize;
        public IntPtr szConnection;
        public int dwOptionCount;
        public int dwOptionError;
        public IntPtr options;
    }

    /**
     *  WinINet的INTERNET_PER_CONN_OPTION：选项及其值（整数或字符串指针）
     */
    [StructLayout(LayoutKind.Sequential)]
    public struct InternetConnectionOption
    {
        public PerConnOption m_Option;
        public InternetConnectionOptionValue m_Value;

        /// <summary>
        /// Explicit layout with both fields at offset 0 makes this a union, as in the native
        /// structure: an option holds either an integer or a string pointer, and in 64-bit
        /// processes the pointer widens it to 8 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct InternetConnectionOptionValue
        {
            [FieldOffset(0)]
            public Int32 m_Int;
            [FieldOffset(0)]
            public IntPtr m_StringPtr;
        }
    }

    /// <summary>
    /// Values must match WinINet's option numbers, since they are passed to native code unchanged.
    /// </summary>
    public enum PerConnOption
    {
        INTERNET_PER_CONN_FLAGS = 1,
        INTERNET_PER_CONN_PROXY_SERVER = 2,
        INTERNET_PER_CONN_PROXY_BYPASS = 3
    }

    public enum InternetOption
    {
        INTERNET_OPTION_PER_CONNECTION_OPTION = 75
    }

    internal static class NativeMethods
    {
        // "wininet" without ".dll": Windows loads wininet.dll, other systems libwininet.so.
        [DllImport("wininet", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool InternetSetOption(IntPtr hInternet, InternetOption dwOption, IntPtr lpBuffer, int dwBufferLength);
    }
}
