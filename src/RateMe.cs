/*
 * Decides whether to show a rating prompt and records the player's answer in GameSettings.
 * ShowRateMe is checked only on every tenth play and returns whether it opened the dialog;
 * DoShowRateMe opens a native three-button alert whose callback maps the chosen label to a
 * RateMeOptions value.
 */
using UnityEngine;
using System;
using VoxelBusters.NativePlugins;
 
public class RateMe : MonoBehaviour {

	private string[] buttonList;

	private static RateMe _instance;

	void Awake(){
		buttonList = new string[3];
		buttonList[0] = "Rate it now";
		buttonList[1] = "Remind me later";
		buttonList[2] = "No, thanks";
	}

	public bool ShowRateMe(){
		bool shown = false;
		RateMeData rateVars = GameSettings.instance.rateMeData;
		// Stored types are compared as enum names. An initial state needs ten plays, and a later
		// state needs twenty plays since lastShown, so timesPlayed 30 with lastShown 10 shows it.
		// After a version change a no answer is asked again, and a rated answer is never shown
		// again.
		if(GameSettings.instance.timesPlayed % 10 == 0){
			if(rateVars.gameVersion != NPBinding.Utility.GetBundleVersion()){
				if(rateVars.type == GameSettings.RateMeOptions.initial.ToString() && GameSettings.instance.timesPlayed >= 10){
					DoShowRateMe();
					shown = true;
				}
				else if(rateVars.type == GameSettings.RateMeOptions.later.ToString() && GameSettings.instance.timesPlayed - rateVars.lastShown >= 20){
					DoShowRateMe();
					shown = true;
				}
				else if(rateVars.type == GameSettings.RateMeOptions.no.ToString()){
					DoShowRateMe();
					shown = true;
				}
			}
			else{
				if(rateVars.type == GameSettings.RateMeOptions.initial.ToString() && GameSettings.instance.timesPlayed >= 10){
					DoShowRateMe();
					shown = true;
				}
				else if(rateVars.type == GameSettings.RateMeOptions.later.ToString() && GameSettings.instance.timesPlayed - rateVars.lastShown >= 20){
					DoShowRateMe();
					shown = true;
				}
			}
		}
		return shown;
	}

	private void DoShowRateMe(){
		// Labels are matched against the buttonList text set in Awake, so renaming a button means
		// changing both places; any other label records no.
		UI.AlertDialogCompletion onComplete = (string buttonName) => {
			if(buttonName.Equals("Rate it now")){
				Application.OpenURL ("market://details?id=com.belnoto.roadrun2.android");
				GameSettings.instance.SetRateMe(GameSettings.RateMeOptions.rated);
			}
			else if(buttonName.Equals("Remind me later")){
				GameSettings.instance.SetRateMe(GameSettings.RateMeOptions.later);
			}
			else{
				GameSettings.instance.SetRateMe(GameSettings.RateMeOptions.no);
			}
		};
		NPBinding.UI.ShowAlertDialogWithMultipleButtons("Rate Road Run 2", "If you enjoy playing Road Run 2, would you mind taking a moment to rate it? Thanks for your support!", buttonList, onComplete);
	}

	public static RateMe instance{
		get{	
			if (_instance == null) {
				_instance = (RateMe)FindObjectOfType (typeof(RateMe));
			}
			return _instance;
		}
	}
}
