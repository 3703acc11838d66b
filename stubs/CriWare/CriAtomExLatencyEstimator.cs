// Stand-in for CRI ADX2's CriAtomExLatencyEstimator: the module's running state; with no sound output the estimate is at once available, at 0 ms.
public static class CriAtomExLatencyEstimator
{
	public enum Status
	{
		Stop,
		Processing,
		Available,
		Error,
	}

	public struct Info
	{
		public Status status;
		/// <summary>ms</summary>
		public uint estimated_latency;
	}

	static bool s_Initialized;

	public static void InitializeModule() { s_Initialized = true; }

	public static void FinalizeModule() { s_Initialized = false; }

	public static Info GetCurrentInfo()
	{
		Info info = new Info();
		info.status = s_Initialized ? Status.Available : Status.Stop;
		info.estimated_latency = 0;
		return info;
	}
}
