/*
 * Drives PCISSC end to end against the board that mc2xxstd.dll provides. xUnit builds a new class
 * instance for each test and calls Dispose after it, so each test gets its own temporary parameter
 * file and its own list of devices. Create writes the file, makes the device through
 * PCISSCCreator, sets the three settings and runs Initiate. Start adds CardInitial and asserts
 * that it succeeds. Some tests also reach the board directly through SscApi and through the two
 * test exports declared below.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using DRAVALIN.CommonUtility;
using DRAVALIN.Device;
using mc2xxstd;
using Xunit;

// The tests share the one stand-in board of the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DRAVALIN.Tests
{
    public class PCISSCTests : IDisposable
    {
        /// <summary>
        /// Declared by direct DllImport, so these calls resolve to the same loaded mc2xxstd.dll
        /// module that SscApi binds at run time.
        /// </summary>
        [DllImport("mc2xxstd.dll")]
        private static extern int sscTestSetAlarm(int axnum, short kind, ushort catg, ushort code);

        [DllImport("mc2xxstd.dll")]
        private static extern int sscTestSetInputs(int axnum, short bits);

        /// <summary>
        /// GetTempFileName creates an empty file, so a test that passes no lines still gives
        /// CardInitial an existing, empty parameter file.
        /// </summary>
        private readonly string m_PrmFile = Path.GetTempFileName();
        private readonly List<MotionDevice> m_Devices = new List<MotionDevice>();

        /// <summary>
        /// Disposes every device the test created so the card is closed before the next test
        /// starts.
        /// </summary>
        public void Dispose()
        {
            foreach (MotionDevice device in m_Devices)
                device.Dispose();
            File.Delete(m_PrmFile);
            // Puts the static board id back to 0 even when a test that changed it failed before
            // resetting it.
            PCISSC.board_id = 0;
        }

        /// <summary>
        /// Velocity entries cover axes 1 to axisNum. Initiate then adds axis 0, so for axisNum 2
        /// the dictionary holds the keys 0, 1 and 2.
        /// </summary>
        private PCISSC Create(int axisNum, params string[] prmLines)
        {
            File.WriteAllLines(m_PrmFile, prmLines);
            Dictionary<int, MotionVelocity> velocity = new Dictionary<int, MotionVelocity>();
            for (int axis = 1; axis <= axisNum; axis++)
                velocity[axis] = new MotionVelocity { JogMaxVel = 10000, MaxVel = 2000, HomeMaxVel = 70000, Accel = 30, Decel = 40 };

            PCISSC device = (PCISSC)new PCISSCCreator().CreateInstance();
            m_Devices.Add(device);
            device.SetParameter("AxisNum", axisNum);
            device.SetParameter("FilePath", m_PrmFile);
            device.SetParameter("Velocity", velocity);
            device.Initiate();
            return device;
        }

        /// <summary>
        /// Used by tests that need a running card; a failing CardInitial ends the test at the
        /// assertion.
        /// </summary>
        private PCISSC Start(int axisNum, params string[] prmLines)
        {
            PCISSC device = Create(axisNum, prmLines);
            int cardId = 0;
            Assert.True(device.CardInitial(ref cardId));
            return device;
        }

        [Fact]
        public void SettingsRoundTrip_UnknownNameIsFalse()
        {
            PCISSC device = Create(2);
            object value = null;
            Assert.True(device.GetParameter("AxisNum", ref value));
            Assert.Equal(2, value);
            Assert.Equal(2, device.AxisNum);
            Assert.True(device.GetParameter("FilePath", ref value));
            Assert.Equal(m_PrmFile, value);
            Assert.True(device.GetParameter("Velocity", ref value));
            Dictionary<int, MotionVelocity> velocity = (Dictionary<int, MotionVelocity>)value;
            // Initiate added axis 0 and kept the entries that were set.
            Assert.Equal(new[] { 0, 1, 2 }, velocity.Keys.OrderBy(k => k));
            Assert.Equal(10000, velocity[1].JogMaxVel);

            // A name the base class doesn't know is reported as false by both SetParameter and
            // GetParameter.
            Assert.False(device.SetParameter("Speed", 1));
            Assert.False(device.GetParameter("Speed", ref value));
        }

        [Fact]
        public void CardInitialWithoutFilePath_FailsAndReportsTheError()
        {
            PCISSC device = Create(1);
            device.SetParameter("FilePath", null);
            // The console is redirected to capture the message UtLogHandler writes, and the
            // finally block restores it so later tests write to the real console.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            int cardId = 0;
            try
            {
                Assert.False(device.CardInitial(ref cardId));
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("SSC Card CardInitial Failed.", output.ToString());
        }

        [Fact]
        public void CardInitial_MountsTheBoard_AndFailsOnAnotherBoardOrARejectedParameter()
        {
            // CardInitial fails on board 1 with this setup. The id goes back to 0 before the next
            // device is made.
            PCISSC.board_id = 1;
            int cardId = 0;
            Assert.False(Create(1).CardInitial(ref cardId));
            PCISSC.board_id = 0;
            // The first line is valid, so the failure comes from the line for axis 40, the same
            // line that makes LoadFromFile return -1 in the parameter-file test.
            Assert.False(Create(1, "1,242,64", "40,242,64").CardInitial(ref cardId));
            Assert.True(Start(1).GetMounted());
        }

        [Fact]
        public void ParameterFile_IsWritten_AndAnAxisOutOfRangeIsRejected()
        {
            // Each line reads as axis, parameter number in hex, value in hex: "1,242,3E8" stores
            // 1000 in parameter 0x242 of axis 1, and "2,10A,FFFF" reads back through Int16 as -1.
            PCISSC device = Start(2, "1,242,3E8", "2,10A,FFFF");
            Int16 data;
            Assert.Equal(0, SscApi.sscCheckParameter(0, 1, 1, 0x242, out data));
            Assert.Equal(1000, data);
            Assert.Equal(0, SscApi.sscCheckParameter(0, 1, 2, 0x10A, out data));
            Assert.Equal(-1, data);

            File.WriteAllLines(m_PrmFile, new[] { "1,242,64", "40,242,64" });
            Assert.Equal(-1, device.LoadFromFile(m_PrmFile));
        }

        [Fact]
        public void ServoON_ShowsInStatus_AndLastMessageIsTheLastResult()
        {
            PCISSC device = Start(1);
            // A result of 0 is success, and servo on shows as bit 0x4000 of the status word, the
            // bit the setup form puts under Servo ON.
            Assert.Equal(0, device.ServoON(1, 1));
            Assert.Equal(0x4000, device.GetAxisStatus(1) & 0x4000);
            device.ServoON(1, 0);
            Assert.Equal(0, device.GetAxisStatus(1) & 0x4000);
            Assert.Equal(0, device.GetLastMessage());

            // Axis 40 is outside the axes the card accepts, so the result is non-zero and
            // GetLastMessage keeps that code.
            Assert.NotEqual(0, device.ServoON(40, 1));
            Assert.NotEqual(0, device.GetLastMessage());
            // The polling thread leaves the caller's last result alone.
            Thread.Sleep(200);
            Assert.NotEqual(0, device.GetLastMessage());
        }

        [Fact]
        public void RelMoveAndAbsMove_EndAtTheirTargets()
        {
            PCISSC device = Start(2);
            double start = device.GetPosition(1);
            device.RelMove(1, 500);
            device.RelMove(1, -120, 0, 1000, 10, 10);
            // Positions are read right after the calls, so the test expects RelMove to return only
            // once the move has ended: 500 - 120 = 380.
            Assert.Equal(start + 380, device.GetPosition(1));
            Assert.Equal(start + 380, device.GetCommand(1));
            Assert.True(device.MotionDone(1));

            device.AbsMove(2, 1234.9);
            Assert.Equal(0, device.GetLastMessage());
            // 1234.9 ends at 1234, because the fraction is dropped rather than rounded.
            Assert.Equal(1234, device.GetPosition(2));
        }

        [Fact]
        public void Jog_MovesUntilStopMove_OnTheLastAxis()
        {
            // Axis 32 is the highest axis the card accepts here.
            PCISSC device = Start(32);
            device.Jog(32, MOVE_DIR.DIR_PLUS);
            Assert.False(device.MotionDone(32));
            double first = device.GetPosition(32);
            Thread.Sleep(50);
            Assert.True(device.GetPosition(32) > first);

            device.StopMove(32);
            Assert.True(device.MotionDone(32));
            double stopped = device.GetPosition(32);
            Thread.Sleep(50);
            Assert.Equal(stopped, device.GetPosition(32));
        }

        [Fact]
        public void HomeMove_WritesHomeParameters_AndEndsAtZero()
        {
            PCISSC device = Start(1);
            device.RelMove(1, 700);
            Assert.Equal(0, SscApi.sscChangeParameter(0, 1, 1, 0x240, 0x00F3));

            // After HomeMove, parameters 0x244 and 0x245 hold 30 and 40, the Accel and Decel given
            // to every axis in Create.
            Assert.Equal(0, device.HomeMove(1, MOVE_DIR.DIR_PLUS));
            Int16 data;
            SscApi.sscCheckParameter(0, 1, 1, 0x242, out data);
            Assert.Equal(0x1170, data);
            SscApi.sscCheckParameter(0, 1, 1, 0x243, out data);
            Assert.Equal(1, data);
            SscApi.sscCheckParameter(0, 1, 1, 0x244, out data);
            Assert.Equal(30, data);
            SscApi.sscCheckParameter(0, 1, 1, 0x245, out data);
            Assert.Equal(40, data);
            SscApi.sscCheckParameter(0, 1, 1, 0x240, out data);
            // Starting from 0x00F3, the second hex digit becomes 1 for DIR_PLUS. DIR_MINUS below
            // makes it 0, while the low digit 3 is kept in both cases.
            Assert.Equal(0x0013, data);
            Assert.True(device.MotionDone(1));
            Assert.Equal(0, device.GetPosition(1));

            device.HomeMove(1, MOVE_DIR.DIR_MINUS);
            SscApi.sscCheckParameter(0, 1, 1, 0x240, out data);
            Assert.Equal(0x0003, data);
        }

        [Fact]
        public void AxisStatus_ShowsAlarmsAndInputs_UntilReset()
        {
            PCISSC device = Start(3);
            Assert.Equal(0, device.GetAxisStatus(3));
            sscTestSetAlarm(3, 1, 0x20, 0x16);
            // The alarm raised through the test export shows as bit 0x02, the bit the setup form
            // puts under Alarm.
            Assert.Equal(0x02, device.GetAxisStatus(3));
            Assert.True(device.ResetAlarm(3));
            Assert.Equal(0, device.GetAxisStatus(3));

            sscTestSetInputs(3, 0x0002);
            try
            {
                // Input bits 0x0002 give status 0x0014, that is 0x0004 and 0x0010, which the setup
                // form shows as Alarm In and +Limit.
                Assert.Equal(0x0014, device.GetAxisStatus(3));
            }
            finally
            {
                // Runs even when the assert fails, because every test in the process shares the
                // board and its inputs.
                sscTestSetInputs(3, -1);
            }
        }

        [Fact]
        public void Dispose_ClosesTheCard_SoANewDeviceStartsAgain()
        {
            // The first device stays in m_Devices, so the class Dispose calls its Dispose a second
            // time.
            PCISSC first = Start(1);
            first.Dispose();
            Start(1);
        }

        [Fact]
        public void SetupForm_ShowsThePolledStatusOfAxesOneToAxisNum()
        {
            PCISSC device = Start(3);
            device.ServoON(2, 1);
            Form form = (Form)device.GetSetupForm();
            ListView rows = (ListView)form.Controls[0];
            form.Show();
            DateTime until = DateTime.Now.AddSeconds(5);
            // BeginInvoke queues each row update on this thread, which owns the form, so DoEvents
            // must run for the rows to appear. The loop gives up after 5 seconds.
            while (rows.Items.Count < 3 && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // Waits for further polling passes, so the rows show the status read after ServoON and
            // not only the first pass.
            Thread.Sleep(200);
            Application.DoEvents();

            // Rows exist only for axes 1 to 3; axis 0 gets none even though Initiate gave it a
            // velocity entry.
            Assert.Equal(new[] { "1", "2", "3" }, rows.Items.Cast<ListViewItem>().Select(row => row.Text).OrderBy(t => t));
            ListViewItem axis2 = rows.Items.Cast<ListViewItem>().Single(row => row.Text == "2");
            Assert.Equal("0x4000", axis2.SubItems[1].Text);
            // Sub-item 3 is the Servo ON column: flag 0x4000 sits at index 1 of the form's flag
            // array, plus an offset of 2.
            Assert.Equal("ON", axis2.SubItems[3].Text);

            // A form that is replaced or closed leaves the polling thread running.
            device.GetSetupForm();
            // Disposing the form unhooks its handler under the device lock. The sleep then lets
            // more polling passes run, and the test passes only if none of them throws.
            form.Dispose();
            Thread.Sleep(100);
        }
    }
}
