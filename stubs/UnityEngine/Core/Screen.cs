// Stand-in for the Unity engine: UnityEngine.Screen and the display it shows on. There is no window here: the
// player reports one display of 1920x1080 at 60 Hz, and keeps the resolution and mode it is given.
using System;
using System.Collections.Generic;

namespace UnityEngine {
   public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

   [Serializable]
   public struct RefreshRate : IEquatable<RefreshRate>, IComparable<RefreshRate> {
      public uint numerator;
      public uint denominator;

      public double value => denominator == 0 ? 0.0 : (double)numerator / denominator;

      public bool Equals( RefreshRate other ) => value == other.value;
      public int CompareTo( RefreshRate other ) => value.CompareTo( other.value );
      public override string ToString() => value.ToString( System.Globalization.CultureInfo.InvariantCulture );
   }

   public struct Resolution {
      public int width { get; set; }
      public int height { get; set; }
      public RefreshRate refreshRateRatio { get; set; }

      public override string ToString() => width + " x " + height + " @ " + refreshRateRatio + "Hz";
   }

   public struct DisplayInfo : IEquatable<DisplayInfo> {
      public ulong handle;
      public int width;
      public int height;
      public RefreshRate refreshRate;
      public RectInt workArea;
      public string name;

      public bool Equals( DisplayInfo other ) => handle == other.handle && width == other.width && height == other.height && refreshRate.Equals( other.refreshRate ) && name == other.name;
   }

   public static class Screen {
      static readonly RefreshRate s_Rate = new RefreshRate{ numerator = 60, denominator = 1 };
      static readonly DisplayInfo s_Display = new DisplayInfo{
         handle = 1, width = 1920, height = 1080, refreshRate = s_Rate, workArea = new RectInt( 0, 0, 1920, 1080 ), name = "Display"
      };

      static int s_Width = 1920, s_Height = 1080;
      static FullScreenMode s_Mode = FullScreenMode.FullScreenWindow;

      public static int width => s_Width;
      public static int height => s_Height;
      public static float dpi => 96f;

      public static FullScreenMode fullScreenMode {
         get => s_Mode;
         set => s_Mode = value;
      }

      public static bool fullScreen {
         get => s_Mode != FullScreenMode.Windowed;
         set => s_Mode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
      }

      /// <summary>
      /// Gives the window size here, while Unity, in windowed mode, gives the desktop's resolution
      /// instead.
      /// </summary>
      public static Resolution currentResolution => new Resolution{ width = s_Width, height = s_Height, refreshRateRatio = s_Rate };

      /// <summary>
      /// Returns a fixed list here, while Unity lists the full-screen resolutions the monitor
      /// supports.
      /// </summary>
      public static Resolution[] resolutions => new[]{
         new Resolution{ width = 1280, height = 720, refreshRateRatio = s_Rate },
         new Resolution{ width = 1600, height = 900, refreshRateRatio = s_Rate },
         new Resolution{ width = 1920, height = 1080, refreshRateRatio = s_Rate }
      };

      public static DisplayInfo mainWindowDisplayInfo => s_Display;
      public static Vector2Int mainWindowPosition { get; private set; }

      public static void GetDisplayLayout( List<DisplayInfo> displayLayout ){
         displayLayout.Clear();
         displayLayout.Add( s_Display );
      }

      /// <summary>
      /// Ignores the display and completes at once, while in Unity the window moves later and the
      /// operation finishes then.
      /// </summary>
      public static AsyncOperation MoveMainWindowTo( in DisplayInfo display, Vector2Int position ){
         mainWindowPosition = position;
         AsyncOperation op = new AsyncOperation();
         op.Complete();
         return op;
      }

      /// <summary>
      /// Takes effect at once and ignores preferredRefreshRate, while Unity applies the change when
      /// the current frame ends.
      /// </summary>
      public static void SetResolution( int width, int height, FullScreenMode fullscreenMode, RefreshRate preferredRefreshRate ){
         s_Width = width;
         s_Height = height;
         s_Mode = fullscreenMode;
      }

      public static void SetResolution( int width, int height, FullScreenMode fullscreenMode ) => SetResolution( width, height, fullscreenMode, s_Rate );

      public static void SetResolution( int width, int height, bool fullscreen ) =>
         SetResolution( width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, s_Rate );
   }
}
