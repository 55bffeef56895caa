/// <summary>
/// Holds a single string id, which the constructor sets and nothing else changes.
/// </summary>
public class BelviriaStatus {

	public string id;

	public BelviriaStatus(string id) {
		this.id = id;
	}
}
