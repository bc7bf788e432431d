/*
 * Contract for an inspector bound to a target cuiWindow, with update, repaint and draw calls and
 * an optional Parent inspector.
 */
using Castle;
using UnityEngine;

public interface PropertyInspector {
    PropertyInspector Parent { get; set; }
	void setTarget( cuiWindow target );
    
    void updateInspector();
    void updateTarget();
    void repaint();
    void draw();
    void draw( int id );
}
