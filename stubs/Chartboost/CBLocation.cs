// Stands in for Chartboost's ad location: one object per location name.
using System.Collections.Generic;

namespace ChartboostSDK {
	public class CBLocation {
		static readonly Dictionary<string, CBLocation> locations = new Dictionary<string, CBLocation>();

		readonly string name;

		CBLocation(string name) {
			this.name = name;
		}

		public static CBLocation locationFromName(string name) {
			CBLocation location;
			if (!locations.TryGetValue(name, out location)) {
				location = new CBLocation(name);
				locations[name] = location;
			}
			return location;
		}

		public override string ToString() {
			return name;
		}
	}
}
