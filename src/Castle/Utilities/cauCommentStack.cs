/*
 * Chains pop-up comment windows into a vertical stack, where each window added after the first is
 * placed below the previous one by a relative styler. When any stacked window raises its show
 * event, all stylers are removed and that window leaves the list. On the next update of the new
 * head window, the head slides back over half a second to the stack's original screen position,
 * and the remaining windows are chained beneath it again.
 */
namespace Castle.Utilities
{
	using static Defines;
	using Units;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// cauCommentStack is for doing a classic stackup effect.
	/// </summary>
	public class cauCommentStack
	{
		/// <summary>
		/// The screen position of the first window ever added; after a removal, the new head slides
		/// back here.
		/// </summary>
		private Vector2i screenPos;
		private cuiWindowAnimation topAnimation;
		private List<cuiStylerRelativeTo> stylerList = new List<cuiStylerRelativeTo>();
		private List<cuiWindow> list = new List<cuiWindow>();

		public cauCommentStack(Vector2i screenPos)
		{
			this.screenPos = screenPos;
		}

		public void addWindow(cuiWindow window)
		{
			list.Add(window);
			// The handler ignores the show flag, so any show event from the window takes it out of
			// the stack.
			window.OnShowEvent += new OnWindowShow(onWindowFade);
			//This is not to be stacked upon the0th element.
			//Every element after the first should be stacked though.
			if (list.Count > 1)
			{
				// Each new window is attached below the one added just before it.
				setRelativeTo(list.Count - 1, list.Count - 2);
			}
		}

		public bool hasWindow(cuiWindow window)
		{
			return list.Contains(window);
		}

		public bool doesWindowOverlap(cuiWindow window)
		{
			foreach (cuiWindow element in list)
			{
				if (element.isWindowOverlap(window))
				{
					return true;
				}
			}
			return false;
		}

		public bool isEmpty()
		{
			return list.Count == 0;
		}

		//Callback for fade off animation
		protected void onWindowFade(cuiWindow window, bool show)
		{
			// All stylers are dropped, not only those of the leaving window, because applyUpdates
			// rebuilds the whole chain.
			foreach (cuiStylerRelativeTo styler in stylerList)
			{
				styler.remove();
			}
			stylerList.Clear();
			if (topAnimation != null)
			{
				topAnimation.stop();
				topAnimation = null;
			}
			list.Remove(window);
			if (list.Count > 0)
			{
				// Restacking waits for the head's next update event. applyUpdates unsubscribes
				// itself there, so it runs only once.
				list[0].OnWindowUpdateEvent += new BasicWindowDelegate(applyUpdates);
			}
		}

		//Callback so previously disappearing element gets the next window in the stack.
		//It gets it immediately, but it must be applied the next update.
		protected void applyUpdates(cuiWindow sender)
		{
			sender.OnWindowUpdateEvent -= new BasicWindowDelegate(applyUpdates);
			if (list.Count > 0)
			{
				//The actual parents of window's need not match, but how to determine
				//the screen position of this? It may not be screenpos of the original window,
				//but nonetheless we need to restack them relative to each other.
				topAnimation = new cuiWindowAnimation(list[0]);
				topAnimation.addKey(new cuiWindowAnimation.AnimationKey(0, true, list[0].Pos, list[0].Size, cuiWindowAnimation.AnimationKey.MODE.NONE));
				// The end point converts screenPos into the head's parent-local position by
				// subtracting the parent's screen position. This lets the head return to the
				// stack's origin even when it sits under a different parent.
				topAnimation.addKey(new cuiWindowAnimation.AnimationKey(0.5f, true, screenPos - list[0].Parent.ScreenPos, list[0].Size, cuiWindowAnimation.AnimationKey.MODE.NONE));
				topAnimation.play();

				//Restack all window's b/c of the removal.
				for (int i = 0; i + 1 < list.Count; ++i)
				{
					// Chains each window under its predecessor; with three windows left, 1 goes
					// under 0 and 2 goes under 1.
					setRelativeTo(i + 1, i);
				}
			}
		}

		//Place the target window relative to the source
		protected void setRelativeTo(int target, int source)
		{
			cuiStylerRelativeTo cuiRelativeTo = new cuiStylerRelativeTo();

			//Stack underneath parent window base
			cuiRelativeTo.setPos(cuiStylerRelativeTo.RelativeOptions.WIDTHHEIGHT, new Vector2f(0, 1.01f));

			cuiRelativeTo.Target = list[target]; //< Assigns automatically
			cuiRelativeTo.Source = list[source]; //< Assigns automatically
			stylerList.Add(cuiRelativeTo);
		}

		protected void onAnimationDone(cuiWindow sender)
		{
			if (topAnimation != null)
			{
				topAnimation.stop();
				topAnimation = null;
			}
		}
	}
}
