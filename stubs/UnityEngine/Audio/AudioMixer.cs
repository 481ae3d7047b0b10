// Stand-in for the Unity engine: UnityEngine.Audio (AudioMixer, AudioMixerGroup). No sound is mixed: a mixer keeps
// the parameters set on it and gives them back. The mixer's groups are not in the stand-in's assets: a group asked
// for by its path is made then, and kept.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio {
   public class AudioMixer : Object {
      readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();
      readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();

      // a blank placeholder (missing art)
      AudioMixer(){ }

      public bool SetFloat( string name, float value ){
         if( string.IsNullOrEmpty( name ) ) return false;
         m_Parameters[name] = value;
         return true;
      }

      // false (and 0) for a parameter that was never set
      public bool GetFloat( string name, out float value ){
         value = 0f;
         return name != null && m_Parameters.TryGetValue( name, out value );
      }

      // the groups whose path ("Master/Music/...") contains subPath
      public AudioMixerGroup[] FindMatchingGroups( string subPath ){
         if( subPath == null ) throw new ArgumentNullException( nameof( subPath ) );
         List<AudioMixerGroup> result = m_Groups.FindAll( g => g.m_Path.Contains( subPath, StringComparison.OrdinalIgnoreCase ) );
         if( result.Count == 0 ){
            AudioMixerGroup made = new AudioMixerGroup( subPath );
            m_Groups.Add( made );
            result.Add( made );
         }
         return result.ToArray();
      }
   }

   public class AudioMixerGroup : Object {
      internal readonly string m_Path;

      // a blank placeholder (missing art)
      AudioMixerGroup() : this( "" ){ }

      internal AudioMixerGroup( string path ){
         m_Path = path;
         name = path.Substring( path.LastIndexOf( '/' ) + 1 );
      }
   }
}
