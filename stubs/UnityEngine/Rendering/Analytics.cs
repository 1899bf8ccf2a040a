// Stand-in for UnityEngine.Analytics.Analytics and AnalyticsResult (Unity 5.x): a custom event is printed to the log instead of being sent.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok = 0
	}

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			StringBuilder line = new StringBuilder("Analytics: ").Append(customEventName);
			if (eventData != null)
			{
				foreach (KeyValuePair<string, object> pair in eventData)
				{
					line.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
				}
			}
			Debug.Log(line.ToString());
			return AnalyticsResult.Ok;
		}
	}
}
