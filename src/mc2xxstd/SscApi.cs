/*
 * Every piece of state is static, so one module handle and one set of function delegates serve
 * every device in the process. LoadLibraryDll must succeed before any ssc wrapper is called,
 * because each wrapper invokes its delegate field directly. A call made before a successful load
 * throws NullReferenceException on a null delegate. FreeLibraryDll releases the handle and may be
 * called again at any time.
 */
using System;
using System.Runtime.InteropServices;

namespace mc2xxstd
{
    /// <summary>
    /// Binds the board's API DLL at run time. LoadLibraryDll loads mc2xxstd.dll with the Win32
    /// loader and turns each function that PCISSC calls into its TYP_ delegate; each ssc method
    /// below forwards to that delegate and returns its result, so LoadLibraryDll must have
    /// returned true first.
    /// </summary>
    public static class SscApi
    {
        /// <summary>
        /// Resolved by the Windows DLL search order. If the module is already loaded in the
        /// process, for example through the tests' own DllImport of the same name, LoadLibrary
        /// returns that module and raises its reference count.
        /// </summary>
        private const string DLL_NAME = "mc2xxstd.dll";

        /// <summary>
        /// Export names are ANSI strings, so the file name and procedure names are marshalled as
        /// ANSI.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        /// <summary>
        /// The returned bool is ignored by FreeLibraryDll.
        /// </summary>
        [DllImport("kernel32")]
        private static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// A value of IntPtr.Zero means no module is held. LoadLibraryDll overwrites the field
        /// without freeing any earlier handle.
        /// </summary>
        private static IntPtr m_hModule = IntPtr.Zero;

        /// <summary>
        /// Each field holds the delegate that Bind made for the export whose name is the field name
        /// without its m_ prefix. A field stays null until LoadLibraryDll reaches its Bind.
        /// </summary>
        private static TYP_sscAutoStart m_sscAutoStart;
        private static TYP_sscChangeParameter m_sscChangeParameter;
        private static TYP_sscCheckParameter m_sscCheckParameter;
        private static TYP_sscClose m_sscClose;
        private static TYP_sscDriveStop m_sscDriveStop;
        private static TYP_sscGetAlarm m_sscGetAlarm;
        private static TYP_sscGetCurrentCmdPositionFast m_sscGetCurrentCmdPositionFast;
        private static TYP_sscGetCurrentFbPositionFast m_sscGetCurrentFbPositionFast;
        private static TYP_sscGetDriveFinStatus m_sscGetDriveFinStatus;
        private static TYP_sscGetIoStatusFast m_sscGetIoStatusFast;
        private static TYP_sscGetLastError m_sscGetLastError;
        private static TYP_sscGetStatusBitSignalEx m_sscGetStatusBitSignalEx;
        private static TYP_sscGetSystemStatusCode m_sscGetSystemStatusCode;
        private static TYP_sscHomeReturnStart m_sscHomeReturnStart;
        private static TYP_sscIncStart m_sscIncStart;
        private static TYP_sscIntDisable m_sscIntDisable;
        private static TYP_sscIntEnable m_sscIntEnable;
        private static TYP_sscIntEnd m_sscIntEnd;
        private static TYP_sscIntStart m_sscIntStart;
        private static TYP_sscJogStart m_sscJogStart;
        private static TYP_sscJogStop m_sscJogStop;
        private static TYP_sscLoadAllParameterFromFlashROM m_sscLoadAllParameterFromFlashROM;
        private static TYP_sscOpen m_sscOpen;
        private static TYP_sscReboot m_sscReboot;
        private static TYP_sscResetAlarm m_sscResetAlarm;
        private static TYP_sscSetCommandBitSignalEx m_sscSetCommandBitSignalEx;
        private static TYP_sscSetPointDataEx m_sscSetPointDataEx;
        private static TYP_sscSystemStart m_sscSystemStart;

        /// <summary>
        /// Returns false when the DLL or one of its functions can't be had; the DLL is then freed.
        /// </summary>
        public static bool LoadLibraryDll()
        {
            // LoadLibrary returns zero when the DLL can't be found or loaded, and the && chain
            // then stops before any Bind runs.
            m_hModule = LoadLibrary(DLL_NAME);
            // Short-circuit evaluation stops at the first missing export. For example, if
            // sscGetAlarm is absent, the fields from m_sscGetCurrentCmdPositionFast onward are not
            // assigned by this call.
            bool bRet = m_hModule != IntPtr.Zero
                && Bind("sscAutoStart", out m_sscAutoStart)
                && Bind("sscChangeParameter", out m_sscChangeParameter)
                && Bind("sscCheckParameter", out m_sscCheckParameter)
                && Bind("sscClose", out m_sscClose)
                && Bind("sscDriveStop", out m_sscDriveStop)
                && Bind("sscGetAlarm", out m_sscGetAlarm)
                && Bind("sscGetCurrentCmdPositionFast", out m_sscGetCurrentCmdPositionFast)
                && Bind("sscGetCurrentFbPositionFast", out m_sscGetCurrentFbPositionFast)
                && Bind("sscGetDriveFinStatus", out m_sscGetDriveFinStatus)
                && Bind("sscGetIoStatusFast", out m_sscGetIoStatusFast)
                && Bind("sscGetLastError", out m_sscGetLastError)
                && Bind("sscGetStatusBitSignalEx", out m_sscGetStatusBitSignalEx)
                && Bind("sscGetSystemStatusCode", out m_sscGetSystemStatusCode)
                && Bind("sscHomeReturnStart", out m_sscHomeReturnStart)
                && Bind("sscIncStart", out m_sscIncStart)
                && Bind("sscIntDisable", out m_sscIntDisable)
                && Bind("sscIntEnable", out m_sscIntEnable)
                && Bind("sscIntEnd", out m_sscIntEnd)
                && Bind("sscIntStart", out m_sscIntStart)
                && Bind("sscJogStart", out m_sscJogStart)
                && Bind("sscJogStop", out m_sscJogStop)
                && Bind("sscLoadAllParameterFromFlashROM", out m_sscLoadAllParameterFromFlashROM)
                && Bind("sscOpen", out m_sscOpen)
                && Bind("sscReboot", out m_sscReboot)
                && Bind("sscResetAlarm", out m_sscResetAlarm)
                && Bind("sscSetCommandBitSignalEx", out m_sscSetCommandBitSignalEx)
                && Bind("sscSetPointDataEx", out m_sscSetPointDataEx)
                && Bind("sscSystemStart", out m_sscSystemStart);
            // On any failure the module is released, so m_hModule is zero again when false is
            // returned.
            if (!bRet)
            {
                FreeLibraryDll();
            }
            return bRet;
        }

        public static void FreeLibraryDll()
        {
            // Skipping FreeLibrary for a zero handle makes repeated calls, or a call before any
            // load, do nothing more than reset the field.
            if (m_hModule != IntPtr.Zero)
            {
                FreeLibrary(m_hModule);
            }
            m_hModule = IntPtr.Zero;
        }

        /// <summary>
        /// The class constraint lets func be set to null when the export is missing.
        /// </summary>
        private static bool Bind<T>(string name, out T func) where T : class
        {
            IntPtr proc = GetProcAddress(m_hModule, name);
            // GetProcAddress returns zero for a name the module doesn't export.
            // GetDelegateForFunctionPointer builds the delegate with T's signature, so the
            // declaration of T decides how arguments are marshalled, and a T that is not a
            // delegate type throws ArgumentException.
            func = (proc == IntPtr.Zero) ? null : Marshal.GetDelegateForFunctionPointer<T>(proc);
            return func != null;
        }

        /// <summary>
        /// Every wrapper passes its arguments through unchanged and returns the DLL's Int32 result,
        /// so callers must check that code themselves.
        /// </summary>
        public static Int32 sscAutoStart(Int32 board_id, Int32 channel, Int32 axnum, Int32 point_s, Int32 point_e)
        {
            return m_sscAutoStart(board_id, channel, axnum, point_s, point_e);
        }

        public static Int32 sscChangeParameter(Int32 board_id, Int32 channel, Int32 axnum, Int16 prmnum, Int16 data)
        {
            return m_sscChangeParameter(board_id, channel, axnum, prmnum, data);
        }

        /// <summary>
        /// The out value comes straight from the DLL through the delegate and is an Int16, so a
        /// stored 0xFFFF reads back as -1.
        /// </summary>
        public static Int32 sscCheckParameter(Int32 board_id, Int32 channel, Int32 axnum, Int16 prmnum, out Int16 data)
        {
            return m_sscCheckParameter(board_id, channel, axnum, prmnum, out data);
        }

        public static Int32 sscClose(Int32 board_id)
        {
            return m_sscClose(board_id);
        }

        public static Int32 sscDriveStop(Int32 board_id, Int32 channel, Int32 axnum, Int32 timeout)
        {
            return m_sscDriveStop(board_id, channel, axnum, timeout);
        }

        public static Int32 sscGetAlarm(Int32 board_id, Int32 channel, Int32 axnum, Int16 kind, out UInt16 alarm_catg, out UInt16 alarm_code)
        {
            return m_sscGetAlarm(board_id, channel, axnum, kind, out alarm_catg, out alarm_code);
        }

        public static Int32 sscGetCurrentCmdPositionFast(Int32 board_id, Int32 channel, Int32 axnum, out Int32 position)
        {
            return m_sscGetCurrentCmdPositionFast(board_id, channel, axnum, out position);
        }

        public static Int32 sscGetCurrentFbPositionFast(Int32 board_id, Int32 channel, Int32 axnum, out Int32 position)
        {
            return m_sscGetCurrentFbPositionFast(board_id, channel, axnum, out position);
        }

        public static Int32 sscGetDriveFinStatus(Int32 board_id, Int32 channel, Int32 axnum, Int32 fin_type, out Int32 fin_status)
        {
            return m_sscGetDriveFinStatus(board_id, channel, axnum, fin_type, out fin_status);
        }

        public static Int32 sscGetIoStatusFast(Int32 board_id, Int32 channel, Int32 axnum, out Int16 data)
        {
            return m_sscGetIoStatusFast(board_id, channel, axnum, out data);
        }

        /// <summary>
        /// Takes no board or channel and simply returns whatever the DLL reports.
        /// </summary>
        public static Int32 sscGetLastError()
        {
            return m_sscGetLastError();
        }

        public static Int32 sscGetStatusBitSignalEx(Int32 board_id, Int32 channel, Int32 axnum, Int16 signal, out Int32 data)
        {
            return m_sscGetStatusBitSignalEx(board_id, channel, axnum, signal, out data);
        }

        public static Int32 sscGetSystemStatusCode(Int32 board_id, Int32 channel, out Int16 status_code)
        {
            return m_sscGetSystemStatusCode(board_id, channel, out status_code);
        }

        public static Int32 sscHomeReturnStart(Int32 board_id, Int32 channel, Int32 axnum)
        {
            return m_sscHomeReturnStart(board_id, channel, axnum);
        }

        public static Int32 sscIncStart(Int32 board_id, Int32 channel, Int32 axnum, Int32 amount, Int32 speed, Int16 actime, Int16 dctime)
        {
            return m_sscIncStart(board_id, channel, axnum, amount, speed, actime, dctime);
        }

        public static Int32 sscIntDisable(Int32 board_id, Int32 channel)
        {
            return m_sscIntDisable(board_id, channel);
        }

        public static Int32 sscIntEnable(Int32 board_id, Int32 channel)
        {
            return m_sscIntEnable(board_id, channel);
        }

        public static Int32 sscIntEnd(Int32 board_id)
        {
            return m_sscIntEnd(board_id);
        }

        public static Int32 sscIntStart(Int32 board_id, Int16 priority)
        {
            return m_sscIntStart(board_id, priority);
        }

        public static Int32 sscJogStart(Int32 board_id, Int32 channel, Int32 axnum, Int32 speed, Int16 actime, Int16 dctime, SByte dir)
        {
            return m_sscJogStart(board_id, channel, axnum, speed, actime, dctime, dir);
        }

        public static Int32 sscJogStop(Int32 board_id, Int32 channel, Int32 axnum)
        {
            return m_sscJogStop(board_id, channel, axnum);
        }

        public static Int32 sscLoadAllParameterFromFlashROM(Int32 board_id, Int32 channel, Int32 timeout)
        {
            return m_sscLoadAllParameterFromFlashROM(board_id, channel, timeout);
        }

        public static Int32 sscOpen(Int32 board_id)
        {
            return m_sscOpen(board_id);
        }

        public static Int32 sscReboot(Int32 board_id, Int32 channel, Int32 timeout)
        {
            return m_sscReboot(board_id, channel, timeout);
        }

        public static Int32 sscResetAlarm(Int32 board_id, Int32 channel, Int32 axnum, Int16 kind)
        {
            return m_sscResetAlarm(board_id, channel, axnum, kind);
        }

        public static Int32 sscSetCommandBitSignalEx(Int32 board_id, Int32 channel, Int32 axnum, Int16 signal, Int32 data)
        {
            return m_sscSetCommandBitSignalEx(board_id, channel, axnum, signal, data);
        }

        /// <summary>
        /// The structure is passed by reference, so the DLL reads the caller's own instance rather
        /// than a copy made for the call.
        /// </summary>
        public static Int32 sscSetPointDataEx(Int32 board_id, Int32 channel, Int32 axnum, Int32 pntnum, ref PNT_DATA_EX pPntDataEx)
        {
            return m_sscSetPointDataEx(board_id, channel, axnum, pntnum, ref pPntDataEx);
        }

        public static Int32 sscSystemStart(Int32 board_id, Int32 channel, Int32 timeout)
        {
            return m_sscSystemStart(board_id, channel, timeout);
        }
    }
}
