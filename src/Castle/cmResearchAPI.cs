/*
 * Builds the form-style parameter strings for login and session requests and turns them into UTF-8
 * bytes for sending. The login string carries the password only as the SHA-256 hex digest from
 * hashPassword. The byte-array methods encode the matching string builders.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Castle {
    public class cmResearchAPI {
        
        public cmResearchAPI() {
        }

        public static string hashPassword(string password) {
            SHA256 sha256 = new SHA256Managed();
            // Characters outside ASCII are encoded as '?' before hashing.
            byte[] clearText = System.Text.Encoding.ASCII.GetBytes(password);
            
            byte[] hash = sha256.ComputeHash(clearText);

            string hashStr = string.Empty;

            // Each byte becomes two lowercase hex digits, and a single digit gets a leading zero
            // (0x0A gives "0a"), so the result is always 64 characters long.
            for (int i = 0; i < hash.Length; i++) {
                string val = hash[i].ToString("X").ToLower();
                if (val.Length < 2) {
                    hashStr += "0" + val;
                } else {
                    hashStr += val;
                }
            }

            return hashStr;
        }


        public static string getAuthenticationParamStr(string userName, string password, string database) {
            // Values are joined exactly as given, with no URL encoding.
            return "database="+database+"&loginName=" + userName + "&password=" + cmResearchAPI.hashPassword(password);
        }

        public static byte[] getAuthenticationParam(string userName, string password, string database) {
            return cmResearchAPI.GetBytes( cmResearchAPI.getAuthenticationParamStr(userName, password, database) );
        }

        public static string getSessionParamStr(string applicationID, string userName, string database) {
            return "applicationID="+applicationID+"&login=" + userName + "&database=" + database;
        }

        public static byte[] getSessionParam(string applicationID, string userName, string database) {
            return cmResearchAPI.GetBytes(cmResearchAPI.getSessionParamStr(applicationID, userName, database));
        }

        public static byte[] GetBytes(string str) {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(str);
        }
    }
}
