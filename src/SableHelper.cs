/*
 * Holds the session email and the loaded data string, and links the connection's replies to game
 * callbacks. Data replies defer their work through OnUpdateOnce, which ends the menu's loading
 * state and passes stored data to LoadFromDataStoreString of the helper in the scene by then.
 * ClearGameData runs on logout and on quit while logged in.
 */
using UnityEngine;
using Castle;
using static cmSableAPI;


public class SableHelper : MonoBehaviorSingleton<SableHelper> {

    public delegate void delegateWithNoParams();
    public SableHelper.delegateWithNoParams ClearGameData;
    public SableHelper.delegateWithNoParams LoadFromDataStoreString;


    // Kept for the whole sign-in, across the scenes' helpers.
    static string signedInEmail = string.Empty;
    public string sessionEmail { get { return signedInEmail; } set { signedInEmail = value; } }
    public string dataStoreString { get; set; }
	
    /// <summary>
    /// False when there is no connection; otherwise true only if the status is Connected.
    /// </summary>
    public bool LoggedInToSable()
    {
        cmWebConnectionInterface castleConnection = CastleSetup.get().castleConnection;
        if (castleConnection == null)
        {
            Debug.Log("null connection on login check");
                return false;
        }
        Debug.Log("AssignmentID: "+ castleConnection.AssignmentID +" PP: "+ PreviewLabs.PlayerPrefs.GetString(sessionEmail) );
        return (CastleSetup.get().castleConnection.AuthenticationStatus == cmWebConnectionState.AUTH_SUCCESS);
    }
    public void RequestNewAssignmentID()
    {
        cmWebConnectionInterface castleConnection = CastleSetup.get().castleConnection;
        // Removing before adding keeps exactly one subscription, however often this is called.
        castleConnection.onAssignmentRequestReply -= AssignmentRequestCallback;
        castleConnection.onAssignmentRequestReply += AssignmentRequestCallback;
        castleConnection.requestAssignmentID();
    }
    /// <summary>
    /// After a good sign-in: keeps the email, then reuses the assignment ID saved under it and loads
    /// its stored data, or requests a new ID. True when stored data is being loaded.
    /// </summary>
    public bool SignedIn(string email)
    {
        cmWebConnectionInterface castleConnection = CastleSetup.get().castleConnection;
        sessionEmail = email;
        // The saved assignment ID is read from PreviewLabs.PlayerPrefs under the
        // trimmed email; empty and "None" both mean there is no ID to reuse.
        string id = PreviewLabs.PlayerPrefs.GetString(sessionEmail, string.Empty);
        if (id != string.Empty && id != "None")
        {
            castleConnection.assignAssignmentID(id);
            Debug.Log("re-use AssignmentID: " + castleConnection.AssignmentID);
            ((cmWebConnection_SableAPI_v2)castleConnection).loadFromDataStore(id, HandleDataStoreData);
            return true;
        }
        RequestNewAssignmentID();
        return false;
    }
    public void AssignmentRequestCallback(cmWebConnectionInterface sender, bool success, string assignmentID)
    {
        cmWebConnectionInterface castleConnection = CastleSetup.get().castleConnection;
        // Saves the connection's AssignmentID, not the parameter, under the email key in
        // PreviewLabs.PlayerPrefs, where SignedIn reads it back at the next login.
        PreviewLabs.PlayerPrefs.SetString(sessionEmail, castleConnection.AssignmentID);
        Debug.Log("new AssignmentID: " + castleConnection.AssignmentID);
    }
    public void SaveToDataStoreReplyCallback(cmPacket sender, StoreDatePacketReply reply)
    {
        Debug.Log("Save to DataStore reply: ");
        Debug.Log(reply.success +" "+ reply.message);
    }
    public void HandleDataStoreData(cmPacket sender, RetrieveDatePacketReply reply)
    {
        Debug.Log("Load from DataStore reply: ");
        Debug.Log(reply.success + " " + reply.message);
        Debug.Log(reply.data);
        // Only a successful reply with non-empty data is stored, and only if still logged in when
        // the deferred delegate runs; otherwise the loading state just ends.
        if (reply.success && reply.data != null && reply.data != string.Empty)
        {
            cuiWindowManager_Unity.get().OnUpdateOnce += delegate()
            {
                EndMenuLoading();
                SableHelper helper = SableHelper.singleton;
                if (!helper.LoggedInToSable())
                {
                    return;
                }
                helper.dataStoreString = reply.data;
                if (helper.LoadFromDataStoreString != null)
                {
                    helper.LoadFromDataStoreString();
                }
            };
        }else
        {
            cuiWindowManager_Unity.get().OnUpdateOnce += delegate()
            {
                EndMenuLoading();
            };
        }
    }
    // Ends the loading state of the sign-in menu showing, if one is (none after a boot sign-in).
    static void EndMenuLoading()
    {
        SableDVDMenu menu = FindObjectOfType<SableDVDMenu>();
        if (menu)
        {
            menu.DataStoreLoaded();
        }
    }
    void OnApplicationQuit()
    {
        if (LoggedInToSable())
        {
            Debug.Log("LOGGED INTO SABLE, CLEAR ALL DATA");
            if (ClearGameData != null)
            {
                ClearGameData();
            }
            PreviewLabs.PlayerPrefs.Flush();
        }else
        {
            Debug.Log("NOT LOGGED INTO SABLE");
        }
    }

    
}
