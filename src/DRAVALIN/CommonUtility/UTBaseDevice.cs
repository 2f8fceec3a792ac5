using System;

namespace DRAVALIN.CommonUtility
{
    /// <summary>
    /// A device as the host program holds it: named settings, Initiate, a setup form and Release.
    /// </summary>
    public abstract class UTBaseDevice : IDisposable
    {
        public abstract void Dispose();

        public abstract bool Initiate();

        public abstract bool GetParameter(string aParameter, ref object aValue);

        public abstract bool SetParameter(string aParameter, object aValue);

        public abstract iSetupForm GetSetupForm();

        public abstract bool Release();
    }
}
