// Stand-in for Steamworks.NET's value types (Steam IDs, call handles, the callback structs) and its
// callback registration: callbacks and call results can be registered and disposed, and are never
// raised, because no Steam client runs here (see SteamAPI.cs).
using System;

namespace Steamworks {
   public struct CSteamID : IEquatable<CSteamID> {
      public static readonly CSteamID Nil = new CSteamID();

      public ulong m_SteamID;

      public CSteamID( ulong ulSteamID ){
         m_SteamID = ulSteamID;
      }

      // a valid ID names an account; Nil (0) names none
      public bool IsValid() => m_SteamID != 0;

      public static explicit operator ulong( CSteamID that ) => that.m_SteamID;

      public bool Equals( CSteamID other ) => m_SteamID == other.m_SteamID;
      public override bool Equals( object other ) => other is CSteamID id && Equals( id );
      public override int GetHashCode() => m_SteamID.GetHashCode();
      public override string ToString() => m_SteamID.ToString();
   }

   public struct SteamAPICall_t : IEquatable<SteamAPICall_t> {
      public static readonly SteamAPICall_t Invalid = new SteamAPICall_t( 0 );

      public ulong m_SteamAPICall;

      public SteamAPICall_t( ulong value ){
         m_SteamAPICall = value;
      }

      public bool Equals( SteamAPICall_t other ) => m_SteamAPICall == other.m_SteamAPICall;
      public override bool Equals( object other ) => other is SteamAPICall_t call && Equals( call );
      public override int GetHashCode() => m_SteamAPICall.GetHashCode();
   }

   public struct UserStatsReceived_t {
      public ulong m_nGameID;
      public EResult m_eResult;
   }

   public struct UserStatsStored_t {
      public ulong m_nGameID;
      public EResult m_eResult;
   }

   public struct UserAchievementStored_t {
      public ulong m_nGameID;
   }

   public struct GameOverlayActivated_t {
      public byte m_bActive;
   }

   public struct GlobalStatsReceived_t {
      public ulong m_nGameID;
      public EResult m_eResult;
   }

   // a registered handler for one kind of client callback; the client never raises one here
   public sealed class Callback<T> : IDisposable where T : struct {
      public delegate void DispatchDelegate( T param );

      DispatchDelegate m_Func;

      Callback( DispatchDelegate func ){
         m_Func = func;
      }

      public static Callback<T> Create( DispatchDelegate func ) => new Callback<T>( func );

      public void Dispose(){
         m_Func = null;
      }
   }

   // a handler waiting for the answer to one API call; without a client no answer comes
   public sealed class CallResult<T> : IDisposable where T : struct {
      public delegate void APIDispatchDelegate( T param, bool bIOFailure );

      APIDispatchDelegate m_Func;
      SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

      CallResult( APIDispatchDelegate func ){
         m_Func = func;
      }

      public static CallResult<T> Create( APIDispatchDelegate func ) => new CallResult<T>( func );

      public void Set( SteamAPICall_t hAPICall ){
         m_hAPICall = hAPICall;
      }

      public void Dispose(){
         m_Func = null;
         m_hAPICall = SteamAPICall_t.Invalid;
      }
   }
}
