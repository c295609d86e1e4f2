// Stands in for Voxel Busters' utility: bundle version from a setting, store links opened as URLs.
using UnityEngine;

namespace VoxelBusters.NativePlugins {
	public class Utility {
		public string BundleVersion { get; set; } = "1.0";

		public string GetBundleVersion() {
			return BundleVersion;
		}

		public void OpenStoreLink(string id) {
			Application.OpenURL("market://details?id=" + id);
		}
	}
}
