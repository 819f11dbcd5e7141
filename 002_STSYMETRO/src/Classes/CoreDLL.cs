/*
 * Platform invoke declarations into coredll.dll, the Windows CE system library: screen metrics,
 * the input panel, finding and showing windows, the idle timer, device power requirements and the
 * extended battery status. Each enum carries only the values the program passes.
 */
using System;
using System.Runtime.InteropServices;

namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// Declarations of the Windows CE system library functions the program calls.
    /// </summary>
    public static class CoreDLL
    {
        /// <summary>
        /// 17 is the system metric for the client-area height of a full-screen window.
        /// </summary>
        public enum SystemMetric : int
        {
            SM_CYFULLSCREEN = 17,
        }

        /// <summary>
        /// 0 and 6 are the standard ShowWindow commands to hide and to minimise.
        /// </summary>
        public enum ShowWnd : int
        {
            Hide = 0,
            Minimize = 6,
        }

        /// <summary>
        /// Sequential layout keeps fields in declaration order so the native call fills the struct
        /// in place; reordering, adding or retyping a field shifts every field after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEM_POWER_STATUS_EX2
        {
            public ACLineStatus ACLineStatus;
            public BatteryFlag BatteryFlag;
            public byte BatteryLifePercent;
            public byte Reserved1;
            public uint BatteryLifeTime;
            public uint BatteryFullLifeTime;
            public byte Reserved2;
            public BatteryFlag BackupBatteryFlag;
            public byte BackupBatteryLifePercent;
            public byte Reserved3;
            public uint BackupBatteryLifeTime;
            public uint BackupBatteryFullLifeTime;
            public uint BatteryVoltage;
            public uint BatteryCurrent;
            public uint BatteryAverageCurrent;
            public uint BatteryAverageInterval;
            public uint BatterymAHourConsumed;
            public uint BatteryTemperature;
            public uint BackupBatteryVoltage;
            public BatteryChemistry BatteryChemistry;
        }

        [DllImport("coredll.dll")]
        public static extern int GetSystemMetrics(SystemMetric index);

        [DllImport("coredll.dll")]
        public static extern bool SipShowIM(int flags);

        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("coredll.dll")]
        public static extern bool ShowWindow(IntPtr window, ShowWnd command);

        [DllImport("coredll.dll")]
        public static extern void SystemIdleTimerReset();

        /// <summary>
        /// Returns a handle that keeps the requirement in force until it is passed to
        /// ReleasePowerRequirement.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SetPowerRequirement(string device, CEDEVICE_POWER_STATE state, DevicePowerFlags flags, IntPtr system, int systemFlags);

        [DllImport("coredll.dll")]
        public static extern int ReleasePowerRequirement(IntPtr handle);

        /// <summary>
        /// Returns 0 on failure; length must be the marshalled size of the struct, as PowerManager
        /// passes it.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern uint GetSystemPowerStatusEx2(ref SYSTEM_POWER_STATUS_EX2 status, uint length, bool update);
    }
}
