// Stand-in for the Unity engine: UnityEngine.Networking, as far as the game uses it (loading an audio clip from a
// file). A request reads a local file (a file:// URI or a path); there is no network here, so any other address
// fails with a connection error. An audio clip gets its length from the file (Ogg Vorbis or WAV); no sound is
// decoded.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking {
   public class UnityWebRequest : IDisposable {
      public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

      public UnityWebRequest( string url, DownloadHandler downloadHandler ){
         this.url = url;
         this.downloadHandler = downloadHandler;
      }

      public string url { get; }
      public DownloadHandler downloadHandler { get; }
      public Result result { get; private set; } = Result.InProgress;
      public ulong downloadedBytes { get; private set; }

      // reads the file now
      public UnityWebRequestAsyncOperation SendWebRequest(){
         string path = LocalPath( url );
         if( path != null && File.Exists( path ) ){
            byte[] data = File.ReadAllBytes( path );
            downloadedBytes = (ulong)data.Length;
            result = downloadHandler == null || downloadHandler.Receive( path, data ) ? Result.Success : Result.DataProcessingError;
         } else {
            result = Result.ConnectionError;
         }
         if( downloadHandler != null ) downloadHandler.isDone = true;
         UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
         operation.Complete();
         return operation;
      }

      static string LocalPath( string url ){
         if( string.IsNullOrEmpty( url ) ) return null;
         if( url.StartsWith( "file://", StringComparison.OrdinalIgnoreCase ) ) return Uri.UnescapeDataString( url.Substring( 7 ) );
         if( url.Contains( "://" ) ) return null;
         return url;
      }

      public void Dispose(){ }
   }

   // a request that SendWebRequest has already carried out
   public class UnityWebRequestAsyncOperation : AsyncOperation {
   }

   public static class UnityWebRequestMultimedia {
      public static UnityWebRequest GetAudioClip( string uri, AudioType audioType ) => new UnityWebRequest( uri, new DownloadHandlerAudioClip( uri, audioType ) );
   }

   public class DownloadHandler {
      public bool isDone { get; internal set; }

      // the downloaded data; false when it can't be used
      internal virtual bool Receive( string path, byte[] data ) => true;
   }

   public sealed class DownloadHandlerAudioClip : DownloadHandler {
      readonly AudioType m_Type;
      AudioClip m_Clip;

      public DownloadHandlerAudioClip( string url, AudioType audioType ){
         m_Type = audioType;
      }

      public bool compressed { get; set; }
      public bool streamAudio { get; set; }

      internal override bool Receive( string path, byte[] data ){
         float? length = m_Type switch {
            AudioType.OGGVORBIS => OggLength( data ),
            AudioType.WAV => WavLength( data ),
            _ => OggLength( data ) ?? WavLength( data )
         };
         if( length == null ){
            Debug.LogError( "Error: Cannot create FMOD::Sound instance for clip \"" + path + "\" (the data is not " + m_Type + ")" );
            return false;
         }
         m_Clip = new AudioClip( Path.GetFileNameWithoutExtension( path ), length.Value );
         return true;
      }

      public static AudioClip GetContent( UnityWebRequest www ){
         if( www == null ) throw new ArgumentNullException( nameof( www ) );
         if( !( www.downloadHandler is DownloadHandlerAudioClip handler ) ) throw new InvalidOperationException( "The request has no DownloadHandlerAudioClip" );
         return handler.m_Clip;
      }

      // Ogg Vorbis: the sample rate from the identification header, the sample count from the last page's granule
      // position
      static float? OggLength( byte[] d ){
         if( d.Length < 64 || Encoding.ASCII.GetString( d, 0, 4 ) != "OggS" ) return null;
         int rate = 0;
         for( int i = 0; i + 16 < d.Length && i < 4096; i++ ){
            if( d[i] == 1 && d[i + 1] == (byte)'v' && Encoding.ASCII.GetString( d, i + 1, 6 ) == "vorbis" ){
               rate = BitConverter.ToInt32( d, i + 12 );
               break;
            }
         }
         if( rate <= 0 ) return null;
         for( int i = d.Length - 14; i >= 0; i-- ){
            if( d[i] == (byte)'O' && d[i + 1] == (byte)'g' && d[i + 2] == (byte)'g' && d[i + 3] == (byte)'S' ){
               long granule = BitConverter.ToInt64( d, i + 6 );
               return granule > 0 ? granule / (float)rate : 0f;
            }
         }
         return null;
      }

      // WAV: the data chunk's size over the bytes per second of the format chunk
      static float? WavLength( byte[] d ){
         if( d.Length < 12 || Encoding.ASCII.GetString( d, 0, 4 ) != "RIFF" || Encoding.ASCII.GetString( d, 8, 4 ) != "WAVE" ) return null;
         int bytesPerSecond = 0;
         for( int p = 12; p + 8 <= d.Length; ){
            string id = Encoding.ASCII.GetString( d, p, 4 );
            int size = BitConverter.ToInt32( d, p + 4 );
            if( id == "fmt " && p + 20 <= d.Length ) bytesPerSecond = BitConverter.ToInt32( d, p + 16 );
            if( id == "data" ) return bytesPerSecond > 0 ? Math.Min( size, d.Length - p - 8 ) / (float)bytesPerSecond : null;
            if( size < 0 ) break;
            p += 8 + size + ( size & 1 );
         }
         return null;
      }
   }
}
