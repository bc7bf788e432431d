/*
 * Implements a named text whose raw value may embed references to other texts as $name. interpret
 * expands these into cachedValue and builds a TextDOM from it. It also subscribes to each
 * referenced text's OnValueChange, so a change there reruns the expansion and raises this text's
 * own event. Texts register with their manager when constructed, and makeText reuses an existing
 * text with the same uid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using Castle.Utilities;

namespace Castle
{	
	public class dtText : dtManagedObject, cURLAddressable, dtAliasable, dtTextInterface
	{
		public event Defines.SetStringDelegate OnValueChange;
		public event cURLAddressableEvent OnParentEvent;

		protected TextDOM dom;
		private bool recursedInterpretation;
		protected List<dtTextInterface> references = new List<dtTextInterface>();
		protected string rawValue = string.Empty;
		private string cachedValue = string.Empty;

		protected dtText(dtManager manager, string uid): base(manager,uid)
		{
			if(manager!=null)
			{
				manager.addText(this);
			}
		}
		/// <summary>
		/// An existing text is reused, but its raw value is still replaced, so calling this without
		/// rawValue resets it to empty. The final cast throws if the manager holds some other
		/// dtTextInterface under this uid.
		/// </summary>
		public static dtText makeText(dtManager manager, string uid, string rawValue="")
		{
			dtTextInterface text = null;
			if( manager != null && manager.hasText(uid) )
			{
				text = manager.getText(uid);
			}
			else
			{
				text = new dtText(manager, uid);
			}
			text.RawValue = rawValue;
			return (dtText)text;
		}
		public static dtText makeText(string uid, string rawValue)
		{
			return makeText(dtManager.getDTManager(), uid, rawValue);

		}
		~dtText()
		{
		}

		public void addOnValueChangeDelegate(Defines.SetStringDelegate func)
		{
			OnValueChange += func;
		}
		/// <summary>
		/// Returns false only when called while this same text is already being interpreted.
		/// </summary>
		public bool isValid()
		{
			return interpret();
		}
		/// <summary>
		/// Rules: "$$" gives a literal '$'. "$" followed by an ID gives the referenced text's
		/// DomValue. Any other '$' is copied as is. An ID is a run of letters, digits and dots that
		/// ends on a letter or digit, so "Hi $a.b!" uses text "a.b", and "$a.!" uses "a" followed
		/// by ".!".
		/// </summary>
		protected bool interpret()
		{
			if(recursedInterpretation)
			{
				return false;
			}
			recursedInterpretation = true;

			// Old handlers are removed before the list is rebuilt, so repeated interpretation does
			// not stack subscriptions.
			foreach(dtText r in references)
			{
				r.OnValueChange -= referencesValueChange;
			}
			references.Clear();
			cachedValue = string.Empty;

			string input = rawValue;
			while(input.Length > 0)
			{ 
				if( input[0] == '$' )
				{
					if( input.Length > 1 && input[1] == '$' )
					{ 
						cachedValue += input[0];
						input = input.Remove(0, 2);
					}
					else
					{
						string refID;
						if( isReference(input, out input, out refID) )
						{
							dtTextInterface reference = null;
							if( Manager != null )
							{
								// An unknown ID creates a text with raw value "$$" + ID, which
								// reads back as "$ID", so an unresolved reference shows its own
								// name.
								if(!Manager.existsText(refID))
								{
									reference = makeText(Manager, refID, "$$" + refID);
								}
								else
								{
									reference = Manager.getText(refID);
								}
							}
							if( reference != null )
							{
								references.Add(reference);
								reference.OnValueChange += referencesValueChange;
								cachedValue += reference.DomValue;
							}
							else
							{
								cachedValue += '$' + refID;
							}
						}
						else
						{
							cachedValue += input[0];
							input = input.Remove(0, 1);
						}
					}
				}
				else
				{
					cachedValue += input[0];
					input = input.Remove(0, 1);
				}
			}
			dom = new TextDOM(cachedValue, null);
			recursedInterpretation = false;
			return true;
		}
		/// <summary>
		/// The guard stays set while this text's handlers run. A change that loops back through a
		/// cycle of references therefore stops here instead of recursing.
		/// </summary>
		protected void referencesValueChange(string val)
		{
			if(recursedInterpretation)
			{
				return;
			}
			interpret();
			recursedInterpretation = true;
			if(OnValueChange != null)
			{
				OnValueChange(Value);
			}
			recursedInterpretation = false;
		}
		private bool isReference(string input, out string remainder, out string refID)
		{
			bool isRef = true;
			refID = string.Empty;
			remainder = input;

			if( input.Length < 2 )
			{
				return false;
			}
			if(input[0]=='$')
			{
				isRef &= midCharacter(input.Substring(1), out remainder, ref refID);
			}
			else
			{
				isRef = false;
			}
			return isRef;
		}
		/// <summary>
		/// Tries to take the current character and match the rest. If that fails, it falls back to
		/// finalCharacter on the current character, which backs off a trailing dot.
		/// </summary>
		private bool midCharacter(string input, out string remainder, ref string refID)
		{
			remainder = input;

			string rem;
			string idPart = string.Empty;
			if(input.Length == 0)
			{
				return false;
			}

			if(Regex.IsMatch(input.Substring(0,1),"[a-zA-Z0-9\\.]") && midCharacter(input.Substring(1),out rem, ref idPart) )
			{
				refID += input[0];
				refID += idPart;
				remainder = rem;
				return true;
            }
			else if(finalCharacter(input, out rem, ref idPart) )
			{
				refID += idPart;
				remainder = rem;
				return true;
			}
			return false;
		}
		private bool finalCharacter(string input, out string remainder, ref string refID)
		{
			remainder = input;
			if(Regex.IsMatch(input.Substring(0,1),"[a-zA-Z0-9]", RegexOptions.IgnoreCase))
			{
				refID += input[0];
				remainder = input.Remove(0,1);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Before the first interpretation dom is null, and the cached expansion is returned
		/// instead.
		/// </summary>
		public string Value 
		{ 
			get
			{
				if(dom!=null)
				{
					return dom.TopNode.ToString();
				}
				else
				{
					return cachedValue;
				}
			}
		}
		public string DomValue
		{
			get
			{
				if(dom!=null)
				{
					return dom.DomValue;
				}
				else
				{
					return cachedValue;
				}
			}
		}
		public string RawValue
		{
			get { return rawValue; }
			set
			{
				// Setting the same value again does nothing: there is no interpretation and no
				// event. A new text given "" therefore keeps a null dom.
				if(value != rawValue)
				{
					rawValue = value;
					interpret();

					if(OnValueChange != null)
					{
						OnValueChange(Value);
					}
				}
			}
		}
		public TextDOM Dom
		{
			get { return dom; }
		}
		/// <summary>
		/// The record carries the unexpanded raw value, not the expansion.
		/// </summary>
		public virtual dtTextData getTextData()
		{
			dtTextData des = new dtTextData();
			des._uid = UID;
			des._value = RawValue;
			return des;
		}
		public bool isLocal()
		{
			if(Manager == null)
				return true;
			return false;
		}
		/// <summary>
		/// The default VERBOSE priority is recorded only while the manager's threshold is still
		/// VERBOSE.
		/// </summary>
		public void fileEvent(cmEvent.EventPriority prio = cmEvent.EventPriority.VERBOSE)
		{
			cmEvent ev = cmEvent.makeEvent( getUID(),
											cmEvent.EventClass.DATA,
											prio,
											cmEvent.EventInstance.INSTANCE,
											"dtText.setRawValue",
											rawValue,
											cmEvent.EventAccess.PUBLIC);
			cmManager.get().addEvent(ev);
		}
		/// <summary>
		/// This text never has a parent, and assigning one throws.
		/// </summary>
		public cURLAddressable Parent
		{
			get { return null; }
			set { throw new System.Exception("dtText.Parent cannot be set."); }
		}
		public List<cURLAddressable> getChildren()
		{
			return new List<cURLAddressable>();
		}
		public cURL getURL()
		{
			return new cURL(this);
		}
		public string getURLElement()
		{
			return(UID);
		}
		string dtTextInterface.getUID()
		{
			return getUID();
		}
		dtManager dtTextInterface.Manager
		{
			get { return Manager; }
		}
	}
}
