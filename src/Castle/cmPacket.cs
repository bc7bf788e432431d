/*
 * Carries one metric web request and its reply: the target address, query parameters and outgoing
 * message go out, and the reply text, reply status, exception and timestamps come back on the same
 * object. getCompleteURL builds the request URL from the address and the parameters. The Status
 * setter touches the matching timestamp as the packet moves between states. sendOnReplyEvent hands
 * the finished packet to every OnReply subscriber.
 */
using System;
using System.Collections.Generic;

namespace Castle {
    public class cmPacket {

        public enum STATUS {
            UNSENT,
            SENDING,
            SUCCESS,
            FAILED
        }

        public cmPacket() { }
        /// <summary>
        /// A null getParameters keeps the empty dictionary from the field initializer, so
        /// GetParameters is non-null after either constructor.
        /// </summary>
        public cmPacket( string targetAddress, Dictionary<string, string> getParameters = null, string message = "" ) {
            TargetAddress = targetAddress;
            if( getParameters != null )
                GetParameters = getParameters;
            SendMessage = message;
        }

        /// <summary>
        /// Copies only the request side, with the parameters in a new dictionary; status, reply
        /// fields, timestamps and OnReply subscribers start blank on the new packet.
        /// </summary>
        public cmPacket( cmPacket copy) {
            TargetAddress = copy.TargetAddress;
            if( copy.GetParameters != null )
                GetParameters = new Dictionary<string, string>( copy.GetParameters );
            SendMessage = copy.SendMessage;
        }

        public delegate void ReplyDelegate( cmPacket packet );
        public event ReplyDelegate OnReply;

        public void sendOnReplyEvent() {
            if( OnReply != null )
                OnReply( this );
        }

        /// <summary>
        /// Parameters are joined in dictionary enumeration order, and with none the address comes
        /// back unchanged. For example, address "a" with x=1 and y=2 gives "a//?x=1&amp;y=2".
        /// </summary>
        public string getCompleteURL() {
            string url = TargetAddress;
            if( GetParameters.Count > 0 )
                url += "//?";

            bool firstParam = true;
            foreach( KeyValuePair<string, string> kvp in GetParameters ) {
                if( !firstParam )
                    url += "&";
                else
                    firstParam = false;

                url += String.Format( "{0}={1}", kvp.Key, kvp.Value );
            }

            return url;
        }

        public DateTime TimeSent { get { return timeSent; } }
        public DateTime TimeReplied { get { return timeReplied; } }

        private DateTime timeSent;
        private DateTime timeReplied;

        public STATUS Status {
            get { return status; }
            // SENDING sets timeSent, and SUCCESS or FAILED sets timeReplied, to the current time
            // before the new status is stored; UNSENT touches neither timestamp.
            set {
                if( value == STATUS.SENDING ) {
                    timeSent = DateTime.Now;
                }
                else if( value == STATUS.SUCCESS || value == STATUS.FAILED ) {
                    timeReplied = DateTime.Now;
                }
                status = value;
            }
        }

        protected STATUS status;
        public Exception ReplyException;

        public string TargetAddress = string.Empty;
        public Dictionary<string, string> GetParameters = new Dictionary<string, string>();
        public string SendMessage = string.Empty;

        public string ReplyMessage = string.Empty;
        public string ReplyStatus = string.Empty;
    }
}
