// Stands in for Voxel Busters' native UI: an alert dialog shown through the host, pending until answered.
using System;
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins {
	public class UI {
		public delegate void AlertDialogCompletion(string buttonName);

		AlertDialogCompletion pendingCompletion;

		// The open dialog, null when none.
		public AlertDialog PendingDialog { get; private set; }

		public void ShowAlertDialogWithMultipleButtons(string title, string message, string[] buttons, AlertDialogCompletion onCompletion) {
			PendingDialog = new AlertDialog(title, message, buttons);
			pendingCompletion = onCompletion;
			Engine.Report("Dialog: " + title + ": " + message + " [" + string.Join(" | ", buttons) + "]");
		}

		// The user presses one of the open dialog's buttons.
		public void Answer(string button) {
			if (PendingDialog == null) {
				throw new InvalidOperationException("No dialog is open.");
			}
			if (Array.IndexOf(PendingDialog.Buttons, button) < 0) {
				throw new ArgumentException("The dialog has no button " + button);
			}
			AlertDialogCompletion completion = pendingCompletion;
			PendingDialog = null;
			pendingCompletion = null;
			if (completion != null) {
				completion(button);
			}
		}
	}
}
