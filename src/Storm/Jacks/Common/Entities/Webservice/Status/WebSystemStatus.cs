/*
 * Describes server-wide state sent to clients: supported client version range, forced update
 * check, maintenance mode, a news message and the client type.
 */
namespace Storm.Jacks.Common.Entities.Webservice.Status
{
	public class WebSystemStatus
	{
        public enum EnumClientType
        {
          Android,
          iOS
        }

		public WebSystemStatus()
		{
		}
		
		public string MaxClientVersionNumber { get; set; }
		public string MinClientVersionNumber { get; set; }
		public bool ForceCheckForUpdate { get; set; }
		public bool MaintenanceMode { get; set; }
		public string NewsMessage { get; set; }
        public EnumClientType ClientType;

	}
}
