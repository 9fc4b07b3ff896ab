/*
 * Builds a WebDeviceInfo whose DeviceId is taken from Unity's SystemInfo.deviceUniqueIdentifier.
 */
using Storm.Jacks.Common.Entities.Webservices.Player;
using UnityEngine;

public static class DeviceInfoHelper
{
    public static WebDeviceInfo GetDeviceInfo()
    {
        WebDeviceInfo deviceInfo = new WebDeviceInfo();
        deviceInfo.DeviceId = SystemInfo.deviceUniqueIdentifier;
        return deviceInfo;
    }
}
