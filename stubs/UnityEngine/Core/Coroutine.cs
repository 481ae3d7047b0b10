// Stand-in for the Unity engine: coroutines and the things a coroutine can yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
   public class YieldInstruction { }

   public sealed class Coroutine : YieldInstruction {
      internal MonoBehaviour m_Owner;
      internal IEnumerator m_Routine;
      internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
      internal bool m_Done;
      // what the coroutine waits for
      internal CoroutineWait m_Wait;
      internal int m_YieldFrame;
      internal float m_WakeTime;
      internal AsyncOperation m_Operation;
      internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

      internal Coroutine(){ }
   }

   internal enum CoroutineWait { NextFrame, Seconds, EndOfFrame, Coroutine, Operation }

   public sealed class WaitForSeconds : YieldInstruction {
      internal float m_Seconds;
      public WaitForSeconds( float seconds ){ m_Seconds = seconds; }
   }

   public sealed class WaitForEndOfFrame : YieldInstruction { }

   // a yield instruction that waits while keepWaiting is true (checked once a frame)
   public abstract class CustomYieldInstruction : IEnumerator {
      public abstract bool keepWaiting { get; }
      public object Current => null;
      public bool MoveNext() => keepWaiting;
      public virtual void Reset(){ }
   }

   // an operation that finishes later (resource loads, moving the window); coroutines can yield it
   public class AsyncOperation : YieldInstruction {
      bool m_IsDone;

      public bool isDone => m_IsDone;

      internal void Complete(){
         m_IsDone = true;
      }
   }
}
