/*
 * Sets up research event logging when the scene starts and exposes the instance through a static
 * reference. Awake stores the instance, applies the priority threshold and builds the server
 * connection. It then attaches local file writers unless they are delayed, enlarges small screens
 * and lets self-registering UI types register. The connection reuses a configuration already
 * registered under the application stub, or fills a new one from the inspector fields. Other
 * scripts read castleConnection in their Start, so they rely on Awake having run first.
 */
using UnityEngine;

using Castle;

using System.IO;
using System.Reflection;

public class CastleSetup : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and null before that; a later instance replaces it.
	/// </summary>
	public static CastleSetup inst = null;

	public cmConfiguration.ServerType connectAPI;

	public cmManager eventManager = cmManager.get();

	public bool DelayLocalWriter = false;
	
	public string applicationStub = "stub";

	public bool LocalWriter_UserDirectory = false;
	
	public cmEvent.EventPriority EventPriorityThreshold;

	public bool CastleUserAuthentication = true;

	public string research_url = "https://research.example/castle";

	public string sable_authURL = "https://platform.example/api/v1/tokens";
	public string sable_assignmentURL = "https://platform.example/api/v1/assignments";
	public string sable_forgotPasswordURL = "https://platform.example/users/sign_in";
	public string sable_metricURL = "https://platform.example/api/v1/metrics";

	public string sable_saveToDataStoreURL = "https://progress.example/api/v1/assignments/save_progress";

	public string sable_loadFromDataStoreURL = "https://progress.example/api/v1/assignments/get_progress";

	public cmWebConnectionInterface castleConnection = null;

	public bool LocalWriter_PackageDirectory = true;

	public int MinimumHorizontalResolution = 1024;
	
	public static CastleSetup get()
	{
		return inst;
	}
	
	void Awake()
	{
		inst = this;

		cmManager.SetPriorityThreshold(EventPriorityThreshold);

		SessionLogManager.get();

		ResetConnection();
		// With DelayLocalWriter set, startLocalWriter must be called later, or no local event
		// files are written.
		if (!DelayLocalWriter)
		{
			startLocalWriter(applicationStub + "_" + AutoVersion.Version);
		}

		if (Screen.width < MinimumHorizontalResolution) // 3DS, for example, is 400px wide
		{
			// Example: an 800 by 480 screen has an aspect of 1.667, so it becomes 1024 by 614 and
			// keeps its shape.
			float aspect = (float)Screen.width / (float)Screen.height;
			Screen.SetResolution(MinimumHorizontalResolution, (int)((float)MinimumHorizontalResolution / aspect), Screen.fullScreen);
		}

		detectCustomUIClasses();
	}

	public void ResetConnection()
	{
		if (CastleUserAuthentication)
		{
			cmConfiguration cfg;
			// A configuration already registered under applicationStub is reused as is; the
			// inspector fields only fill a new one when none is found.
			if (!cmFactory.tryFindConfiguration(applicationStub, out cfg))
			{
				cfg = new cmConfiguration();
				cfg.Server = connectAPI;

				cfg.AuthenticationURL = sable_authURL;
				cfg.AssignmentURL = sable_assignmentURL;
				cfg.MetricURL = sable_metricURL;
				cfg.ForgotPasswordURL = sable_forgotPasswordURL;

				cfg.AuthenticationURL = sable_authURL;
				cfg.DataSaveURL = sable_loadFromDataStoreURL;
				cfg.SaveDataURL = sable_saveToDataStoreURL;
			}
			eventManager.removeWriter(castleConnection as cmWriter);
			castleConnection = cmFactory.make(applicationStub, cfg);
		}
	}

	public string getVersion()
	{
		return AutoVersion.Version;
	}

	public void startLocalWriter(string filePrefix)
	{
		Debug.Log("startLocalWriter: " + filePrefix);
		// Both flags may be set, which attaches two writers; with a prefix of game, each writer is
		// named game_stub.
		if (LocalWriter_PackageDirectory)
			{
			cmWriter_Local local_writer = new cmWriter_Local(filePrefix + "_" + applicationStub);
			eventManager.addWriter(local_writer);
		}
		
		if (LocalWriter_UserDirectory)
		{
			cmWriter_Local local_writer = new cmWriter_Local(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory), applicationStub + "Reports"), filePrefix + "_" + applicationStub);
			eventManager.addWriter(local_writer);
		}
	}
	
	public void detectCustomUIClasses()
	{
		Assembly templateAssembly = Assembly.GetExecutingAssembly();
		
		foreach (System.Reflection.Module eachModule in templateAssembly.GetModules())
		foreach (System.Type eachType in eachModule.GetTypes())
		{
			// Lets UI types register themselves without being listed here; each match is called
			// statically with no arguments.
			if (eachType.GetMethod("registerFactoryMethod") != null)
			{
				eachType.InvokeMember("registerFactoryMethod", BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy, null, null, null);
			}
		}
	}
}
