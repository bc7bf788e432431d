/*
 * Plays a casSound through Unity: the clip is loaded from Resources when the object is built, and
 * an AudioSource is borrowed from the manager only when play, playFrom or pause needs one. Loop,
 * volume and mute live in the base fields and are pushed onto whatever source setSource attaches,
 * so settings made before playback still take effect. A source counts as held only while its clip
 * is still this sound's clip; once the manager lends it to another sound, hasSource drops it, and
 * the next play asks for a new one.
 */
using UnityEngine;
using Castle;
using Castle.Utilities;

namespace Castle.Utilities
{
    public class casSound_Unity : casSound
    {
        AudioClip clip = null;
        AudioSource source = null;

        protected casSound_Unity(casSoundManager mgr, string uid, string filePath, string soundType)
            : base(mgr, uid, filePath, soundType)
        {
            clip = (AudioClip)Resources.Load(filePath, typeof(AudioClip));
        }

        public static casSound_Unity makeSound_Unity(casSoundManager mgr, string uid, string filePath, string soundType="")
        {

            return new casSound_Unity(mgr, uid, filePath, soundType);
        }

        ~casSound_Unity()
        {
            try
            {
                // Removes the registry entry only if it still points at this object; any
                // exception, such as one from a null mgr, is swallowed.
                if (mgr.getSound(uid) == this)
                {
                    mgr.removeSound(uid);
                }
            }
            catch (System.Exception)
            {
            }
        }

        public override void play()
        {
            base.play();
            // allocateSource calls back into setSource, so source is set by the time Play runs.
            if (!hasSource()) { mgr.allocateSource(this); }
            source.Play();
        }

        public override void playFrom(float timeSeconds)
        {
            base.playFrom (timeSeconds);
			if (!hasSource()) { mgr.allocateSource(this); }
            // The offset is set on the source before Play so that playback begins there.
            source.time = timeSeconds;
            source.Play ();
        }
        
        public override void pause()
        {
            base.pause();
            if (!hasSource()) { mgr.allocateSource(this); }
            source.Pause();
        }

        public override void stop()
        {
            base.stop();
            if (hasSource()) { source.Stop(); }
        }

        public override bool isPlaying()
        {
            if (hasSource()) { return source.isPlaying; }
            return false;
        }
        public override float time()
        {
            if (hasSource()) { return source.time; }
            return 0f;
        }

        public override void setSource(object source)
        {
            // Accepts only the exact AudioSource type; anything else clears the current source.
            if (source.GetType() == typeof(AudioSource))
            {
                this.source = (AudioSource)source;
                this.source.loop = loop;
                this.source.panLevel = 0;
                this.source.pan = 0;
                this.source.spread = 0;
                this.source.volume = volume;
                this.source.mute = mute;
                this.source.clip = clip;
            }
            else
            {
                this.source = null;
            }
        }

        protected override void setVolume(float volume)
        {
            base.setVolume(volume);
            if (hasSource()) { source.volume = volume; }
        }

        protected override void setMute(bool mute)
        {
            base.setMute(mute);
            if (hasSource()) { source.mute = mute; }
        }

        protected override void setLoop(bool loop)
        {
            base.setLoop(loop);
            if (hasSource()) { source.loop = loop; }
        }

        bool hasSource()
        {
            if (source != null)
            {
                // A different clip means the manager has lent this source to another sound, so the
                // reference is dropped.
                if (source.clip != clip) { source = null; }
            }
            return (source != null);
        }


        public AudioSource Source
        {
            get { return source; }
        }
    }

}
