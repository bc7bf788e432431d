/*
 * Registers sounds by uid and lends them AudioSource components from a pool kept on its own
 * GameObject. getSoundManager creates that GameObject and component on first use. The pool only
 * grows while the object lives, and OnDestroy destroys every pooled source. The type helpers scan
 * all registered sounds and match SoundType by string equality.
 */
using UnityEngine;
using System.Collections.Generic;

using Castle.Utilities;

public class casSoundManager_Unity : MonoBehaviour, casSoundManager
{
    protected static casSoundManager_Unity sMgr = null;

    protected Dictionary<string,Castle.Utilities.casSound> soundDict = new Dictionary<string,casSound>();
    protected LinkedList<AudioSource> sourceStack = new LinkedList<AudioSource>();

    public static casSoundManager getSoundManager()
    {
        if (sMgr == null)
        {
            GameObject go = new GameObject("Castle.SoundManagerObject");
            sMgr = go.AddComponent<casSoundManager_Unity>();
        }
        return sMgr;
    }

    void Start()
    {
        sMgr = this;
    }

    void OnDestroy()
    {
        while (sourceStack.Count > 0)
        {
            LinkedListNode<AudioSource> src = sourceStack.First;
            Destroy(src.Value);
            sourceStack.RemoveFirst();
        }
    }

    public void addSound(string uid, casSound sound)
    {
        // Dictionary.Add throws on a uid that is already registered.
        soundDict.Add(uid, sound);
    }

    public bool removeSound(string uid)
    {
        return soundDict.Remove(uid);
    }

    public casSound getSound(string uid)
    {
        casSound s = null;
        soundDict.TryGetValue(uid, out s);
        return s;
    }

    public void allocateSource(casSound sound)
    {
        AudioSource src = null;
        // Takes the first idle source in pool order. A paused source reports isPlaying false, so
        // it can be lent to another sound; its former owner then sees a different clip and lets it
        // go.
        foreach (AudioSource s in sourceStack)
        {
            if (!s.isPlaying) { src = s; break; }
        }

        if (src == null)
        {
            // With no idle source, a new one is added to this GameObject and appended, so the pool
            // never shrinks here.
            src = gameObject.AddComponent<AudioSource>();
            sourceStack.AddLast(src);
        }
        sound.setSource(src);
    }

    public List<casSound> getSoundsByType(string soundType)
    {
        List<casSound> list = new List<casSound>();
        foreach (casSound sound in soundDict.Values)
        {
            if (sound.SoundType == soundType) { list.Add(sound);}
        }
        return list;
    }

    public void setTypeVolume(string soundType, float volume)
    {
        foreach (casSound sound in soundDict.Values)
        {
            // Goes through the Volume property, so a sound that holds a source updates that source
            // at once.
            if (sound.SoundType == soundType) { sound.Volume = volume; }
        }
    }

    public void muteType(string soundType, bool muteOn)
    {
        foreach (casSound sound in soundDict.Values)
        {
            if (sound.SoundType == soundType) { sound.Mute = muteOn; }
        }
    }
}
