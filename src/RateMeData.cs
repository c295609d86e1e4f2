/// <summary>
/// Rating-prompt state: a type string, a game version string and an integer lastShown.
/// </summary>
public class RateMeData {
	
	public string type;
	
	public string gameVersion;
	
	public int lastShown;

}
