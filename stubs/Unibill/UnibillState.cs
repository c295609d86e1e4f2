// Stands in for Unibill's initialisation result.
public enum UnibillState {
	SUCCESS
}
