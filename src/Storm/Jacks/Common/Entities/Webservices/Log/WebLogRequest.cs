/*
 * Sends a categorised log message with the reporting device's info.
 */
namespace Storm.Jacks.Common.Entities.Webservices.Log
{
	public class WebLogRequest
	{
		public string LogMessage;
		public Webservices.Player.WebDeviceInfo DeviceInfo;
		public string Category;
		
		public WebLogRequest()
		{
		}
	}
}
