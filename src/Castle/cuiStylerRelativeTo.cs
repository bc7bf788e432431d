/*
 * Keeps a target window's size and position proportional to a separate source window. apply scales
 * the source's size by the RelativeSize and RelativePos factors along the axes picked by
 * SizeOptions and PosOptions. It adds padding to the size and an absolute or target-scaled offset
 * to the position, then writes the result to the target. Handlers on the source's size and
 * screen-position events rerun apply when the source resizes or moves, and the setters reapply as
 * well. getSerialAttributes and setSerialAttributes round-trip the settings as key/value pairs.
 */
using System;
using System.Collections.Generic;
using Castle.Units;

namespace Castle {
   public class cuiStylerRelativeTo : cuiStyler_Sourced {
    /// <summary>
    /// Chooses which source dimensions scale each component. WIDTHHEIGHT uses width for x and
    /// height for y. WIDTH or HEIGHT uses that one dimension for both components, so proportions
    /// are kept. WIDTHONLY or HEIGHTONLY changes one component and leaves the other as it is. NONE
    /// leaves the value untouched.
    /// </summary>
    public enum RelativeOptions {
      NONE
      , WIDTHHEIGHT
      , WIDTH
      , HEIGHT
      , WIDTHONLY
      , HEIGHTONLY
    };

    public cuiStylerRelativeTo() {
    }

    /// <summary>
    /// Copies every setting but not the two source caches, so the copy starts with caches at (0,0).
    /// </summary>
    public cuiStylerRelativeTo(cuiStylerRelativeTo copy)
      : base(copy) {
      this.size = copy.size;
      this.pos = copy.pos;
      posOptions = copy.posOptions;
      sizeOptions = copy.sizeOptions;
      padding = copy.padding;
      useRelativeOffset = copy.useRelativeOffset;
      offset = copy.offset;
      relativeOffset = copy.relativeOffset;
    }

    /// <summary>
    /// Sets the mode and the factors together and applies once; returning this lets calls chain, as
    /// in setSize(...).setPos(...).
    /// </summary>
    public cuiStylerRelativeTo setSize(RelativeOptions options, Vector2f relative) {
      sizeOptions = options;
      size = relative;
      this.apply();
      return this;
    }

    public cuiStylerRelativeTo setPos(RelativeOptions options, Vector2f relative) {
      posOptions = options;
      pos = relative;
      this.apply();
      return this;
    }

    /// <summary>
    /// This setter and the other option and factor setters reapply only when the value actually
    /// changes.
    /// </summary>
    public RelativeOptions SizeOptions {
      get { return sizeOptions; }
      set {
        if (value != sizeOptions) {
          sizeOptions = value;
          this.apply();
        }
      }
    }

    public RelativeOptions PosOptions {
      get { return posOptions; }
      set {
        if (value != posOptions) {
          posOptions = value;
          this.apply();
        }
      }
    }

    public Vector2f RelativeSize {
      get { return size; }
      set {
        if (value != size) {
          size = value;
          this.apply();
        }
      }
    }

    public Vector2f RelativePos {
      get { return pos; }
      set {
        if (value != pos) {
          pos = value;
          this.apply();
        }
      }
    }

    /// <summary>
    /// Does nothing while a call is already running, when either window is unset, or when a window
    /// would be sized relative to itself.
    /// </summary>
    public override void apply() {
      if (preventFallacy || Target == null || Source == null || Source == Target)
        return;
      // Any apply reached while the flag is set, for instance from an event raised by the Target
      // writes below, returns at once; the flag is cleared at the end.
      preventFallacy = true;
      // Padding is removed here and added back on write. A kept component (NONE, WIDTHONLY's y,
      // HEIGHTONLY's x) therefore stays unchanged, while computed components gain the padding.
      // Example: HEIGHT with RelativeSize (0.5, 0.25), a 200x100 source and padding (4,4) gives
      // (50,25), then (54,29).
      Vector2i targetSize = Target.Size - padding;
      if (sizeOptions == RelativeOptions.HEIGHT)
        targetSize = new Vector2i(size.x * Source.Size.y, size.y * Source.Size.y);
      else if (sizeOptions == RelativeOptions.WIDTH)
        targetSize = new Vector2i(size.x * Source.Size.x, size.y * Source.Size.x);
      else if (sizeOptions == RelativeOptions.WIDTHHEIGHT)
        targetSize = new Vector2i(size.x * Source.Size.x, size.y * Source.Size.y);
      else if (sizeOptions == RelativeOptions.WIDTHONLY)
        targetSize = new Vector2i(size.x * Source.Size.x, targetSize.y);
      else if (sizeOptions == RelativeOptions.HEIGHTONLY)
        targetSize = new Vector2i(targetSize.x, size.y * Source.Size.y);

      // Writes only on a real change, so no size event is raised for an identical value.
      if (targetSize + padding != Target.Size)
        Target.Size = targetSize + padding;

      // With no parent the parent origin stays (0,0), so the result is already in screen
      // coordinates.
      Vector2i parentScreenPos = new Vector2i(0, 0);
      Vector2i targetPos = Target.Pos;
      if (Target.Parent != null)
        parentScreenPos = Target.Parent.ScreenPos;
      // Each mode places the point at source size × RelativePos from the source's screen position,
      // plus AppliableOffset. It then subtracts the parent's screen position to get coordinates
      // local to the parent. Example: WIDTHHEIGHT with RelativePos (0.5,1), a 200x100 source at
      // (300,40), a parent at (100,0) and offset (0,5) gives (100,100)-(100,0)+(300,40)+(0,5) =
      // (300,145).
      if (posOptions == RelativeOptions.HEIGHT)
        targetPos = new Vector2i(pos.x * Source.Size.y, pos.y * Source.Size.y) - parentScreenPos + Source.ScreenPos + AppliableOffset;
      else if (posOptions == RelativeOptions.WIDTH)
        targetPos = new Vector2i(pos.x * Source.Size.x, pos.y * Source.Size.x) - parentScreenPos + Source.ScreenPos + AppliableOffset;
      else if (posOptions == RelativeOptions.WIDTHHEIGHT)
        targetPos = new Vector2i(pos.x * Source.Size.x, pos.y * Source.Size.y) - parentScreenPos + Source.ScreenPos + AppliableOffset;
      else if (posOptions == RelativeOptions.WIDTHONLY)
        targetPos = new Vector2i((int)(pos.x * Source.Size.x) - parentScreenPos.x + Source.ScreenPos.x + AppliableOffset.x, Target.Pos.y);
      else if (posOptions == RelativeOptions.HEIGHTONLY)
        targetPos = new Vector2i(Target.Pos.x, (int)(pos.y * Source.Size.y) - parentScreenPos.y + Source.ScreenPos.y + AppliableOffset.y);

      if (targetPos != Target.Pos)
        Target.Pos = targetPos;
      preventFallacy = false;
    }

    public override cuiStyler copy() {
      return new cuiStylerRelativeTo(this);
    }

    /// <summary>
    /// Source handlers watch only size and screen position; target handlers are added alongside
    /// those the base class registers.
    /// </summary>
    protected override void removeSourceEvents(cuiWindow win) {
      win.OnSizeEvent -= sourceEventSize;
      win.OnScreenPosEvent -= sourceEventScreenPos;
    }

    protected override void addSourceEvents(cuiWindow win) {
      win.OnSizeEvent += sourceEventSize;
      win.OnScreenPosEvent += sourceEventScreenPos;
    }

    protected override void removeTargetEvents(cuiWindow win) {
      win.OnSizeEvent -= targetEventSize;
      win.OnScreenPosEvent -= targetEventScreenPos;
      base.removeTargetEvents(win);
    }

    protected override void addTargetEvents(cuiWindow win) {
      win.OnSizeEvent += targetEventSize;
      win.OnScreenPosEvent += targetEventScreenPos;
      base.addTargetEvents(win);
    }

    /// <summary>
    /// Ignores the event when both modes are NONE or when the size equals the last one seen.
    /// Because the cache starts at (0,0), a first event reporting (0,0) is skipped.
    /// </summary>
    protected void sourceEventSize(cuiWindow sender) {
      if ((sizeOptions == RelativeOptions.NONE) && (posOptions == RelativeOptions.NONE))
        return;
      if (sender.Size == sizeSourceCache)
        return;
      sizeSourceCache = sender.Size;
      this.apply();
    }

    /// <summary>
    /// Only position depends on the source's screen position, so this handler needs just PosOptions
    /// to be active.
    /// </summary>
    protected void sourceEventScreenPos(cuiWindow sender) {
      if (posOptions == RelativeOptions.NONE)
        return;
      if (sender.ScreenPos == screenPosSourceCache)
        return;
      screenPosSourceCache = sender.ScreenPos;
      this.apply();
    }

    /// <summary>
    /// Target changes reach the base handler only when the size mode is active; the position
    /// handler below does the same with PosOptions.
    /// </summary>
    protected override void targetEventSize(cuiWindow sender) {
      if (sizeOptions != RelativeOptions.NONE)
        base.targetEventSize(sender);
    }

    protected override void targetEventScreenPos(cuiWindow sender) {
      if (posOptions != RelativeOptions.NONE)
        base.targetEventScreenPos(sender);
    }

    /// <summary>
    /// Setting Offset switches to an absolute offset, and setting RelativeOffset switches to a
    /// target-scaled one. Both always reapply, even when the value is unchanged.
    /// </summary>
    public Vector2i Offset {
      get { return offset; }
      set {
        offset = value;
        useRelativeOffset = false;
        this.apply();
      }
    }

    public Vector2f RelativeOffset {
      get { return relativeOffset; }
      set {
        relativeOffset = value;
        useRelativeOffset = true;
        this.apply();
      }
    }

    public Vector2i Padding {
      get { return padding; }
      set {
        padding = value;
        this.apply();
      }
    }

    /// <summary>
    /// A relative offset is scaled by the target's own size, not the source's: Target.Size (80,20)
    /// with RelativeOffset (0.5,-1) gives (40,-20). It is (0,0) while either window is unset.
    /// </summary>
    protected Vector2i AppliableOffset {
      get {
        if (useRelativeOffset) {
          if (Target != null && Source != null)
            return new Vector2i(
                Target.Size.x * relativeOffset.x,
                Target.Size.y * relativeOffset.y);
          else
            return new Vector2i(0, 0);
        } else
          return offset;
      }
    }

    public override List<cuiAttributePair> getSerialAttributes() {
      List<cuiAttributePair> list = base.getSerialAttributes();
      list.Add(new cuiAttributePair("PosOptions", posOptions.ToString()));
      list.Add(new cuiAttributePair("SizeOptions", sizeOptions.ToString()));

      // Only the active offset mode is written, so reading the list back restores the same mode.
      if (useRelativeOffset)
        list.Add(cuiFactory.makeAttr("RelativeOffset", relativeOffset));
      else
        list.Add(cuiFactory.makeAttr("Offset", offset));
      list.Add(cuiFactory.makeAttr("RelativePos", pos));
      list.Add(cuiFactory.makeAttr("RelativeSize", size));
      list.Add(cuiFactory.makeAttr("Padding", padding));

      return list;
    }

    /// <summary>
    /// Each recognised key goes through its property setter, which may apply at once; the closing
    /// apply runs even when no setter changed anything.
    /// </summary>
    public override void setSerialAttributes(List<cuiAttributePair> attrList, cuiWindow relativeTo = null) {
      base.setSerialAttributes(attrList, relativeTo);
      foreach (cuiAttributePair attr in attrList) {
        switch (attr.Key) {
         // Accepts an enum name, or an integer when Enum.Parse throws; if both fail, the exception
         // escapes. An integer outside the enum matches no branch in apply, so that axis is left
         // alone there.
         case "PosOptions":
            try {
              PosOptions = (RelativeOptions)Enum.Parse(typeof(RelativeOptions), attr.Value);
            } catch (Exception) {
              PosOptions = (RelativeOptions)int.Parse(attr.Value);
            }
            break;
         case "SizeOptions":
            try {
              SizeOptions = (RelativeOptions)Enum.Parse(typeof(RelativeOptions), attr.Value);
            } catch (Exception) {
              SizeOptions = (RelativeOptions)int.Parse(attr.Value);
            }
            break;
         case "RelativeOffset":
            RelativeOffset = cuiFactory.parseVector2f(attr.Value);
            break;
         case "Offset":
            Offset = cuiFactory.parseVector2i(attr.Value);
            break;
         case "RelativePos":
            RelativePos = cuiFactory.parseVector2f(attr.Value);
            break;
         case "RelativeSize":
            RelativeSize = cuiFactory.parseVector2f(attr.Value);
            break;
         case "Padding":
            Padding = cuiFactory.parseVector2i(attr.value);
            break;
        }
      }
      apply();
    }

    /// <summary>
    /// Last source size and screen position seen by the handlers, used to drop repeated events.
    /// </summary>
    private Vector2i sizeSourceCache = new Vector2i(0, 0);
    private Vector2i screenPosSourceCache = new Vector2i(0, 0);
    /// <summary>
    /// Selects whether AppliableOffset returns offset or the target-scaled relativeOffset.
    /// </summary>
    private bool useRelativeOffset = false;
    private Vector2i offset = new Vector2i(0, 0);
    private Vector2f relativeOffset = new Vector2f(0.0f, 0.0f);
    private Vector2i padding = new Vector2i(0, 0);
    private RelativeOptions sizeOptions = RelativeOptions.NONE;
    private RelativeOptions posOptions = RelativeOptions.NONE;
    /// <summary>
    /// Multipliers applied to the source's dimensions for size and for position.
    /// </summary>
    private Vector2f size = new Vector2f(0.0f, 0.0f);
    private Vector2f pos = new Vector2f(0.0f, 0.0f);

    }
}
