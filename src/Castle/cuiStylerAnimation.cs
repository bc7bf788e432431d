/*
 * Builds a window animation for the Target from six lists of keys and plays it. Absolute keys are
 * used as they are. Offset keys are added to the Target's current position and size. Relative keys
 * are fractions of the Target's own size, of its parent's size or of the screen size. apply and
 * calcAppliedWindowData both call generateAnimation, so the keys are turned into pixels against
 * the window's state at that moment. calcAppliedWindowData writes the last generated key's
 * position, size and visibility into a copy of an ancestor's window data. getSerialAttributes and
 * setSerialAttributes store Speed, Loop and every key list, each list under its own attribute
 * name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Castle.Units;

namespace Castle{
    public class cuiStylerAnimation : cuiStyler_Base{

		/// <summary>
		/// A key whose pos and size are fractions rather than pixels; generateAnimation turns them
		/// into pixels.
		/// </summary>
		protected struct RelativeAnimationKey{
			public bool show;
			public Vector2f pos;
			public Vector2f size;
			public readonly cuiWindowAnimation.AnimationKey.MODE mode;
			public float timePoint;
			
			public RelativeAnimationKey(float _timePoint, bool _show, Vector2f _pos, Vector2f _size, cuiWindowAnimation.AnimationKey.MODE _mode = cuiWindowAnimation.AnimationKey.MODE.NONE){
				show = _show;
				timePoint = _timePoint;
				pos = _pos;
				size = _size;
				mode = _mode;
			}
			/// <summary>
			/// Gives "timePoint;show;pos;size;mode", with timePoint in invariant culture so the
			/// decimal separator is always '.', and show as "True" or "False".
			/// </summary>
			public string getRelativeKeyAttr(){
				return timePoint.ToString(CultureInfo.InvariantCulture) + ";" + show.ToString() + ";" + cuiFactory.makeVector2f(pos) + ";" + cuiFactory.makeVector2f(size) + ";" + mode.ToString();
			}
			/// <summary>
			/// Four fields give mode NONE and five fields parse the mode name. Any other field
			/// count, or a failed parse, gives the fallback key below. This works only while
			/// cuiFactory.makeVector2f writes no ';'.
			/// </summary>
			public static RelativeAnimationKey parseRelativeKeyAttr(string keyAttr){
				String[] splitd = keyAttr.Split(';');
				try{
					if (splitd.Length == 4){
						return new RelativeAnimationKey(float.Parse(splitd[0], CultureInfo.InvariantCulture), bool.Parse(splitd[1]), 
														cuiFactory.parseVector2f(splitd[2]), cuiFactory.parseVector2f(splitd[3]), cuiWindowAnimation.AnimationKey.MODE.NONE);
					}else if (splitd.Length == 5){
						return new RelativeAnimationKey(float.Parse(splitd[0], CultureInfo.InvariantCulture), bool.Parse(splitd[1]), 
														cuiFactory.parseVector2f(splitd[2]), cuiFactory.parseVector2f(splitd[3]), (cuiWindowAnimation.AnimationKey.MODE)Enum.Parse(typeof(cuiWindowAnimation.AnimationKey.MODE), splitd[4]));
					}
				}catch (Exception){
					
				}
				// Fallback: time 0, hidden, zero position and size.
				return new RelativeAnimationKey(0, false, new Vector2f(0.0f,0.0f), new Vector2f(0,0), cuiWindowAnimation.AnimationKey.MODE.NONE);//return nothing key
			}
		}
		
        /// <summary>
        /// Made with no window; addTargetEvents gives it the Target.
        /// </summary>
        public cuiWindowAnimation animation;
		
		/// <summary>
		/// Keys are kept as entered and only become animation keys in generateAnimation.
		/// </summary>
		private List<cuiWindowAnimation.AnimationKey> keyList = new List<cuiWindowAnimation.AnimationKey>();
		private List<cuiWindowAnimation.AnimationKey> offsetKeyList = new List<cuiWindowAnimation.AnimationKey>();
			private List<RelativeAnimationKey> relativeOffsetKeyList = new List<RelativeAnimationKey>();
			private List<RelativeAnimationKey> screenRelativeOffsetKeyList = new List<RelativeAnimationKey>();
		private List<RelativeAnimationKey> screenRelativeKeyList = new List<RelativeAnimationKey>();
		private List<RelativeAnimationKey> relativeKeyList = new List<RelativeAnimationKey>();

		public cuiStylerAnimation(){
			animation = new cuiWindowAnimation(null);
		}
		
		//------ EVENTS ------
			
		public event Defines.BasicWindowDelegate OnAnimationEnd{
			// Handlers are stored on the animation itself, so they stay attached when the Target
			// changes.
			add{
				animation.OnAnimationEnd += value;
			}
			remove{
				animation.OnAnimationEnd -= value;
			}
		}
			
		
		//------ VARIABLES ------
        
		
		public override cuiWindow Target{
			// Does nothing when the window is unchanged. Otherwise it detaches the old window's
			// events before attaching the new one and then updates the styler latch.
			set{
				if (value != target){
					if (target != null){
						removeTargetEvents(target);
						target = null;
					}
					if (value != null){
						addTargetEvents(value);
						target = value;
					}
					updateStylerLatch();
				}
			}
		}
		
		//------ APPLYING ------
		
		protected override void autoApply(){
			
		}
		
        public override void apply()
        {
			// Without a Target there are no sizes to measure, so nothing plays.
			if (Target == null) return;
			// Keys are generated again on each apply, so key edits and the window's current
			// position and size take effect.
			generateAnimation();
			animation.play();
        }
		
		
		
		//------ KEYS ------
			
			//you need to add key in sequence by timePoint
		
		public void addKey(float timePoint, bool show, Vector2i pos, Vector2i size, cuiWindowAnimation.AnimationKey.MODE mode = cuiWindowAnimation.AnimationKey.MODE.NONE){
			keyList.Add(new cuiWindowAnimation.AnimationKey(timePoint, show, pos, size, mode));
		}
		/// <summary>
		/// pos and size are pixel amounts added to the Target's position and size when the
		/// animation is generated.
		/// </summary>
		public void addOffsetKey(float timePoint, bool show, Vector2i pos, Vector2i size, cuiWindowAnimation.AnimationKey.MODE mode = cuiWindowAnimation.AnimationKey.MODE.NONE){
			offsetKeyList.Add(new cuiWindowAnimation.AnimationKey(timePoint, show, pos, size, mode));
		}
		/// <summary>
		/// Fractions of the Target's own size, added to its position and size. Example: Size
		/// (200,100) and pos (0.5,0) moves x by 100 pixels.
		/// </summary>
		public void addRelativeOffsetKey(float timePoint, bool show, Vector2f pos, Vector2f size, cuiWindowAnimation.AnimationKey.MODE mode = cuiWindowAnimation.AnimationKey.MODE.NONE){
			relativeOffsetKeyList.Add(new RelativeAnimationKey(timePoint, show, pos, size, mode));
		}
		/// <summary>
		/// Fractions of the screen size, added to the Target's position and size. They are used
		/// only when the Target has a WindowManager.
		/// </summary>
		public void addScreenRelativeOffsetKey(float timePoint, bool show, Vector2f pos, Vector2f size, cuiWindowAnimation.AnimationKey.MODE mode = cuiWindowAnimation.AnimationKey.MODE.NONE){
			screenRelativeOffsetKeyList.Add(new RelativeAnimationKey(timePoint, show, pos, size, mode));
		}
		/// <summary>
		/// Absolute position and size given as fractions of the parent's size. They need
		/// Target.Parent to be set.
		/// </summary>
		public void addRelativeKey(float timePoint, bool show, Vector2f pos, Vector2f size, cuiWindowAnimation.AnimationKey.MODE mode = cuiWindowAnimation.AnimationKey.MODE.NONE){
			relativeKeyList.Add(new RelativeAnimationKey(timePoint, show, pos, size, mode));
		}
		/// <summary>
		/// Absolute position and size given as fractions of the screen size. They are used only
		/// when the Target has a WindowManager.
		/// </summary>
		public void addScreenRelativeKey(float timePoint, bool show, Vector2f pos, Vector2f size, cuiWindowAnimation.AnimationKey.MODE mode = cuiWindowAnimation.AnimationKey.MODE.NONE){
			screenRelativeKeyList.Add(new RelativeAnimationKey(timePoint, show, pos, size, mode));
		}

		/// <summary>
		/// Only the stored lists are emptied; the animation keeps its old keys until it is next
		/// generated.
		/// </summary>
		public void clearAllKeys(){
			keyList.Clear();
				offsetKeyList.Clear();
				relativeOffsetKeyList.Clear();
					screenRelativeOffsetKeyList.Clear();
				screenRelativeKeyList.Clear();
				relativeKeyList.Clear();
		}
		
		
		
		//------ ANIMATION PARAMS ------
		
		public bool Loop{
			get{
				return animation.Loop;
			}
			set{
				animation.Loop = value;
			}
		}
		
		
		public float Speed{
			get{
				return animation.Speed;
			}
			set{
				animation.Speed = value;
			}
		}
		
		/// <summary>
		/// Keys go into the animation list by list in a fixed order (absolute, offset, relative
		/// offset, relative, screen-relative offset, screen-relative), not merged by timePoint.
		/// </summary>
		private void generateAnimation(){
			animation.clear();
			foreach (cuiWindowAnimation.AnimationKey k in keyList){
				animation.addKey(k);
			}
			foreach (cuiWindowAnimation.AnimationKey k in offsetKeyList){
				// Example: Target Pos (10,20), Size (200,100) and an offset key with pos (5,0),
				// size (0,50) give pos (15,20) and size (200,150).
				animation.addKey(new cuiWindowAnimation.AnimationKey(k.timePoint, k.show, new Vector2i(Target.Pos.x + k.pos.x, Target.Pos.y + k.pos.y), new Vector2i(Target.Size.x + k.size.x, Target.Size.y + k.size.y), k.mode));
			}
			foreach (RelativeAnimationKey k in relativeOffsetKeyList){
				// The (int) casts truncate. Example: Pos (10,20), Size (200,100), pos (0.5,0.25),
				// size (0,1) give pos (110,45) and size (200,200).
				animation.addKey(new cuiWindowAnimation.AnimationKey(k.timePoint, k.show, new Vector2i(Target.Pos.x + (int)(Target.Size.x * k.pos.x), Target.Pos.y + (int)(Target.Size.y * k.pos.y)), new Vector2i(Target.Size.x + (int)(Target.Size.x * k.size.x), Target.Size.y + (int)(Target.Size.y * k.size.y)), k.mode));
			}
			foreach (RelativeAnimationKey k in relativeKeyList){
				// Example: parent Size (800,600) and pos (0.25,0.5) give pos (200,300), whatever
				// the Target's own position.
				animation.addKey(new cuiWindowAnimation.AnimationKey(k.timePoint, k.show, new Vector2i((int)(Target.Parent.Size.x * k.pos.x), (int)(Target.Parent.Size.y * k.pos.y)), new Vector2i((int)(Target.Parent.Size.x * k.size.x), (int)(Target.Parent.Size.y * k.size.y)), k.mode));
			}
			// Without a WindowManager there is no viewport, so both screen-relative lists are
			// skipped.
			if (Target.WindowManager != null)
			{
				Vector2i screenSize = Target.WindowManager.getViewport().ScreenSize;
				foreach (RelativeAnimationKey k in screenRelativeOffsetKeyList){
					animation.addKey(new cuiWindowAnimation.AnimationKey(k.timePoint, k.show, new Vector2i(Target.Pos.x + screenSize.x * k.pos.x, Target.Pos.y + screenSize.y * k.pos.y), new Vector2i(Target.Size.x + screenSize.x * k.size.x, Target.Size.y + screenSize.y * k.size.y), k.mode));
				}
				foreach (RelativeAnimationKey k in screenRelativeKeyList){
					animation.addKey(new cuiWindowAnimation.AnimationKey(k.timePoint, k.show, new Vector2i(screenSize.x * k.pos.x, screenSize.y * k.pos.y), new Vector2i(screenSize.x * k.size.x, screenSize.y * k.size.y), k.mode));
				}
			}
		}
		
		//------ SERIALIZE ------
		
        public override cuiWindowDataType calcAppliedWindowData(cuiWindow ancestorOfTarget)
        {
			// Throws when there is no Target, or when ancestorOfTarget is neither the Target nor
			// an ancestor of it. An empty path with Target equal to the ancestor means the
			// Target's own data is the root.
			if(Target != null){
				string path = Target.getPathToParent(ancestorOfTarget); 
				if (path != String.Empty || Target == ancestorOfTarget){
					cuiWindowDataType retVal = ancestorOfTarget.getWindowData();
					
		            if(animation != null){
						generateAnimation();
					}
					
		            if (animation != null){
						// Finds the Target's entry inside the ancestor's data. If none is found,
						// retVal is returned unchanged.
						cuiWindowDataType target = cuiWindowDataType.getWdtByPath(path, retVal);
						if (target != null){
							List<cuiWindowAnimation.AnimationKey> keyList = animation.getKeys();
							if (keyList.Count > 0){
								// The final state is taken as the last entry getKeys returns.
								cuiWindowAnimation.AnimationKey lastKey = keyList[keyList.Count - 1]; 
								
								// Both the relative and the absolute forms are removed, so only
								// the attributes written below describe the final state.
								target.removeAttribute("RelativePos");
								target.removeAttribute("Pos");
								target.removeAttribute("RelativeSize");
								target.removeAttribute("Size");
								target.removeAttribute("Show");
								
								// The relative form is used only when the Target wants it and the
								// parent has a non-zero RelativeSize. Pixels are divided by the
								// parent's size, so pos (200,150) in an (800,600) parent becomes
								// (0.25,0.25).
								if (Target.UseRelativePos && Target.Parent.RelativeSize != new Vector2f(0.0f,0.0f)){
									cuiAttributePair relPos = cuiFactory.makeRelativePosAttr(new Vector2f((float)lastKey.pos.x / (float)Target.Parent.Size.x, (float)lastKey.pos.y / (float)Target.Parent.Size.y));
									target.addAttribute(relPos);
								}else{
									target.addAttribute(cuiFactory.makePosAttr(lastKey.pos));
								}

								if (Target.UseRelativeSize && Target.Parent.RelativeSize != new Vector2f(0.0f,0.0f)){
									cuiAttributePair relSize = cuiFactory.makeRelativeSizeAttr(new Vector2f((float)lastKey.size.x / (float)Target.Parent.Size.x, (float)lastKey.size.y / (float)Target.Parent.Size.y));
									target.addAttribute(relSize);
								}else{
									target.addAttribute(cuiFactory.makeSizeAttr(lastKey.size));
								}
								
								// Written as "True" or "False".
								target.addAttribute("Show",lastKey.show.ToString());
							}
						}						
					}else{
						throw new Exception("cuiStyler_Base.calcAppliedWindowData: No Animation Generated");
					}
					
					return retVal;
				}
				else{
					throw new Exception("cuiStyler_Base.calcAppliedWindowData: ancestorOfTarget is NOT ancestor of Target Window");
				}
			}
			throw new Exception("cuiStyler_Base.calcAppliedWindowData: Target == NULL");
        }
		
		//------ WINDOW CONTROLS ------
		
        protected override void removeTargetEvents(cuiWindow win)
        {			
            base.removeTargetEvents(win);
        }

        protected override void addTargetEvents(cuiWindow win)
        {			
            base.addTargetEvents(win);
            // Runs after the base hookup so the animation moves the newly attached window.
            animation.Target = win;
        }
		
		//------ GETTERS AND SETTERS ------
		
        /// <summary>
        /// return list of serializible attributes
        /// </summary>
        /// <returns></returns>
        public override List<cuiAttributePair> getSerialAttributes()
        {
            // Base attributes come first. The same attribute name repeats once per key, in list
            // order.
            List<cuiAttributePair> attrList = base.getSerialAttributes();
            // Invariant culture keeps the decimal point so that the parse in setSerialAttributes
            // reads it back.
            attrList.Add(cuiFactory.makeAttr("Speed", animation.Speed.ToString(CultureInfo.InvariantCulture)));
            attrList.Add(cuiFactory.makeAttr("Loop", animation.Loop.ToString()));
			
			foreach (cuiWindowAnimation.AnimationKey key in keyList){
				attrList.Add(cuiFactory.makeAttr("Key", key.getKeyAttr()));
			}
			foreach (cuiWindowAnimation.AnimationKey key in offsetKeyList){
				attrList.Add(cuiFactory.makeAttr("OffsetKey", key.getKeyAttr()));
			}
			foreach (RelativeAnimationKey key in relativeOffsetKeyList){
				attrList.Add(cuiFactory.makeAttr("RelativeOffsetKey", key.getRelativeKeyAttr()));
			}
			foreach (RelativeAnimationKey key in screenRelativeOffsetKeyList){
				attrList.Add(cuiFactory.makeAttr("ScreenRelativeOffsetKey", key.getRelativeKeyAttr()));
			}
			foreach (RelativeAnimationKey key in screenRelativeKeyList){
				attrList.Add(cuiFactory.makeAttr("ScreenRelativeKey", key.getRelativeKeyAttr()));
			}
			foreach (RelativeAnimationKey key in relativeKeyList){
				// Relative keys are stored under "RelativeAnimationKey", the name
				// setSerialAttributes reads.
				attrList.Add(cuiFactory.makeAttr("RelativeAnimationKey", key.getRelativeKeyAttr()));
			}

			
			
			return attrList;
        }

        /// <summary>
        /// apply serializible attributes
        /// </summary>
        /// <param name="attrList"></param>
        /// <param name="relativeTo"></param>
        public override void setSerialAttributes(List<cuiAttributePair> attrList, cuiWindow relativeTo = null)
        {
            // Keys are appended to the lists already held, so clearAllKeys is needed first when
            // the loaded keys should replace them.
            base.setSerialAttributes(attrList, relativeTo);
            foreach (cuiAttributePair attr in attrList)
            {
                switch (attr.Key)
                {
                    case "Speed":
                        // float.Parse throws on text it cannot read, and the loop then stops.
                        Speed = float.Parse(attr.Value, CultureInfo.InvariantCulture);
                        break;
                    case "Loop":
                        Loop = Boolean.Parse(attr.Value);
                        break;
						
					case "Key":
						// The keys of each name keep their order within their list.
						keyList.Add(cuiWindowAnimation.AnimationKey.parseKeyAttr(attr.Value));
						break;
					case "OffsetKey":
						offsetKeyList.Add(cuiWindowAnimation.AnimationKey.parseKeyAttr(attr.Value));
						break;
					case "RelativeOffsetKey":
						// A malformed value still adds a key, the fallback from
						// parseRelativeKeyAttr.
						relativeOffsetKeyList.Add(RelativeAnimationKey.parseRelativeKeyAttr(attr.Value));
						break;
					case "ScreenRelativeOffsetKey":
						screenRelativeOffsetKeyList.Add(RelativeAnimationKey.parseRelativeKeyAttr(attr.Value));
						break;
					case "ScreenRelativeKey":
						screenRelativeKeyList.Add(RelativeAnimationKey.parseRelativeKeyAttr(attr.Value));
						break;
					case "RelativeAnimationKey":
						relativeKeyList.Add(RelativeAnimationKey.parseRelativeKeyAttr(attr.Value));
						break;
						
                    default:
                        //do nothing
                        break;
                }
            }
        }
    }
}
