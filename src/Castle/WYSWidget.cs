/*
 * Attaches editing handles to one target window at a time, so the user can resize it from any
 * corner, drag it, nudge it with arrow keys, and double-click to open a side panel that edits its
 * text. assign parents four corner buttons and a text editor window to the target and subscribes
 * update, onMouseClick and onKeyInput to its events, and unAssign undoes this. A corner press or
 * mouse-down sets a STATE and records mouse and window baselines. Each frame, update recomputes
 * the pose from the mouse offset, and a release takes the result as the new baseline. Presses
 * reported by the window manager go through onFocusClick and retarget the widget.
 */
using System.Collections.Generic;
using Castle.Utilities;
using Castle.Units;
using UnityEngine;

namespace Castle
{
	//WYSWidget: What You See
	public class WYSWidget:cuiObject
	{
		/// <summary>
		/// Every corner button is 20 by 20 and shares the same click and release handlers. The Name
		/// set here is how onResizeButtonClick tells the corners apart, so the names must stay
		/// distinct.
		/// </summary>
		public WYSWidget()
		{
			NEButton=cuiButton_Unity.makeButton_Unity(null);
			NEButton.Name="NE";
			NEButton.Pos=new Vector2i(0,0);
			NEButton.Size=new Vector2i(20,20);
			NEButton.OnClickDelegate=onResizeButtonClick;
			NEButton.OnReleaseDelegate=onResizeButtonRelease;
			
			NWButton=cuiButton_Unity.makeButton_Unity(null);
			NWButton.Name="NW";
			NWButton.Pos=new Vector2i(0,0);
			NWButton.Size=new Vector2i(20,20);
			NWButton.OnClickDelegate=onResizeButtonClick;
			NWButton.OnReleaseDelegate=onResizeButtonRelease;
			
			SEButton=cuiButton_Unity.makeButton_Unity(null);
			SEButton.Name="SE";
			SEButton.Pos=new Vector2i(0,0);
			SEButton.Size=new Vector2i(20,20);
			SEButton.OnClickDelegate=onResizeButtonClick;
			SEButton.OnReleaseDelegate=onResizeButtonRelease;
			
			SWButton=cuiButton_Unity.makeButton_Unity(null);
			SWButton.Name="SW";
			SWButton.Pos=new Vector2i(0,0);
			SWButton.Size=new Vector2i(20,20);
			SWButton.OnClickDelegate=onResizeButtonClick;
			SWButton.OnReleaseDelegate=onResizeButtonRelease;
			
			// The editor starts hidden and unparented, and activateTextEditor shows it after a
			// double-click.
			textEditorWindow=cuiWindow.makeWindow(null,string.Empty);
			textEditorWindow.DebugBorder=true;
			textEditorWindow.Size=new Vector2i(300,200);
			textEditorWindow.Pos=new Vector2i(0,0);
			textEditorWindow.Show=false;
			
			textValueLabel=cuiLabel.makeLabel(textEditorWindow,"Value:","textValueLabel");
			textValueLabel.Pos=new Vector2i(0,20);
			textValueLabel.Size=new Vector2i(50,20);
			
			textArea=cuiTextArea.makeTextArea(textEditorWindow);
			textArea.Pos=new Vector2i(60,20);
			textArea.Size=new Vector2i(230,160);
			
			childButtons.Add(NWButton);
			childButtons.Add(NEButton);
			childButtons.Add(SWButton);
			childButtons.Add(SEButton);
			childButtons.Add(textEditorWindow);
		}

		/// <summary>
		/// update acts only on RESIZE, entered from a corner press, and REPOS, entered from a
		/// mouse-down inside the target.
		/// </summary>
		enum STATE {NONE,RESIZE,REPOS};

		enum CLICKSTATE {NONE,SINGLE,DOUBLE};

		/// <summary>
		/// Returns early for the widget's own windows, so it never targets itself, and for the
		/// current target, so handlers are not subscribed twice. The old target is released first
		/// so its handlers are removed. Only a cuiTextControl that is not a cuiTextControlDynamic
		/// enables the double-click editor.
		/// </summary>
		public void assign(cuiWindow target)
		{
			if(isWidgetMember(target) || target==targetWindow) return;
				
			if(targetWindow!=null)
			{
				unAssign();
			}
				
			targetWindow=target;
			
			if(target!=null)
			{
				WinMgr=targetWindow.WindowManager;
				
				if(targetWindow is cuiTextControl && !(targetWindow is cuiTextControlDynamic))
					allowTextValueEditor=true;
				else
				{
					allowTextValueEditor=false;
				}
					
				if(NEButton!=null)
					NEButton.Parent=targetWindow;
				
				if(NWButton!=null)
					NWButton.Parent=targetWindow;
				
				if(SEButton!=null)
					SEButton.Parent=targetWindow;
				
				if(SWButton!=null)
					SWButton.Parent=targetWindow;
				
				if(textEditorWindow!=null)
					textEditorWindow.Parent=targetWindow;
				
				target_init_x=targetWindow.Pos.x;
				target_init_y=targetWindow.Pos.y;
				target_init_width=targetWindow.Size.x;
				target_init_height=targetWindow.Size.y;
				
				targetWindow.OnUpdateEvent+=update;
				targetWindow.OnMouseEvent+=onMouseClick;
				targetWindow.OnKeyEvent+=onKeyInput;
				
				// The viewport gives the screen size and layout resolution used for mouse scaling
				// and for the editor fit test.
				viewport=WinMgr.getViewport();
				
				updateWidgetMemberPositions();
			}
		}
		/// <summary>
		/// The buttons and editor window must be non-null here. The state and baselines are cleared
		/// so a later assign starts fresh.
		/// </summary>
		public void unAssign()
		{
			NEButton.Parent=null;
			NWButton.Parent=null;
			SEButton.Parent=null;
			SWButton.Parent=null;
			textEditorWindow.Parent=null;
			
			if(targetWindow!=null)
			{
				targetWindow.OnUpdateEvent-=update;
				targetWindow.OnMouseEvent-=onMouseClick;
				targetWindow.OnKeyEvent-=onKeyInput;
			}
			
			releaseState();
			
			deactivateTextEditor();
			
			target_init_x=0;
			target_init_y=0;
			target_init_width=0;
			target_init_height=0;
			
			targetWindow=null;
		}
		/// <summary>
		/// Overrides any current state and snapshots the mouse and the target's position and size,
		/// so update measures the resize from this moment.
		/// </summary>
		public void activateResize()
		{
			state=STATE.RESIZE;
			
			mouse_init_x=Input.mousePosition.x;
			mouse_init_y=Input.mousePosition.y;
			
			target_init_x=targetWindow.Pos.x;
			target_init_y=targetWindow.Pos.y;
			target_init_width=targetWindow.Size.x;
			target_init_height=targetWindow.Size.y;
		}
		/// <summary>
		/// Puts the editor on the target's right unless target width plus its screen x plus editor
		/// width plus a handle width exceeds the resolution width. Example: a 200-wide target at
		/// screen x 600 gives 200+600+300+20 = 1120, which is above 1024, so the editor goes left
		/// at x = -320. The cast relies on assign having allowed the editor only for cuiTextControl
		/// targets.
		/// </summary>
		public void activateTextEditor()
		{
			if(!allowTextValueEditor) return;
			
			int totalWidth=0;
			
			if(textEditorWindow!=null && NEButton!=null)	
			{
				totalWidth=targetWindow.Size.x+targetWindow.getScreenPos().x+textEditorWindow.Size.x+NEButton.Size.x;
			}
			
			bool fitOnRight=true;
			
			if(totalWidth>viewport.Resolution.x)
			{
				fitOnRight=false;
			}
			
			if(fitOnRight)
			{
				textEditorWindow.Pos=new Vector2i(targetWindow.Size.x+NWButton.Size.x,0);
			}	
			else
			{
				textEditorWindow.Pos=new Vector2i(-textEditorWindow.Size.x-NEButton.Size.x,0);
			}
			
			textArea.setText((targetWindow as cuiTextControl).Text);
			textArea.Value=(targetWindow as cuiTextControl).Text.RawValue;
			textEditorWindow.Show=true;
			
		}
		public void deactivateTextEditor()
		{
			if(textEditorWindow!=null)
				textEditorWindow.Show=false;
		}
		/// <summary>
		/// Starts only from NONE, so a mouse-down during a corner resize does not switch modes.
		/// Only the mouse baseline is taken here, and the window baseline comes from assign or the
		/// last releaseState.
		/// </summary>
		public void activateReposition()
		{
			if(state==STATE.NONE)
			{
				state=STATE.REPOS;
				
				mouse_init_x=Input.mousePosition.x;
				mouse_init_y=Input.mousePosition.y;
			}
		}
		/// <summary>
		/// Refreshing the position baseline lets the next drag start where the window ended rather
		/// than jumping back.
		/// </summary>
		public void releaseState()
		{
			state=STATE.NONE;
			
			if(targetWindow!=null)
			{
				target_init_x=targetWindow.Pos.x;
				target_init_y=targetWindow.Pos.y;
			}
		}
		/// <summary>
		/// The ratios convert screen pixels to layout units. For example, with a 1920-wide screen
		/// and a 960-wide resolution ratio_w is 2, so a 40 pixel mouse move gives an xOffset of 20.
		/// </summary>
		public void update()
		{
			ratio_w=(double)viewport.ScreenSize.x/viewport.Resolution.x;
			ratio_h=(double)viewport.ScreenSize.y/viewport.Resolution.y;
			
			float mouse_x=Input.mousePosition.x;
			float mouse_y=Input.mousePosition.y;
			
			xOffset=(float)((1/ratio_w)*(mouse_x-mouse_init_x));
			yOffset=(float)((1/ratio_h)*(mouse_y-mouse_init_y));
			
			// Mouse y grows upward while the window's y grows downward, so yOffset is subtracted
			// from y. For NE and NW, moving up 10 units adds 10 to the height and subtracts 10
			// from y, so the bottom edge stays put. SE and SW keep y and subtract yOffset from the
			// height instead. The west corners shift x by xOffset and shrink the width by it, so
			// the right edge stays fixed.
			if(state==STATE.RESIZE)
			{
				if(resizeNE)
				{
					int new_width=(int)(target_init_width+xOffset);
					int new_height=(int)(target_init_height+yOffset);
					int new_pos_x=targetWindow.Pos.x;
					int new_pos_y=(int)(target_init_y-yOffset);
					
					updatePose(new_width,new_height,new_pos_x,new_pos_y);
					updateWidgetMemberPositions();
				}
				if(resizeNW)
				{
					int new_width=(int)(target_init_width-xOffset);
					int new_height=(int)(target_init_height+yOffset);
					int new_pos_x=(int)(target_init_x+xOffset);
					int new_pos_y=(int)(target_init_y-yOffset);
					
					updatePose(new_width,new_height,new_pos_x,new_pos_y);
					updateWidgetMemberPositions();
				}
				if(resizeSE)
				{
					int new_width=(int)(target_init_width+xOffset);
					int new_height=(int)(target_init_height-yOffset);
					int new_pos_x=targetWindow.Pos.x;
					int new_pos_y=target_init_y;
					
					updatePose(new_width,new_height,new_pos_x,new_pos_y);
					updateWidgetMemberPositions();
				}
				if(resizeSW)
				{
					int new_width=(int)(target_init_width-xOffset);
					int new_height=(int)(target_init_height-yOffset);
					int new_pos_x=(int)(target_init_x+xOffset);
					int new_pos_y=target_init_y;
					
					updatePose(new_width,new_height,new_pos_x,new_pos_y);
					updateWidgetMemberPositions();
				}
				
			}
			if(state==STATE.REPOS)
			{
				int new_width=targetWindow.Size.x;
				int new_height=targetWindow.Size.y;
				int new_pos_x=(int)(target_init_x+xOffset);
				int new_pos_y=(int)(target_init_y-yOffset);
				
				updatePose(new_width,new_height,new_pos_x,new_pos_y);
			}
			// A pending single click is dropped once clickTimeoutThresh seconds pass without a
			// second press.
			if(clickstate!=CLICKSTATE.NONE && Time.time-clickTime>clickTimeoutThresh)
			{
				clickTimeout();
			}
		}
		
		/// <summary>
		/// Relative values are fractions of the parent's size, or of the viewport resolution when
		/// there is no parent. For example, x = 150 in a 600-wide parent becomes 0.25.
		/// </summary>
		protected void updatePose(int new_width,int new_height,int new_pos_x,int new_pos_y)
		{
			Vector2i parentSize=targetWindow.Parent!=null?targetWindow.Parent.Size:viewport.Resolution;
			if(!targetWindow.UseRelativePos)
			{
				targetWindow.Pos=new Vector2i(new_pos_x,new_pos_y);
			}
			else
			{
				targetWindow.RelativePos=new Vector2f((float)new_pos_x/parentSize.x,(float)new_pos_y/parentSize.y);
			}
			
			if(!targetWindow.UseRelativeSize)
			{
				targetWindow.Size=new Vector2i(new_width,new_height);
			}
			else
			{
				targetWindow.RelativeSize=new Vector2f((float)new_width/parentSize.x,(float)new_height/parentSize.y);
			}
		}
		
		/// <summary>
		/// The handles sit just outside the corners: NW at (-20,-10), NE at (width,-10), SW at
		/// (-20,height) and SE at (width,height). The editor is re-placed with the same fit test as
		/// activateTextEditor, so it follows the target during a resize.
		/// </summary>
		protected void updateWidgetMemberPositions()
		{
			if(targetWindow!=null)
			{
				if(NEButton!=null)
					NEButton.Pos=new Vector2i(targetWindow.Size.x,-10);
				
				if(NWButton!=null)
					NWButton.Pos=new Vector2i(-20,-10);
				
				if(SEButton!=null)
					SEButton.Pos=new Vector2i(targetWindow.Size.x,targetWindow.Size.y);
				
				if(SWButton!=null)
					SWButton.Pos=new Vector2i(-20,targetWindow.Size.y);
				
				int totalWidth=0;
				
				if(textEditorWindow!=null && NEButton!=null)	
				{
					totalWidth=targetWindow.Size.x+targetWindow.getScreenPos().x+textEditorWindow.Size.x+NEButton.Size.x;
				}
				
				bool fitOnRight=true;
				
				if(totalWidth>viewport.Resolution.x)
				{
					fitOnRight=false;
				}
				
				if(NWButton!=null && NEButton!=null)	
				{
					if(fitOnRight)
					{
						textEditorWindow.Pos=new Vector2i(targetWindow.Size.x+NWButton.Size.x,0);
					}	
					else
					{
						textEditorWindow.Pos=new Vector2i(-textEditorWindow.Size.x-NEButton.Size.x,0);
					}
				}
			}
		}

		/// <summary>
		/// The baselines are taken before the flag is set, and only the flag matching the sender's
		/// Name becomes true.
		/// </summary>
		protected void onResizeButtonClick(cuiButton sender)
		{
			activateResize();
			
			if(sender.Name=="NE")
			{
				resizeNE=true;
			}
			if(sender.Name=="NW")
			{
				resizeNW=true;
			}
			if(sender.Name=="SE")
			{
				resizeSE=true;
			}
			if(sender.Name=="SW")
			{
				resizeSW=true;
			}
		}
		/// <summary>
		/// Clearing all four flags makes update do nothing until another corner press, and the
		/// final pose becomes the new baseline.
		/// </summary>
		protected void onResizeButtonRelease(cuiButton sender)
		{
			releaseState();
			
			target_init_width=targetWindow.Size.x;
			target_init_height=targetWindow.Size.y;
			target_init_x=targetWindow.Pos.x;
			target_init_y=targetWindow.Pos.y;
			
			resizeNE=false;
			resizeNW=false;
			resizeSE=false;
			resizeSW=false;
		}
		/// <summary>
		/// Each arrow key press moves the target by one unit, and the else-if chain allows only one
		/// direction per event. UP subtracts from y, which matches update. An event is marked used
		/// only when a key matched, and events already used elsewhere are ignored.
		/// </summary>
		protected void onKeyInput(cuiKeyEvent keyEvent)
		{
			if(!keyEvent.Used)
			{
				Vector2i nPos=targetWindow.Pos;
				
				bool sentinel=false;
				
				if(keyEvent.isKey(Defines.Keycode.UP,cuiKeyEvent.KeyState.PRESS))
				{
					nPos.y+=-1;
					sentinel=true;
				}
				else if(keyEvent.isKey(Defines.Keycode.DOWN,cuiKeyEvent.KeyState.PRESS))
				{
					nPos.y+=1;
					sentinel=true;
				}
				else if(keyEvent.isKey(Defines.Keycode.RIGHT,cuiKeyEvent.KeyState.PRESS))
				{
					nPos.x+=1;
					sentinel=true;
				}
				else if(keyEvent.isKey(Defines.Keycode.LEFT,cuiKeyEvent.KeyState.PRESS))
				{
					nPos.x+=-1;
					sentinel=true;
				}
				
				if(sentinel==true)
				{
					updatePose(targetWindow.Size.x,targetWindow.Size.y,nPos.x,nPos.y);
					keyEvent.use();
				}
			}
		}
		/// <summary>
		/// A DOWN of button 0 inside the target starts a drag from NONE, and any event without DOWN
		/// during a drag ends it. A PRESS inside the target counts toward a double-click and is
		/// consumed.
		/// </summary>
		protected void onMouseClick(cuiMouseEvent ev)
		{
			if(ev.button(0)==cuiMouseEvent.MouseState.DOWN) //start
			{
				if(state==STATE.NONE)
				{
					if(targetWindow.containsScreenPos(ev.Pos))
					{
						activateReposition();
					}
				}
			}
			else if(state==STATE.REPOS)
			{
				releaseState();
			}
			
			if(ev.button(0)==cuiMouseEvent.MouseState.PRESS)
			{
				if(targetWindow.containsScreenPos(ev.Pos))
				{
					handleClick();
					ev.use();
				}
			}
		}
		/// <summary>
		/// A press focuses the window under the pointer, found from the top window, and retargets
		/// the widget to it.
		/// </summary>
		protected void onFocusClick(cuiMouseEvent ev)
		{
			if(ev.button(0)==cuiMouseEvent.MouseState.PRESS)
			{
				cuiWindow window=WinMgr.getTopWindow().getWindowByFocus(ev.Pos);
				
				WinMgr.setWindowFocus(window);
				assign(window);
			}
		}
		public bool isWidgetMember(cuiWindow window)
		{
			if(window==NEButton)
				return true;
			if(window==NWButton)
				return true;
			if(window==SEButton)
				return true;
			if(window==SWButton)
				return true;
			if(window==textValueLabel)
				return true;
			if(window==textArea)
				return true;
			if(window==textEditorWindow)
				return true;
			
			return false;
		}
		/// <summary>
		/// A second press within the timeout and near the first makes DOUBLE, which is reset at
		/// once before the editor opens. A far press counts as a new first click.
		/// </summary>
		protected void handleClick()
		{
			if(clickstate==CLICKSTATE.NONE)
			{
				clickTime=Time.time;
				clickstate=CLICKSTATE.SINGLE;
				clickedX=(int)Input.mousePosition.x;
				clickedY=(int)Input.mousePosition.y;
			}
			else if(clickstate==CLICKSTATE.SINGLE && nearbyClick())
			{
				clickstate=CLICKSTATE.DOUBLE; //make double click
			}
			else if(clickstate==CLICKSTATE.SINGLE && !nearbyClick())
			{
				//start new single click
				clickTime=Time.time;
				clickstate=CLICKSTATE.SINGLE;
				clickedX=(int)Input.mousePosition.x;
				clickedY=(int)Input.mousePosition.y;
			}
			
			if(clickstate==CLICKSTATE.DOUBLE)
			{
				clickstate=CLICKSTATE.NONE;
				//perform the DOUBLE CLICK OPERATION
				activateTextEditor();
			}
		}
		protected void clickTimeout()
		{
			clickstate=CLICKSTATE.NONE;
		}
		/// <summary>
		/// Both screen-pixel offsets must lie strictly within plus or minus nearbyClickWindowSz.
		/// With 5 and a first click at (100,100), (104,97) is near, but (105,100) gives -5 and is
		/// not.
		/// </summary>
		protected bool nearbyClick()
		{
			bool retVal=false;
			
			int x_now=(int)Input.mousePosition.x;
			int y_now=(int)Input.mousePosition.y;
			
			int offset_x=clickedX-x_now;
			int offset_y=clickedY-y_now;
			
			if(offset_x<nearbyClickWindowSz && offset_x>-nearbyClickWindowSz 
			   && offset_y<nearbyClickWindowSz && offset_y>-nearbyClickWindowSz)
			{
				retVal=true;
			}
			
			return retVal;
		}
		
		//PROPERTIES
		public cuiWindowManager WinMgr
		{ 
			get{return winMgr;}
			
			// Moves the onFocusClick subscription to the new manager, and the equality check
			// prevents a double subscription.
			set
			{ 
				if(winMgr!=value)
				{
					if(winMgr!=null)
					{
						winMgr.OnMouseEvent-=onFocusClick;
					}
					
					winMgr=value;
					winMgr.OnMouseEvent+=onFocusClick;
				}
			}
		}
		
		//members
		protected float clickTimeoutThresh=0.5f;
		protected float clickTime=0;
		protected int nearbyClickWindowSz=5;
		protected bool handlingClick=false;
		private CLICKSTATE clickstate=CLICKSTATE.NONE;
		protected int clickedX=0;
		protected int clickedY=0;
		
		protected cuiWindow targetWindow;
		protected cuiWindowManager winMgr;
		protected cuiViewport viewport;
		
		public cuiButton NEButton;
		public cuiButton NWButton;
		public cuiButton SEButton;
		public cuiButton SWButton;
		
		protected bool resizeNE=false;
		protected bool resizeNW=false;
		protected bool resizeSE=false;
		protected bool resizeSW=false;
		
		/// <summary>
		/// Geometry captured at assign, at a corner press and at a release, which resize and drag
		/// compute from.
		/// </summary>
		protected int target_init_x;
		protected int target_init_y;
		protected int target_init_width;
		protected int target_init_height;
		
		
		protected float mouse_init_x=0;
		protected float mouse_init_y=0;
		
		protected float xOffset=0;
		protected float yOffset=0;
		
		private double ratio_w=0;
		private double ratio_h=0;
		
		/// <summary>
		/// Changed only by activateResize, activateReposition and releaseState.
		/// </summary>
		private STATE state=STATE.NONE;
		
		public List<object> childButtons=new List<object>();
		
		//Testing TextEditor
		public cuiWindow textEditorWindow;
		private cuiLabel textValueLabel;
		private cuiTextArea textArea;
		protected bool allowTextValueEditor=false;
	}
}
