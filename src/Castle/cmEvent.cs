/*
 * Defines immutable log events, a two-stage event buffer guarded by one mutex, and a single
 * manager that filters events and passes them on to writers. Events get their timestamp from
 * makeEvent. cmManager.addEvent keeps an event only if it is urgent enough and has a non-empty ID,
 * appends it to an in-memory list, and calls onNewEvent on each registered writer in registration
 * order. cmEventQueueBuffer collects events in a queue and moves them as one batch into a sending
 * list, which later goes back to the queue or is cleared.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace Castle
{
	public class cmEvent
	{
		/// <summary>
		/// Values run from HIGH 0 to VERBOSE 3, and cmManager compares them as numbers, so a lower
		/// value means a more urgent event; NORMAL is the same value as MID.
		/// </summary>
		public enum EventPriority
		{
			HIGH,
			MID,
			LOW,
			VERBOSE,
			NORMAL = MID
		};
		public enum EventClass
		{
			APP_ERROR,
			APP_WARNING,
			APP_LOG,
			USER_ACTION,
			USER_CHOICE,
			DATA,
			USER_PROGRESS,
			EDIT_COMMENT,
			BLANK,
		};
		public enum EventInstance
		{
			INSTANCE,
			BEGIN,
			END,
			CUMULATIVE,
			COMPLETE,
		};
		public enum EventAccess
		{	
			PUBLIC,
			PRIVATE
		};
				
		public readonly EventPriority ePriority;
		public readonly string eID;
		public readonly EventClass eClass;
		public readonly EventInstance eType;
		public readonly string eDescription;
		public readonly string eValue;
		public readonly DateTime eTime;
		public readonly EventAccess eAccess;
		
		/// <summary>
		/// The constructor is protected, so events are created through makeEvent, which supplies
		/// the time.
		/// </summary>
		protected cmEvent(	string _ID,
		                    EventClass _class,
		                    EventPriority _priority,
		                    EventInstance _type,
		                    string _description,
						    string _value,
							DateTime _time,
		                    EventAccess _access = EventAccess.PUBLIC)
		{
			eID = _ID;
			eClass = _class;
			ePriority = _priority;
			eType = _type;
			eDescription = _description;
			eValue = _value;
			eTime = _time;
			eAccess = _access;
		}
		/// <summary>
		/// The event is stamped with the local clock at the moment of this call, not when it is
		/// later written out.
		/// </summary>
		public static cmEvent makeEvent( string _ID,
		                                EventClass _class,
		                                EventPriority _priority,
		                                EventInstance _type,
		                                string _description,
										string _value,
		                                EventAccess access = EventAccess.PUBLIC)
		{
			return new cmEvent(_ID,
			                         _class,
			                         _priority,
			                         _type,
			                         _description,
									_value,
									DateTime.Now,
			                         access);
		}
		/// <summary>
		/// Builds one comma-separated line in the order time, priority, class, type, ID, value,
		/// description; the first separator has no trailing space and the others do.
		/// </summary>
		public override string ToString ()
		{
			return eTime.ToString("yyyy-MM-dd HH:mm:ss")+","+
								       	   ePriority.ToString()+", " +
								           eClass.ToString()+", " +
								           eType.ToString()+", " +
								           eID +", " +
										   eValue +", " +
								           eDescription;
		}
		
		public string Priority
		{
			get{ return ePriority.ToString(); }
		}
		public string ID
		{
			get{ return eID; }
		}
		public string Class
		{
			get{ return eClass.ToString(); }
		}
		public string Type
		{
			get{ return eType.ToString(); }
		}
		public string Description
		{
			get{ return eDescription; }
		}
		public string Value
		{
			get{ return eValue; }
		}
		public string Time
		{
			get{ return eTime.ToString("yyyy-MM-dd HH:mm:ss"); }
		}
		public string Access
		{
			get{ return eAccess.ToString(); }
		}
		public DateTime FullTime
		{
			get{ return eTime; }
		}
		
		/// <summary>
		/// The Safe properties pass text through SafeRegex, so a description a&amp;"b' comes out as
		/// a%amp%%quot%b%quot%.
		/// </summary>
		public string SafePriority
		{
			get{ return SafeRegex(Priority); }
		}
		public string SafeID
		{
			get{ return SafeRegex(eID); }
		}
		public string SafeClass
		{
			get{ return SafeRegex(eClass.ToString()); }
		}
		public string SafeType
		{
			get{ return SafeRegex(eType.ToString()); }
		}
		public string SafeDescription
		{
			get{ return SafeRegex(eDescription); }
		}
		public string SafeValue
		{
			get{ return SafeRegex(eValue); }
		}
		/// <summary>
		/// Unlike Time, this uses the invariant culture, so the ':' separators do not change with
		/// the machine's culture settings.
		/// </summary>
		public string SafeTime
		{
			get{ return eTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture); }
		}
		public string SafeAccess
		{
			get{ return SafeRegex(eAccess.ToString()); }
		}
		
		/// <summary>
		/// Regex.Replace throws ArgumentNullException on null input, so a Safe property throws when
		/// its field is null.
		/// </summary>
		protected static string SafeRegex(string str)
		{	
			return ReplaceQuote(ReplaceAmpersand(str));
		}
		protected static string ReplaceAmpersand(string str)
		{
			return Regex.Replace (str, @"[\&]", "%amp%");
		}
		protected static string ReplaceQuote(string str)
		{
			return Regex.Replace (str, @"['""]", "%quot%");
		}
		protected static string ReplaceNewLine(string str)
		{
			return Regex.Replace (str, @"[\n]", "%newline%");
		}
	}
	
	/// <summary>
	/// Events pass through two lists: addToQueue appends to evList, and addToBuffer moves them into
	/// evSendingList as one batch.
	/// </summary>
	public class cmEventQueueBuffer
	{
		protected System.Threading.Mutex evListLock = new System.Threading.Mutex();
		protected List<cmEvent> evList = new List<cmEvent>();
		protected List<cmEvent> evSendingList = new List<cmEvent>();
		/// <summary>
		/// Stays true while a batch sits in evSendingList. It is reset only after that list is
		/// emptied, so addToBuffer only ever fills an empty sending list.
		/// </summary>
		protected bool preventBufferWrite = false;
		
		public cmEventQueueBuffer ()
		{
		}
		public void addToQueue(List<cmEvent> ev)
		{
			evListLock.WaitOne();
			evList.AddRange(ev);
			evListLock.ReleaseMutex();
		}
		/// <summary>
		/// Example: with 3 events queued, the first call moves all 3 and leaves the queue at 0. If
		/// 2 more are then queued, a second call does nothing. returnBufferToQueue then leaves 5 in
		/// the queue, with the returned 3 after the newer 2.
		/// </summary>
		public void addToBuffer()
		{
			evListLock.WaitOne();
			if(!preventBufferWrite)
			{
				preventBufferWrite = true;
				evSendingList.AddRange(evList);
				evList.Clear();
				UnityEngine.Debug.Log("evLinst: "+evList.Count);
			}
			evListLock.ReleaseMutex();
		}
		public void returnBufferToQueue()
		{
			evListLock.WaitOne();
			evList.AddRange(evSendingList);
			evSendingList.Clear();
			preventBufferWrite = false;
			evListLock.ReleaseMutex();
		}
		public void clearBuffer()
		{
			evListLock.WaitOne();
			evSendingList.Clear();
			preventBufferWrite = false;
			evListLock.ReleaseMutex();
		}
		/// <summary>
		/// Returns the list itself rather than a copy, and does not take the mutex to do so.
		/// </summary>
		public List<cmEvent> getBuffer()
		{
			return evSendingList;
		}
	}
	
	public class cmManager
	{
		protected LinkedList<cmEvent> eventList = new LinkedList<cmEvent>();
		protected List<cmWriter> writerList = new List<cmWriter>();
		/// <summary>
		/// Starts at VERBOSE, the largest value, so every priority passes until
		/// SetPriorityThreshold lowers it.
		/// </summary>
		private cmEvent.EventPriority priorityThreshold = cmEvent.EventPriority.VERBOSE;

		protected static cmManager cm = null;
		protected cmManager() {}

		/// <summary>
		/// Creates the single instance on the first call; every static helper below goes through
		/// it.
		/// </summary>
		public static cmManager get()
		{
			if (cm == null) 
			{
				cm = new cmManager ();
			}
			return cm;
		}
		
		public override string ToString ()
		{
			string output = string.Empty;
			foreach( cmEvent ev in eventList)
			{
				output += ev.ToString()+"\n";
			}
			return output;
		}
		/// <summary>
		/// Example: with the threshold at MID, HIGH and MID events are kept and LOW or VERBOSE are
		/// dropped. An empty ID is dropped, but a null ID passes the check. Dropped events reach no
		/// writer.
		/// </summary>
		public void addEvent(cmEvent eventItem)
		{
			if( eventItem.ePriority <= priorityThreshold && eventItem.ID != string.Empty)
			{ 
				eventList.AddLast(eventItem);
				foreach( cmWriter writer in writerList )
				{
					writer.onNewEvent(eventItem);
				}
			}
		}
		public void addEvent( string _ID,
			         cmEvent.EventClass _class,
			         cmEvent.EventPriority _priority,
			         cmEvent.EventInstance _type,
			         string _description,
			         string _value)
		{
			addEvent(cmEvent.makeEvent(_ID, _class, _priority, _type, _description, _value));
		}
		public static void AddEvent(cmEvent eventItem)
		{
			cmManager.get().addEvent(eventItem);
		}
		public static void AddEvent( string _ID,
			         cmEvent.EventClass _class,
			         cmEvent.EventPriority _priority,
			         cmEvent.EventInstance _type,
			         string _description,
			         string _value)
		{
			AddEvent(cmEvent.makeEvent(_ID, _class, _priority, _type, _description, _value));
		}

		public static void SetPriorityThreshold( cmEvent.EventPriority priorityThreshold)
		{
			cmManager.get().priorityThreshold = priorityThreshold;
		}
			
		public LinkedList<cmEvent> getEventList()
		{
			return eventList;
		}
		public void addWriter(cmWriter writer)
		{
			writerList.Add(writer);
		}
		public void removeWriter(cmWriter writer)
		{
			writerList.Remove(writer);
		}
		public static void AddWriter(cmWriter writer)
		{
			cmManager.get().addWriter(writer);
		}
		/// <summary>
		/// True once at least one writer has been added and not removed.
		/// </summary>
		public static bool HasWriter()
		{
			return(cmManager.get().writerList.Count>0);
		}
	}
}
