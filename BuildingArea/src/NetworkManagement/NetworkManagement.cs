namespace NetworkManagement
{
	/// <summary>
	/// Holds the one connection to the game server and whether a character has been selected on it.
	/// </summary>
	public static class NetworkManagement
	{
		public static UdpSocket UdpSocket { get; private set; }

		public static bool IsConnected
		{
			get
			{
				return UdpSocket != null && UdpSocket.IsOpen;
			}
		}

		public static bool IsCharacterSelected { get; set; }

		/// <summary>
		/// Connecting again closes the earlier socket and forgets everything received or awaited on
		/// it, so a new game in the same process starts clean.
		/// </summary>
		public static void Connect(string host, int port)
		{
			if (UdpSocket != null)
			{
				UdpSocket.Close();
			}
			IsCharacterSelected = false;
			MessageManager.Clear();

			UdpSocket = new UdpSocket(host, port);
		}
	}
}
