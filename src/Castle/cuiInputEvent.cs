/*
 * Base for input events: it stamps the local creation time, lets a handler mark the event as
 * consumed through use() with no public way to clear that mark, and reports its kind through the
 * overridable getInputEventType.
 */
using System;
using Castle.Units;
using UnityEngine;

namespace Castle
{
  public class cuiInputEvent : cuiObject
  {
    /// <summary>
    /// Valid types of cuiInputEvent.
    /// </summary>
    public enum InputEventType
    {
      Input,
      Mouse,
      Touch,
      TouchGroup,
      Key
    };

    private DateTime time;
    protected bool used;

    protected cuiInputEvent()
    {
      time = DateTime.Now;
    }

    public virtual InputEventType getInputEventType()
    {
      return InputEventType.Input;
    }

    public bool Used
    {
      get
      {
        return used;
      }
    }

    public void use()
    {
      used = true;
    }

    public DateTime TimeStamp
    {
      get
      {
        return time;
      }
    }
  };
}
