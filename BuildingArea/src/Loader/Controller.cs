namespace Loader
{
	/// <summary>
	/// Whether a channel is being loaded; movement is not sent to the server meanwhile.
	/// </summary>
	public static class Controller
	{
		private static bool isLoading;

		public static bool IsLoading()
		{
			return isLoading;
		}

		public static void SetLoading(bool loading)
		{
			isLoading = loading;
		}
	}
}
