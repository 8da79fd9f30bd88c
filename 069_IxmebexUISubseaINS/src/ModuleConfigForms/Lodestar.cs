/*
 * Builds the unit window on the shared ParamForm rows. Read-only rows read SystemCfg each time
 * values are shown. Editable rows send their command followed by the new text on Apply. The listed
 * queries ask the unit for the replies that refill SystemCfg and the lever-arm records. Save To
 * Flash sends through the port passed in, while the queries and row commands go through the shared
 * page port.
 */
using System.Windows.Forms;
using Ixmebex.LeverArmsPage;
using Ixmebex.LsCommsPage;
using Ixmebex.PageInterfaces;
using Ixmebex.SystemPage;

namespace Ixmebex.ModuleConfigForms
{
    /// <summary>
    /// The unit (SPRINT) window: what the unit reports about itself (SystemCfg: serial numbers,
    /// firmware, hardware, licence levels, sensor type, MAC, command port, CPU load), the IMU
    /// lever arm and mounting angle, automatic shutdown, and Save To Flash ("sys save flash").
    /// </summary>
    public class Lodestar : ParamForm
    {
        /// <summary>
        /// Kept only for the Save To Flash button.
        /// </summary>
        private readonly ILodestar m_port;

        public Lodestar(ref ILodestar port) : base("SPRINT")
        {
            m_port = port;
            Parser.GetCfg();
            var sys = SystemCfg.GetCfg();

            AddInfo("Serial Number", () => SystemCfg.GetCfg().SerialNumber);
            AddInfo("Firmware", () => SystemCfg.GetCfg().FirmwareVersion);
            AddInfo("Hardware", () => SystemCfg.GetCfg().HardwareVersionType.ToString());
            AddInfo("UART FPGA", () => SystemCfg.GetCfg().Uart);
            AddInfo("Interconnection FPGA", () => SystemCfg.GetCfg().Interc);
            AddInfo("Security Serial Number", () => SystemCfg.GetCfg().PicSerialNumber);
            AddInfo("Application Level", () => SystemCfg.GetCfg().AppLevel);
            AddInfo("User Level", () => SystemCfg.GetCfg().UserLevel);
            AddInfo("Sensor Type", () => SystemCfg.GetCfg().LodestarSensorType.ToString());
            AddInfo("MAC Address", () => SystemCfg.GetCfg().MacAddress);
            AddInfo("Command Port", () => SystemCfg.GetCfg().ConvertOurPort());
            AddInfo("CPU Load", () => SystemCfg.GetCfg().CpuLoad);
            // Lever reads the lever-arm record of the default sensor kind, so these two rows show
            // the IMU's own arm and angle.
            AddRow("IMU Lever Arm", "imu la", () => Format(Lever(LeverArms.Default).LeverArm));
            AddRow("IMU Mounting Angle", "imu ma", () => Format(Lever(LeverArms.Default).MountingAngle));
            // Shown in the unit's form, the on/off flag then the seconds: enabled with a 30-second
            // delay reads "1 30", disabled "0 30".
            AddRow("Auto Shutdown", "sys autoshutdown", () => (SystemCfg.GetCfg().AutoShutDownDelay ? "1 " : "0 ") + SystemCfg.GetCfg().AutoShutDownDelaySecs);
            // Sent when the window becomes visible, on Refresh, and after an Apply that changed
            // something.
            m_queries.AddRange(new[] { "eng list", "sys mac", "sys imusens", "port", "imu la", "imu ma", "sys autoshutdown" });

            var btnSave = new Button { Text = "Save To Flash", Name = "btnSaveFlash", AutoSize = true };
            btnSave.Click += (s, e) => m_port.SendCmd("sys save flash", false);
            m_buttons.Controls.Add(btnSave);
            // SystemCfg calls this whenever its list changes, so the read-only rows update without
            // waiting for the one-second timer.
            SystemCfg.SubscribeToListChanged(OnUnitValues);
        }

        private void OnUnitValues()
        {
            // BeginInvoke needs a live window handle, so calls before the handle exists or after
            // disposal are dropped; marshalling moves ShowValues onto the UI thread.
            if (IsDisposed || !IsHandleCreated)
                return;
            BeginInvoke(new System.Action(ShowValues));
        }

        protected override void Dispose(bool disposing)
        {
            // Removing the handler first stops SystemCfg from calling into, or holding a reference
            // to, a disposed form.
            SystemCfg.UnsubscribeToListChanged(OnUnitValues);
            base.Dispose(disposing);
        }
    }
}
