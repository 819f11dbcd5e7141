/*
 * Constants for Windows CE native calls: power notification messages, AC line and battery status
 * codes, system and device power states and flags, GPS fix descriptors, SystemParametersInfo
 * idle-timeout actions and GDI raster operation codes. Each enum's underlying type and values
 * match the width and codes the native side uses, so values can be passed or cast directly across
 * interop.
 */
using System;

namespace ST.SYMETRO.Classes
{
    public enum PPNMessage : int
    {
        PPN_REEVALUATESTATE = 1,
        PPN_POWERCHANGE = 2,
        PPN_UNATTENDEDMODE = 3,
        PPN_SUSPENDKEYPRESSED = 4,
        /// <summary>
        /// Shares the value 4 with PPN_SUSPENDKEYPRESSED, so the two names are interchangeable and
        /// ToString may return either.
        /// </summary>
        PPN_POWERBUTTONPRESSED = 4,
        PPN_SUSPENDKEYRELEASED = 5,
        PPN_APPBUTTONPRESSED = 6,
    }

    /// <summary>
    /// Backed by byte to match the byte-sized status fields of the native power status structure.
    /// </summary>
    public enum ACLineStatus : byte
    {
        AC_LINE_OFFLINE = 0x00,
        AC_LINE_ONLINE = 0x01,
        AC_LINE_BACKUP_POWER = 0x02,
        AC_LINE_UNKNOWN = 0xFF,
        /// <summary>
        /// Alias of AC_LINE_UNKNOWN with the same 0xFF value.
        /// </summary>
        Unknown= 0xFF,
    }

    /// <summary>
    /// Battery flag
    /// </summary>
    public enum BatteryFlag : byte
    {
        /// <summary>
        /// Each value is a single bit except BATTERY_FLAG_UNKNOWN, which has all eight bits set, so
        /// the enum has no [Flags] attribute yet may receive combined bits.
        /// </summary>
        BATTERY_FLAG_HIGH = 0x00000001,
        BATTERY_FLAG_CRITICAL = 0x00000004,
        BATTERY_FLAG_CHARGING = 0x00000008,
        BATTERY_FLAG_NO_BATTERY = 0x00000080,
        BATTERY_FLAG_UNKNOWN = 0x000000FF,
        BATTERY_FLAG_LOW = 0x00000002,
    }

    /// <summary>
    /// Battery chemistry
    /// </summary>
    public enum BatteryChemistry : byte
    {
        BATTERY_CHEMISTRY_ALKALINE = 0x00000001,
        BATTERY_CHEMISTRY_NICD = 0x00000002,
        BATTERY_CHEMISTRY_NIMH = 0x00000003,
        BATTERY_CHEMISTRY_LION = 0x00000004,
        BATTERY_CHEMISTRY_LIPOLY = 0x00000005,
        BATTERY_CHEMISTRY_ZINCAIR = 0x00000006,
        BATTERY_CHEMISTRY_UNKNOWN = 0xFF,
    }

    public enum PowerState : int
    {
        /// <summary>
        /// Each state is a distinct bit in the upper half of the int.
        /// </summary>
        POWER_STATE_ON = 0x00010000,
        POWER_STATE_OFF = 0x00020000,
        POWER_STATE_CRITICAL = 0x00040000,
        POWER_STATE_BOOT = 0x00080000,
        POWER_STATE_IDLE = 0x00100000,
        POWER_STATE_SUSPEND = 0x00200000,
        POWER_STATE_UNATTENDED = 0x00400000,
        POWER_STATE_RESET = 0x00800000,
        POWER_STATE_USERIDLE = 0x01000000,
        POWER_STATE_PASSWORD = 0x10000000,
    }

    /// <summary>
    /// Marked [Flags] so values can be OR-ed, for example POWER_NAME | POWER_FORCE gives 0x1001.
    /// </summary>
    [Flags]
    public enum DevicePowerFlags : int
    {
        ///<summary>No flags, device manager will autodetermine for process</summary>
        None = 0,
        ///<summary>specified device driver name in pwszDeviceName</summary>
        POWER_NAME = 0x00000001,

        POWER_FORCE = 0x00001000,
        POWER_DUMPDW = 0x00002000,
    }

    public enum CEDEVICE_POWER_STATE : int
    {
        /// <summary>
        /// -1 means unspecified; D0 to D4 take 0 to 4 implicitly, so PwrDeviceMaximum is 5 and
        /// serves as the count of real states.
        /// </summary>
        PwrDeviceUnspecified = -1,
        D0 = 0,
        D1,
        D2,
        D3,
        D4,
        PwrDeviceMaximum
    } ;

    public enum GpsFixQuality : int
    {
        /// <summary>
        /// Unknown is 0 in each GPS enum, so a default or zeroed value reads as Unknown.
        /// </summary>
        Unknown = 0,
        GPS = 1,
        DGPS = 2,
    }

    public enum GpsFixSelection : int
    {
        Unknown = 0,
        Auto = 1,
        Manual = 2,
    }

    public enum GpsFixType : int
    {
        Unknown = 0,
        TwoDimensional = 1,
        ThreeDimensional = 2,
    }

    public enum SPI : uint
    {
        /// <summary>
        /// Each GET code is its SET code plus one, in pairs for battery, external and wakeup idle
        /// timeouts.
        /// </summary>
        SPI_SETBATTERYIDLETIMEOUT = 251,
        SPI_GETBATTERYIDLETIMEOUT = 252,

        SPI_SETEXTERNALIDLETIMEOUT = 253,
        SPI_GETEXTERNALIDLETIMEOUT = 254,

        SPI_SETWAKEUPIDLETIMEOUT = 255,
        SPI_GETWAKEUPIDLETIMEOUT = 256,
    }

    public enum TernaryRasterOperations : uint
    {
        /// <summary>
        /// Raster operation codes for BitBlt; SRCCOPY copies the source unchanged.
        /// </summary>
        SRCCOPY = 0x00CC0020,
        SRCPAINT = 0x00EE0086,
        SRCAND = 0x008800C6,
        SRCINVERT = 0x00660046,
        SRCERASE = 0x00440328,
        NOTSRCCOPY = 0x00330008,
        NOTSRCERASE = 0x001100A6,
        MERGECOPY = 0x00C000CA,
        MERGEPAINT = 0x00BB0226,
        PATCOPY = 0x00F00021,
        PATPAINT = 0x00FB0A09,
        PATINVERT = 0x005A0049,
        DSTINVERT = 0x00550009,
        BLACKNESS = 0x00000042,
        WHITENESS = 0x00FF0062
    }
}
