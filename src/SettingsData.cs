/// <summary>
/// Player toggles for low quality, gore, music and rankings.
/// </summary>
public class SettingsData {

	public bool lowQuality;
	public bool gore;
	public bool music;
	public bool rankings;

}
