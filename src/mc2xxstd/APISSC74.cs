/*
 * Declares delegate types for calling native functions of the motion library. Every type except
 * CallBackFuncDelegate carries UnmanagedFunctionPointer with StdCall, which tells the runtime how
 * to call a native function pointer wrapped as that delegate. These types return an Int32 code,
 * which the PCISSC calls treat as success only when it is 0. Most take a board_id, many also a
 * channel and an axis or group number; scalar results come back through out parameters, while
 * arrays and point structs travel as pointers. The marshaler builds each call from these
 * declarations alone, so type widths and order have to match the native functions.
 */
using System;
using System.Runtime.InteropServices;

namespace mc2xxstd
{
    /// <summary>
    /// Has no calling-convention attribute, so the runtime default for delegates applies;
    /// INT_CB_DATA arrives by reference, so the native side can write it.
    /// </summary>
    internal delegate void CallBackFuncDelegate(ref INT_CB_DATA pCbData);

    /// <summary>
    /// Takes a group number rather than an axis; the On form below has the same shape.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscAsynchronousOff(Int32 board_id, Int32 channel, Int32 grpnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscAsynchronousOn(Int32 board_id, Int32 channel, Int32 grpnum);

    /// <summary>
    /// AbsMove passes 0 for both point_s and point_e, so only the point that sscSetPointDataEx
    /// wrote as point 0 runs.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscAutoStart(Int32 board_id, Int32 channel, Int32 axnum, Int32 point_s, Int32 point_e);

    /// <summary>
    /// The two parameter numbers and two values go out as pointers to 16-bit elements and status as
    /// a pointer to 8-bit signed elements; each array is meant to hold two entries.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscChange2Parameter(Int32 board_id, Int32 channel, Int32 axnum,
	                                                   [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I2, SizeConst = 2)] Int16[] prmnum,
	                                                   [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I2, SizeConst = 2)] Int16[] data,
	                                                   [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 2)] SByte[] status);

    /// <summary>
    /// This and the next three change one field of the point numbered pntnum: acceleration and
    /// deceleration times as Int16, position and speed as Int32.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscChangeAutoAccTime(Int32 board_id, Int32 channel, Int32 axnum, Int32 pntnum, Int16 acctime);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscChangeAutoDecTime(Int32 board_id, Int32 channel, Int32 axnum, Int32 pntnum, Int16 dectime);
     
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscChangeAutoPosition(Int32 board_id, Int32 channel, Int32 axnum, Int32 pntnum, Int32 position);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscChangeAutoSpeed(Int32 board_id, Int32 channel, Int32 axnum, Int32 pntnum, Int32 speed);

    /// <summary>
    /// ctrl_mode is passed as an unsigned 16-bit value.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscChangeControlMode(Int32 board_id, Int32 channel, Int32 axnum, UInt16 ctrl_mode);

    /// <summary>
    /// pPosition goes out as a pointer to 32-bit integers, sized for eight entries.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscChangeLinearPosition(Int32 board_id, Int32 channel, Int32 axnum, Int32 grpnum, Int32 pntnum, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeConst = 8)] Int32[] pPosition);

    /// <summary>
    /// The manual-mode changes take no point number, only the axis.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscChangeManualAccTime(Int32 board_id, Int32 channel, Int32 axnum, Int16 acctime);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscChangeManualDecTime(Int32 board_id, Int32 channel, Int32 axnum, Int16 dectime);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscChangeManualPosition(Int32 board_id, Int32 channel, Int32 axnum, Int32 position);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscChangeManualSpeed(Int32 board_id, Int32 channel, Int32 axnum, Int32 speed);

    /// <summary>
    /// LoadFromFile, the SetHome methods and HomeMove use this; both the parameter number and the
    /// value are 16-bit, so PCISSC narrows to Int16 before calling.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscChangeParameter(Int32 board_id, Int32 channel, Int32 axnum, Int16 prmnum, Int16 data);

    /// <summary>
    /// Takes only board and channel.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscChangeWdCounter(Int32 board_id, Int32 channel);

    /// <summary>
    /// Same array layout as TYP_sscChange2Parameter.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheck2Parameter(Int32 board_id, Int32 channel, Int32 axnum, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I2, SizeConst = 2)] Int16[] prmnum, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I2, SizeConst = 2)] Int16[] data, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 2)] SByte[] status);

    /// <summary>
    /// The event count comes back through the out parameter.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckAlarmHistoryEventNum(Int32 board_id, Int32 channel, out Int32 eventnum);

    /// <summary>
    /// Each Check On/Off form has a NoWait form that adds one out Int16 for the state; the plain
    /// forms return only the Int32 code.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckAsynchronousOff(Int32 board_id, Int32 channel, Int32 grpnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckAsynchronousOffNoWait(Int32 board_id, Int32 channel, Int32 grpnum, out Int16 asofsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckAsynchronousOn(Int32 board_id, Int32 channel, Int32 grpnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckAsynchronousOnNoWait(Int32 board_id, Int32 channel, Int32 grpnum, out Int16 asonsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckChannelReady(Int32 board_id, Int32 channel);

    /// <summary>
    /// The emergency-stop checks take only a board id, unlike the per-axis checks around them.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckEmgStopOff(Int32 board_id);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckEmgStopOffNoWait(Int32 board_id, out Int16 emioffsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckEmgStopOn(Int32 board_id);
   
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckEmgStopOnNoWait(Int32 board_id, out Int16 emionsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckGainChangeOff(Int32 board_id, Int32 channel, Int32 axnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckGainChangeOffNoWait(Int32 board_id, Int32 channel, Int32 axnum, out Int16 gcofsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckGainChangeOn(Int32 board_id, Int32 channel, Int32 axnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckGainChangeOnNoWait(Int32 board_id, Int32 channel, Int32 axnum, out Int16 gconsts);

    /// <summary>
    /// pass_option comes back unsigned and pass_data signed, both 32-bit.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckIntPassPositionData(Int32 board_id, Int32 channel, Int32 pass_num, out UInt32 pass_option, out Int32 pass_data);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckInterfareWaitOff(Int32 board_id, Int32 channel, Int32 axnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckInterfareWaitOffNoWait(Int32 board_id, Int32 channel, Int32 axnum, out Int16 iwofsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckInterfareWaitOn(Int32 board_id, Int32 channel, Int32 axnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckInterfareWaitOnNoWait(Int32 board_id, Int32 channel, Int32 axnum, out Int16 iwonsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckInterlockStopOff(Int32 board_id, Int32 channel, Int32 axnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckInterlockStopOffNoWait(Int32 board_id, Int32 channel, Int32 axnum, out Int16 isofsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckInterlockStopOn(Int32 board_id, Int32 channel, Int32 axnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckInterlockStopOnNoWait(Int32 board_id, Int32 channel, Int32 axnum, out Int16 isonsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckLogEventNum(Int32 board_id, Int32 channel, out Int32 eventnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckLogStatus(Int32 board_id, Int32 channel, out Int32 status);

    /// <summary>
    /// HomeMove reads parameter 0x240 through this, masks it, and writes it back with
    /// sscChangeParameter.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckParameter(Int32 board_id, Int32 channel, Int32 axnum, Int16 prmnum, out Int16 data);

    /// <summary>
    /// The point data comes back as an out struct, so the managed field order and widths have to
    /// match the native layout.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckPointData(Int32 board_id, Int32 channel, Int32 axnum, Int32 pntnum, out PNT_DATA pPntData);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckPointDataEx(Int32 board_id, Int32 channel, Int32 axnum, Int32 pntnum, out PNT_DATA_EX pPntDataEx);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckPointOffset(Int32 board_id, Int32 channel, Int32 axnum, out Int16 offset);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckPositionSwitchOff(Int32 board_id, Int32 channel, Int32 axnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckPositionSwitchOffNoWait(Int32 board_id, Int32 channel, Int32 axnum, out Int16 psofsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckPositionSwitchOn(Int32 board_id, Int32 channel, Int32 axnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckPositionSwitchOnNoWait(Int32 board_id, Int32 channel, Int32 axnum, out Int16 psonsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckServoOff(Int32 board_id, Int32 channel, Int32 axnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckServoOffNoWait(Int32 board_id, Int32 channel, Int32 axnum, out Int16 svofsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckServoOn(Int32 board_id, Int32 channel, Int32 axnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckServoOnNoWait(Int32 board_id, Int32 channel, Int32 axnum, out Int16 svonsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckStopPositionOverOff(Int32 board_id, Int32 channel, Int32 axnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckStopPositionOverOffNoWait(Int32 board_id, Int32 channel, Int32 axnum, out Int16 ovofsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckStopPositionOverOn(Int32 board_id, Int32 channel, Int32 axnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckStopPositionOverOnNoWait(Int32 board_id, Int32 channel, Int32 axnum, out Int16 ovonsts);

    /// <summary>
    /// The array has no MarshalAs, so default array marshaling passes a pointer to its first
    /// element.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckSvPrmChangeNumEx(Int32 board_id, Int32 channel, Int32 axnum, Int16[] prmnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckSyncMatchExecOff(Int32 board_id, Int32 channel, Int32 grpnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckSyncMatchExecOffNoWait(Int32 board_id, Int32 channel, Int32 grpnum, out Int16 smeofsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckSyncMatchExecOn(Int32 board_id, Int32 channel, Int32 grpnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckSyncMatchExecOnNoWait(Int32 board_id, Int32 channel, Int32 grpnum, out Int16 smeonsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckTorqueLimitCrampOff(Int32 board_id, Int32 channel, Int32 axnum);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckTorqueLimitCrampOffNoWait(Int32 board_id, Int32 channel, Int32 axnum, out Int16 tcofsts);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscCheckTorqueLimitCrampOn(Int32 board_id, Int32 channel, Int32 axnum);

    /// <summary>
    /// Takes only board_id; CloseSscnet calls it last, after the interrupts are ended.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscClose(Int32 board_id);

    /// <summary>
    /// StopMove passes DRIVE_FIN_TIMEOUT, 10000 ms, as timeout.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscDriveStop(Int32 board_id, Int32 channel, Int32 axnum, Int32 timeout);

    /// <summary>
    /// kind selects the alarm class: PCISSC passes 0, 1 and 2 and logs them as system, servo and
    /// operation alarms. A nonzero alarm_catg is treated as an active alarm.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscGetAlarm(Int32 board_id, Int32 channel, Int32 axnum, Int16 kind, out UInt16 alarm_catg, out UInt16 alarm_code);

    /// <summary>
    /// Command position as Int32; the feedback form below has the same shape.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscGetCurrentCmdPositionFast(Int32 board_id, Int32 channel, Int32 axnum, out Int32 position);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscGetCurrentFbPositionFast(Int32 board_id, Int32 channel, Int32 axnum, out Int32 position);

    /// <summary>
    /// MotionDone passes fin_type 4 and treats fin_status 1 as finished.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscGetDriveFinStatus(Int32 board_id, Int32 channel, Int32 axnum, Int32 fin_type, out Int32 fin_status);

    /// <summary>
    /// I/O status comes back as Int16; GetAxisStatus tests its low three bits, each counted as
    /// active when it reads 0.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscGetIoStatusFast(Int32 board_id, Int32 channel, Int32 axnum, out Int16 data);

    /// <summary>
    /// Takes no arguments; PCISSC calls it right after a failed call and logs the result as eight
    /// hex digits.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscGetLastError();

    /// <summary>
    /// PCISSC reads signals 0x030C and 0x0301 through this and tests data for 1.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscGetStatusBitSignalEx(Int32 board_id, Int32 channel, Int32 axnum, Int16 signal, out Int32 data);

    /// <summary>
    /// StartSscnet compares status_code with 1 and GetMounted compares it with 10.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscGetSystemStatusCode(Int32 board_id, Int32 channel, out Int16 status_code);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscHomeReturnStart(Int32 board_id, Int32 channel, Int32 axnum);

    /// <summary>
    /// amount is relative to the current position; the ramp times are Int16.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscIncStart(Int32 board_id, Int32 channel, Int32 axnum, Int32 amount, Int32 speed, Int16 actime, Int16 dctime);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscIntDisable(Int32 board_id, Int32 channel);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscIntEnable(Int32 board_id, Int32 channel);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscIntEnd(Int32 board_id);

    /// <summary>
    /// priority is 16-bit; StartSscnet passes 15.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscIntStart(Int32 board_id, Int16 priority);

    /// <summary>
    /// dir is a signed byte; Jog passes 0 for plus and 1 otherwise.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscJogStart(Int32 board_id, Int32 channel, Int32 axnum, Int32 speed, Int16 actime, Int16 dctime, SByte dir);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscJogStop(Int32 board_id, Int32 channel, Int32 axnum);

    /// <summary>
    /// StartSscnet passes 0 as timeout here, as it does to sscReboot and sscSystemStart.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscLoadAllParameterFromFlashROM(Int32 board_id, Int32 channel, Int32 timeout);

    /// <summary>
    /// The first call in StartSscnet; it takes only the board id.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscOpen(Int32 board_id);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscReboot(Int32 board_id, Int32 channel, Int32 timeout);

    /// <summary>
    /// ResetAlarm calls this with kind 2 and then kind 1.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscResetAlarm(Int32 board_id, Int32 channel, Int32 axnum, Int16 kind);

    /// <summary>
    /// ServoON writes signal 0x0201 with data 0 or 1.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscSetCommandBitSignalEx(Int32 board_id, Int32 channel, Int32 axnum, Int16 signal, Int32 data);

    /// <summary>
    /// The point struct is passed by reference, so the native side reads the caller's copy
    /// directly.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscSetPointDataEx(Int32 board_id, Int32 channel, Int32 axnum, Int32 pntnum, ref PNT_DATA_EX pPntDataEx);

    [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
    internal delegate Int32 TYP_sscSystemStart(Int32 board_id, Int32 channel, Int32 timeout);
}
