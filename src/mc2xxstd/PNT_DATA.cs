using System;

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
     #endregion
}
