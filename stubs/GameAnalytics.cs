// Stand-in for the GameAnalytics SDK: nothing is sent anywhere; the dimension is printed.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static void SetCustomDimension01(string customDimension)
		{
			Debug.LogFormat("GameAnalytics custom dimension 01: {0}", customDimension);
		}
	}
}
