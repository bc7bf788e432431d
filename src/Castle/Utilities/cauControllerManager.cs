/*
 * Provides one process-wide controller group, created on the first get() call. The static wrappers
 * forward to the group methods of that shared instance.
 */
namespace Castle.Utilities
{
	using System.Collections.Generic;
	using static Castle.Defines;
	using System.Xml.Serialization;

	/// <summary>
	/// The Controller Manager standard override 
	/// Carrying out all of the functionality
	/// </summary>
	public class cauControllerManager : cauGroupController_Base
	{
		protected cauControllerManager()
		{
			// The protected constructor leaves get() as the way to obtain the manager, so all the
			// static wrappers share one instance.
			this.Name = "cauControllerManager";
		}
		protected static cauControllerManager inst = null;
		public static cauControllerManager get()
		{
			if (null == inst)
			{
				inst = new cauControllerManager();
			}
			return inst;
		}
		public static void Add(cauController c)
		{
			get().add(c);
		}
		public static void Remove(cauController c)
		{
			get().remove(c);
		}
		public static bool Has(cauController c)
		{
			return get().has(c);
		}
		public static List<cauController> GetGroup()
		{
			return get().getGroup();
		}
	}
}
