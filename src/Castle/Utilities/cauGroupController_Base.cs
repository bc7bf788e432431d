/*
 * Keeps a group of child controllers, making the group their Parent and raising events on each
 * actual add or remove. Children are exposed as copies, so callers can change the group while
 * iterating the returned list. find resolves an address relative to this group through cURL.
 */
using System;
using System.Collections.Generic;

namespace Castle.Utilities
{
	public class cauGroupController_Base : cauController_Base, cauGroupController
	{
		protected List<cauController> list = new List<cauController>();

		public cauGroupController_Base() : base()
		{
		}

		public event cauControllerAction onAddController;
		public event cauControllerAction onRemoveController;
		
		public void add(cauController controller)
		{
			// Adding a controller already in the group changes nothing and raises no event.
			if(!list.Contains(controller)) {
				// Parent is set before the controller joins the list, so onAddController handlers
				// see it fully linked.
				controller.Parent = this;
				list.Add(controller);

				if(this.onAddController != null) {
					this.onAddController(this, controller);
				}
			}
		}
		public virtual void remove(cauController controller)
		{
			if(list.Remove(controller)) {
				// Parent is cleared only if it still points at this group, so a controller that
				// has already been moved elsewhere keeps its new parent.
				if(object.ReferenceEquals(controller.Parent, this)) {
					controller.Parent = null;
				}

				if(this.onRemoveController != null) {
					this.onRemoveController(this, controller);
				}
			}
		}
		
		public bool has(cauController controller)
		{
			return list.Contains(controller);
		}
		
		public cauController find(cURL url)
		{
			return cURL.getAddressableAs<cauController> (url, this);
		}
		
		public List<cauController> getGroup()
		{
			// Returns a copy; changes to it do not alter the group.
			return new List<cauController> (list);
		}

		public override List<cURLAddressable> getChildren()
		{
			List<cURLAddressable> list = new List<cURLAddressable> ();
			foreach (cauController child in this.getGroup()) {
				list.Add(child);
			}
			return list;
		}
	}
}
