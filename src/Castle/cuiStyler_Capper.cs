/*
 * Caps a window's position or size to a min/max box whenever the current viewport resolution meets
 * a condition. Each capPosition/capSize call appends a condition and options pair to a list. apply
 * walks that list in insertion order, clamps the target's Pos or Size with rangeCap, and writes
 * back only changed values. Event handlers hooked in addTargetEvents re-run apply when the target
 * moves, resizes or changes window manager, or when the viewport resolution changes.
 */
using System.Collections.Generic;
using Castle.Units;

namespace Castle{
	/// <summary>
	/// Resolution test for one cap rule; type picks a device size or aspect ratio, and
	/// resolutionMin/resolutionMax give an optional pixel range.
	/// </summary>
	public struct cuiStylerCondition{
		public Defines.ResolutionType type;
		public bool ignoreResolution;
		public Vector2i resolutionMin;
		public Vector2i resolutionMax;
		
		/// <summary>
		/// The five device types match on exact pixel sizes alone, so the range is never checked
		/// for them even when ignoreResolution is false; other types must also fall inside the
		/// range unless ignoreResolution is set.
		/// </summary>
		public bool match(Vector2i resolution){
			if (type == Defines.ResolutionType.RATIO_IPAD1 ||
				type == Defines.ResolutionType.RATIO_IPAD3 ||
				type == Defines.ResolutionType.RATIO_IPHONE1 ||
				type == Defines.ResolutionType.RATIO_IPHONE4||
				type == Defines.ResolutionType.RATIO_IPHONE5)
			{
				return matchType(resolution);
			}
			
			return (matchType(resolution) && (ignoreResolution || matchResolution(resolution)));
			
		}

		private bool matchResolution(Vector2i resolution){
			// Half-open range, min inclusive and max exclusive on both axes: with min (0,0) and
			// max (1024,768), a 1024x600 resolution fails because 1024 < 1024 is false.
			return (resolutionMin.x <= resolution.x && resolution.x < resolutionMax.x 
					&& resolutionMin.y <= resolution.y && resolution.y < resolutionMax.y);
		}
		
		private bool matchType(Vector2i resolution){
		    switch (type)
		    {
				case Defines.ResolutionType.RATIO_IPHONE1:
					// Device sizes match in either orientation, so 480x320 and 320x480 both count
					// as RATIO_IPHONE1.
					return (resolution.x == 320 && resolution.y == 480) || (resolution.y == 320 && resolution.x == 480);
				case Defines.ResolutionType.RATIO_IPHONE4:
					return (resolution.x == 640 && resolution.y == 960) || (resolution.y == 640 && resolution.x == 960);				
				case Defines.ResolutionType.RATIO_IPHONE5:
					return (resolution.x == 640 && resolution.y == 1136) || (resolution.y == 640 && resolution.x == 1136);				
				case Defines.ResolutionType.RATIO_IPAD1:
					return (resolution.x == 768 && resolution.y == 1024) || (resolution.y == 768 && resolution.x == 1024);				
				case Defines.ResolutionType.RATIO_IPAD3:
					return (resolution.x == 1536 && resolution.y == 2048) || (resolution.y == 1536 && resolution.x == 2048);
		        case Defines.ResolutionType.RATIO_5_4:
		            float ratio = 1.25f;
					// Aspect types compare the float quotient with exact equality in both
					// orientations, so only sizes whose quotient gives the same float match;
					// 1280x1024 gives exactly 1.25.
					return ((float)resolution.x / (float)resolution.y == ratio) || ((float)resolution.y / (float)resolution.x == ratio);
		        case Defines.ResolutionType.RATIO_4_3:
					ratio = 1.333333333f;
					return ((float)resolution.x / (float)resolution.y == ratio) || ((float)resolution.y / (float)resolution.x == ratio);
		        case Defines.ResolutionType.RATIO_3_2:
					ratio = 1.5f;
					return ((float)resolution.x / (float)resolution.y == ratio) || ((float)resolution.y / (float)resolution.x == ratio);
		        case Defines.ResolutionType.RATIO_16_9:
					ratio = 1.777777778f;
					return ((float)resolution.x / (float)resolution.y == ratio) || ((float)resolution.y / (float)resolution.x == ratio);
		        case Defines.ResolutionType.RATIO_16_10:
					ratio = 1.6f;
					return ((float)resolution.x / (float)resolution.y == ratio) || ((float)resolution.y / (float)resolution.x == ratio);
		        case Defines.ResolutionType.ANY:
				// ANY and any unlisted type match every resolution.
				default:
					return true;
		    }
		}
	}

    public class cuiStylerCapper : cuiStyler_Base
    {

		//------ STRUCTS ------
		
		protected struct options{
			public enum TargetValue{
				POSITION,
				SIZE
			}
			
			public TargetValue targetValue;
			public Vector2i min;
			public Vector2i max;
		}

        /// <summary>
        /// When true, apply stops after the first matching rule that actually changed Pos or Size.
        /// </summary>
        protected bool multuallyExclusiveConditions;

		/// <summary>
		/// Rules in insertion order; that order decides which rule wins under mutually exclusive
		/// mode.
		/// </summary>
		protected List<KeyValuePair<cuiStylerCondition, options>> conditions = new List<KeyValuePair<cuiStylerCondition, options>>();
	
		
		//------ CONSTRUCTORS ------
        public cuiStylerCapper()
        {

        }

        public cuiStylerCapper(cuiStylerCapper copy)
            : base(copy)
        {
			// The list is new, and its key/value pairs hold structs, so they are copied by value
			// and later cap calls on either styler don't affect the other.
			conditions = new List<KeyValuePair<cuiStylerCondition, options>>(copy.conditions);
            multuallyExclusiveConditions = copy.multuallyExclusiveConditions;
        }
		
		//------ APPLYING ------
		
        public override void apply()
        {
            if(Target != null){Castle.Utilities.DebugLight.log(GetType().ToString() + " apply to target " + Target.getPathToParent(null));}
            // Setting Pos or Size below can raise OnPosEvent/OnSizeEvent, whose handler calls
            // apply again; the flag makes that nested call return at once.
            if (preventFallacy || Target == null) return;
            preventFallacy = true;
			
			cuiWindowManager manager = Target.WindowManager;
			if (manager != null){				
				Vector2i resolution = manager.getViewport().Resolution;
				foreach (KeyValuePair<cuiStylerCondition, options> pair in conditions){
					cuiStylerCondition cond = pair.Key;
					options opt = pair.Value;
					if (cond.match(resolution)){
						if (opt.targetValue == options.TargetValue.POSITION){
							Vector2i newPos;
							// Each rule reads Target.Pos afresh, so without exclusive mode a later
							// rule clamps the result of an earlier one.
							if (rangeCap(Target.Pos, opt.min, opt.max, out newPos)){
								Target.Pos = newPos;
								// A rule that matches but needs no change does not stop the loop.
								if (MultuallyExclusiveConditions) break;
							}
						}
						else if (opt.targetValue == options.TargetValue.SIZE){
							Vector2i newSize;
							if (rangeCap(Target.Size, opt.min, opt.max, out newSize)){
								Target.Size = newSize;
								if (MultuallyExclusiveConditions) break;
							}
						}
					}
				}
			}
            preventFallacy = false;
        }
		
		
		//------ CONDITIONS ------
		
		public cuiStylerCapper capPosition(Vector2i min, Vector2i max, Defines.ResolutionType resType){
			cuiStylerCondition cond = new cuiStylerCondition();
			options opt = new options();
			opt.min = min;
			opt.max = max;
			opt.targetValue = options.TargetValue.POSITION;
			cond.type = resType;
			cond.ignoreResolution = true;
			conditions.Add(newPair(cond, opt));
			return this;
		}
		/// <summary>
		/// resolutionMin/resolutionMax apply only for aspect-ratio or ANY types; device types
		/// ignore them.
		/// </summary>
		public cuiStylerCapper capPosition(Vector2i min, Vector2i max, Defines.ResolutionType resType, Vector2i resolutionMin, Vector2i resolutionMax){
			cuiStylerCondition cond = new cuiStylerCondition();
			options opt = new options();
			opt.min = min;
			opt.max = max;
			opt.targetValue = options.TargetValue.POSITION;
			cond.type = resType;
			cond.resolutionMin = resolutionMin;
			cond.resolutionMax = resolutionMax;
			conditions.Add(newPair(cond, opt));
			return this;
		}
		/// <summary>
		/// Same as capPosition without a range, but clamps Size.
		/// </summary>
		public cuiStylerCapper capSize(Vector2i min, Vector2i max, Defines.ResolutionType resType){
			cuiStylerCondition cond = new cuiStylerCondition();
			options opt = new options();
			opt.targetValue = options.TargetValue.SIZE;
			opt.min = min;
			opt.max = max;
			cond.type = resType;
			cond.ignoreResolution = true;
			conditions.Add(newPair(cond,opt ));
			return this;
		}
		/// <summary>
		/// Range-limited size rule; as with capPosition, device types ignore the range.
		/// </summary>
		public cuiStylerCapper capSize(Vector2i min, Vector2i max, Defines.ResolutionType resType, Vector2i resolutionMin, Vector2i resolutionMax){
			cuiStylerCondition cond = new cuiStylerCondition();
			options opt = new options();
			opt.targetValue = options.TargetValue.SIZE;
			opt.min = min;
			opt.max = max;
			cond.type = resType;
			cond.resolutionMin = resolutionMin;
			cond.resolutionMax = resolutionMax;
			conditions.Add(newPair(cond, opt));
			return this;
		}
		
		//------ GETTERS AND SETTERS ------

        public bool MultuallyExclusiveConditions
        {
            get
            {
                return multuallyExclusiveConditions;
            }
            set
            {
                multuallyExclusiveConditions = value;
            }
        }

        public override cuiStyler copy()
        {
            return new cuiStylerCapper(this);
        }
		

		//------ WINDOW CONTROLS ------
			
        protected override void removeTargetEvents(cuiWindow target)
        {
			// Must mirror addTargetEvents; the viewport handler is removed from whichever window
			// manager the target has now.
			target.OnPosEvent -= targetEvent;
			target.OnSizeEvent -= targetEvent;
			target.OnWindowManagerChange -= targetEventWindowManager;
            if (target.WindowManager != null)
            {
				target.WindowManager.getViewport().OnResolutionChange -= targetEvent;
            }
			
            base.removeTargetEvents(target);
        }
		
        protected override void addTargetEvents(cuiWindow target)
        {
			
			target.OnPosEvent += targetEvent;
			target.OnSizeEvent += targetEvent;
			target.OnWindowManagerChange += targetEventWindowManager;
            if (target.WindowManager != null)
            {
				target.WindowManager.getViewport().OnResolutionChange += targetEvent;
            }

            base.addTargetEvents(target);
        }

        /// <summary>
        /// Overloads let one name serve both the window events and the resolution event, which
        /// passes the new resolution.
        /// </summary>
        protected void targetEvent(cuiWindow sender)
        {
            apply();
        }

        protected void targetEvent(Vector2i resolution)
        {
           	apply();
        }

        protected void targetEventWindowManager(cuiManagedObject sender)
        {
            // Subscribes to the new manager's viewport so resolution changes keep re-applying the
            // caps.
            if (sender.WindowManager.getViewport() != null)
            {
				sender.WindowManager.getViewport().OnResolutionChange += targetEvent;
            }
        }
		
        /// <summary>
        /// Clamps each axis on its own and reports whether anything changed: source (5,300), min
        /// (0,0), max (100,200) gives (5,200) and true. Min is tested first, so if min exceeds max
        /// a low value goes to min.
        /// </summary>
        private bool rangeCap(Vector2i source, Vector2i min, Vector2i max, out Vector2i result)
        {
            result = new Vector2i(source);
            if (source.x < min.x)
            {
                result.x = min.x;
            }
            else if (source.x > max.x)
            {
                result.x = max.x;
            }
			
            if (source.y < min.y)
            {
                result.y = min.y;
            }
            else if (source.y > max.y)
            {
                result.y = max.y;
            }
			
            // The return value lets apply skip writing back unchanged values and lets exclusive
            // mode count only rules that changed something.
            return result != source;
        }
		
		private KeyValuePair<cuiStylerCondition, options> newPair(cuiStylerCondition newCond, options newOpt){
			return new KeyValuePair<cuiStylerCondition, options>(newCond, newOpt);
		}
    }
}
