// Stands in for Voxel Busters' network connectivity: connected unless the host or a test sets it off.
namespace VoxelBusters.NativePlugins {
	public class NetworkConnectivity {
		public bool IsConnected { get; set; } = true;

		// Nothing to start: IsConnected is the setting itself.
		public void Initialise() {
		}
	}
}
