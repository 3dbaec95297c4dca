// Stand-in for the cross-promotion web service (QUAVIREXDataService.RDWebManager), as
// QUAVIREXCrossPromo calls it: nothing is sent, every request is printed with the AppID.
using UnityEngine;

namespace QUAVIREXDataService
{
	public static class RDWebManager
	{
		public static string AppID { get; set; }

		public static void NotifyAboutAppStart(bool paused)
		{
			Debug.Log("RDWebManager: NotifyAboutAppStart(paused: " + paused + ") for app " + AppID);
		}

		public static void OpenNews()
		{
			Debug.Log("RDWebManager: OpenNews for app " + AppID);
		}

		public static void OpenMoreGames()
		{
			Debug.Log("RDWebManager: OpenMoreGames for app " + AppID);
		}
	}
}
