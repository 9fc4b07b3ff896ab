/*
 * Identifies a client device by id and Android or iOS type.
 */
namespace Storm.Jacks.Common.Entities.Webservices.Player
{
    public class WebDeviceInfo
    {
        public enum DeviceTypeEnum { ANDROID, IOS };
        public string DeviceId;
        public DeviceTypeEnum DeviceType;
    }
}
