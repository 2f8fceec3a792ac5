using System;
using System.Collections.Generic;
using System.IO;

using DRAVALIN.CommonUtility;
using DRAVALIN.Device;

namespace DRAVALIN.Start
{
    /// <summary>
    /// Does the host program's part for the plug-in: creates the device through PCISSCCreator,
    /// gives it its settings, starts the card and shows the setup form until it is closed.
    /// The parameter file is PCISSC.prm beside the program, or the path given on the command line.
    /// </summary>
    static class Program
    {
        private const int AXIS_NUM = 3;

        [STAThread]
        static int Main(string[] args)
        {
            string filePath = args.Length > 0 ? args[0]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PCISSC.prm");

            Dictionary<int, MotionVelocity> velocity = new Dictionary<int, MotionVelocity>();
            for (int axis = 1; axis <= AXIS_NUM; axis++)
            {
                velocity[axis] = new MotionVelocity { JogMaxVel = 1000, MaxVel = 2000, HomeMaxVel = 500, Accel = 100, Decel = 100 };
            }

            using (PCISSCCreator creator = new PCISSCCreator())
            {
                MotionDevice device = (MotionDevice)creator.CreateInstance();
                device.SetParameter("AxisNum", AXIS_NUM);
                device.SetParameter("FilePath", filePath);
                device.SetParameter("Velocity", velocity);
                device.Initiate();

                int cardId = 0;
                if (!device.CardInitial(ref cardId))
                {
                    Console.Error.WriteLine("SSC card start failed (parameter file: {0}).", filePath);
                    device.Dispose();
                    return 1;
                }
                device.GetSetupForm().ShowDialog();
                device.Dispose();
            }
            return 0;
        }
    }
}
