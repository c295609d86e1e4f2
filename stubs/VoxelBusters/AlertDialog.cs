// Stands in for a Voxel Busters alert dialog as shown to the user: title, message and buttons.
namespace VoxelBusters.Utility {
	public class AlertDialog {
		public string Title { get; private set; }
		public string Message { get; private set; }
		public string[] Buttons { get; private set; }

		public AlertDialog(string title, string message, string[] buttons) {
			Title = title;
			Message = message;
			Buttons = buttons;
		}
	}
}
