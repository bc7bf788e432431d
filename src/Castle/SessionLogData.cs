using System;
using System.Collections.Generic;

namespace Castle
{
	/// <summary>
	/// Session log data.
	/// Represents a duple (or make it a juple, :) ) that contains a "String key" which are the actual
	/// session log data as well as a "SessionLog instance" which is the exact instance that the data is
	/// associated with.
	/// 
	/// Note: sometimes null pointers can be present.
	/// </summary>
	public class SessionLogData 
	{
		
		/// <summary>
		/// The session log UID.
		/// This is utilized in order to disambiguate the data that represents the saved session data
		/// We have opted to keep a dictionary because particular arbitrary data has to be associated with
		/// more than one UI element or other type of element.
		/// </summary>
		public string sessionLogUID;
		
		public Dictionary<string,string> data = new Dictionary<string,string>();
		
		/// <summary>
		/// I have decided to keep the pointer. It is now impossible to set a null pointer because you have to 
		/// use the fact that it is a SessionLog object.
		/// </summary>
		/// <param name="logger">
		/// A <see cref="SessionLog"/>
		/// </param>
		public SessionLogData (SessionLog logger)
		{
			sessionLogUID = logger.getSessionLogUID();
		}		
		
		
		public SessionLogData (string sessionLogUID)
		{
			this.sessionLogUID = sessionLogUID;
		}
		
		public SessionLogData()
		{
			sessionLogUID = string.Empty;
		}
	}
} 
