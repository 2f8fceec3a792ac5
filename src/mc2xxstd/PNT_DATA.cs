using System;
using System.Runtime.InteropServices;

namespace mc2xxstd
{
    #region SSC Struct


    //-------------------------------------------------------
    //	定位情報(Ver.3.8)
    //-------------------------------------------------------
    public struct PNT_DATA
    {
        /// <summary>
        /// The native API fills this struct through an out parameter, so field order and types must
        /// match its layout. Do not reorder or resize the fields.
        /// </summary>
        public Int32 position;
        public UInt32 speed;
        public UInt16 actime;
        public UInt16 dctime;
        public UInt16 dwell;
        public UInt16 subcmd;
    }

    //-------------------------------------------------------
    //	定位情報(拡張)
    //-------------------------------------------------------
    /// <summary>
    /// Passed by reference to sscSetPointDataEx; the stand-in in stubs/ declares the same layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PNT_DATA_EX
    {
        public Int32 position;
        public UInt32 speed;
        public UInt16 actime;
        public UInt16 dctime;
        public UInt16 dwell;
        public UInt16 subcmd;
        public UInt16 s_curve;

        public void Initialize()
        {
            this = new PNT_DATA_EX();
        }
    }

    //-------------------------------------------------------
    //	割り込みコールバック情報
    //-------------------------------------------------------
    /// <summary>
    /// Named by CallBackFuncDelegate; no caller reads a member of it yet.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct INT_CB_DATA
    {
    }
     #endregion
}
