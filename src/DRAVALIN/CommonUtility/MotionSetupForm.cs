using System;
using System.Windows.Forms;

namespace DRAVALIN.CommonUtility
{
    /// <summary>
    /// Shows, one row per axis, the status word that the device's polling thread reports and
    /// which of its flags are set.
    /// </summary>
    public class MotionSetupForm : Form, iSetupForm
    {
        private MotionDevice m_Device;
        private ListView m_StatusList;

        public MotionSetupForm()
        {
            Text = "Motion Setup";
            m_StatusList = new ListView();
            m_StatusList.Dock = DockStyle.Fill;
            m_StatusList.View = View.Details;
            m_StatusList.Columns.Add("Axis", 50);
            m_StatusList.Columns.Add("Status", 70);
            m_StatusList.Columns.Add("Alarm", 60);
            m_StatusList.Columns.Add("Servo ON", 70);
            m_StatusList.Columns.Add("Alarm In", 70);
            m_StatusList.Columns.Add("-Limit", 60);
            m_StatusList.Columns.Add("+Limit", 60);
            Controls.Add(m_StatusList);
            Width = 480;
        }

        /// <summary>
        /// Binds the form to the device. The status arrives on the polling thread, which holds the
        /// device's lock for each pass; the form hooks and unhooks under that lock.
        /// </summary>
        public void SetMotionStage(MotionDevice aDevice)
        {
            m_Device = aDevice;
            lock (m_Device)
            {
                m_Device.m_DelegateOnGetAxisStatus += OnGetAxisStatus;
            }
            Disposed += delegate
            {
                lock (m_Device)
                {
                    m_Device.m_DelegateOnGetAxisStatus -= OnGetAxisStatus;
                }
            };
        }

        private void OnGetAxisStatus(int AxisNo, UInt16 status)
        {
            try
            {
                BeginInvoke(new DelegateOnGetAxisStatus(ShowAxisStatus), AxisNo, status);
            }
            catch (InvalidOperationException)
            {
                // The form has no window yet, or no longer: the next poll brings the status again.
            }
        }

        private void ShowAxisStatus(int AxisNo, UInt16 status)
        {
            // Each row is keyed by its axis number.
            ListViewItem row = m_StatusList.Items[AxisNo.ToString()];
            if (row == null)
            {
                row = m_StatusList.Items.Add(AxisNo.ToString(), AxisNo.ToString(), -1);
                row.SubItems.AddRange(new string[] { "", "", "", "", "", "" });
            }
            row.SubItems[1].Text = string.Format("0x{0:X4}", status);
            UInt16[] flags = { 0x0002, 0x4000, 0x0004, 0x0008, 0x0010 };
            for (int i = 0; i < flags.Length; i++)
            {
                row.SubItems[i + 2].Text = (status & flags[i]) != 0 ? "ON" : "";
            }
        }
    }
}
