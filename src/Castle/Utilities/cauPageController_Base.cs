/*
 * Page controller carrying two flags that mark whether turning to the next or previous page is
 * allowed. Each setter raises its own event, and does so only when the value actually changes.
 */
namespace Castle.Utilities
{
	public class cauPageController_Base : cauWindowController_Base, cauPageController
	{
		protected bool turnableNext = true;
		protected bool turnablePrev = true;

		public cauPageController_Base () : base()
		{

		}

		public event cauControllerEvent onToggleTurnableNext;
		public event cauControllerEvent onToggleTurnablePrev;
		public bool TurnableNext {
			get {
				return turnableNext;
			}
			set {
				if(turnableNext != value) {
					turnableNext = value;
					if(this.onToggleTurnableNext != null) {
						this.onToggleTurnableNext(this);
					}
				}
			}
		}
		public bool TurnablePrev {
			get {
				return turnablePrev;
			}
			set {
				if(turnablePrev != value) {
					turnablePrev = value;
					if(this.onToggleTurnablePrev != null) {
						this.onToggleTurnablePrev(this);
					}
				}
			}
		}
	}
}
