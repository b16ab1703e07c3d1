/*
 * Maps Unity's runtime platform to a coarse device category: editor, desktop player, web-type
 * player or Android.
 */
using UnityEngine;

public class DeviceInfo
{
    public enum Device
    {
        /// <summary>
        /// Values are grouped: 0 to 3 are general, 10 to 14 are device families, and 20 up are
        /// specific models.
        /// </summary>
        Unknown = 0,
        Editor = 1,
        PC = 2,
        Web = 3,
        Android = 10,
        iPhone = 11,
        iPod = 12,
        iPad = 13,
        iPadMini = 14,
        iPhone4 = 20,
        iPhone4S = 21,
        iPhone5 = 22,
        iPod4 = 23,
        iPod5 = 24,
        iPad2 = 25,
        iPad3 = 26,
        iPad4 = 27
    }

    /// <summary>
    /// The iPhone player breaks out of the switch and, like any platform not listed, returns
    /// Unknown, so this getter never yields the Apple family or model values of the enum.
    /// </summary>
    public static Device CurrentDevice
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                    return Device.Editor;
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.OSXDashboardPlayer:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                    return Device.PC;
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.FlashPlayer:
                case RuntimePlatform.NaCl:
                    return Device.Web;
                case RuntimePlatform.Android:
                    return Device.Android;
                case RuntimePlatform.IPhonePlayer:
                    break;
            }
            return Device.Unknown;
        }
    }
}
