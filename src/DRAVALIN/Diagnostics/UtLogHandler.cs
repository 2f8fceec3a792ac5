using System;

namespace DRAVALIN.Diagnostics
{
    /// <summary>
    /// The one handler that reports the errors of the devices. It writes each one to the console,
    /// the way PCISSC reports its own failures.
    /// </summary>
    public class UtLogHandler
    {
        private static readonly UtLogHandler m_Instance = new UtLogHandler();

        public static UtLogHandler Instance()
        {
            return m_Instance;
        }

        public void HandleError(Exception aException, object aSender)
        {
            Console.WriteLine("error : {0}", aException.Message);
        }
    }
}
