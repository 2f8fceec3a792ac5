/*
 * Runs a motion board through a native API on top of a MotionDevice base. CardInitial loads the
 * DLL and calls StartSscnet, which opens the board, reboots it unless its status code is 1, loads
 * parameters from flash and then from m_FilePath, starts the system, checks alarms and starts
 * interrupts. Release undoes this through CloseSscnet and by freeing the DLL. The motion calls
 * store each API return code in _lastMessage and keep two kinds of state: which axis was last
 * jogged, read by StopMove, and whether homing is pending, read by MotionDone. A thread started in
 * the constructor calls GetAxisStatus for axes 1 to m_AxisNum every 50 ms. It does this under the
 * instance lock that Release also takes, and Dispose stops it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;

using DRAVALIN.CommonUtility;
using mc2xxstd;

namespace DRAVALIN.Device
{
    public class PCISSC : MotionDevice
    {
        /// <summary>
        /// True from a successful CardInitial until the first Release; Release closes the card only
        /// while it is set, so a second Release does nothing.
        /// </summary>
        private bool m_bActive = false;
        /// <summary>
        /// Static, so every instance shares this board and channel; every API call in the class
        /// passes these two values.
        /// </summary>
        public static int board_id = 0;
        public static int channel  = 1;

        /// <summary>
        /// Sizes mJogMove at 33 entries, indices 0 to 32, and limits the alarm loop in StartSscnet
        /// to bits 0 to 31 of exist_axis.
        /// </summary>
        private const Int32 AXIS_MAX = 32;	
        /// <summary>
        /// First axis number ThreadProc polls; axis numbers sent to the API start at 1.
        /// </summary>
        private const Int32 AXIS_MIN = 1;	

        /// <summary>
        /// Passed to sscDriveStop by StopMove as its timeout.
        /// </summary>
        public const Int32 DRIVE_FIN_TIMEOUT = 10000;   // [ms]

        public const Int32 RDY_ON_TIMEOUT = 10000;      // [ms]

        private int m_nBoardID = 0;

        /// <summary>
        /// Passed as the priority to sscIntStart in StartSscnet.
        /// </summary>
        private const Int16 THREAD_PRIORITY_TIME_CRITICAL = 15;    
        private const Int16 INTERRUPT_THREAD_PRIORITY = 15;

        /// <summary>
        /// Bit i set means axis i+1 is checked for alarms in StartSscnet; 31 is binary 11111, so
        /// axes 1 to 5 are checked.
        /// </summary>
        private static int exist_axis = 31;

        /// <summary>
        /// Holds one flag per axis, indexed by AxisNo, that tells StopMove whether the last command
        /// was a jog. AxisNo must be 0 to 32, or the array access throws.
        /// </summary>
        private bool[] mJogMove;
        //for thread
        private bool m_IsTerminate = false;
        private Thread m_Thread = null;
        /// <summary>
        /// Dispose sets this to wake ThreadProc before its 50 ms timeout; being auto-reset, each
        /// Set ends exactly one wait.
        /// </summary>
        private EventWaitHandle m_ReadWaitHandle = null;
        /// <summary>
        /// ThreadProc sets this as its last step, so Dispose can tell whether the loop has ended.
        /// </summary>
        private AutoResetEvent m_ReadWaitHandleExit = null;

        /// <summary>
        /// Created only by GetSetupForm; while it is null, ThreadProc reads status but does not
        /// forward it to the delegate.
        /// </summary>
        private MotionSetupForm m_SetupForm;

        /// <summary>
        /// One row of a parameter file as LoadFromFile sends it to sscChangeParameter: axis number,
        /// parameter number and value.
        /// </summary>
        public struct PRM_TBL
        {
            public Int32 axis_num;					/* 軸番号 */
            public Int16 prm_num;					/* ﾊﾟﾗﾒｰﾀ番号 */
            public Int16 prm_data;					/* ﾊﾟﾗﾒｰﾀ設定値 */

            public PRM_TBL(Int32 ax_num, Int16 p_num, Int16 p_data)
            {
                axis_num = ax_num;
                prm_num = p_num;
                prm_data = p_data;
            }
        }

        #region Process
        /// <summary>
        /// Both events are created before the thread starts because ThreadProc waits on
        /// m_ReadWaitHandle at once. The thread runs before CardInitial; until m_InitDone is set,
        /// GetAxisStatus returns 0 without calling the API.
        /// </summary>
        public PCISSC()
        {
            m_bActive = false;
            m_IsTerminate = false;

            m_CardNum = 0;
            mJogMove = new bool[AXIS_MAX + 1];
            for (int axis = 0; axis <= AXIS_MAX; axis++)
                mJogMove[axis] = false;
            m_ReadWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
            m_ReadWaitHandleExit = new AutoResetEvent(false);

            m_Thread = new Thread(new ThreadStart(ThreadProc));
            m_Thread.Start();
        }

        /// <summary>
        /// auto release
        /// </summary>
        public override void Dispose()
        {
            // The flag is set before the wake-up so that ThreadProc, once woken, breaks out
            // instead of polling again.
            m_IsTerminate = true;
            if (m_ReadWaitHandle != null)
                m_ReadWaitHandle.Set();

            if (m_Thread != null)
            {
                // ThreadProc sets this event when it leaves its loop; if it has not within 500 ms,
                // the thread is aborted.
                if (!m_ReadWaitHandleExit.WaitOne(500))
                    m_Thread.Abort();
                // Join waits whether the loop ended by itself or was aborted, so Release below
                // does not start while a poll is still running.
                m_Thread.Join();
            }

            m_ReadWaitHandle = null;
            m_ReadWaitHandleExit = null;
            m_Thread = null;

            // Release runs only after the thread is gone; its m_bActive check makes it do nothing
            // if the card was never started or is already released.
            Release();
        }

        ~PCISSC()
        {
            Dispose();
        }

        // axis_num property
        public override int AxisNum
        {
            get
            {
                return this.m_AxisNum;
            }
        }

        public override bool Initiate()
        {
            return base.Initiate();
        }

        public override bool GetParameter(string aParameter, ref object aValue)
        {
            return base.GetParameter(aParameter, ref aValue);
        }

        public override bool SetParameter(string aParameter, object aValue)
        {
            return base.SetParameter(aParameter, aValue);
        }

        /// <summary>
        /// Any earlier form is disposed and a new one is bound to this device, so each call returns
        /// a fresh form; from then on ThreadProc forwards status through the delegate.
        /// </summary>
        public override iSetupForm GetSetupForm()
        {
            if (null != this.m_SetupForm)
            {
                this.m_SetupForm.Dispose();
            }
            this.m_SetupForm = null;
            if (null == this.m_SetupForm)
            {
                this.m_SetupForm = new MotionSetupForm();
                this.m_SetupForm.SetMotionStage(this);
            }

            return this.m_SetupForm;
        }

        private bool m_InitDone = false;
        
        /// <summary>
        /// The DLL must be loaded before any ssc call. If StartSscnet fails or throws, the card is
        /// closed and the DLL is freed, so a later call starts from scratch. Any exception is
        /// logged and reported as false.
        /// </summary>
        public override bool CardInitial(ref int CardID_InBit, int Manual_ID = 0)
        {
            try
            {
                #region API Load library

                bool bRet = SscApi.LoadLibraryDll();
                if (!bRet)
                {
                    return false;
                }
                #endregion

                #region Start SSCNET
                Int32 nRet = StartSscnet();
                if (0 != nRet)
                {
                    CloseSscnet();
                    SscApi.FreeLibraryDll();
                    return false;
                }
                #endregion

                // m_InitDone lets GetAxisStatus call the API; m_bActive lets Release close the
                // card once.
                m_InitDone = true;
                m_bActive = true;

                return true;
            }
            catch
            {
                DRAVALIN.Diagnostics.UtLogHandler.Instance().HandleError(new DRAVALIN.Diagnostics.UtException("SSC Card CardInitial Failed."),null);
                CloseSscnet();
                SscApi.FreeLibraryDll();
                return false;
            }                        
        }

        #endregion

        #region API
        #region API:SSORW01读PRM文件写入卡中

        /// <summary>
        /// All lines are read first and the file is closed before any card write. An empty file
        /// writes nothing and returns 0; a missing file or a line that does not parse throws.
        /// </summary>
        public int LoadFromFile(string FileName)
        {
            List<string> LinesOfFile = new List<string>();
            using (StreamReader sr = new StreamReader(FileName))
            {
                string LineOfFile = string.Empty;
                while ((LineOfFile = sr.ReadLine()) != null)
                {
                    LinesOfFile.Add(LineOfFile);
                }
            }

            Int32 nRet;
            PRM_TBL	tbl;
            for (int i = 0; i < LinesOfFile.Count; i++)
            {
                // Each line is axis,parameter,value with the last two in hex; for example,
                // "1,0240,0010" gives axis 1, parameter 0x240, value 0x10. A blank line yields a
                // single field, so reading PrmItem[1] throws.
                string[] PrmItem = LinesOfFile[i].Split(',');

                tbl.axis_num = Int32.Parse(PrmItem[0]);
                // The hex text is parsed as Int32 and narrowed to Int16, keeping the low 16 bits:
                // "FFFF" is 65535 and becomes -1.
                tbl.prm_num = (Int16)System.Convert.ToInt32(PrmItem[1],16);
                tbl.prm_data = (Int16)System.Convert.ToInt32(PrmItem[2], 16);

                nRet = SscApi.sscChangeParameter((Int32)board_id,
                                                 (Int32)channel,
                                                 tbl.axis_num,
                                                 tbl.prm_num,
                                                 tbl.prm_data);
                // Stops at the first rejected write and returns -1; parameters written by earlier
                // lines stay on the card.
                if (0 != nRet)
                {
                    return (-1);
                }
            }
            return 0;
        }
        #endregion

        #region API:SSORW03取得卡的状态，InternalError or NoError
        /// <summary>
        /// True only when the status read succeeds and the code is exactly 10; a failed read also
        /// gives false.
        /// </summary>
        public bool GetMounted()
        {
            Int16 StatusCode;
            if (SscApi.sscGetSystemStatusCode((Int32)board_id,
                                                (Int32)channel,
                                                out StatusCode) == 0
                                                && StatusCode == 10)
                return true;
            return false;
        }
        #endregion

        #region API:SSORW04打开总线，清除卡状态，读PRM文件，初始化参数，开启中断功能
        //	SSCNET start
        public Int32 StartSscnet()
        {
            //	装置 open
            Int32	nRet = SscApi.sscOpen((Int32)board_id);
            // Each failed step returns -1 at once and leaves open whatever was opened; CardInitial
            // does the cleanup through CloseSscnet and FreeLibraryDll.
            if (0 != nRet)
            {
                return (-1);
            }

            //	系统状态取得
            Int16 StatusCode;
            nRet = SscApi.sscGetSystemStatusCode((Int32)board_id,
                                                 (Int32)channel,
                                                 out StatusCode);
            if (0 != nRet)
            {
                return (-1);
            }

            //	NOT_CONTROL_READY 状態
            if (StatusCode != 1)
            {
                //    系统重置
                nRet = SscApi.sscReboot((Int32)board_id,
                                        (Int32)channel,
                                        0);

                if (0 != nRet)
                {
                    return (-1);
                }
            }

            //	装载参数
            nRet = SscApi.sscLoadAllParameterFromFlashROM((Int32)board_id,
                                                          (Int32)channel,
                                                          0);

            // The flash load comes before LoadFromFile, so values from the file are written on top
            // of those just loaded from flash.
            if (0 != nRet)
            {
                return (-1);
            }

            // m_FilePath comes from the base class; any rejected line, as well as a throw from the
            // file read, stops the start-up before sscSystemStart.
            if (0 != LoadFromFile(m_FilePath))
            {
                return (-1);
            }


            //	系统启动
            nRet = SscApi.sscSystemStart((Int32)board_id,
                                         (Int32)channel,
                                         0);
            // Alarms are read only after the system has started.
            if (0 != nRet)
            {
                return (-1);
            }

            //    系统异常LOG读取
            UInt16 catg, code;
            // Axis 0 with kind 0 reads the alarm that the messages below call a system alarm; a
            // failed read and a nonzero category both end the start-up.
            nRet = SscApi.sscGetAlarm((Int32)board_id, (Int32)channel, 0, 0, out catg, out code);
            if (0 != nRet)
            {
                Console.WriteLine("sscGetAlarm(system alarm) failure. sscGetLastError=0x{0:X8}", SscApi.sscGetLastError());
                return (-1);
            }
            if (0 != catg)
            {
                Console.WriteLine("system alarm : 0x{0:X2}(0x{1:X2})", catg, code);
                return (-1);
            }

            // With exist_axis 31, i runs 0 to 31 but only i = 0 to 4 pass the mask, so axes 1 to 5
            // are checked for kind 2 and then kind 1; the first alarm found returns -1.
            for (int i = 0; i < AXIS_MAX; i++)
            {
                if ((exist_axis & (1 << i)) == 0)
                {
                    continue;
                }
                nRet = SscApi.sscGetAlarm((Int32)board_id, (Int32)channel, i + 1, 2, out catg, out code);
                if (0 != nRet)
                {
                    Console.WriteLine("sscGetAlarm(operation alarm) failure. sscGetLastError=0x{0:X8}", SscApi.sscGetLastError());
                    return (-1);
                }
                if (0 != catg)
                {
                    Console.WriteLine("operation alarm : 0x{0:X2}(0x{1:X2})", catg, code);
                    return (-1);
                }

                nRet = SscApi.sscGetAlarm((Int32)board_id, (Int32)channel, i + 1, 1, out catg, out code);
                if (0 != nRet)
                {
                    Console.WriteLine("sscGetAlarm(servo alarm) failure. sscGetLastError=0x{0:X8}", SscApi.sscGetLastError());
                    return (-1);
                }
                if (0 != catg)
                {
                    Console.WriteLine("servo alarm : 0x{0:X2}(0x{1:X2})", catg, code);
                    return (-1);
                }
            }

            //	割り込み開始
            nRet = SscApi.sscIntStart((Int32)board_id,
                                      THREAD_PRIORITY_TIME_CRITICAL);
            // Interrupts are started with priority 15 and then enabled for the channel; this
            // happens only after every alarm check has passed.
            if (0 != nRet)
            {
                Console.WriteLine("sscIntStart failure. sscGetLastError=0x{0:X8}", SscApi.sscGetLastError());
                return (-1);
            }

            //	割り込み許可
            nRet = SscApi.sscIntEnable((Int32)board_id,
                                       (Int32)channel);

            if (0 != nRet)
            {
                Console.WriteLine("sscIntEnable failure. sscGetLastError=0x{0:X8}", SscApi.sscGetLastError());
                return (-1);
            }
            // 0 is returned only when every step above succeeded.
            return 0;
        }
        #endregion

        #region API:SSORW04关闭所有轴，关闭中断功能
        //	SSCNET close
        public Int32 CloseSscnet()
        {
            //	割り込み禁止
            Int32 nRet = SscApi.sscIntDisable((Int32)board_id,
                                              (Int32)channel);
            // Steps run in reverse of the end of StartSscnet: disable interrupts, end them, read
            // status, close. The first failure returns -1, so the steps after it, sscClose
            // included, do not run.
            if (nRet != 0)
            {
                Console.WriteLine("sscIntDisable failure. sscGetLastError=0x{0:X8}", SscApi.sscGetLastError());
                return (-1);
            }

            //	割り込み終了
            nRet = SscApi.sscIntEnd((Int32)board_id);
            if (0 != nRet)
            {
                Console.WriteLine("sscIntEnd failure. sscGetLastError=0x{0:X8}", SscApi.sscGetLastError());
                return (-1);
            }

            //	系統状態取得
            Int16 StatusCode;
            nRet = SscApi.sscGetSystemStatusCode((Int32)board_id,
                                                 (Int32)channel,
                                                 out StatusCode);
            if (0 != nRet)
            {
                Console.WriteLine("sscGetSystemStatusCode failure. sscGetLastError=0x{0:X8}", SscApi.sscGetLastError());
                return (-1);
            }

            //	装置close
            nRet = SscApi.sscClose((Int32)board_id);
            if (0 != nRet)
            {
                Console.WriteLine("sscClose failure. sscGetLastError=0x{0:X8}", SscApi.sscGetLastError());
                return (-1);
            }

            return 0;
        }
        #endregion

        #region API:SSORW05调用API关闭卡，释放API资源
        public override bool Release()
        {
            // Under the instance lock, so no poll is reading the card while it is closed; the
            // flags make a second call, and the polling thread, leave the freed DLL alone.
            lock (this)
            {
                if (m_bActive)
                {
                    m_bActive = false;
                    m_InitDone = false;
                    CloseSscnet();
                    SscApi.FreeLibraryDll();
                }
            }
            // Returns true whether or not anything was open.
            return true;
        }
        #endregion
        
        #region API:SSCAR14:GetLastMessage
        /// <summary>
        /// Returns the raw code kept from the last motion, homing, alarm-reset or servo call; the
        /// calls that test it treat 0 as success, and HomeMove stores -1 when a parameter write
        /// fails.
        /// </summary>
        public override int GetLastMessage()
        {
            return (this._lastMessage);
        }
        #endregion
        #region API:SSORW01:SetPosition    上次运动的终点位置的设置（SSC无该功能）
        public override void SetPosition(int AxisNo, double value)
        {

        }
        #endregion

        #region API:SSCAR46:SetCommand    设置运控指令位置（SSC无该功能）
        public override void SetCommand(int AxisNo, int value)
        {
        }
        #endregion

        #region API:SSCGT02:GetPosition    上次运动的终点位置的获取
        /// <summary>
        /// Returns the feedback position from the fast read, converted from int to double; the API
        /// return code is neither returned nor stored in _lastMessage.
        /// </summary>
        public override double GetPosition(int AxisNo)
        {
            int CurrentFbPosition = -1;
            SscApi.sscGetCurrentFbPositionFast((Int32)board_id,
                                               (Int32)channel,
                                               (Int32)AxisNo,
                                               out CurrentFbPosition);
            return CurrentFbPosition;
        }
        #endregion

        #region API:SSCAR45:GetCommand    获取运控指令位置
        /// <summary>
        /// Same pattern as GetPosition but reads the command position and returns it as int.
        /// </summary>
        public override int GetCommand(int AxisNo)
        {
            int CurrentCmdPosition = -1;
            SscApi.sscGetCurrentCmdPositionFast((Int32)board_id,
                                                (Int32)channel,
                                                (Int32)AxisNo,
                                                out CurrentCmdPosition);
            return CurrentCmdPosition;
        }
        #endregion
        #region API:SSCAR77:GetPosErrCounter    获取位置误差寄存器
        public override int GetPosErrCounter(int AxisNo)
        {
            return 0;
        }
        #endregion

        #region API:SSCAR79:GetPosTarget    获取命令位置
        public override double GetPosTarget(int AxisNo)
        {
            return 0;
        }
        #endregion

        #region API:SSOPR27:StopMove    停止当前轴动作
        /// <summary>
        /// The axis's jog flag picks sscJogStop; any other last command gets sscDriveStop, which
        /// takes a 10000 ms timeout. The flag is not cleared here; the next AbsMove or RelMove
        /// clears it.
        /// </summary>
        public override void StopMove(int AxisNo)
        {
            if(mJogMove[AxisNo])
                _lastMessage = SscApi.sscJogStop((Int32)board_id, (Int32)channel, (Int32)AxisNo);
            else
                _lastMessage = SscApi.sscDriveStop((Int32)board_id, (Int32)channel, (Int32)AxisNo,DRIVE_FIN_TIMEOUT);            
        }
        #endregion

        #region API:SSOPR28-1:Jog之正或负向    直线单轴恒速运动，直到收到STOP命令停止运动
        /// <summary>
        /// DIR_PLUS maps to 0 and any other direction to 1. The jog flag is set before the start
        /// call, so StopMove will use sscJogStop even if the start fails.
        /// </summary>
        public override void Jog(int AxisNo, MOVE_DIR Direction)
        {
            SByte Dir;
            if (Direction == MOVE_DIR.DIR_PLUS)
            {
                Dir = 0;
            }
            else
            {
                Dir = 1;
            }
            mJogMove[AxisNo] = true;
            _lastMessage = SscApi.sscJogStart((Int32)board_id,
                                        (Int32)channel,
                                        (Int32)AxisNo,
                                        (Int32)m_Velocity[AxisNo].JogMaxVel,
                                        (Int16)m_Velocity[AxisNo].Accel,
                                        (Int16)m_Velocity[AxisNo].Decel,
                                        Dir);
        }
        #endregion 

        #region API:SSOPR29:绝对移动 AbsMove
        /// <summary>
        /// Writes the target as point 0, then runs points 0 to 0, but only if the write returned 0.
        /// (int)value drops the fraction toward zero, so 10.7 becomes 10 and -3.9 becomes -3.
        /// </summary>
        public override void AbsMove(int AxisNo, double value)
        {
            PNT_DATA_EX pPntDataEx = new PNT_DATA_EX();
            pPntDataEx.Initialize();
            pPntDataEx.position = (int)value;
            pPntDataEx.speed = (uint)m_Velocity[AxisNo].MaxVel;
            pPntDataEx.actime = (UInt16)m_Velocity[AxisNo].Accel;
            pPntDataEx.dctime = (UInt16)m_Velocity[AxisNo].Decel;
            pPntDataEx.dwell = 0;
            pPntDataEx.subcmd = 0x10;
            pPntDataEx.s_curve = 100;

            mJogMove[AxisNo] = false;
            _lastMessage = SscApi.sscSetPointDataEx((Int32)board_id,
                                              (Int32)channel,
                                              (Int32)AxisNo,
                                              0,
                                              ref pPntDataEx);

            if (_lastMessage == 0)
                _lastMessage = SscApi.sscAutoStart((Int32)board_id, (Int32)channel, (Int32)AxisNo, 0, 0);
            // Clearing the homing flag makes MotionDone use only the drive-finish check for the
            // next wait.
            m_HomeDone = false;
        }
        #endregion

        #region API:SSOPR29:绝对移动 AbsMove (by acc/dec/startvel/maxvel)
        /// <summary>
        /// Same two-step point write and auto-start as the other AbsMove, with speed and ramp times
        /// taken from the arguments instead of m_Velocity.
        /// </summary>
        public override void AbsMove(int AxisNo, double value, double StartVel,double MaxVel, double Acc, double Dec)
        {
            PNT_DATA_EX pPntDataEx = new PNT_DATA_EX();
            pPntDataEx.Initialize();
            pPntDataEx.position = (int)value;
            pPntDataEx.speed = (uint)MaxVel;
            pPntDataEx.actime = (UInt16)Acc;
            pPntDataEx.dctime = (UInt16)Dec;
            pPntDataEx.dwell = 0;
            pPntDataEx.subcmd = 0x10;
            pPntDataEx.s_curve = 100;

            mJogMove[AxisNo] = false;
            _lastMessage = SscApi.sscSetPointDataEx((Int32)board_id,
                                              (Int32)channel,
                                              (Int32)AxisNo,
                                              0,
                                              ref pPntDataEx);

            if (_lastMessage == 0)
                _lastMessage = SscApi.sscAutoStart((Int32)board_id, (Int32)channel, (Int32)AxisNo, 0, 0);
            m_HomeDone = false;
        }
        #endregion

        #region API:SSOPR30:相对移动 RelMove
        /// <summary>
        /// sscIncStart moves by value relative to where the axis is now; the velocity settings are
        /// narrowed to Int32 and Int16 before the call.
        /// </summary>
        public override void RelMove(int AxisNo, double value)
        {
            mJogMove[AxisNo] = false;
            _lastMessage = SscApi.sscIncStart((Int32)board_id,
                                        (Int32)channel,
                                        (Int32)AxisNo,
                                        (Int32)value,
                                        (Int32)m_Velocity[AxisNo].MaxVel,
                                        (Int16)m_Velocity[AxisNo].Accel,
                                        (Int16)m_Velocity[AxisNo].Decel);
        }
        #endregion

        #region API:SSOPR30:相对移动 RelMove by (acc/dec/startvel/maxvel)
        /// <summary>
        /// Same relative start as the other RelMove, with speed and ramp times taken from the
        /// arguments.
        /// </summary>
        public override void RelMove(int AxisNo, double value, double StartVel, double MaxVel, double Acc, double Dec)
        {
            mJogMove[AxisNo] = false;
            _lastMessage = SscApi.sscIncStart((Int32)board_id,
                                        (Int32)channel,
                                        (Int32)AxisNo,
                                        (Int32)value,
                                        (Int32)MaxVel,
                                        (Int16)Acc,
                                        (Int16)Dec);
        }
        #endregion

        #region API:SSOPR31:轴是否已经停止
        /// <summary>
        /// After HomeMove, each call also requires status bit 0x030C to read 1, until a call
        /// returns true and clears the homing flag. Any API error counts as not done.
        /// </summary>
        public override bool MotionDone(int AxisNo)
        {
            if (m_HomeDone == true)
            {
                int data;             
                _lastMessage = SscApi.sscGetStatusBitSignalEx((Int32)board_id, (Int32)channel, (Int32)AxisNo, 
                    (Int16)0x030C, out data);
                if (_lastMessage == 0 && data == 1)
                {
                    _lastMessage = SscApi.sscGetDriveFinStatus((Int32)board_id, (Int32)channel, (Int32)AxisNo, 4, out data);
                    if (_lastMessage == 0 && data == 1)
                    {
                        m_HomeDone = false;
                        return (true);
                    }
                    else
                        return (false);
                }
                return false;
            }
            else
            {
                // Outside homing, the axis counts as done when sscGetDriveFinStatus with type 4
                // returns 0 and reports 1.
                int finStatus;
                _lastMessage = SscApi.sscGetDriveFinStatus((Int32)board_id, (Int32)channel, (Int32)AxisNo, 4, out finStatus);
                if (_lastMessage == 0 && finStatus == 1)
                    return (true);
                else
                    return (false);
            }
        }
        #endregion
        /// <summary>
        /// The 32-bit speed is split into two 16-bit halves for parameters 0x242 and 0x243. For
        /// 70000 (0x11170), the low half is 0x1170 (4464) and the high half is 1; a low half above
        /// 0x7FFF keeps its bit pattern as a negative Int16.
        /// </summary>
        public bool SetHomeSpeed(int AxisNo, int speed)
        {
            Int16 speedlow = (Int16)(0xFFFF & speed);
            Int16 speedhigh = (Int16)((0xFFFF & (speed >> 16)));
            Int32 nRet = SscApi.sscChangeParameter((Int32)board_id,
                                                (Int32)channel,
                                                (Int32)AxisNo,
                                                (Int16)System.Convert.ToInt32("242", 16),
                                                (Int16)speedlow);
            if (nRet != 0)
            {
                return false;
            }
            nRet = SscApi.sscChangeParameter((Int32)board_id,
                                     (Int32)channel,
                                     (Int32)AxisNo,
                                     (Int16)System.Convert.ToInt32("243", 16),
                                     (Int16)speedhigh);
            if (nRet != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the homing acceleration time to parameter 0x244; false if the write is rejected.
        /// </summary>
        public bool SetHomeActTime(int AxisNo, Int16 actime)
        {
            Int32 nRet = SscApi.sscChangeParameter((Int32)board_id,
                                     (Int32)channel,
                                     (Int32)AxisNo,
                                     (Int16)System.Convert.ToInt32("244", 16),
                                     actime);
            if (nRet != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the homing deceleration time to parameter 0x245; false if the write is rejected.
        /// </summary>
        public bool SetHomeDctTime(int AxisNo, Int16 dctime)
        {
            Int32 nRet = SscApi.sscChangeParameter((Int32)board_id,
                                     (Int32)channel,
                                     (Int32)AxisNo,
                                     (Int16)System.Convert.ToInt32("245", 16),
                                     dctime);
            if (nRet != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set by HomeMove; cleared by AbsMove and by MotionDone once homing reports done.
        /// </summary>
        bool m_HomeDone = false;
        #region API:SSOPR45:Home回零动作
        /// <summary>
        /// Writes the home speed and ramp times, sets the direction in parameter 0x240, then starts
        /// homing. A failed write or read returns its error before homing starts. It sets
        /// m_HomeDone so that MotionDone also checks bit 0x030C.
        /// </summary>
        public override int HomeMove(int AxisNo, MOVE_DIR Dir, double dFASpeed = 0)
        {
            // The || stops at the first failed write, so later homing parameters are not written.
            if (!SetHomeSpeed(AxisNo, (int)m_Velocity[AxisNo].HomeMaxVel)
                || !SetHomeActTime(AxisNo, (Int16)m_Velocity[AxisNo].Accel)
                || !SetHomeDctTime(AxisNo, (Int16)m_Velocity[AxisNo].Decel))
            {
                _lastMessage = -1;
                return _lastMessage;
            }
            Int16 data;
            _lastMessage = SscApi.sscCheckParameter((Int32)board_id,
                                           (Int32)channel,
                                           (Int32)AxisNo,
                                           (Int16)System.Convert.ToInt32("240", 16),
                                           out data);
            if (_lastMessage != 0)
                return _lastMessage;
            // Both masks clear bits 5 to 7 of the low byte, and the minus mask also clears bit 4;
            // for 0x0035, plus gives 0x0015 and minus gives 0x0005. The upper byte is kept.
            if (Dir == MOVE_DIR.DIR_PLUS)
            {
                data = (Int16)(data & 0xFF1F);
            }
            else
            {
                data = (Int16)(data & 0xFF0F);
            }
            _lastMessage = SscApi.sscChangeParameter((Int32)board_id,
                                           (Int32)channel,
                                           (Int32)AxisNo,
                                           (Int16)System.Convert.ToInt32("240", 16),
                                           data);
            if (_lastMessage != 0)
                return _lastMessage;

            // Homing starts only if every write above succeeded; this call's code is what HomeMove
            // returns.
            _lastMessage = SscApi.sscHomeReturnStart((Int32)board_id,
                                               (Int32)channel,
                                               (Int32)AxisNo);
            m_HomeDone = true;
            return _lastMessage;
        }
        #endregion        


        #region API:SSOPR56:读取轴信号
        /// <summary>
        /// Builds the status word from alarm reads, the mount check, a servo status bit and the I/O
        /// bits. For example, servo on with no alarms and I/O 0x0007 gives 0x4000; I/O 0x0006 would
        /// add 0x0004.
        /// </summary>
        public override UInt16 GetAxisStatus(int AxisNo)
        {
            int status ;
            // read Motor Alarm!
            ushort catg, code;
            int data;
            Int32 nRet;
            // Until CardInitial succeeds, the polling thread gets 0 here, and nothing is read from
            // the card.
            if (m_InitDone == false)
                    return 0;

                status = 0;
                // Kind 1 and then kind 2 are read; a failed read and a nonzero category both set
                // 0x02, the same bit that a failed GetMounted sets.
                nRet = SscApi.sscGetAlarm((Int32)board_id, (Int32)channel, AxisNo, (Int16)1, out catg, out code);
                if (nRet != 0 || catg > 0)
                {
                    status |= 0x02;
                }

                nRet = SscApi.sscGetAlarm((Int32)board_id, (Int32)channel, AxisNo, (Int16)2, out catg, out code);
                if (nRet != 0 || catg > 0)
                {
                    status |= 0x02;
                }

                if (GetMounted() != true)
                {
                    status |= 0x02;
                }                

                // servo on/off
                nRet = SscApi.sscGetStatusBitSignalEx((Int32)board_id, (Int32)channel, AxisNo,
                                                           (Int16)0x0301, out data);
                // Status bit 0x0301 reading 1 sets 0x4000.
                if (data == 1)
                {
                    status |= 0x4000/*motion_Mask_SERVO_ON*/;
                }                                

                //  read In pin!
                Int16 outData = -1;
                // outData starts at -1, which has all bits set. Each of the low three I/O bits
                // sets its status flag when it reads 0: bit 0 sets 0x0004, bit 1 sets 0x0008 and
                // bit 2 sets 0x0010.
                nRet = SscApi.sscGetIoStatusFast((Int32)board_id, (Int32)channel, AxisNo, out outData);
                if ((outData & 0x0001) == 0)
                {
                    status |= 0x0004/*motion_Mask_ALARM*/;
                }

                if ((outData & 0x0002) == 0)
                {
                    status |= 0x0008/*motion_Mask_NEG*/;
                }

                if ((outData & 0x0004) == 0)
                {
                    status |= 0x0010/*motion_Mask_POS*/;
                }

                return (UInt16)status;                            
        }
        #endregion

        /// <summary>
        /// Both kinds are reset even if the first reset fails; the result is false if either fails,
        /// and _lastMessage keeps the code of the kind 1 reset.
        /// </summary>
        public bool ResetAlarm(int axnum)
        {
            bool bRet = true;

            _lastMessage = SscApi.sscResetAlarm((Int32)board_id, (Int32)channel, (Int32)axnum, 2);
            if (_lastMessage != 0)
            {
                bRet = false;
            }

            _lastMessage = SscApi.sscResetAlarm((Int32)board_id, (Int32)channel, (Int32)axnum, 1);
            if (_lastMessage != 0)
            {
                bRet = false;
            }
            return bRet;
        }

        #region API:PCISCCR38:IntCcontrol
        public override void IntCcontrol(int CardID, int value)
        {
        }
        #endregion

        #region API:PCISCCR3A:MotionIntFactor
        public override void MotionIntFactor(int AxisNo, int value)
        {
        }
        #endregion
       
        #region API:SSOPR67:ServoON    
        /// <summary>
        /// Any value above 0 writes 1 to command bit 0x0201, and 0 or less writes 0; returns the
        /// API code.
        /// </summary>
        public override int ServoON(int AxisNo, int value)
        {
            SByte set = 0;
            if (value > 0)
                set = 1;
            else
                set = 0;

            _lastMessage = SscApi.sscSetCommandBitSignalEx((Int32)board_id,
                                                  (Int32)channel,
                                                  (Int32)AxisNo,
                                                  (Int16)0x0201,
                                                  (Int32)set);
            return _lastMessage;
        }
        #endregion
    #endregion

        #region 未用API
        #region API:SSORW08:IOOutput
        public override int IOOutput(int aPIN, bool value)
        {
            return 0;
        }
        #endregion

        #region API:SSOGT08:GetIOStatus
        public override int GetIOStatus()
        {
            return 0;
        }
        #endregion

        #region API:SSOGT09:GetVelocity
        public override double GetVelocity(int AxisNo)
        {
            return 0;
        }
        #endregion
        #region API:SSORW21:回原点模式设定
        public override int HomeConfig(int AxisNo, int Mode, int Org_logic, int Ez_logic, int Ez_count, int Erc_out)
        {
            return 0;
        }
        #endregion

        #region API:SSOPR40:比较输出停止
        public override void StopCompareTrigger(int AxisNo)
        {
        }
        #endregion 

        #region API:SSOPR41:比较输出设置（也就是按坐标输出脉冲）    第一个参数轴号，第二个参数位置数组
        public override void StartCompareTrigger(int AxisNo, int[] DataArray)
        {
        }        
        #endregion

        #region API:SSORW22:SetAlarm
        public override void AxisSetAlarm(int AxisNo, int alm_logic, int alm_mode)
        {
        }
        #endregion

        #region API:SSORW23:AxisLimitMode
        public override void AxisLimitMode(int AxisNo, int value)
        {
        }
        #endregion

        #region API:SSORW24:AxisMoveRatio
        public override void AxisMoveRatio(int AxisNo, double value)
        {
        }
        #endregion
        #region API:SSORW25:EnableSoftLimit
        public override void EnableSoftLimit(int AxisNo, short Action)
        {
        }
        #endregion

        #region API:SSORW25:EnableSoftLimit
        public override void EnableSoftLimit(int AxisNo, int PlusLimit, int MinusLimit)
        {
        }
        #endregion

        #region API:SSORW26:SetSoftLimit
        public override void SetSoftLimit(int AxisNo, int PlusLimit, int MinusLimit)
        {
        }
        #endregion

        #region API:SSORW27:DisableSoftLimit
        public override void DisableSoftLimit(int AxisNo)
        {
        }
        #endregion

        #region API:SSORW30:AxisLimitLogic
        public override void AxisLimitLogic(int AxisNo, int value)
        {
        }
        #endregion

        #region API:SSORW72:ResetPosTarget
        public override void ResetPosTarget(int AxisNo, double value)
        {
        }
        #endregion

        #region API:SSORW38:ResetPosErrCounter
        public override void ResetPosErrCounter(int AxisNo)
        {
        }
        #endregion

        #region API:FeedbackSource
        public override int FeedbackSource(int AxisNo,int Src)
        {
            return -1;
        }
        #endregion

        #region API:SSORW41:PulseOutMode
        public override int PulseOutMode(int AxisNo,PLS_OUTMODE pls_outmode)
        {
            return -1;
        }
        #endregion

        #region API:SSORW43:PulseInMode
        public override int PulseInpMode(int AxisNo,PLS_INPMODE pls_iptmode,int pls_logic)
        {
            return -1;
        }
        #endregion
    #endregion

        #region ThreadProc
        /// <summary>
        /// Runs from construction until Dispose. It wakes every 50 ms, or at once when
        /// m_ReadWaitHandle is set, and polls axes AXIS_MIN to m_AxisNum under lock(this).
        /// </summary>
        private void ThreadProc()
        {
            ushort status;
            while (!m_IsTerminate)
            {
                // wait for 50 ms.
                m_ReadWaitHandle.WaitOne(50); 
                // Checked again after the wait, so a Dispose during the wait ends the loop without
                // one more poll.
                if (m_IsTerminate)
                    break;
                // The same lock Release holds, so a poll and the card close never overlap; with
                // m_InitDone cleared by Release, later polls return 0.
                lock (this)
                {
                    status = 0;
                    // read Y3 or SSCNET-III/H to read the status bit.
                    for (int i = AXIS_MIN; i <= m_AxisNum; i++)
                    {
                        status = GetAxisStatus(i);
                        // The delegate is called only when one is attached and a setup form
                        // exists; locking the delegate object keeps calls from this thread and any
                        // other code that locks the same delegate from overlapping.
                        if (null != m_DelegateOnGetAxisStatus && null != this.m_SetupForm)
                        {
                            lock (m_DelegateOnGetAxisStatus)
                            {
                                m_DelegateOnGetAxisStatus(i, status);
                            }
                        }
                    }
                }
            }

            // Signals Dispose that the loop has ended, so it can skip the abort.
            m_ReadWaitHandleExit.Set();
        }
        #endregion

    }
}
