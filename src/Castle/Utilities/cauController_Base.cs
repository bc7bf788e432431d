/*
 * Gives a controller an active flag, a name and a URL parent, each raising its change event only
 * when the new value differs from the old one. It takes part in cURL addressing with no children,
 * using its name as its URL element.
 */
namespace Castle.Utilities
{
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;

	public class cauController_Base : cauController
	{
		protected bool _active = false;
		private cURLAddressable parent;
		protected String _name = string.Empty;

		public cauController_Base ()
		{
		}

		public event cauControllerEvent OnActiveChangeEvent;

		public void activate()
		{
			this.Active = true;
		}

		public void deactivate()
		{
			this.Active = false;
		}

		public virtual bool Active
		{
			get
			{
				return _active;
			}

			set
			{
				// Setting the same value does nothing, so calling activate on an already active
				// controller raises no event.
				if (_active != value)
				{
					_active = value;
					if (OnActiveChangeEvent != null)
					{
						OnActiveChangeEvent.Invoke(this);
					}
				}
			}
		}

		public event cauControllerEvent OnNameChangeEvent;

		public virtual string Name
		{
			get
			{
				return _name;
			}

			set
			{

				if (_name != value)
				{
					_name = value;
					if (OnNameChangeEvent != null)
					{
						OnNameChangeEvent.Invoke(this);
					}
				}
			}
		}

		#region cURLAddressable

		/// <summary>
		/// Excluded from XML serialization, so deserialization does not restore the parent link.
		/// </summary>
		[XmlIgnore]
		public cURLAddressable Parent
		{
			get
			{
				return this.parent;
			}
			set
			{
				if (this.parent != value)
				{
					this.parent = value;
					if (OnParentEvent != null)
					{
						OnParentEvent.Invoke(this);
					}
				}
			}
		}
		public event cURLAddressableEvent OnParentEvent;

		public virtual List<cURLAddressable> getChildren ()
		{
			return new List<cURLAddressable>();
		}


		public cURL getURL()
		{
			return new cURL(this);
		}

		public virtual string getURLElement()
		{
			return _name;
		}
			#endregion
		}

}
