using Castle.Units;
using UnityEngine;

namespace Castle
{
  public class cuiManagedObject : cuiObject
  {
    protected cuiManagedObject()
      : base()
    {

    }

    public event Defines.BasicObjectDelegate OnWindowManagerChange;
    public virtual cuiWindowManager WindowManager
    {
      get
      {
        return windowManager;
      }
      set
      {
        //check to see if windowManager is different, assuming value is not null
        if ( windowManager != value && value != null )
        {
          //the new window manager is different.  set it and call event.
          windowManager = value;
          if ( OnWindowManagerChange != null )
          {
            OnWindowManagerChange( this );
          }
        }
      }
    }

    protected cuiWindowManager windowManager;
  }
}
