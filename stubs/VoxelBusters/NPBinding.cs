// Stands in for Voxel Busters' NPBinding: the entry point to the native-services stand-ins.
using VoxelBusters.NativePlugins;

public static class NPBinding {
	public static NetworkConnectivity NetworkConnectivity { get; private set; }
	public static GameServices GameServices { get; private set; }
	public static Utility Utility { get; private set; }
	public static UI UI { get; private set; }
	public static Sharing Sharing { get; private set; }

	static NPBinding() {
		Reset();
	}

	// Back to defaults: connected, signed out, no scores, nothing pending, version "1.0".
	public static void Reset() {
		NetworkConnectivity = new NetworkConnectivity();
		GameServices = new GameServices();
		Utility = new Utility();
		UI = new UI();
		Sharing = new Sharing();
	}
}
