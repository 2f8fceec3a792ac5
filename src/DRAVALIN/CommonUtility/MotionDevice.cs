/*
 * Defines the abstract base of a motion card, built on UTBaseDevice. The base keeps only three
 * named settings, which GetParameter and SetParameter read and write by exact, case-sensitive
 * name. Initiate then fills the per-axis speed table. Every motion, I/O and status call is left
 * abstract for the card's own class. The host is expected to set AxisNum and Velocity before
 * calling Initiate, because Initiate only adds the axes that are missing.
 */
using System;
using System.Collections.Generic;

namespace DRAVALIN.CommonUtility
{
    /// <summary>
    /// Passed to Jog and HomeMove to choose the direction of travel.
    /// </summary>
    public enum MOVE_DIR
    {
        DIR_PLUS,
        DIR_MINUS
    }

    /// <summary>
    /// Pulse output and input modes; no device of this project uses them yet.
    /// </summary>
    public enum PLS_OUTMODE
    {
    }

    public enum PLS_INPMODE
    {
    }

    /// <summary>
    /// The speeds and ramp times of one axis, as the moves of a device read them.
    /// </summary>
    public class MotionVelocity
    {
        public double JogMaxVel;
        public double MaxVel;
        public double HomeMaxVel;
        public double Accel;
        public double Decel;
    }

    /// <summary>
    /// Called by the polling thread of a device with an axis number and its status word.
    /// </summary>
    public delegate void DelegateOnGetAxisStatus(int AxisNo, UInt16 status);

    /// <summary>
    /// A motion card. It keeps the settings "AxisNum", "FilePath" and "Velocity"; every motion
    /// call is left to the card's own class.
    /// </summary>
    public abstract class MotionDevice : UTBaseDevice
    {
        protected int m_CardNum = 0;
        /// <summary>
        /// Inclusive upper bound of the Initiate loop. SetParameter converts the value with
        /// Convert.ToInt32, so 3, 3L or "3" all give 3, a null gives 0, and a non-numeric string
        /// throws FormatException.
        /// </summary>
        protected int m_AxisNum = 0;
        protected string m_FilePath = null;
        protected int _lastMessage = 0;
        /// <summary>
        /// Keyed by axis number. Initiate adds an entry for every axis from 0 to AxisNum.
        /// </summary>
        protected Dictionary<int, MotionVelocity> m_Velocity = new Dictionary<int, MotionVelocity>();

        /// <summary>
        /// Public so that a setup form can add and remove its handler with += and -=. The field
        /// stays null while no handler is attached, and invoking a null delegate throws, so callers
        /// must check it first.
        /// </summary>
        public DelegateOnGetAxisStatus m_DelegateOnGetAxisStatus = null;

        public override bool Initiate()
        {
            // The bound is inclusive and starts at 0: with AxisNum 3 the loop visits keys 0, 1, 2
            // and 3, so axis 0 always gets an entry. A negative AxisNum runs no pass.
            for (int axis = 0; axis <= m_AxisNum; axis++)
            {
                // Entries that are already present keep their values. Because SetParameter stores
                // the caller's dictionary itself rather than a copy, the new entries also appear
                // in the caller's object.
                if (!m_Velocity.ContainsKey(axis))
                    m_Velocity[axis] = new MotionVelocity();
            }
            // Initiate has no failing path here.
            return true;
        }

        public override bool GetParameter(string aParameter, ref object aValue)
        {
            // An unknown name returns false and leaves aValue as it was.
            switch (aParameter)
            {
                case "AxisNum":
                    aValue = m_AxisNum;
                    return true;
                case "FilePath":
                    aValue = m_FilePath;
                    return true;
                case "Velocity":
                    // This hands out the live dictionary, so a caller that edits it changes the
                    // speeds the device reads.
                    aValue = m_Velocity;
                    return true;
            }
            return false;
        }

        public override bool SetParameter(string aParameter, object aValue)
        {
            // Setting AxisNum after Initiate adds no velocity entries until Initiate runs again.
            switch (aParameter)
            {
                case "AxisNum":
                    m_AxisNum = Convert.ToInt32(aValue);
                    return true;
                case "FilePath":
                    m_FilePath = (string)aValue;
                    return true;
                case "Velocity":
                    // The dictionary is replaced, not merged. Any entries that Initiate added
                    // earlier are lost unless Initiate is called again, and a value of another
                    // type throws InvalidCastException.
                    m_Velocity = (Dictionary<int, MotionVelocity>)aValue;
                    return true;
            }
            return false;
        }

        public abstract int AxisNum { get; }
        public abstract bool CardInitial(ref int CardID_InBit, int Manual_ID = 0);
        public abstract int GetLastMessage();

        public abstract void SetPosition(int AxisNo, double value);
        public abstract void SetCommand(int AxisNo, int value);
        public abstract double GetPosition(int AxisNo);
        public abstract int GetCommand(int AxisNo);
        public abstract int GetPosErrCounter(int AxisNo);
        public abstract double GetPosTarget(int AxisNo);
        public abstract double GetVelocity(int AxisNo);
        public abstract UInt16 GetAxisStatus(int AxisNo);
        public abstract bool MotionDone(int AxisNo);

        public abstract void StopMove(int AxisNo);
        public abstract void Jog(int AxisNo, MOVE_DIR Direction);
        public abstract void AbsMove(int AxisNo, double value);
        public abstract void AbsMove(int AxisNo, double value, double StartVel, double MaxVel, double Acc, double Dec);
        public abstract void RelMove(int AxisNo, double value);
        public abstract void RelMove(int AxisNo, double value, double StartVel, double MaxVel, double Acc, double Dec);
        public abstract int HomeMove(int AxisNo, MOVE_DIR Dir, double dFASpeed = 0);
        public abstract int HomeConfig(int AxisNo, int Mode, int Org_logic, int Ez_logic, int Ez_count, int Erc_out);
        public abstract int ServoON(int AxisNo, int value);

        public abstract void IntCcontrol(int CardID, int value);
        public abstract void MotionIntFactor(int AxisNo, int value);
        public abstract int IOOutput(int aPIN, bool value);
        public abstract int GetIOStatus();
        public abstract void StopCompareTrigger(int AxisNo);
        public abstract void StartCompareTrigger(int AxisNo, int[] DataArray);
        public abstract void AxisSetAlarm(int AxisNo, int alm_logic, int alm_mode);
        public abstract void AxisLimitMode(int AxisNo, int value);
        public abstract void AxisMoveRatio(int AxisNo, double value);
        public abstract void EnableSoftLimit(int AxisNo, short Action);
        public abstract void EnableSoftLimit(int AxisNo, int PlusLimit, int MinusLimit);
        public abstract void SetSoftLimit(int AxisNo, int PlusLimit, int MinusLimit);
        public abstract void DisableSoftLimit(int AxisNo);
        public abstract void AxisLimitLogic(int AxisNo, int value);
        public abstract void ResetPosTarget(int AxisNo, double value);
        public abstract void ResetPosErrCounter(int AxisNo);
        public abstract int FeedbackSource(int AxisNo, int Src);
        public abstract int PulseOutMode(int AxisNo, PLS_OUTMODE pls_outmode);
        public abstract int PulseInpMode(int AxisNo, PLS_INPMODE pls_iptmode, int pls_logic);
    }
}
