// Stands in for Voxel Busters' sharing: a share sheet shown through the host, pending until closed.
using System;
using UnityEngine;

namespace VoxelBusters.NativePlugins {
	public enum eShareResult {
		CLOSED,
		COMPLETED
	}

	public class ShareSheet {
		public string Text { get; set; }
		public Texture2D Image { get; private set; }

		public bool IsReadyToShowView {
			get { return !string.IsNullOrEmpty(Text); }
		}

		public void AttachImage(Texture2D image) {
			Image = image;
		}
	}

	public class Sharing {
		Action<eShareResult> pendingCompletion;

		// The open share sheet, null when none.
		public ShareSheet PendingShare { get; private set; }

		public void ShowView(ShareSheet sheet, Action<eShareResult> onCompletion) {
			PendingShare = sheet;
			pendingCompletion = onCompletion;
			Engine.Report("Share sheet: " + sheet.Text);
		}

		// The user closes the open share sheet with the given result.
		public void Close(eShareResult result) {
			if (PendingShare == null) {
				throw new InvalidOperationException("No share sheet is open.");
			}
			Action<eShareResult> completion = pendingCompletion;
			PendingShare = null;
			pendingCompletion = null;
			if (completion != null) {
				completion(result);
			}
		}
	}
}
