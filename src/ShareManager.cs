/*
 * Builds a share message for a score. A score of zero gets a fixed text, a score that beats the
 * previous best gets a new-best text, and any other score gets a text quoting both values.
 */
using UnityEngine;

public class ShareManager : MonoBehaviour {

	private static ShareManager _instance;
	public static ShareManager instance {
		get {
			if(_instance == null)
				_instance = GameObject.FindObjectOfType<ShareManager>();
			return _instance;
		}
	}

	public string GetShareMessage (int score, int previousBestScore) {
		string message = string.Empty;
		if(score == 0) {
			message = "Woops! I didn't make it far in Road Run 2. How far can you get? #roadrun2";
		}else if(score > previousBestScore){
			message = string.Format("{0}! My new best score in Road Run 2. Can you beat me? #roadrun2", score, previousBestScore);
		}else{
			message = string.Format("I scored {0} in Road Run 2! My best score is {1}. Can you beat me? #roadrun2", score, previousBestScore);
		}
		return message;
	}
}
