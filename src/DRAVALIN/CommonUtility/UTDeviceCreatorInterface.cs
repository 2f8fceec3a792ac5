using System;

namespace DRAVALIN.CommonUtility
{
    /// <summary>
    /// The plug-in factory that a host program calls to create its device.
    /// </summary>
    public interface UTDeviceCreatorInterface : IDisposable
    {
        UTBaseDevice CreateInstance();
    }
}
