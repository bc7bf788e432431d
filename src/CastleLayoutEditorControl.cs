/*
 * Connects the window manager to the editor tools. It follows the manager's top-window and focus
 * events and passes each new focus to the hierarchy view, the property inspector and a WYSWidget.
 * It also offers commands to clear, load and save XML layouts, to import and export text and font
 * data through dtManager, and to add, duplicate or delete windows, which end with
 * refreshControllers.
 */
using UnityEngine;
using System;
using Castle;
using Castle.Utilities;
using Castle.Units;

public class CastleLayoutEditorControl : MonoBehaviour
{
	public static CastleLayoutEditorControl control;
	public cuiWindowManager_Unity windowManager;

	private bool widgetMembersAdded = false;

	public string[] LoadDynamicTextOrFont = new string[0];

	public CastleLayoutEditorControl()
	{
	}

	//#### STATIC FUNCTION
	public static CastleLayoutEditorControl get()
	{ 
		// Finds this component on the manager's GameObject, adding one with the widget disabled if
		// absent. Without a manager, it returns whatever control already holds, possibly null.
		if(cuiWindowManager_Unity.get()!=null)
		{
			if(control==null)
				control=(CastleLayoutEditorControl)cuiWindowManager_Unity.get().gameObject.GetComponent(typeof(CastleLayoutEditorControl));

			if(control==null)
			{
				control=(CastleLayoutEditorControl)cuiWindowManager_Unity.get().gameObject.AddComponent(typeof(CastleLayoutEditorControl));

				control.enableWhatYouSeeWidget=false;
			}
		}

		return control;
	}
	
	/// <summary>
	/// Creating the widget through WysWidget assigns it to any existing focus, and the manager
	/// subscriptions keep TopWindow and WindowFocus in step.
	/// </summary>
	void Awake()
	{
		control=this;

		if(windowManager==null)
		{
			windowManager=cuiWindowManager_Unity.get();

			if(windowManager!=null)
				onSetTopWindow(windowManager.getTopWindow());
		}
		
		if(WysWidget==null)
		{
			WysWidget=new WYSWidget();
		}

		if(!widgetMembersAdded)
			addWidgetMemebersToMask();


		
		if(windowManager!=null)
		{
			windowManager.OnSetTopWindow+=onSetTopWindow;
			windowManager.OnFocusWindow+=onSetWindowFocus;
		}	
	}
	
	void Update ()
	{
	}

	//CONTROL FUNCTIONS
	public void newLayout()
	{
		if(windowManager!=null)
		{
			windowManager.destroyAllWindows();
		}

		Castle.dtManager.getDTManager().clearAll();
	}
	public void openLayout(string path)
	{
		if(windowManager!=null)
		{
			cuiLayoutReader_XML reader=new cuiLayoutReader_XML();
		
			reader.loadFromPath(path,null);

			if(windowManager!=null)
			{
				windowManager.setTopWindow(reader.getTopWindow());
			}
		}
	}
	public void saveLayoutAs(string path)
	{
		if(windowManager!=null)
		{
			cuiWindow window=windowManager.getTopWindow();

			// Detaching the widget first takes its handles and editor out of the focused window's
			// children before the layout data is read.
			WysWidget.unAssign();
			
			if(window!=null)
			{
				cuiLayoutWriter_XML writer=new cuiLayoutWriter_XML();
				
				writer.write(window.getWindowData());
				writer.saveToPath(path);
			}
		}
	}
	public void importDt(string path)
	{
		dtManager.getDTManager().loadSourceFromPath(path);
	}
	public void exportDt(string path)
	{
		dtWriter_CSharpXML writer=new dtWriter_CSharpXML();
		
		writer.addText(dtManager.getDTManager().getTextData());
		writer.addFont(dtManager.getDTManager().getFontData());
		writer.addFontAlias(dtManager.getDTManager().getFontAliasData());
		writer.saveToPath(path);
	}
	public void exportDtTextOnly(string path)
	{
		dtWriter_CSharpXML writer=new dtWriter_CSharpXML();
		
		writer.addText(dtManager.getDTManager().getTextData());
		writer.saveToPath(path);
	}
	public void exportDtFontOnly(string path)
	{
		dtWriter_CSharpXML writer=new dtWriter_CSharpXML();
		
		writer.addFont(dtManager.getDTManager().getFontData());
		writer.addFontAlias(dtManager.getDTManager().getFontAliasData());
		writer.saveToPath(path);
	}
	public void purgeAllDt()
	{
		Castle.dtManager.getDTManager().clearAll();

	}
	public void purgeDt()
	{
		Castle.dtManager.getDTManager().clearText();
	}
	public void purgeDf()
	{
		Castle.dtManager.getDTManager().clearFont();
	}
	/// <summary>
	/// The parent is the focus, else the top window, and the size is half the parent's in integer
	/// units, so 801 by 600 gives 400 by 300. With no parent the size is 500 by 500 and the new
	/// window becomes the top window.
	/// </summary>
	public void addWindowToFocus(string type)
	{
		cuiWindow window=windowFocus;
		
		if(window==null)
		{
			window=topWindow;	
		}
		
		Vector2i size=new Vector2i(500,500);
		
		if(window!=null)
		{
			size=new Vector2i(window.Size.x/2,window.Size.y/2);
		}
		
		cuiWindowDataType data=new cuiWindowDataType();
		
		data.Name="NewWindow."+type;
		data.Type=type;
		
		cuiWindow newWindow=cuiFactory.make(data,window);
		
		newWindow.Size=size;
		
		if(window==null && windowManager!=null)
		{
			windowManager.setTopWindow(newWindow);
		}
		
		if(windowManager!=null)
		{
			windowManager.setWindowFocus(newWindow);
		}

		refreshControllers();
	}
	public void duplicateWindowByFocus()
	{
		if(windowFocus!=null)
		{
			// Detached first for the same reason as in saveLayoutAs, so the copied data holds no
			// widget windows.
			wysWidget.unAssign();
			
			cuiWindowDataType data=windowFocus.getWindowData();
						
			cuiWindow parent=windowFocus.Parent;
			
			// The top window has no parent to share, so its copy is placed inside it.
			if(windowFocus==topWindow)
				parent=topWindow;
				
			cuiWindow newWindow=cuiFactory.make(data,parent);
			
			newWindow.Pos=new Vector2i(newWindow.Pos.x+25,newWindow.Pos.y+25);
			newWindow.Name=newWindow.Name+".Dup";

			if(windowManager!=null)
			{
				windowManager.setWindowFocus(newWindow);
			}

			refreshControllers();
		}
	}
	public void deleteWindowByFocus()
	{
		if(windowFocus!=null)
		{
			// Removing the parent takes the window out of the layout, and the null focus clears
			// the hierarchy selection and the inspector target.
			windowFocus.Parent=null;
			
			WindowFocus=null;
			
			refreshControllers();
		}
	}

	public void refreshControllers()
	{
		if(hierarchyCtrl!=null)
		{
			hierarchyCtrl.refresh();
		}
	}

	//#### NOTIFIERS / CALLBACKS / HANDLERS
	protected void onSetTopWindow(cuiWindow window)
	{
		TopWindow=window;
	}
	protected void onSetWindowFocus(cuiWindow window)
	{
		WindowFocus=window;
	}
	protected void hierarchyWindowSelected(cuiWindow selected)
	{
		if(windowManager!=null)
		{
			windowManager.setWindowFocus(selected);
		}
	}

	//##### PROPERTIES
	public cuiWindow TopWindow
	{
		get{return topWindow;}
		set
		{ 
			topWindow=value;
		}
	} 
	public cuiWindow WindowFocus
	{
		get{return windowFocus;}
		set
		{
			// Widget windows never take focus, so clicking a handle leaves the selection alone,
			// and focus changes are ignored until a widget exists.
			if(wysWidget!=null && !wysWidget.isWidgetMember(value))
			{
				windowFocus=value;
				
				if(hierarchyCtrl!=null)
				{
					hierarchyCtrl.setSelectedWindow(windowFocus);
				}
				
				if(PropertyInspector!=null)
				{
					PropertyInspector.setTarget(windowFocus);
				}
				
				if(enableWhatYouSeeWidget && wysWidget!=null && windowFocus!=null)
				{
					wysWidget.assign(windowFocus);
				}
			}

		}
	}
	public HierarchyController HierarchyCtrl
	{
		get{return hierarchyCtrl;}
		set
		{ 
			// Moves the WindowSelected subscription, so hierarchy selections go through the
			// manager's setWindowFocus.
			if(hierarchyCtrl!=value)
			{
				if(hierarchyCtrl!=null)
				{
					hierarchyCtrl.WindowSelected-=hierarchyWindowSelected;
				}
				
				hierarchyCtrl=value;

				if(!widgetMembersAdded)
					addWidgetMemebersToMask();

				if(hierarchyCtrl!=null)
				{
					hierarchyCtrl.WindowSelected+=hierarchyWindowSelected;
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the flag only once both a hierarchy controller and a widget exist.
	/// </summary>
	private void addWidgetMemebersToMask()
	{
		if(hierarchyCtrl!=null && wysWidget!=null)
		{
			widgetMembersAdded=true;
		}
	}
	public PropertyInspector PropertyInspector
	{
		get{return propertyInspector;}
		set
		{ 
			if(propertyInspector!=value)
			{
				propertyInspector=value;
				
				if(propertyInspector!=null)
				{
					propertyInspector.setTarget(windowFocus);
				}
			}
		}
	}
	public WYSWidget WysWidget
	{
		get{return wysWidget;}
		set
		{
			wysWidget=value;

			if(wysWidget!=null && windowFocus!=null)
			{
				wysWidget.assign(windowFocus);
			}
		}
	}

	//## MEMBERS
	protected HierarchyController hierarchyCtrl;
	protected PropertyInspector propertyInspector;
	/// <summary>
	/// When false, the focus setter does not assign the widget, and get() sets it false on a
	/// component it adds.
	/// </summary>
	public bool enableWhatYouSeeWidget=true;
	protected Castle.WYSWidget wysWidget;
	protected cuiWindow windowFocus;
	protected cuiWindow topWindow;
}
