/*
 * Holds the session email and the loaded data string, and links the connection's replies to game
 * callbacks. Data replies defer their work through OnUpdateOnce, which ends the menu's loading
 * state and passes stored data to LoadFromDataStoreString. ClearGameData runs on logout and on
 * quit while logged in.
 */
using UnityEngine;
using Castle;
using static cmSableAPI;


public class SableHelper : MonoBehaviorSingleton<SableHelper> {

    public delegate void delegateWithNoParams();
    public SableHelper.delegateWithNoParams ClearGameData;
    public SableHelper.delegateWithNoParams LoadFromDataStoreString;


    public string sessionEmail { get; set; } = string.Empty;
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
    public void AssignmentRequestCallback(cmWebConnectionInterface sender, bool success, string assignmentID)
    {
        cmWebConnectionInterface castleConnection = CastleSetup.get().castleConnection;
        // Saves the connection's AssignmentID, not the parameter, under the email key in
        // PreviewLabs.PlayerPrefs, where SableDVDMenu reads it back at the next login.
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
                SableDVDMenu.singleton.DataStoreLoaded();
                if (!SableHelper.singleton.LoggedInToSable())
                {
                    return;
                }
                dataStoreString = reply.data;
                if (LoadFromDataStoreString != null)
                {
                    LoadFromDataStoreString();
                }
            };
        }else
        {
            cuiWindowManager_Unity.get().OnUpdateOnce += delegate()
            {
                SableDVDMenu.singleton.DataStoreLoaded();
            };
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
