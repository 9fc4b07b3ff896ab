namespace Storm.Jacks.Common.Entities.Webservices.Game
{
	/// <summary>
	/// One chat message in a game.
	/// </summary>
	public class WebChat
	{
		public WebChat ()
		{
		}

		public int GameId { get; set; }

		public int PlayerId { get; set; }

		public string DisplayName { get; set; }
		
		public string Message { get; set; }

		public bool MessageRead { get; set; }

		[Newtonsoft.Json.JsonIgnore]
		public System.DateTimeOffset Timestamp;

		/// <summary>
		/// The DateTimeOffset is ignored by Json.NET and travels as this string, written and read in
		/// the invariant culture.
		/// </summary>
		public string TimestampString { get { return Timestamp.ToString (System.Globalization.CultureInfo.InvariantCulture); }
			set { Timestamp = System.DateTimeOffset.Parse(value, System.Globalization.CultureInfo.InvariantCulture); } }
	}
}
