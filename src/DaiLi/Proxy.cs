/*
 * Reads and writes proxy entries and applies one as the Windows system proxy. Each Proxy gets a
 * sequential ID when built, holds its host, port, type, address and measured speed, and formats
 * itself as either a display label or a "host:port" string. CheckProxyIP times one HTTP request
 * through a proxy to test it. SetProxy packs WinINet per-connection options into unmanaged memory,
 * calls InternetSetOption, then frees that memory; UnsetProxy reuses it to switch back to a direct
 * connection.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.ComponentModel;
using System.Security;

namespace DaiLi
{
    /**
     *  代理类
     */
    public class Proxy
    {
        /// <summary>
        /// Shared by all instances so IDs stay unique within the process; the first Proxy built
        /// gets ID 1.
        /// </summary>
        private static Int32 PROXYIDIDENTITY = 0;
        //一些私有字段
        private Int32 id;
        private String ip;
        private Int32 port;
        private String type;
        private String address;
        private Double speed;

        public Int32 ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        public String IP
        {
            get
            {
                return ip;
            }
            set
            {
                ip = value;
            }
        }
        public Int32 Port
        {
            get
            {
                return port;
            }
            set
            {
                port = value;
            }
        }
        public String Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
        public String Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }
        public Double Speed
        {
            get
            {
                return speed;
            }
            set
            {
                speed = value;
            }
        }
        /**
         *  代理类的构造方法
         */
        public Proxy()
        {
            // Pre-increment, so the first instance gets 1, the second 2, and so on.
            ID = ++PROXYIDIDENTITY;
        }
        public override string ToString()
        {
            // Speed is rounded to two decimals, so Speed 123.456 with Address "x" gives
            // "[123.46ms]x".
            return String.Format("[{0}ms]{1}", Math.Round(Speed, 2), Address);
        }
        /**
         *  获取代理地址字符串
         */
        public String GetProxyConfig(Boolean withHttp)
        {
            if (withHttp) return String.Format("http://{0}:{1}", IP, Port);
            else return String.Format("{0}:{1}", IP, Port);
        }

        // 检测代理IP是否可用
        public static bool CheckProxyIP(string url, Proxy proxy, int iTimeOut, out double speed)
        {
            HttpWebRequest request;
            WebProxy webproxy = new WebProxy();      //定义一个网关对象  
            // The start time is taken before the request is built, so the measured speed includes
            // setup as well as the round trip.
            DateTime dt1 = System.DateTime.Now;

            request = (HttpWebRequest)WebRequest.Create(url);
            // The scheme form is used because Uri needs an absolute address; an unparsable IP
            // throws here, outside the try block.
            webproxy.Address = new Uri(proxy.GetProxyConfig(true)); //网关对象的赋值


            try
            {
                request.Timeout = iTimeOut;
                request.ReadWriteTimeout = iTimeOut;
                request.ContentType = "text/html";
                request.Proxy = webproxy;

                // The response is disposed at once; only whether one arrives matters, and any
                // exception, such as a timeout or an error status, counts as failure.
                using (request.GetResponse())
                {
                }

                DateTime dt2 = System.DateTime.Now;
                // Elapsed wall-clock time in milliseconds.
                speed = (dt2 - dt1).TotalMilliseconds;
            }
            catch
            {
                request.Abort();
                speed = 0;
                return false;
            }

            request.Abort();
            return true;
        }
        // 设置系统代理
        public static Boolean UnsetProxy()
        {
            // A null proxy leads SetProxy to send only the flags option with a direct connection.
            return SetProxy(null, null);
        }
        public static Boolean SetProxy(String strProxy)
        {
            return SetProxy(strProxy, null);
        }
        public static Boolean SetProxy(String strProxy, String exceptions)
        {
            var proxyOptions = default(InternetPerConnOptionList);

            // No proxy gives 1 option, a proxy alone gives 2, and a proxy with exceptions gives 3;
            // exceptions are ignored when there is no proxy.
            int optionCount = string.IsNullOrEmpty(strProxy) ? 1 : (string.IsNullOrEmpty(exceptions) ? 2 : 3);
            var options = new InternetConnectionOption[optionCount];

            // USE a proxy server ...
            options[0].m_Option = PerConnOption.INTERNET_PER_CONN_FLAGS;
            // In WinINet flags, 1 is direct only and 3 is direct plus proxy.
            options[0].m_Value.m_Int = (optionCount < 2) ? 1 : 3;
            if (optionCount > 1)
            {
                // use THIS proxy server
                options[1].m_Option = PerConnOption.INTERNET_PER_CONN_PROXY_SERVER;
                // These HGlobal strings are released by FreeHGlobal after the call.
                options[1].m_Value.m_StringPtr = Marshal.StringToHGlobalAuto(strProxy);


                if (optionCount > 2)
                {
                    // except for these addresses ...
                    options[2].m_Option = PerConnOption.INTERNET_PER_CONN_PROXY_BYPASS;
                    options[2].m_Value.m_StringPtr = Marshal.StringToHGlobalAuto(exceptions);
                }
            }

            // default stuff
            proxyOptions.dwSize = Marshal.SizeOf(proxyOptions);
            proxyOptions.szConnection = IntPtr.Zero;
            proxyOptions.dwOptionCount = options.Length;
            proxyOptions.dwOptionError = 0;

            // make a pointer out of all that ...
            var optionStructSize = Marshal.SizeOf(typeof(InternetConnectionOption));
            // Options are packed back to back, with entry i at offset i times the struct size.
            var optionsPtr = Marshal.AllocCoTaskMem(optionStructSize * options.Length);
            for (var i = 0; i < options.Length; ++i)
            {
                var opt = new IntPtr(optionsPtr.ToInt64() + (i * optionStructSize));
                Marshal.StructureToPtr(options[i], opt, false);
            }

            proxyOptions.options = optionsPtr;

            // and then make a pointer out of the whole list
            var ipcoListPtr = Marshal.AllocCoTaskMem(proxyOptions.dwSize);
            Marshal.StructureToPtr(proxyOptions, ipcoListPtr, false);

            // and finally, call the API method!
            var returnValue = NativeMethods.InternetSetOption(IntPtr.Zero, InternetOption.INTERNET_OPTION_PER_CONNECTION_OPTION,
                                                       ipcoListPtr, proxyOptions.dwSize) ? -1 : 0;
            // Read straight after the call, before other interop calls can change the last error.
            if (returnValue == 0) returnValue = Marshal.GetLastWin32Error();
            Marshal.FreeCoTaskMem(optionsPtr);
            Marshal.FreeCoTaskMem(ipcoListPtr);
            // Starts at 1 because option 0 holds an integer, not a string pointer.
            for (var i = 1; i < options.Length; ++i) Marshal.FreeHGlobal(options[i].m_Value.m_StringPtr);
            // All blocks and strings are freed before throwing. A failure with error code 0 returns false
            // without throwing.
            if (returnValue > 0) throw new Win32Exception(Marshal.GetLastWin32Error());

            // True only when InternetSetOption succeeded.
            return returnValue < 0;
        }
    }

}
