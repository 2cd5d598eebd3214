/// <summary>
/// Holds one player's control settings: look inversion, sensitivity and guide flags, plus a button
/// name for each input action, indexed by the id enum.
/// </summary>
public class inputConfig {
	
	public enum id{
		UP,
		DOWN,
		LEFT,
		RIGHT,
		AIM,
		FIRE,
		THROW,
		NEXTITEM,
		NEXTLIGHT,
		PICKUP,
		DROP,
		RUN,
		CREEP,
		MENU
	};
	
	public bool invertLook = false;
	public float sensitivity = 1f;
	public bool controlGuide=true;
	public bool isDefault = true;
	
	/// <summary>
	/// Display names in the same order as id, one for each of its 14 values.
	/// </summary>
	public string[] identifiers = new string[]{
		"up",
		"down",
		"left",
		"right",
		"look/aim",
		"mark/fire",
		"throw",
		"nextitem",
		"nextlight",
		"pickup",
		"drop",
		"run",
		"creep",
		"menu"
	};
	
	
	/// <summary>
	/// Button names indexed by (int)id. Every entry starts empty until set.
	/// </summary>
	public string[] map = new string[]{
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty
	};
	
	/// <summary>
	/// Sized MENU+1, giving one flag for each id value.
	/// </summary>
	public bool[] isAxisMappedToBtn = new bool[(int)(id.MENU+1)];
	
	public string button(id ID){
		// Returns whatever name is stored for the action, which is empty until it is assigned.
		return map[(int)ID];
	}
};
