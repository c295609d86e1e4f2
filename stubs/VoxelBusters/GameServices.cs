// Stands in for Voxel Busters' game services: a local sign-in and local leaderboards keeping the best score per board.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins {
	public enum eLeaderboardTimeScope {
		ALL_TIME
	}

	public class LocalUser {
		public bool IsAuthenticated { get; private set; }

		// Signs in at once and calls back with success.
		public void Authenticate(Action<bool, string> onCompletion) {
			IsAuthenticated = true;
			if (onCompletion != null) {
				onCompletion(true, null);
			}
		}

		public void SignOut(Action<bool, string> onCompletion) {
			IsAuthenticated = false;
			if (onCompletion != null) {
				onCompletion(true, null);
			}
		}
	}

	public class Leaderboard {
		public string LeaderboardID { get; private set; }

		public Leaderboard(string id) {
			LeaderboardID = id;
		}
	}

	public class GameServices {
		const string NotSignedIn = "The local user is not authenticated.";

		readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

		public LocalUser LocalUser { get; } = new LocalUser();

		public bool IsAvailable() {
			return true;
		}

		// The best score reported to a board, 0 when none.
		public long GetBestScore(string id) {
			long best;
			bestScores.TryGetValue(id, out best);
			return best;
		}

		public void ReportScoreWithID(string id, long score, Action<bool, string> onCompletion) {
			if (!LocalUser.IsAuthenticated) {
				if (onCompletion != null) {
					onCompletion(false, NotSignedIn);
				}
				return;
			}
			if (score > GetBestScore(id)) {
				bestScores[id] = score;
			}
			if (onCompletion != null) {
				onCompletion(true, null);
			}
		}

		// The board is shown through the host; the callback only carries an error.
		public void ShowLeaderboardUIWithID(string id, eLeaderboardTimeScope timeScope, Action<string> onCompletion) {
			if (!LocalUser.IsAuthenticated) {
				if (onCompletion != null) {
					onCompletion(NotSignedIn);
				}
				return;
			}
			Engine.Report("Leaderboard shown: " + id + ", best " + GetBestScore(id));
		}

		public Leaderboard CreateLeaderboardWithID(string id) {
			return new Leaderboard(id);
		}
	}
}
