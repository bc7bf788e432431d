/*
 * Builds JSON request bodies for a metrics service and parses its JSON replies into plain structs.
 * Each create method fills a JSONObject of type OBJECT with AddField and returns its printed text.
 * They cover login, assignment lookup, metric upload and the data store's list, store and retrieve
 * operations, and all but login carry the session token. Each parse method builds a JSONObject
 * from the reply text, copies the keys it knows through a matching runParse helper, and sets
 * success from the status string the caller passes in. Values pass through Escape, and the
 * password travels only as its SHA-256 hex digest.
 */
using UnityEngine;
using System.Collections.Generic;


using System; 

using System.Text;
using System.Security.Cryptography;


public class cmSableAPI {
    /// <summary>
    /// Filled by parseMetricPacketRequest. tuples holds the ToString text of each row object.
    /// </summary>
    public struct MetricPacketRequest {
        public string auth_token;
        public string assignment_id;
        public string[] tuples;
    }

    public struct MetricPacketReply {
        public bool success;
        public string message;
        public int count;
        public string[] messages;

    }

    public struct AuthPacketRequest {
        public string user;
        public string app;
        public string password;
    }
    public struct AuthPacketReply {
        public bool success;
        public string token;
        public string message;
        /// <summary>
        /// Parsed from server_time with DateTime.Parse, which follows the current culture.
        /// </summary>
        public DateTime serverTime;
    }

    public struct AssignmentPacketReply {
        public bool success;
        public string message;
        /// <summary>
        /// Stored as text, although the reply carries it as a number.
        /// </summary>
        public string assignment_id;
    }


    public struct ListStoreDataPackage {
        public string date;
        public string auth_token;
    }

    public struct ListStoreDataPacketReply {
        public bool success;
        public string message;
        public ListStoreDataPackage[] packages;
    }

    public struct StoreDatePacketReply {
        public bool success;
        public string message;
    }

    public struct RetrieveDatePacketReply {
        public bool success;
        public string message;
        public string data;
    }



    public cmSableAPI() {
    }

    /// <summary>
    /// The password field holds the digest from hashPassword, so the plain password is not part of
    /// the packet.
    /// </summary>
    public static string createAuthPacket(string user, string password, string app) {
        JSONObject msg = new JSONObject(JSONObject.Type.OBJECT);
        msg.AddField("username", Escape(user));
        msg.AddField("password", cmSableAPI.hashPassword(password));
        msg.AddField("app_key", Escape(app));
        
        return msg.print();
    }

    public static string createAssignmentRequestPacket(string sessionToken, string app ) {
        JSONObject msg = new JSONObject(JSONObject.Type.OBJECT);

        msg.AddField("auth_token", Escape(sessionToken));
        msg.AddField("app_key", Escape(app) );

        return msg.print();
    }

    public static string createMetricPacket(string sessionToken, string assignmentID, List<Castle.cmEvent> eventList ) {
        // Same as the four-argument form with a zero shift, so event times are sent unchanged.
        return createMetricPacket(sessionToken, assignmentID, eventList, new TimeSpan( 0 ) );
    }

    public static string createMetricPacket(string sessionToken, string assignmentID, List<Castle.cmEvent> eventList, TimeSpan timeShift ) {
        JSONObject msg = new JSONObject(JSONObject.Type.OBJECT);

        msg.AddField("auth_token", Escape(sessionToken));
        // An id of "none" in any letter case is sent as an empty assignment_attempt_id. A null
        // assignmentID throws at ToLower.
        if (assignmentID.ToLower() != "none") {
            msg.AddField("assignment_attempt_id", Escape(assignmentID));
        }
        else {
            msg.AddField("assignment_attempt_id", "");
        }

        JSONObject list = new JSONObject(JSONObject.Type.ARRAY);
        msg.AddField("tuples", list);
        foreach ( Castle.cmEvent evt in eventList ) {
            JSONObject row = new JSONObject(JSONObject.Type.OBJECT);

            // timeShift is added to each event's FullTime, and a negative shift moves the times
            // back.
            DateTime shiftedEvontTime = evt.FullTime.Add(timeShift);

            // The pattern gives an abbreviated day name, a two-digit day, an abbreviated month, a
            // four-digit year, 24-hour time and a numeric offset such as +01:00. The invariant
            // culture keeps the names English on any device locale.
            row.AddField("client_time", Escape( shiftedEvontTime.ToString("ddd, dd MMM yyyy HH:mm:ss zzz", System.Globalization.CultureInfo.InvariantCulture ) ) );
            row.AddField("access", Escape(evt.SafeAccess));
            row.AddField("uid", Escape(evt.SafeID));
            row.AddField("answer", Escape(evt.Value));
            
            
            
            list.Add(row);
            
        }
        
        return msg.print();
    }

    public static string createDataStoreListPacket(string sessionToken) {
        JSONObject msg = new JSONObject(JSONObject.Type.OBJECT);

        msg.AddField("auth_token", Escape(sessionToken));
        // request_type selects the data store operation, written as a literal: list, store or
        // retrieve.
        msg.AddField("request_type", "list");
        
        return msg.print();
    }

    public static string createDataStoreStorePacket(string sessionToken, string assignment_attempt_id, string saveData) {
        JSONObject msg = new JSONObject(JSONObject.Type.OBJECT);

        msg.AddField("auth_token", Escape(sessionToken));
        msg.AddField("attempt_id", Escape(assignment_attempt_id));
        msg.AddField("request_type", "store");
        msg.AddField("data", Escape(saveData));

        return msg.print();
    }

    public static string createDataStoreRetrievePacket(string sessionToken, string assignment_attempt_id) {
        JSONObject msg = new JSONObject(JSONObject.Type.OBJECT);

        msg.AddField("auth_token", Escape(sessionToken));
        msg.AddField("attempt_id", Escape(assignment_attempt_id));
        msg.AddField("request_type", "retrieve");
        
        return msg.print();
    }

    /// <summary>
    /// Reads a body made by createMetricPacket back into a struct. Unknown keys are skipped, and
    /// missing keys leave their fields null.
    /// </summary>
    public static MetricPacketRequest parseMetricPacketRequest(string request) {
        MetricPacketRequest ret = new MetricPacketRequest();

        JSONObject obj = new JSONObject(request);
        runParseMetricPacketRequest(obj, ref ret);

        return ret;
    }

    static void runParseMetricPacketRequest(JSONObject obj, ref MetricPacketRequest rc) {
        if (obj.type == JSONObject.Type.OBJECT) {
            for (int i = 0; i < obj.list.Count; i++) {
                // keys and list run in parallel, so keys[i] names the value at list[i].
                string key = (string)obj.keys[i];
                JSONObject j = (JSONObject)obj.list[i];

                if (key == "auth_token") { rc.auth_token = j.str; }
                else if (key == "assignment_attempt_id") { rc.assignment_id = j.str; }
                else if (key == "tuples") {
                    // tuples is sized to the JSON array, and each row is stored as its ToString
                    // text rather than split into fields.
                    rc.tuples = new string[j.list.Count];

                    for (int index = 0; index < j.list.Count; index++ ) {
                        rc.tuples[index] = j.list[index].ToString();
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// Inverse of createAuthPacket. The password read back is the hex digest, not the plain
    /// password.
    /// </summary>
    public static AuthPacketRequest parseAuthPacketRequest(string request) {
        AuthPacketRequest reply = new AuthPacketRequest();

        JSONObject obj = new JSONObject(request);

        if (obj.type == JSONObject.Type.OBJECT) {
            for (int i = 0; i < obj.list.Count; i++) {
                string key = (string)obj.keys[i];
                JSONObject j = (JSONObject)obj.list[i];

                if (key == "username") { reply.user = j.str; }
                else if (key == "password") { reply.password = j.str; }
                else if (key == "app_key") { reply.app = j.str; }
            }
        }

        return reply;
    }

    /// <summary>
    /// message starts empty, so it is never null when the reply has no message key.
    /// </summary>
    public static AuthPacketReply parseAuthPacketReply(string reply, string status) {
        AuthPacketReply ret = new AuthPacketReply();
        ret.message = string.Empty;

        JSONObject obj = new JSONObject(reply);
        runParseAuthPacketReply(obj, ref ret);
        // Unlike the other reply parsers, success here requires the status string "200" rather
        // than "OK".
        if (status == "200") {
            ret.success = true;
        }
        else {
            ret.success = false;
        }

        return ret;
    }

    /// <summary>
    /// DateTime.Parse throws on a server_time it cannot read, and that exception leaves
    /// parseAuthPacketReply.
    /// </summary>
    static void runParseAuthPacketReply(JSONObject obj, ref AuthPacketReply rc) {
        if (obj.type == JSONObject.Type.OBJECT) {
            for (int i = 0; i < obj.list.Count; i++) {
                string key = (string)obj.keys[i];
                JSONObject j = (JSONObject)obj.list[i];

                if (key == "token") { rc.token = j.str; }
                else if (key == "message") { rc.message = j.str; }
                else if (key == "server_time") { rc.serverTime = DateTime.Parse( j.str );  }
            }
        }
    }


    public static AssignmentPacketReply parseAssignmentRequestPacket(string reply, string status) {
        AssignmentPacketReply ret = new AssignmentPacketReply();
        ret.message = string.Empty;

        JSONObject obj = new JSONObject(reply);
        runParseAssignmentPacketReply(obj, ref ret);
        
        if (status == "OK") {
            ret.success = true;
        } else {
            ret.success = false;
        }

        return ret;
    }

    static void runParseAssignmentPacketReply(JSONObject obj, ref AssignmentPacketReply rc) {
        if (obj.type == JSONObject.Type.OBJECT) {
            for (int i = 0; i < obj.list.Count; i++) {
                string key = (string)obj.keys[i];
                JSONObject j = (JSONObject)obj.list[i];

                // The id is read from the numeric value n and converted with ToString, so 42 in
                // the reply becomes "42".
                if (key == "assignment_attempt_id") { rc.assignment_id = j.n.ToString(); }
                else if (key == "message") { rc.message = j.str; }
                
            }
        }
    }



    public static MetricPacketReply parseMetricPacketReply(string reply, string status) {
        MetricPacketReply ret = new MetricPacketReply();

        JSONObject obj = new JSONObject(reply);
        runParseMetricPacketReply(obj, ref ret);

        

        // Success needs both an "OK" status and a message of exactly "received". An "OK" reply
        // with any other message counts as a failure.
        if (status == "OK" && ret.message == "received") {
            ret.success = true;
        }
        else {
            ret.success = false;
        }

        return ret;
    }

    static void runParseMetricPacketReply(JSONObject obj, ref MetricPacketReply rc) {
        if (obj.type == JSONObject.Type.OBJECT) {
            for (int i = 0; i < obj.list.Count; i++) {
                string key = (string)obj.keys[i];
                JSONObject j = (JSONObject)obj.list[i];

                // The message is copied as a string. The count is cast from the numeric value to
                // int, which drops any fractional part.
                if (key == "message") { rc.message = j.str; }
                else if (key == "count") { rc.count = (int)j.n; }
                else if (key == "messages") {
                    rc.messages = new string[j.list.Count];
                    
                    for ( int m = 0 ; m < j.list.Count;m++ ) {
                        rc.messages[ m ] = j.list[ m ].ToString();
                    }
                }
            }
        }
    }


    
    public static ListStoreDataPacketReply parseListStoreDataPacketReply(string reply, string status) {
        ListStoreDataPacketReply ret = new ListStoreDataPacketReply();

        JSONObject obj = new JSONObject(reply);
        runParseListStoreDataPacketReply(obj, ref ret);

        

        if (status == "OK") {
            ret.success = true;
        } else {
            ret.success = false;
        }

        return ret;
    }

    static void runParseListStoreDataPacketReply(JSONObject obj, ref ListStoreDataPacketReply rc) {
        if (obj.type == JSONObject.Type.OBJECT) {
            for (int i = 0; i < obj.list.Count; i++) {
                string key = (string)obj.keys[i];
                JSONObject j = (JSONObject)obj.list[i];

                if (key == "message") { rc.message = j.str; }
                else if (key == "packages") {
                    // packages is sized to the JSON array, and each element is parsed into its own
                    // slot.
                    rc.packages = new ListStoreDataPackage[j.list.Count];

                    for (int m = 0; m < j.list.Count; m++) {
                        rc.packages[m] = new ListStoreDataPackage();

                        // Passing the array slot by ref fills the struct stored in the array.
                        // Passing it by value would fill a copy and leave the slot at its
                        // defaults.
                        runParseListStoreDataPackage((JSONObject)j.list[m], ref rc.packages[m]);

                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills one package from an object's date and auth_token keys. Any other element type leaves
    /// the slot at its defaults.
    /// </summary>
    static void runParseListStoreDataPackage(JSONObject obj, ref ListStoreDataPackage rc) {
        if (obj.type == JSONObject.Type.OBJECT) {
            for (int i = 0; i < obj.list.Count; i++) {
                string key = (string)obj.keys[i];
                JSONObject j = (JSONObject)obj.list[i];

                if (key == "date") { rc.date = j.str; }
                else if (key == "auth_token") { rc.auth_token = j.str; }

            }
        }
    }


    public static StoreDatePacketReply parseStoreDataPacketReply(string reply, string status) {
        StoreDatePacketReply ret = new StoreDatePacketReply();

        // The raw reply and status go to the Unity log before parsing.
        Debug.Log(reply);
        Debug.Log(status);

        JSONObject obj = new JSONObject(reply);
        runParseStoreDatePacketReply(obj, ref ret);

        if (status == "OK") {
            ret.success = true;
        }
        else {
            ret.success = false;
        }

        return ret;
    }

    static void runParseStoreDatePacketReply(JSONObject obj, ref StoreDatePacketReply rc) {
        if (obj.type == JSONObject.Type.OBJECT) {
            for (int i = 0; i < obj.list.Count; i++) {
                string key = (string)obj.keys[i];
                JSONObject j = (JSONObject)obj.list[i];

                if (key == "message") { rc.message = j.str; }
            }
        }
    }


    public static RetrieveDatePacketReply parseRetrieveDatePacketReply(string reply, string status) {
        RetrieveDatePacketReply ret = new RetrieveDatePacketReply();

        Debug.Log(reply);
        Debug.Log(status);

        JSONObject obj = new JSONObject(reply);
        runParseRetrieveDatePacketReply(obj, ref ret);

        if (status == "OK") {
            ret.success = true;
        }
        else {
            ret.success = false;
        }

        return ret;
    }

    static void runParseRetrieveDatePacketReply(JSONObject obj, ref RetrieveDatePacketReply rc) {
        if (obj.type == JSONObject.Type.OBJECT) {
            for (int i = 0; i < obj.list.Count; i++) {
                string key = (string)obj.keys[i];
                JSONObject j = (JSONObject)obj.list[i];

                if (key == "message") { rc.message = j.str; }
                else if (key == "data") { rc.data = j.str; }
            }
        }
    }


    /// <summary>
    /// Returns its argument unchanged, so every Escape call puts the value into the JSON exactly as
    /// given.
    /// </summary>
    internal static string Escape(string aText) {
        return aText;
    }

    /// <summary>
    /// Same computation as Castle.cmResearchAPI.hashPassword: SHA-256 over the ASCII bytes, written
    /// as 64 lowercase hex digits, two per byte. Values under 16 get a leading zero, so 0x07 gives
    /// "07".
    /// </summary>
    public static string hashPassword(string password) {
        SHA256 sha256 = new SHA256Managed();
        ASCIIEncoding asc = new ASCIIEncoding();

        byte[] clearText = asc.GetBytes(password);
        byte[] hash = sha256.ComputeHash(clearText);

        string hashStr = string.Empty;

        for (int i = 0; i < hash.Length; i++) {
            string val = hash[i].ToString("X").ToLower();
            if (val.Length < 2) {
                hashStr += "0" + val;
            }
            else {
                hashStr += val;
            }
        }

        return hashStr;
    }
}
