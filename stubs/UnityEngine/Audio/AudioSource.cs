// Stand-in for the Unity engine: audio (AudioResource, AudioClip, AudioSource, AudioListener, AudioSettings). No
// sound is played: a playing source's time advances with the frames (as real time goes) until its clip ends, or
// wraps when it loops; the audio clock (AudioSettings.dspTime) runs along.
using System;
using System.Collections.Generic;

namespace UnityEngine {
   public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
   public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
   public enum AudioSourceCurveType { CustomRolloff = 0, SpatialBlend = 1, ReverbZoneMix = 2, Spread = 3 }

   // what an AudioSource plays
   public class AudioResource : Object {
   }

   public sealed class AudioClip : AudioResource {
      // a blank placeholder (missing art): no sound, no length
      AudioClip(){ }

      internal AudioClip( string name, float length ){
         this.name = name;
         this.length = length;
      }

      // in seconds
      public float length { get; }
   }

   public sealed class AudioSettings {
      // the audio clock, in seconds: it runs with the frames, as real time goes
      public static double dspTime => Time.unscaledTime;
   }

   public sealed class AudioSource : Behaviour {
      // the sources that are playing or waiting for their scheduled start
      static readonly List<AudioSource> s_Active = new List<AudioSource>();

      static AudioSource(){
         FrameLoop.earlyUpdate += Tick;
      }

      float m_Volume = 1f;
      float m_Time;
      bool m_Playing;
      double m_ScheduledStart = -1;
      // the remaining seconds of each one-shot
      readonly List<float> m_OneShots = new List<float>();
      readonly Dictionary<AudioSourceCurveType, AnimationCurve> m_Curves = new Dictionary<AudioSourceCurveType, AnimationCurve>();

      public AudioResource resource { get; set; }

      public AudioClip clip {
         get => resource as AudioClip;
         set => resource = value;
      }

      public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01( value ); }
      public bool loop { get; set; }
      public bool playOnAwake { get; set; } = true;
      public float minDistance { get; set; } = 1f;
      public float maxDistance { get; set; } = 500f;
      public float spatialBlend { get; set; }
      public float dopplerLevel { get; set; } = 1f;
      public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
      public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

      public bool isPlaying => m_Playing || m_OneShots.Count > 0;

      // the playback position in the clip, in seconds
      public float time {
         get => m_Time;
         set => m_Time = Mathf.Max( 0f, value );
      }

      public void SetCustomCurve( AudioSourceCurveType type, AnimationCurve curve ) => m_Curves[type] = curve;

      public void Play(){
         if( !isActiveAndEnabled ){
            Debug.LogWarning( "Can not play a disabled audio source" );
            return;
         }
         if( clip == null ) return;
         m_Playing = true;
         m_ScheduledStart = -1;
         m_Time = 0f;
         Activate();
      }

      // starts at the audio clock's time; the source counts as playing from now on
      public void PlayScheduled( double time ){
         if( !isActiveAndEnabled ){
            Debug.LogWarning( "Can not play a disabled audio source" );
            return;
         }
         if( clip == null ) return;
         m_Playing = true;
         m_ScheduledStart = time;
         m_Time = 0f;
         Activate();
      }

      // plays the clip once beside what the source plays
      public void PlayOneShot( AudioClip clip ){
         if( clip == null ) throw new ArgumentNullException( nameof( clip ) );
         if( !isActiveAndEnabled ) return;
         m_OneShots.Add( clip.length );
         Activate();
      }

      public void Stop(){
         m_Playing = false;
         m_ScheduledStart = -1;
         m_Time = 0f;
         m_OneShots.Clear();
      }

      void Activate(){
         lock( s_Active ){
            if( !s_Active.Contains( this ) ) s_Active.Add( this );
         }
      }

      internal override void Internal_Activate(){
         if( playOnAwake && clip != null && isActiveAndEnabled ) Play();
      }

      internal override void Internal_Deactivate() => Stop();
      internal override void Internal_Disable() => Stop();

      // one frame of playback
      static void Tick(){
         float dt = Time.unscaledDeltaTime;
         AudioSource[] active;
         lock( s_Active ){
            s_Active.RemoveAll( s => s.m_Destroyed || !s.isPlaying );
            active = s_Active.ToArray();
         }
         foreach( AudioSource s in active ) s.Advance( dt );
      }

      void Advance( float dt ){
         for( int i = m_OneShots.Count - 1; i >= 0; i-- ){
            m_OneShots[i] -= dt;
            if( m_OneShots[i] <= 0f ) m_OneShots.RemoveAt( i );
         }
         if( !m_Playing ) return;
         if( m_ScheduledStart >= 0 ){
            if( AudioSettings.dspTime < m_ScheduledStart ) return;
            dt = (float)( AudioSettings.dspTime - m_ScheduledStart );
            m_ScheduledStart = -1;
         }
         AudioClip c = clip;
         float length = c != null ? c.length : 0f;
         m_Time += dt;
         if( m_Time < length ) return;
         if( loop && length > 0f ){
            m_Time %= length;
         } else {
            m_Playing = false;
            m_Time = 0f;
         }
      }
   }

   public sealed class AudioListener : Behaviour {
   }
}
