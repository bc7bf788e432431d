/*
 * Contract for a hierarchy tool that refreshes its view, tracks one selected cuiWindow and raises
 * WindowSelected.
 */
using Castle;
using UnityEngine;

public delegate void OnWindowSelected();

public interface HierarchyController {
    event Defines.BasicWindowDelegate WindowSelected;

    void refresh();
    void setSelectedWindow( cuiWindow win );
    cuiWindow getSelectedWindow();
}
