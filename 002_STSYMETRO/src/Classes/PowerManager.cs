using System;
using System.Runtime.InteropServices;

namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// Keeps the backlight on through a power requirement on the backlight driver, resets the
    /// idle timer and reads the battery level.
    /// </summary>
    public class PowerManager
    {
        private IntPtr backlightRequirement = IntPtr.Zero;

        public void SetPowerManagementOn(bool backlightAlwaysOn)
        {
            if (backlightAlwaysOn && backlightRequirement == IntPtr.Zero)
            {
                backlightRequirement = CoreDLL.SetPowerRequirement("BKL1:", CEDEVICE_POWER_STATE.D0,
                    DevicePowerFlags.POWER_NAME | DevicePowerFlags.POWER_FORCE, IntPtr.Zero, 0);
            }
        }

        /// <summary>
        /// Releases the backlight requirement; safe to call when none is held.
        /// </summary>
        public void SetPowerManagementOff()
        {
            if (backlightRequirement != IntPtr.Zero)
            {
                CoreDLL.ReleasePowerRequirement(backlightRequirement);
                backlightRequirement = IntPtr.Zero;
            }
        }

        public void ResetSysIdle()
        {
            CoreDLL.SystemIdleTimerReset();
        }

        /// <summary>
        /// Battery level in percent; 255 when the system does not know it.
        /// </summary>
        public static int Battery
        {
            get
            {
                CoreDLL.SYSTEM_POWER_STATUS_EX2 status = new CoreDLL.SYSTEM_POWER_STATUS_EX2();
                uint length = (uint)Marshal.SizeOf(typeof(CoreDLL.SYSTEM_POWER_STATUS_EX2));
                if (CoreDLL.GetSystemPowerStatusEx2(ref status, length, true) == 0)
                {
                    return 255;
                }
                return status.BatteryLifePercent;
            }
        }
    }
}
