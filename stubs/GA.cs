// Stand-in for the analytics service's client (GA.API.Design.NewEvent): it writes each event to
// the output, where the host shows it.
using UnityEngine;

public static class GA
{
	public static class API
	{
		public static class Design
		{
			public static void NewEvent(string eventName) { EngineHost.Print("analytics: " + eventName); }

			public static void NewEvent(string eventName, float value) { EngineHost.Print("analytics: " + eventName + " = " + value); }
		}
	}
}
