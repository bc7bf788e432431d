/*
 * Shrinks or regrows the font of a text control so that its text fits the height of the Source
 * window. When a target is attached, its font is kept as the original and replaced by a working
 * copy. apply then runs on size, text-edit, show and required-height events. apply scales the
 * copy's size by how much taller or shorter the text is than the Source. It keeps the new size
 * above FontMinimum and at most the original size. Detaching the target puts the original font
 * back.
 */
using System.Collections.Generic;
using Castle.Units;
using Castle.Utilities;

namespace Castle {
    public class cuiStylerFontFitToSize : cuiStyler_TextControlTarget
    {
		
        private int fontMinimum;
		private dtFontInterface font;
		/// <summary>
		/// Restored to the target in removeTargetEvents, and the upper limit when regrowing.
		/// </summary>
		private dtFontInterface orginalFont;

		
		public cuiStylerFontFitToSize(){
			
		}
		
		public cuiStylerFontFitToSize(cuiStylerFontFitToSize copy):base(copy){
			
		}
		
		public int FontMinimum{
			get{
				return fontMinimum;
			}
			set{
				// Setting the minimum runs a fitting pass at once.
				fontMinimum = value;
				apply();
			}
		}
		
        public override void apply()
        {
            // preventFallacy stops re-entry, since assigning TargetText.Font can raise events that
            // call apply again.
            if (preventFallacy || Source == null || TargetText == null || TargetText.WindowManager == null) return;
            preventFallacy = true;
			int reqY = TargetText.getRequiredHeight();
			// Runs when the text is taller than the Source, or when the font is already below its
			// original size and the text fills less than half the Source height.
			if (reqY > Source.Size.y || ((font.FontSize < orginalFont.FontSize) && (reqY < Source.Size.y * 0.5f))){
				if (font.FontSize > 0){
					// Example: reqY 150, Source height 100 and font 20 give diff 1.5 and a new
					// size of about 13.3. Regrowing from 10 with reqY 40 gives diff 0.4 and 25,
					// capped at an original 20.
					float diff = ((float)reqY / (float)Source.Size.y);
					
					float newSize = font.FontSize / diff;
					
					// At or below FontMinimum the size stays as it is, but the font is still
					// reassigned below.
					if (newSize > FontMinimum){
						font.FontSize = System.Math.Min(newSize, orginalFont.FontSize);
					}
					
					// While the text is still too tall the guard is cleared before the Font
					// assignment, so the events it raises can run another shrinking pass.
					if (reqY > Source.Size.y){
						 preventFallacy = false;
					}
					
					TargetText.Font = font;
				}
			}
			
            preventFallacy = false;
        }

        public override cuiStyler copy()
        {
            return new cuiStylerFontFitToSize(this);
        }
		

        protected override void removeTargetEvents(cuiTextControl target)
        {
            target.OnSizeEvent -= onSizeEvent;
			target.onTextEditDelegate -= onTextEdit;
            target.onWindowShowEvent -= onShowEvent;
            target.onRequiredHeightUpdate -= onReqHeightEvent;

			
			// Puts the original font back before the base detaches the target.
			target.Font = orginalFont;
			
            base.removeTargetEvents(target);
        }

        protected override void addTargetEvents(cuiTextControl target)
        {
            target.OnSizeEvent += onSizeEvent;
			target.onTextEditDelegate += onTextEdit;
            target.onWindowShowEvent += onShowEvent;
            target.onRequiredHeightUpdate += onReqHeightEvent;
			orginalFont = target.Font;
			// The working copy takes every font property from the target, so fitting changes only
			// its size.
			font = dtFont.makeFont(null, "Temp", target.Font.FontPath, target.Font.FontColor, target.Font.FontSize, target.Font.FontStyle, target.Font.FontVertAlign, target.Font.FontHorAlign);
			target.Font = font;
			
            base.addTargetEvents(target);
        }

        protected override void removeSourceEvents(cuiWindow source)
        {
			
            base.removeSourceEvents(source);
        }

        protected override void addSourceEvents(cuiWindow source)
        {
			
            base.addSourceEvents(source);
        }

        protected void onSizeEvent(cuiWindow sender)
        {
            apply();
        }

        protected void onReqHeightEvent(cuiWindow sender)
        {
            apply();
        }

        protected void onShowEvent(cuiWindow sender, bool show)
        {
            if (show)
            {
                apply();
            }
        }

        protected void onSetText(dtTextInterface text)
        {
            apply();
        }

        protected void onSetText(string val)
        {
            apply();
        }

        protected void onSetFont(dtFontInterface font)
        {
            apply();
        }
		
		protected void onTextEdit(cuiTextControl sender, string newValue){
			apply();
		}
		/// <summary>
		/// return list of serializible attributes
		/// </summary>
		/// <returns></returns>
		public override List<cuiAttributePair> getSerialAttributes(){
            List<cuiAttributePair> attrList = base.getSerialAttributes();
            // cuiFactory.makeAttr is given the minimum as an int; setSerialAttributes reads it
            // with parseInt.
            attrList.Add(cuiFactory.makeAttr("FontMinimum", FontMinimum));
			return attrList;
		}
		
		/// <summary>
		/// apply serializible attributes
		/// </summary>
		/// <param name="attrList"></param>
		/// <param name="relativeTo"></param>
		public override void setSerialAttributes(List<cuiAttributePair> attrList, cuiWindow relativeTo = null){
			base.setSerialAttributes(attrList, relativeTo);
            foreach (cuiAttributePair attr in attrList)
            {
                switch (attr.Key)
                {
                    case "FontMinimum":
                        // Goes through the property, so loading also runs a fitting pass.
                        FontMinimum = cuiFactory.parseInt(attr.Value);
                        break;
                    default:
                        //do nothing
                        break;
                }
            }
		}
    }
}
