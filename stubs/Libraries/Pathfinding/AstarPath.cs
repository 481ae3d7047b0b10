// Stand-in for the A* Pathfinding Project's AstarPath, the scene's pathfinding object (global namespace, as
// in the library): it holds the graph data, scans graphs, answers nearest-node queries and, on the frame
// loop (its Update), runs queued work items, applies graph updates (batched when batchGraphUpdates is set)
// and navmesh cut changes, then computes the queued paths and calls their callbacks.
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace Pathfinding {
   public enum PathLog { None }

   public readonly struct Progress {
      public readonly float progress;
      public readonly string description;

      public Progress( float progress, string description ){
         this.progress = progress;
         this.description = description;
      }
   }

   // what a work item may ask of the pathfinding system while it runs
   public interface IWorkItemContext { }

   // work that changes the graphs, run by AstarPath when no path is being computed
   public readonly struct AstarWorkItem {
      internal readonly Action<IWorkItemContext> init;
      // called until it returns true; its argument is true when the work must finish now
      internal readonly Func<bool, bool> update;

      public AstarWorkItem( Action<IWorkItemContext> init ){
         this.init = init;
         update = null;
      }

      public AstarWorkItem( Func<bool, bool> update ){
         init = null;
         this.update = update;
      }
   }
}

public class AstarPath : MonoBehaviour {
   sealed class WorkItemContext : IWorkItemContext { }

   public static AstarPath active;

   public AstarData data = new AstarData();
   public bool showNavGraphs = true;
   public PathLog logPathResults;
   public bool batchGraphUpdates;
   // seconds between two batches of graph updates
   public float graphUpdateBatchingInterval = 0.2f;
   // the nearest node is always searched for exactly here; the setting is kept for the callers
   public bool fullGetNearestSearch;
   // farthest a node may lie from a point for NNConstraint.constrainDistance
   public float maxNearestNodeDistance = 100;
   public NavmeshUpdates navmeshUpdates = new NavmeshUpdates();

   readonly List<AstarWorkItem> m_WorkItems = new List<AstarWorkItem>();
   readonly List<GraphUpdateObject> m_GraphUpdates = new List<GraphUpdateObject>();
   readonly Queue<Path> m_Paths = new Queue<Path>();
   readonly WorkItemContext m_Context = new WorkItemContext();
   float m_LastGraphUpdate = float.NegativeInfinity;
   bool m_RunningWorkItems;

   void Awake(){
      active = this;
      navmeshUpdates.astar = this;
   }

   void OnDestroy(){
      if( active == this ) active = null;
   }

   void Update(){
      RunWorkItems( false );
      if( m_GraphUpdates.Count > 0 && ( !batchGraphUpdates || Time.time - m_LastGraphUpdate >= graphUpdateBatchingInterval ) ) ApplyGraphUpdates();
      navmeshUpdates.Update();
      CalculatePaths();
   }

   // scans the graph, a step per item; the work is done while the caller walks through the items
   public IEnumerable<Progress> ScanAsync( NavGraph graph ){
      yield return new Progress( 0f, "Scanning " + graph.name );
      if( graph is RecastGraph recast ){
         foreach( float done in recast.Scan() ) yield return new Progress( done, "Scanning " + graph.name );
      }
      data.OnGraphScanned( graph );
      GraphModifier.TriggerPostScan();
   }

   public NNInfo GetNearest( Vector3 position ) => GetNearest( position, NNConstraint.None );

   public NNInfo GetNearest( Vector3 position, NNConstraint constraint ) => data.GetNearest( position, constraint, maxNearestNodeDistance );

   public void UpdateGraphs( Bounds bounds ) => UpdateGraphs( new GraphUpdateObject( bounds ) );

   public void UpdateGraphs( GraphUpdateObject ob ){
      m_GraphUpdates.Add( ob );
   }

   public void AddWorkItem( AstarWorkItem item ){
      m_WorkItems.Add( item );
   }

   public void AddWorkItem( Action callback ){
      m_WorkItems.Add( new AstarWorkItem( _ => callback() ) );
   }

   // runs every queued work item (and graph update) to its end now
   public void FlushWorkItems(){
      RunWorkItems( true );
      ApplyGraphUpdates();
   }

   public static void StartPath( Path p ){
      if( active == null ) throw new InvalidOperationException( "There is no AstarPath object in the scene" );
      active.m_Paths.Enqueue( p );
   }

   void RunWorkItems( bool force ){
      if( m_RunningWorkItems ) return;
      m_RunningWorkItems = true;
      try {
         // items that items add run in the same pass
         for( int i = 0; i < m_WorkItems.Count; i++ ){
            AstarWorkItem item = m_WorkItems[i];
            bool done = true;
            try {
               if( item.init != null ){
                  item.init( m_Context );
                  m_WorkItems[i] = new AstarWorkItem( item.update ?? ( _ => true ) );
               }
               if( item.update != null ){
                  done = item.update( force );
                  while( force && !done ) done = item.update( true );
               }
            } catch( Exception e ){
               Debug.LogException( e, this );
            }
            if( done ){
               m_WorkItems.RemoveAt( i );
               i--;
            }
         }
      } finally {
         m_RunningWorkItems = false;
      }
   }

   void ApplyGraphUpdates(){
      if( m_GraphUpdates.Count == 0 ) return;
      GraphUpdateObject[] updates = m_GraphUpdates.ToArray();
      m_GraphUpdates.Clear();
      foreach( GraphUpdateObject ob in updates ){
         foreach( NavGraph graph in data.graphs ){
            if( graph is RecastGraph recast && ob.nnConstraint.graphMask.Contains( graph.graphIndex ) ) recast.RescanArea( ob.bounds );
         }
      }
      m_LastGraphUpdate = Time.time;
      GraphModifier.TriggerPostUpdate();
   }

   void CalculatePaths(){
      int count = m_Paths.Count;
      while( count-- > 0 ){
         Path p = m_Paths.Dequeue();
         try {
            p.Calculate( data, maxNearestNodeDistance );
         } catch( Exception e ){
            p.error = true;
            p.errorLog = e.Message;
         }
         try {
            p.callback?.Invoke( p );
         } catch( Exception e ){
            Debug.LogException( e, this );
         }
      }
   }
}
