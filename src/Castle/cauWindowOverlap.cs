/*
 * Watches a set of windows and raises onWindowOverlap for each visible pair that overlaps. The
 * pair test runs when a window is added, when any watched window moves or resizes while the
 * watcher is active, and when the watcher is switched back on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Castle
{
	public class cauWindowOverlap
	{
		public delegate void WindowOverlapEvent (cuiWindow a, cuiWindow b);

		public cauWindowOverlap ()
		{
		}
		
		bool on = true;

		List<cuiWindow> list = new List<cuiWindow>();

		//publics
		public event WindowOverlapEvent	onWindowOverlap;	

		public void addWindow(cuiWindow window)
		{
			if (!list.Contains (window)) {
				list.Add (window);
				window.OnPosEvent += onChange;
				window.OnSizeEvent += onChange;
			}

			// Runs even when Active is false and even when the window was already in the list.
			test ();
		}

		public void test()
		{
			if(onWindowOverlap != null) {
				for(int i=0; i < list.Count; i++)
				{
					cuiWindow window0 = list [i];
					// Starting j after i tests each pair once, so a window is never tested against
					// itself and a pair fires at most once per test.
					for (int j=i+1; j < list.Count; j++) {
						cuiWindow window1 = list [j];
						if(window0.WindowShow && window1.WindowShow && window0.isWindowOverlap(window1)) {
							onWindowOverlap(window0, window1);
						}
					}
				}
			}
		}

		protected void onChange(cuiWindow sender)
		{
			if(on) {
				test ();
			}
		}

		public bool Active {
			get {
				return on;
			}
			set {
				if(on != value) {
					on = value;
					if(on) {
						// Turning back on tests right away to catch changes missed while off.
						test ();
					}
				}
			}
		}
	}
}
