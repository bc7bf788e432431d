using UnityEngine;

public class BuildBatcherProjectSettings : ScriptableObject
{
	// itch.io account details
	[Header ("itch.io settings")]
	// itch.io userName
	public string itchUserName;
	// itch.io project name
	public string itchGameName;

	// Steam App ID
	[Header ("Steam settings")]
	public string steamAppID;
	// your Steam username
	public string steamBuildUserName;
	// Steam password 
	public string steamBuildPassword;
}
