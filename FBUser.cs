/// <summary>
/// Holds one social-network user's id and name as plain public fields.
/// </summary>
public class FBUser
{
	public string id;

	public string name;

	public FBUser()
	{
		id = null;
		name = null;
	}

	public FBUser(string _id, string _name)
	{
		id = _id;
		name = _name;
	}
}
