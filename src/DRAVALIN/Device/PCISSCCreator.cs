/*
 * Factory marked with a fixed GUID; each CreateInstance call returns a new PCISSC, whose
 * constructor already starts its status-polling thread.
 */
using System.Runtime.InteropServices;

using DRAVALIN.CommonUtility;

namespace DRAVALIN.Device
{
    [GuidAttribute("76306A34-84D1-4491-A816-E83BEC9F3ECB")]
    public class PCISSCCreator : UTDeviceCreatorInterface
    {
        public PCISSCCreator()
        {

        }

        public void Dispose()
        {
        }

        ~PCISSCCreator()
        {
            Dispose();
        }

        public UTBaseDevice CreateInstance()
        {
            return new PCISSC();

        }
    }
}
