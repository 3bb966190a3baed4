using UnityEngine;

/// <summary>
/// Caches wall-clock time once and advances it with realtimeSinceStartup, so later reads need no
/// new clock query and are not affected by timeScale.
/// </summary>
public class TimeController : MonoBehaviour {
	
	private double cachedServerTime;
	private double cachedLocalTime;
	public static event System.Action OnTimeControllerReady;
	
	public static TimeController Instance { get; private set; }
	
	// Use this for initialization
	void Awake () {
		Instance = this;
		
		// Both cached values must be taken together; the current time is derived from their
		// difference.
		cachedServerTime = ConvertToTimestamp(getServerTimeNow());
		cachedLocalTime = Time.realtimeSinceStartup;
		
		// Subscribers attached before Awake run here, after the cache is filled, so they can read
		// time right away.
		if (OnTimeControllerReady != null)
			OnTimeControllerReady();
	}
	
	void OnDestroy() {
		// Clears every subscriber on the static event, not only this instance's, so a later
		// instance starts with none.
		OnTimeControllerReady = null;
	}
	
	void onRDataUpdated() {
		cachedServerTime = ConvertToTimestamp(getServerTimeNow());
		cachedLocalTime = Time.realtimeSinceStartup;
	}
	
	public double getCurrentTimeFromCache() {
		// Example: cached at 1000 s, realtime 5 s then; at realtime 65 s this returns 65 - 5 +
		// 1000 = 1060.
		return Time.realtimeSinceStartup - cachedLocalTime + cachedServerTime;
	}
	
	public System.DateTime getCurrentDateTimeFromCache() {
		return UnixTimeStampToDateTime(getCurrentTimeFromCache());
	}
	
	/** Parse unix timestamp to local datetime */
	public static System.DateTime UnixTimeStampToDateTime( double unixTimeStamp ) 
	{    
		// Unix timestamp is seconds past epoch 
		System.DateTime dtDateTime = new System.DateTime(1970,1,1,0,0,0,0);
		dtDateTime = dtDateTime.AddSeconds( unixTimeStamp ).ToLocalTime();
		return dtDateTime;
	}
	
	/** Parse datetime object to unix timestamp */
	public static double ConvertToTimestamp(System.DateTime value)
	{
	 	 //create Timespan by subtracting the value provided from the Unix Epoch
	     System.TimeSpan span = (value - new System.DateTime(1970, 1, 1, 0, 0, 0,0).ToLocalTime());
	     
	     //return the total seconds (which is a UNIX timestamp)
	     return span.TotalSeconds;
	}
	
	/// <summary>
	/// Returns seconds. Example: 1 day, 2 hours, 3 mins gives 26 hours, 1563 mins, 93780 seconds.
	/// </summary>
	public static double ConvertFromTimePeriod(int days, int hours, int mins) {
		hours += 24 * days;
		mins += 60 * hours;
		return 60 * mins;
	}
	
	/** Get datetime in local time */
	public System.DateTime getServerTimeNow() {
		return System.DateTime.Now;
	}
	
	public bool isToday(System.DateTime now) {
		// Any time of today's local date counts.
		if (now.Date == System.DateTime.Today)
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// True only when first is strictly earlier; equal times return false.
	/// </summary>
	public bool compareEarlyDateTime(System.DateTime first, System.DateTime second) {
		double firstTick = ConvertToTimestamp(first);
		double secondTick = ConvertToTimestamp(second);	
		
		if (firstTick < secondTick)
			return true;
		
		return false;
	}
	
	public bool compareEarlyAndEqualDateTime(System.DateTime first, System.DateTime second) {
		double firstTick = ConvertToTimestamp(first);
		double secondTick = ConvertToTimestamp(second);	
		
		if (firstTick <= secondTick)
			return true;
		
		return false;
	}
}
