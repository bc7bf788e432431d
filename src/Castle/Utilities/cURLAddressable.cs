/*
 * Defines the contract for nodes of an addressable tree: each node knows its parent, lists its
 * immediate children and gives a short element name that its parent uses when resolving addresses.
 * getURL returns the address as it stands at the moment of the call, so a result goes stale once
 * any Parent above it changes, and OnParentEvent lets listeners react to that change.
 */
using UnityEngine;
using Castle.Utilities;
using System.Collections.Generic;

namespace Castle.Utilities {
    /// <summary>
    /// Handler for parent-change notifications; sender is the node whose parent changed.
    /// </summary>
    public delegate void cURLAddressableEvent(cURLAddressable sender);
    /// <summary>
    /// 'cURL' is short for 'Castle URL'. cURL is the address of an object in a 'URL' (Uniform Resource Locator) Addressable scene graph.
    /// In essence, a cURL is a string in forward-slash delimited format of objects wrapped around an object
    /// of interest.
    /// For example, the 'current player' character's 'health bar' element in the 'readout' cauGroupController (which is a cURLAddressable).
    /// cURL -> 'player:hubbba9:localReadout:readout0:healthTemp:Healthbar14'
    /// </summary>
    public interface cURLAddressable {
        /// <summary> Notification that parent cURLAddressable has changed. </summary>
        event cURLAddressableEvent OnParentEvent;
        /// <summary>
        /// Changing Parent changes the address of this node and of everything below it, so cURLs
        /// taken earlier must be requested again.
        /// </summary>
        cURLAddressable Parent { get; set; }
        /// <summary> Get the immediate children cURLAddressables </summary>
        List<cURLAddressable> getChildren();
        /// <summary> Get the cURL of the child at the moment this function is called </summary>
        cURL getURL();
        /// <summary> should return a simple string name to be used by the parent for cURL resolution </summary>
        string getURLElement();
    
    }


}
