/*
 * Sizes a target window's height from the height a text control needs to show its text. apply
 * takes the source's required height and either uses it as is, clamps it to a pixel range, or sets
 * it and then clamps the target's relative height. Source events for size changes, text edits,
 * showing and required-height updates rerun apply, as do the range setters. Only the active range
 * kind is saved and restored through serial attributes.
 */
using System.Collections.Generic;
using Castle.Units;

namespace Castle {
  public class cuiStylerSimpleTextSize : cuiStyler_TextControl {
    public cuiStylerSimpleTextSize() {
    }

    public cuiStylerSimpleTextSize(cuiStylerSimpleTextSize copy)
      : base(copy) {
      useRelativeRange = copy.useRelativeRange;
      range = copy.range;
      relativeRange = copy.relativeRange;
    }

    /// <summary>
    /// Setting Range selects pixel clamping and setting RelativeRange selects relative clamping;
    /// both setters apply at once, even with an unchanged value.
    /// </summary>
    public Vector2i Range {
      get { return range; }
      set {
        range = value;
        useRelativeRange = false;
        this.apply();
      }
    }

    public Vector2f RelativeRange {
      get { return relativeRange; }
      set {
        relativeRange = value;
        useRelativeRange = true;
        this.apply();
      }
    }

    /// <summary>
    /// Requires a target with a window manager and a source text. The preventFallacy flag makes
    /// nested calls during the update return at once.
    /// </summary>
    public override void apply() {
      if (preventFallacy || Target == null || SourceText == null || Target.WindowManager == null)
        return;
      preventFallacy = true;
      cuiWindowManager windowMgr = Target.WindowManager;
      // A range whose min and max are both zero, in whichever mode is active, means no clamping:
      // the height follows the text plus AppliableOffset, and the width stays.
      if (useRelativeRange == false && range.min == 0 && range.max == 0 ||
        useRelativeRange == true && relativeRange.min == 0.0f && relativeRange.max == 0.0f) {
        // The flag is saved and written back after the Size assignment, so that assignment does
        // not leave it changed.
        bool useRel = Target.UseRelativeSize;
        Vector2i finalSize = new Vector2i(
            Target.Size.x, SourceText.getRequiredHeight()) + AppliableOffset;
        if (finalSize != Target.Size) {
          Target.Size = finalSize;
          Target.UseRelativeSize = useRel;
        }
      } else {
        Vector2i viewRes = windowMgr.getViewport().Resolution;
        if (useRelativeRange == false) {
          int reqHeight = SourceText.getRequiredHeight();
          // Min is checked first, so if min exceeds max the min wins. Example: a required height
          // of 120 with Range (20,100) gives 100; a required height of 10 gives 20.
          // AppliableOffset is then added.
          if (range.min > reqHeight)
            reqHeight = range.min;
          else if (range.max < reqHeight)
            reqHeight = range.max;

          Vector2i finalSize = new Vector2i(
              Target.Size.x, reqHeight) + AppliableOffset;

          if (finalSize != Target.Size)
            Target.Size = finalSize;
        } else {
          Target.RelativeSize = Target.RelativeSize;
          Vector2i finalSize = new Vector2i(
            Target.Size.x, SourceText.getRequiredHeight()) + AppliableOffset;

          if (finalSize != Target.Size)
            Target.Size = finalSize;

          // After the size is set from the text, relative sizing is switched on and the relative
          // height is clamped; for example, RelativeRange (0.1,0.3) turns a relative height of 0.5
          // into 0.3.
          Target.UseRelativeSize = true;
          if (relativeRange.min > Target.RelativeSize.y) {
            Target.RelativeSize = new Vector2f(Target.RelativeSize.x, relativeRange.min);
          } else if (relativeRange.max < Target.RelativeSize.y)
            Target.RelativeSize = new Vector2f(Target.RelativeSize.x, relativeRange.max);
        }
      }
      preventFallacy = false;
    }

    public override cuiStyler copy() {
      return new cuiStylerSimpleTextSize(this);
    }

    protected override void removeSourceEvents(cuiTextControl source) {
      source.OnSizeEvent -= onSizeEvent;
      source.onTextEditDelegate -= onTextEdit;
      source.onWindowShowEvent -= onShowEvent;
      source.onRequiredHeightUpdate -= onReqHeightEvent;
      base.removeSourceEvents(source);
    }

    protected override void addSourceEvents(cuiTextControl source) {
      source.OnSizeEvent += onSizeEvent;
      source.onTextEditDelegate += onTextEdit;
      source.onWindowShowEvent += onShowEvent;
      source.onRequiredHeightUpdate += onReqHeightEvent;
      base.addSourceEvents(source);
    }

    protected override void removeTargetEvents(cuiWindow target) {
      base.removeTargetEvents(target);
    }

    protected override void addTargetEvents(cuiWindow target) {
      base.addTargetEvents(target);
    }

    protected void onSizeEvent(cuiWindow sender) {
      this.apply();
    }

    protected void onReqHeightEvent(cuiWindow sender) {
      this.apply();
    }

    /// <summary>
    /// Only showing the window reapplies; hiding it leaves the size as it is.
    /// </summary>
    protected void onShowEvent(cuiWindow sender, bool show) {
      if (show)
        this.apply();
    }

    protected void onSetText(dtTextInterface text) {
      this.apply();
    }

    protected void onSetText(string val) {
      this.apply();
    }

    protected void onSetFont(dtFontInterface font) {
      this.apply();
    }

    protected void onTextEdit(cuiTextControl sender, string newValue) {
      this.apply();
    }

    /// <summary>
    /// Writes just the active range kind, so reading it back selects the same mode.
    /// </summary>
    public override List<cuiAttributePair> getSerialAttributes() {
      List<cuiAttributePair> list = base.getSerialAttributes();
      if (!useRelativeRange)
        list.Add(cuiFactory.makeAttr("Range", this.Range));
      else
        list.Add(cuiFactory.makeAttr("RelativeRange", this.RelativeRange));
      return list;
    }

    /// <summary>
    /// Each setter applies as its value is read; no extra apply runs at the end.
    /// </summary>
    public override void setSerialAttributes(List<cuiAttributePair> attrList, cuiWindow relativeTo = null) {
      base.setSerialAttributes(attrList, relativeTo);
      foreach (cuiAttributePair attr in attrList) {
        switch (attr.Key) {
         case "Range":
            Range = cuiFactory.parseVector2i(attr.Value);
            break;
         case "RelativeRange":
            RelativeRange = cuiFactory.parseVector2f(attr.Value);
            break;
        }
      }
    }

    /// <summary>
    /// False means Range in pixels is used; true means RelativeRange.
    /// </summary>
    private bool useRelativeRange = false;
    private Vector2i range = new Vector2i(0, 0);
    private Vector2f relativeRange = new Vector2f(0.0f, 0.0f);

  }
}
