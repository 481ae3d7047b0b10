// Stand-in for the Unity engine: UnityEngine.Video.VideoPlayer. No video is decoded or shown: preparing needs the
// file of the url (else the player reports an error); the stand-in can't tell a video's length, so a started video
// ends at the next frame. Its texture is a blank render texture.
using System.IO;

namespace UnityEngine.Video {
   public sealed class VideoPlayer : Behaviour {
      public delegate void ErrorEventHandler( VideoPlayer source, string message );

      int m_PlayFrame = -1;

      public event ErrorEventHandler errorReceived;

      public string url { get; set; }
      public bool isPrepared { get; private set; }
      public Texture texture { get; private set; }

      public bool isPlaying => m_PlayFrame >= 0 && Time.frameCount <= m_PlayFrame;

      public void Prepare(){
         string path = url;
         if( path != null && path.StartsWith( "file://", System.StringComparison.OrdinalIgnoreCase ) ) path = path.Substring( 7 );
         if( string.IsNullOrEmpty( path ) || !File.Exists( path ) ){
            errorReceived?.Invoke( this, "VideoPlayer cannot play url : " + url );
            return;
         }
         texture = new RenderTexture( 1, 1, 0 );
         isPrepared = true;
      }

      public void Play(){
         if( !isPrepared ) Prepare();
         if( isPrepared ) m_PlayFrame = Time.frameCount;
      }

      public void Stop(){
         m_PlayFrame = -1;
         isPrepared = false;
      }
   }
}
