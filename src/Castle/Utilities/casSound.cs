namespace Castle.Utilities
{
	/// <summary>
	/// Audio management library. The is a virtual class that can be instantiated by the specific implementation of Castle being used
	/// only if Defines.UseCastleImpl is set to Defines.CastleImplementation.UNITY_GUI. This allows for one code base to be 
	/// cross-compatible with multiple projects and platforms.
	/// </summary>
	public class casSound
	{
		/// <summary>
		/// State of the sound object.
		/// </summary>
		public enum SoundState
		{
			PLAYING,
			PAUSED,
			STOPPED,
			ERROR
		}
		
		protected string filePath = null;
		protected string uid = string.Empty;
		protected string soundType = string.Empty;
		protected bool loop = false;

		protected float volume = 1.0f;
        protected bool mute = false;

		protected SoundState state = SoundState.STOPPED;

		protected casSoundManager mgr = null;

		protected casSound(casSoundManager mgr, string uid, string filePath, string soundType)
		{
			this.filePath = filePath;
			this.mgr = mgr;
			this.uid = uid;
			this.soundType = soundType;
			
			if(mgr != null) {				
				mgr.addSound(uid, this);
			}
		}

		/// <summary>
		/// Make a new Castle.Utilities.casSound object.
		/// </summary>
		/// <returns>
		/// A new Castle.Utilities.casSound.
		/// </returns>
		public static casSound makeSound(casSoundManager mgr, string uid, string filePath, string soundType="default")
		{
			// This is the pattern for constructors when implementation independence is necessary
			if(Defines.UseCastleImpl == Defines.CastleImplementation.UNITY_GUI) {
				return casSound_Unity.makeSound_Unity(mgr, uid, filePath, soundType);
            } else {
				return new casSound(mgr, uid, filePath, soundType);
            }

		}

		/// <summary>
		/// Play this sound from start to finish.
		/// </summary>
		public virtual void play()
		{
			state = SoundState.PLAYING;
		}

		/// <summary>
		/// Plays the sound from from seconds into the sound.
		/// </summary>
		/// <param name='timeSeconds'>
		/// If you wish to start the sound at 5 seconds in, put 5.
		/// </param>
		public virtual void playFrom(float timeSeconds)
		{
			state = SoundState.PLAYING;
		}
		
		public virtual void pause()
		{
			state = SoundState.PAUSED;
		}
		
		public virtual void stop()
		{
			state = SoundState.STOPPED;
		}

		public virtual bool isPlaying()
		{
			return false;
		}

		public virtual float time()
		{
			return 0;
		}

		public virtual void setSource(object source) {}

		protected virtual void setVolume(float volume)
		{
			this.volume = volume;
		}
		        
		protected virtual void setMute(bool mute)
		{
			this.mute = mute;
		}

		protected virtual void setLoop(bool loop)
		{
			this.loop = loop;
		}

		public string FilePath {
			get{ return filePath; }
		}

		/// <summary>
		/// Plays the sound in a loop. Only works for sound clips (Background Music).
		/// </summary>
		/// <value>
		/// The loop state.
		/// </value>
		public bool Loop {
			get{ return loop; }
			set{ setLoop(value); }
		}

		/// <summary>
		/// The volume of this object in the range [0, 1.0].
		/// </summary>
		/// <value>
		/// The volume.
		/// </value>
		public float Volume {
			get{ return volume; }
			set{ setVolume(value); }
		}

		/// <summary>
		/// The mute state of this object. [true] if the sound is muted, [false] otherwise.
		/// </summary>
		/// <value>
		/// The mute.
		/// </value>
		public bool Mute {
			get { return mute; }
			set { setMute(value); }
		}
		
		public string UID {
			get { return uid; }
		}
		
		public string SoundType {
			get { return soundType; }
		}
	} // public class casSound
} // namespace castle
