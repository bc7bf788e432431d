/*
 * Animates a window by showing one child textured window at a time from an ordered frame list,
 * advancing playback time on each update event. Playback time drives everything: the CurrentTime
 * setter wraps it into the sequence length and shows the frame derived from it, while CurrentFrame
 * turns a frame index back into time. TimeLength and Framerate are linked through FrameCount. On
 * save, frames are stored as the FrameList attribute instead of as ordinary children, and they are
 * rebuilt from that attribute on load.
 */
using System;
using System.Collections.Generic;
using Castle.Units;

using UnityEngine;

namespace Castle
{
  /// <summary>
  /// Plays a sequence of images, to create a looping motion.
  /// </summary>
  public class cuiImageSequenceWindow : cuiAnimatedTexturedWindow
  {
    protected cuiImageSequenceWindow ( cuiWindow parent, string name )
      : base(parent, name)
    {
      stop();
      // updateCurrentTime advances time only while state is PLAYING, so the frames stay still
      // until playback is started.
      OnUpdateEvent += updateCurrentTime;
    }

    public static cuiImageSequenceWindow makeImageSequenceWindow(cuiWindow parent,
      string name, List<String> framePathList = null)
    {
      cuiImageSequenceWindow win = null;
      // The concrete class depends on Defines.UseCastleImpl; a null framePathList appends no
      // frames.
      if (Defines.UseCastleImpl == Defines.CastleImplementation.DtFonts)
      {
        win = new cuiImageSequenceWindow(parent, name);
      }
      else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D )
      {
        win = new cuiImageSequenceWindow_Unity3D(parent, name);
      }

      win.appendFrameList(framePathList);
      return win;
    }

    /// <summary>
    /// adds a single frame after the last frame
    /// </summary>
    /// <param name="path"></param>
    public void appendFrame( String path )
    {
      // Each frame is a child of this window, named from this window's Name plus its index, e.g.
      // "walk0", "walk1"; only the first frame starts visible, and each copies the current size
      // and Fit.
      cuiTexturedWindow frame = cuiTexturedWindow.makeTexturedWindow(this, path, this.Name + sequence.Count.ToString() );
      frame.Show = ( sequence.Count == 0 );
      frame.Size = size;
      frame.Fit = Fit;
      sequence.Add( frame );
    }

    /// <summary>
    /// adds a list of frames after the last frame
    /// </summary>
    /// <param name="pathList"></param>
    public void appendFrameList( List<String> pathList )
    {
      if( pathList != null )
      {
        foreach ( String path in pathList )
        {
          appendFrame( path );
        }
      }
    }

    public void removeEndFrame()
    {
      // Drops only the last entry of sequence; an empty list is left as is.
      if ( sequence.Count > 0 )
      {
        sequence.RemoveAt( sequence.Count - 1 );
      }
    }

    public cuiTexturedWindow getFrame( int frame )
    {
      if ( frame >= 0 && frame < sequence.Count )
      {
        return sequence[ frame ];
      }
      else
      {
        return null;
      }
    }

    protected override void applyStop()
    {
      // Going through the property first shows the frame for time zero (frame 0 when frames exist
      // and Framerate is nonzero), then the backing field is also set directly.
      CurrentTime = 0f;
      currentTime = 0f;
    }

    protected override void applyReset()
    {
      CurrentTime = 0f;
      currentTime = 0f;
    }

    public int FrameCount
    {
      get
      {
        return sequence.Count;
      }
    }

    public float Framerate
    {
      get
      {
        return this.fps;
      }
      set
      {
        this.fps = value;
      }
    }

    public float TimeLength
    {
      get
      {
        // A zero frame rate gives length 0. Example: 10 frames at 5 fps last 2 seconds.
        if( Framerate == 0 )
        {
          return 0;
        }
        else
        {
          return FrameCount / Framerate;
        }
      }
      set
      {
        if ( value != 0 )
        {
          // Derives the rate from the current frame count: 10 frames over 2 seconds gives 5 fps,
          // so frames appended later lengthen the animation instead of speeding it up.
          Framerate = FrameCount / value;
        }
        else
        {
          Framerate = 0;
        }
      }
    }

    void updateCurrentTime()
    {
      // Update the current time
      if ( state == AnimationState.PLAYING )
      {
        float tempCurr = CurrentTime + windowManager.getElapsedTime();

        // Example with a length of 2 s: time 1.9 plus 0.2 elapsed gives 2.1; when looping, the
        // setter wraps it to 0.1, otherwise playback stops and the last frame is pinned.
        if ( tempCurr >= TimeLength && !loop )
        {
          stop();
          // Set after stop() so the final frame is what remains on screen; for 10 frames at 5 fps
          // this sets the time to 9 / 5 = 1.8 s.
          CurrentFrame = FrameCount - 1;
        }
        else
        {
          CurrentTime = tempCurr;
        }
      }
    }

    public float CurrentTime
    {
      get
      {
        return currentTime;
      }
      set
      {
        //modulo time length.
        if ( value == 0 || TimeLength == 0 )
        {
          // A zero length covers both an empty sequence and a zero frame rate; the % keeps results
          // within [0, TimeLength) only for non-negative values.
          currentTime = 0;
        }
        else
        {
          currentTime = value % TimeLength;
        }

        // CurrentFrame is -1 only for an empty sequence; with frames but a length of 0, time 0 is
        // not below the length, so the last frame is shown.
        if ( CurrentFrame >= 0 )
        {
          cuiTexturedWindow current = sequence[CurrentFrame];

          // Make sure the fit is the same
          current.Fit = Fit;
          foreach ( cuiTexturedWindow frame in sequence )
          {
            // If it's the current, show it.  Otherwise hide it
            if ( current != frame )
            {
              frame.Show = false;
            }
          }

          current.Show = true;
        }
      }
    }

    public override Vector2i getNativeSize()
    {
      return sequence[CurrentFrame].getNativeSize();
    }

    public int CurrentFrame
    {
      get
      {
        // Example: time 1.3 s at 5 fps gives (int)(6.5 % 10) = 6; the guard returns the last index
        // once time reaches the length.
        if ( CurrentTime >= TimeLength )
        {
          return sequence.Count - 1;
        }
        else
        {
          return (int)( ( CurrentTime * Framerate ) % FrameCount );
        }
      }
      set
      {
        // Converts the index to time (frame 6 at 5 fps is 1.2 s), lets the CurrentTime setter pick
        // and show the frame, then shows the index recomputed from that time.
        foreach ( cuiTexturedWindow frame in sequence )
        {
          frame.Show = false;
        }

        if ( Framerate == 0 )
        {
          CurrentTime = 0;
        }
        else
        {
          CurrentTime = value / Framerate;
        }
        sequence[CurrentFrame].Show = true;
      }
    }

    protected override void setSize( Vector2i newSize )
    {
      base.setSize( newSize );

      foreach ( cuiTexturedWindow frame in sequence )
      {
        // Keeps every frame filling this window after a resize.
        frame.sizeRelativeToParent( 1f, 1f );
      }
    }

    /**
      Gets the window data for this object for serialization.
    **/
    public override cuiWindowDataType getWindowData()
    {
      string prefix = "Castle.";
      cuiWindowDataType ret = new cuiWindowDataType(
                                                    this.getUnityType().ToString().TrimStart(prefix.ToCharArray()),
                                                    this.Name
                                                    );

      ret.attributes = getWindowDataAttributes();

      // Frames travel through the FrameList attribute, so leaving them out here keeps
      // deserialization from creating them both as children and from the list.
      List<cuiWindow> excludeList = new List<cuiWindow>();

      // don't include the frames, which are subwindows (so that they're not loaded as
      // actual children during deserialization)
      foreach ( cuiWindow win in sequence )
      {
        excludeList.Add( win );
      }

      foreach ( cuiWindow childWindow in this.SubWindows )
      {
        if ( !excludeList.Contains( childWindow ) )
        {
          ret.children.Add( childWindow.getWindowData() );
        }
      }

      return ret;
    }

    public override cuiTexturedWindow.FitStyle Fit
    {
      get
      {
        return fit;
      }
      set
      {
        fit = value;
        foreach ( cuiTexturedWindow frame in sequence )
        {
          frame.Fit = fit;
        }
      }
    }

    public override List<cuiAttributePair> getWindowDataAttributes()
    {
      List<cuiAttributePair> ret = base.getWindowDataAttributes();
      ret.Add( cuiFactory.makeFramerateAttr( Framerate ) );
      ret.Add( cuiFactory.makeFrameListAttr( sequence ) );

      return ret;
    }

    public override void setWindowDataAttributes(List<cuiAttributePair> attributes)
    {
      base.setWindowDataAttributes(attributes);

      foreach ( cuiAttributePair attr in attributes )
      {
        switch (attr.Key)
        {
          case "FrameList":
            {
              List<string> frames = cuiFactory.parseStringList(attr.Value);
              // The count check runs first, so the per-index comparison never reads past the
              // current frames; any mismatch appends the parsed paths after the existing frames,
              // and an identical list appends nothing.
              bool changed = frames.Count != this.FrameCount;
              for ( int i = 0; i < frames.Count && !changed; i++ )
              {
                changed = frames[i] != sequence[i].TexturePath;
              }
              if ( changed )
              {
                appendFrameList(frames);
              }
            }
            break;
          case "FrameRate":
            Framerate = cuiFactory.parseFloat(attr.Value);
            break;
        }
      }
    }

    /// <summary>
    /// Frames in playback order; each entry is also a child window of this one.
    /// </summary>
    protected List<cuiTexturedWindow> sequence = new List<cuiTexturedWindow>();
    /// <summary>
    /// Frames per second, 1 by default; 0 makes TimeLength 0.
    /// </summary>
    protected float fps = 1f;
    protected float currentTime;
  }
}
