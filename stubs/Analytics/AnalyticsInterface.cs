// Stands in for the analytics plug-in (AnalyticsInterface, Flurry and Countly behind one component): writes each event to the log.
using System.Text;
using UnityEngine;

public class AnalyticsInterface : MonoBehaviour
{
	/// <summary>
	/// Events only go to the Unity log in this stub, unlike Flurry and Countly, which receive each
	/// event on their servers.
	/// </summary>
	public void LogEvent(string eventName, string[] args)               { Write("LogEvent", eventName, null, args); }
	public void LogEventBegin(string eventName, string[] args)          { Write("LogEventBegin", eventName, null, args); }
	public void LogEventEnd(string eventName, string[] args)            { Write("LogEventEnd", eventName, null, args); }
	public void LogEventFlurry(string eventName, string[] args)         { Write("Flurry", eventName, null, args); }
	public void LogEventFlurryBegin(string eventName, string[] args)    { Write("FlurryBegin", eventName, null, args); }
	public void LogEventFlurryEnd(string eventName, string[] args)      { Write("FlurryEnd", eventName, null, args); }
	public void LogEventCountly(string eventName, int count, double sum, string[] args)
	{
		Write("Countly", eventName, "count=" + count + " sum=" + sum.ToString(System.Globalization.CultureInfo.InvariantCulture), args);
	}

	// The arguments come in key, value pairs.
	static void Write(string kind, string eventName, string extra, string[] args)
	{
		StringBuilder sb = new StringBuilder("Analytics ").Append(kind).Append(": ").Append(eventName);
		if (extra != null)
			sb.Append(" (").Append(extra).Append(')');
		if (args != null)
			for (int i = 0; i < args.Length; i += 2)
				sb.Append(i == 0 ? " {" : ", ").Append(args[i]).Append(" = ").Append(i + 1 < args.Length ? args[i + 1] : "").Append(i + 2 >= args.Length ? "}" : "");
		Debug.Log(sb.ToString());
	}
}
