using System.Collections.Generic;

namespace Castle
{
  public class cuiKeyEvent : cuiInputEvent
  {
    public enum KeyState
    {
      // keys by default are in the up state
      UP,
      // this state occurs when the key was up one frame ago, now on this update it is down
      DOWN,
      // this state occurs after the key is down, on the next frame (and untill the key changes)
      PRESS,
      // this state occurs when a key which is down goes to the up state.
      RELEASE,
      ERROR
    }

    public cuiKeyEvent(List<KeyState> keys, string raw)
    {
      if( keys != null )
      {
        keyState = keys;
      }
      else
      {
        keyState = new List<KeyState>();
      }
      rawValue = raw;
    }

    public override cuiInputEvent.InputEventType getInputEventType()
    {
      return cuiInputEvent.InputEventType.Key;
    }

    public override string ToString()
    {
      return rawValue;
    }

    /// <summary>
    /// Whether or not the given key is down (isKey DOWN or PRESS)
    /// </summary>
    /// <code="value">
    /// cuiKeyEvent e = windowManager.keyboardEvent();
    /// if( e != null )
    /// {
    ///   if( e.keyDown( Defines.Keycode.A ) )
    ///   {
    ///     UnityEngine.Debug.Log( "A Key is currently down." );
    ///   }
    /// }
    /// <param name="code"></param>
    /// <returns></returns>
    public bool keyDown( Defines.Keycode code )
    {
      return this.isKey( code, KeyState.DOWN ) || this.isKey( code, KeyState.PRESS );
    }

    /// <summary>
    /// Checks whether the KeyEvent reported that a key is in the given state
    /// </summary>
    /// <param name="code"> The key code </param>
    /// <param name="state"> The key state </param>
    /// <returns></returns>
    public bool isKey( Defines.Keycode code, KeyState state )
    {
      return key( code ) == state;
    }

    /// <summary>
    /// Gets the state a key is in.
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public KeyState key( Defines.Keycode code )
    {
      return keyState[ (int)code ];
    }

    /// <summary>
    /// Equivalent to keyDown( Defines.Keycode.NONE )
    /// </summary>
    /// <returns></returns>
    public bool anyKey()
    {
      return this.keyDown( Defines.Keycode.NONE );
    }

    ///<summary>
    /// returns a copy of the sorted list of KeyState objects.
    /// </summary>
    public List<KeyState> getKeyStates()
    {
      return new List<KeyState> (keyState);
    }

    protected List<KeyState> keyState = null;
    protected string rawValue;
  }
}
