/*
 * Routes each new comment window to the first existing stack it overlaps. If none overlaps, it
 * starts a new stack anchored at the window's screen position, discarding emptied stacks found
 * along the way.
 */
namespace Castle.Utilities
{
	using System.Collections.Generic;
	using Units;

	/// <summary>
	/// This class stores/tracks each independent stack.
	/// </summary>
	public class cauCommentStackManager
	{
		private List<cauCommentStack> commentStackList = new List<cauCommentStack>();

		public cauCommentStackManager()
		{
		}

		/// <summary>
		/// Adds the window to a current stack or creates a new one.
		/// </summary>
		public void sortComment(cuiWindow window)
		{
			if (window == null)
			{
				return;
			}
			//The nth-stack with this window attached.
			//This makes a COPY, which is important.
			List<cauCommentStack> tempList = new List<cauCommentStack>(this.commentStackList);

			//Seek a stack that could contain window.
			foreach (cauCommentStack stack in tempList)
			{
				//Matched!
				if (stack.doesWindowOverlap(window) == true)
				{
					stack.addWindow(window);
					return;
				}
				else if (stack.isEmpty() == true)
				{
					// Empty stacks are removed from the live list while the copy is being
					// iterated, since removing from the list under iteration would throw. Only
					// empty stacks found before the first match are pruned.
					commentStackList.Remove(stack);
				}
			}
			//Otherwise, make a new stack specifically for this window at the top.
			cauCommentStack cauCommentStack = new cauCommentStack(window.ScreenPos);
			cauCommentStack.addWindow(window);
			commentStackList.Add(cauCommentStack);
		}
	}

}
