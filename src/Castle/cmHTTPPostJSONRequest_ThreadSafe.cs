/*
 * Posts JSON strings over HTTP and reports each result back on the packet. Packets given to
 * sendPacket wait in a queue that a background thread drains one at a time, sleeping sleepTimeMS
 * whenever the queue is empty; sendPacketNow sends on the caller's thread instead. Both paths go
 * through trySend, which sets the packet's status to SENDING and then to SUCCESS or FAILED, copies
 * the reply text and status onto it, and raises its reply event. One cookie container is shared by
 * every request this instance sends, so cookies set by the server carry over between calls.
 */
using UnityEngine;

using System; 
using System.Net;
using System.Text;
using System.IO;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;


namespace Castle {
    public class cmHTTPPostJSONRequest_ThreadSafe : cmHTTPRequest {

        /// <summary>
        /// Marked as a background thread in the constructor, so it does not keep the process alive
        /// on exit.
        /// </summary>
        protected System.Threading.Thread thread;
        string ProxyServer;

        /// <summary>
        /// Created on the first sendURL call and then reused.
        /// </summary>
        System.Net.CookieContainer cookieJar = null;

        private cmPacketQueue_ThreadSafe queue = new cmPacketQueue_ThreadSafe();

        /// <summary>
        /// A packet queued while the worker sleeps can wait up to this many milliseconds before it
        /// is sent.
        /// </summary>
        private int sleepTimeMS = 3000;
        
        public cmHTTPPostJSONRequest_ThreadSafe(int sleepTimeMS = 3000, string proxyServer = "") {
            this.sleepTimeMS = sleepTimeMS;
            thread = new Thread(new ParameterizedThreadStart(this.loop));
            thread.IsBackground = true;
            thread.Start(null);
            ProxyServer = proxyServer;

            // This assignment is process-wide. It replaces the certificate check for every HTTPS
            // request in the application, not just for this instance.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertifications);
        }

        public void sendPacket(cmPacket packet) {
            queue.enqueue(packet);
        }

        /// <summary>
        /// Blocks until a reply arrives or the request fails. The packet's reply event then runs on
        /// the caller's thread.
        /// </summary>
        public void sendPacketNow( ref cmPacket packet) {
            this.trySend(ref packet);
        }

        /// <summary>
        /// Never returns. Back-to-back packets are sent without sleeping; the thread sleeps only
        /// when the queue is empty.
        /// </summary>
        private void loop(object param) {
            while (true) {
                //check the queue, wait and loop if no packets pending
                if (queue.Count == 0) {
                    Thread.Sleep(this.sleepTimeMS);
                } else {
                    //get the next pending packet and try sending it
                    cmPacket nextPacket = queue.dequeue();
                    this.trySend(ref nextPacket);
                }
                
            }
        }

        /// <summary>
        /// The out arguments write straight into respStr and respStatus. If sendURL throws, the
        /// packet still gets whatever was set before the throw, which is usually an empty reply and
        /// the status "Error".
        /// </summary>
        private void trySend(ref cmPacket packet) {
            string respStr = string.Empty;
            string respStatus = string.Empty;
            
            try {
                packet.Status = cmPacket.STATUS.SENDING;
                this.sendURL(packet.getCompleteURL(), packet.SendMessage, out respStr, out respStatus);
                
                packet.Status = cmPacket.STATUS.SUCCESS;
            }
            catch ( WebException ex ) {
                Debug.LogWarning( this.GetType().ToString()+"cmHTTPPostJSONRequest_ThreadSafe WebException [" + ex.ToString() + "] Response: "+ respStr);
                packet.Status = cmPacket.STATUS.FAILED;       
                packet.ReplyException = ex;
            }
            catch ( ProtocolViolationException ex ) {
                Debug.LogWarning( this.GetType().ToString()+"cmHTTPPostJSONRequest_ThreadSafe ProtocolViolationException [" + ex.ToString() + "] \n "+ex.Message + "\nProxy:"+this.ProxyServer );
                packet.Status = cmPacket.STATUS.FAILED;
                packet.ReplyException = ex;
            }
            catch ( Exception ex ) {
                Debug.LogWarning( this.GetType().ToString() + ""+ "  [" + ex.ToString() + "] \n " + ex.Message + "\nProxy:" + this.ProxyServer );
                packet.Status = cmPacket.STATUS.FAILED;
                packet.ReplyException = ex;
            }
            
            packet.ReplyMessage = respStr;
            packet.ReplyStatus = respStatus;
            
            // Raised after all reply fields are set. For queued packets the handlers run on the
            // worker thread, not on Unity's main thread.
            packet.sendOnReplyEvent();
        }

        /// <summary>
        /// Makes a blocking POST and throws on any failure. status stays "Error" unless a response
        /// is received.
        /// </summary>
        public void sendURL(string url, string param, out string responseStr, out string status) {
            if (cookieJar == null) { cookieJar = new CookieContainer(); }

            responseStr = string.Empty;
            status = "Error";

            HttpWebRequest req = null;

            
            req = (HttpWebRequest) WebRequest.Create(url);
            
            req.Credentials = CredentialCache.DefaultCredentials;
            req.CookieContainer = cookieJar;
            req.Method = "POST";

            req.Proxy = voidTestProxy(req.Proxy as WebProxy);

            // ContentLength must count bytes, not characters. For example, "é" is one character
            // but two UTF-8 bytes.
            byte[] pdata = GetBytes(param);

            req.ContentType = "application/json";
            req.Accept = "application/json";
            req.ContentLength = pdata.Length;

            Stream requestStream = req.GetRequestStream();
            requestStream.Write(pdata, 0, pdata.Length);
            requestStream.Close();

            WebResponse resp = null;
            // HttpWebRequest throws a WebException for error HTTP statuses, so reaching the next
            // line means the server answered with a success status.
            resp = req.GetResponse();
            status = ((HttpWebResponse)resp).StatusDescription;

            Stream mystream = resp.GetResponseStream();
            StreamReader mystreamreader = new StreamReader(mystream);
            responseStr = mystreamreader.ReadToEnd();
            mystreamreader.Close();
            mystream.Close();

            resp.Close();
        }
        
        /// <summary>
        /// Returns the request's default proxy unless ProxyServer names one. An empty string or
        /// "none" both mean no override.
        /// </summary>
        WebProxy voidTestProxy( WebProxy defaultProxy) {
            WebProxy result = defaultProxy;
            if ( this.ProxyServer != string.Empty && this.ProxyServer != "none") {
                result = new WebProxy( this.ProxyServer, false);
                result.UseDefaultCredentials = false;
                result.Credentials = CredentialCache.DefaultCredentials;
            }

            return result;
        }

        protected static byte[] GetBytes(string str) {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(str);
        }
        
        /// <summary>
        /// Returns true only when there are no SSL policy errors, so certificates that fail
        /// validation are still rejected.
        /// </summary>
        public static bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

    }

}
