/*
 * Sends event strings to one URL from a background thread. cmThreadedWebWriter only forwards each
 * call to a standalone writer it creates. In the standalone writer, addEvent queues a string under
 * a mutex and sets an AutoResetEvent to wake the thread. The thread first waits until the
 * connection reports authentication done, then sends one string at a time and sleeps when the
 * queue is empty. After stopThread it sends whatever is still queued, so startThread must be
 * called before addEvent, or events are dropped with a warning.
 */
using UnityEngine;
using System.Threading;
using System.Collections.Generic;
using System.Net.Sockets;

namespace Castle
{
	public class cmThreadedWebWriter : cmThreadedWebWriterInterface
	{
		protected cmThreadedWebWriterInterface inst = null;
		protected cmThreadedWebWriter ( cmWebConnectionInterface connect, string url, string urlParams)
		{
			inst = cmThreadedWebWriter_Standalone.makeThreadedWebWriter(connect, url, urlParams);
		}
		public static cmThreadedWebWriter makeThreadedWebWriter(cmWebConnectionInterface connect, string url, string urlParams = "")
		{
			return new cmThreadedWebWriter(connect, url, urlParams);
		}
		public void startThread()
		{
			inst.startThread ();
		}
		public void stopThread()
		{
			inst.stopThread ();
		}

		public bool isAlive ()
		{
			return inst.isAlive ();
		}
		public void addEvent(string ev)
		{
			inst.addEvent (ev);
		}
	}

	public class cmThreadedWebWriter_Standalone : cmThreadedWebWriterInterface
	{
		protected string url = string.Empty;
		protected string urlParams = string.Empty;
		protected Queue<string> evQueue = new Queue<string>();
		protected Thread writeThread;
		protected bool alive = false;
		protected cmWebConnectionInterface connect; 

		private Mutex writeMutex = new Mutex();
		private Mutex aliveMutex = new Mutex();
		// set when an event is added or the writer stops, to wake the write thread
		private AutoResetEvent wake = new AutoResetEvent(false);

		protected cmThreadedWebWriter_Standalone ( cmWebConnectionInterface connect, string url, string urlParams = "")
		{
			this.url = url;
			this.urlParams = urlParams;
			this.connect = connect;
		}
		public static cmThreadedWebWriter_Standalone makeThreadedWebWriter(cmWebConnectionInterface connect, string url, string urlParams = "")
		{
			return new cmThreadedWebWriter_Standalone(connect, url, urlParams);
		}
		/// <summary>
		/// Call once per writer, because Thread.Start throws on a thread that has already been
		/// started. The background flag keeps the thread from holding the process open.
		/// </summary>
		public void startThread()
		{
			if( writeThread == null )
			{
				writeThread = new Thread(fullWrite);
				writeThread.IsBackground = true;
			}
			alive = true;
			writeThread.Start();
		}
		/// <summary>
		/// The signal after clearing the flag wakes a waiting thread so it can see the change and
		/// leave its loop.
		/// </summary>
		public void stopThread()
		{
			aliveMutex.WaitOne();
			alive = false;
			aliveMutex.ReleaseMutex();
			wake.Set();
		}
		public bool isAlive()
		{
			aliveMutex.WaitOne();
			bool res = alive;
			aliveMutex.ReleaseMutex();
			return res;
		}
		public void addEvent( string ev )
		{
			if( isAlive() )
			{
				writeMutex.WaitOne();
				evQueue.Enqueue(ev);
				wake.Set();
				writeMutex.ReleaseMutex();
			}
			else
			{
				UnityEngine.Debug.LogWarning("\tcmWriter_WebDb web write event - THREAD DEAD!");
			}
		}
		/// <summary>
		/// The wake event is set only by addEvent and stopThread, so AuthenticationDone is checked
		/// again only when an event arrives or the writer stops.
		/// </summary>
		protected void fullWrite()
		{
			while(!connect.AuthenticationDone)
			{
				wake.WaitOne();
			}

			aliveMutex.WaitOne();
			bool stillAlive = alive;
			aliveMutex.ReleaseMutex();
			while(stillAlive)
			{
				string sendString = string.Empty;
				writeMutex.WaitOne();
				if(evQueue.Count > 0)
				{
					sendString = evQueue.Dequeue();
				}
				writeMutex.ReleaseMutex();
				// Each string is sent as urlParams + "&" + event, so "a=1" and "b=2" give
				// "a=1&b=2", and empty urlParams gives "&b=2". While SessionID is "None" the
				// dequeued event is dropped after a warning.
				if(sendString!=null && sendString != string.Empty)
				{
					// do the write - send the url
					string res, debug;
					if(SessionLogManager.SessionID != "None")
					{
						connect.sendURL( url, urlParams+"&"+ sendString, out res, out debug );
					}
					else
					{
						UnityEngine.Debug.LogWarning("cmWriter_WebDb cannot write because SessionID is not set");
					}
				}
				// The thread waits only after finding the queue empty. An AutoResetEvent stays set
				// until it is consumed, so an event added during a send is not missed.
				if(sendString == string.Empty)
				{
					wake.WaitOne();
				}
				aliveMutex.WaitOne();
				stillAlive = alive;
				aliveMutex.ReleaseMutex();
			}

			// The mutex is held for the whole drain, so addEvent blocks until it ends. Here events
			// are skipped without a warning while SessionID is "None".
			writeMutex.WaitOne();
			while( evQueue.Count>0 )
			{
				string sendString = evQueue.Dequeue();
				if(SessionLogManager.SessionID != "None")
				{
					string res, debug;
					connect.sendURL( url, urlParams+"&"+ sendString, out res, out debug);
				}
			}
			writeMutex.ReleaseMutex();
			UnityEngine.Debug.LogError("cmWriter_WebDb fullWrite DONE!");
		}
	}
}
