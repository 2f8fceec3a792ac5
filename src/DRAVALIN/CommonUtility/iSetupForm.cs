using System.Windows.Forms;

namespace DRAVALIN.CommonUtility
{
    /// <summary>
    /// The setup form of a device, shown by the host until it is closed.
    /// </summary>
    public interface iSetupForm
    {
        DialogResult ShowDialog();
    }
}
