/*
 * Draws an entity's remaining path with a LineRenderer in world space. SetPath takes a fixed list
 * of points. After AttachToEntity, the line is rebuilt on every transform change from the entity's
 * path and pathfinder components. Clear ends the subscriptions and destroys the object.
 */
using Components;
using Framework;
using Framework.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OdinSerializer;
using Service.Data;
using UnityEngine;

namespace UserInterface
{
	public class UIPathRenderer : MonoBehaviour
	{
		[InjectService]
		private IDataService dataService;

		[SerializeField]
		private LineRenderer lineRenderer;
		
		public void SetPath(Vector3[] path)
		{
			lineRenderer.positionCount = path.Length;
			lineRenderer.useWorldSpace = true;
			lineRenderer.SetPositions(path);
		}

		public void AttachToEntity(int entity)
		{
			Core.GetInstance().InjectServicesFor(this,true);
			lineRenderer.useWorldSpace = true;
			dataService.SubscribeToComponent<TransformComponent>(this, entity,OptionsComponentSubscription.fireCreationIfAlreadyPresent,OnTransformComponentChanged,OnTransformComponentChanged);
		}

		private void OnTransformComponentChanged(int entity, TransformComponent transformComponent)
		{
			PathComponent pathComp = DORLAREXEcsWorld.GetPathComponent(entity);
			PathfinderComponent pathFinderComp = DORLAREXEcsWorld.GetPathfinderComponent(entity);
			
			int workingIndex = 0;
			// The count is sized for the worst case so every SetPosition index below is valid, and
			// it is trimmed at the end. Example: 5 nodes with currentNodeIndex 2 give 4 slots, for
			// nodes 4, 3 and 2 plus the entity. If node 3 lies 0.3 from node 4 it is skipped, and
			// the count ends at 3.
			lineRenderer.positionCount = (pathComp.nodes.Count - pathFinderComp.currentNodeIndex) + 1;
			Vector3 lastPosition = Vector3.zero;	
			for (int i = (pathComp.nodes.Count-1); i >= pathFinderComp.currentNodeIndex; i--)
			{
				Vector3 position = pathComp.nodes[i];
				// Points closer than 0.5 units to the last kept point are dropped. The first node
				// visited is always kept because workingIndex is still 0.
				if (workingIndex > 0 && Vector3.Distance(position, lastPosition) < .5f)
				{
					continue;
				}
				lineRenderer.SetPosition(workingIndex, position);
				workingIndex++;
				lastPosition = position;
			}
			// The entity's current position closes the line after the remaining nodes.
			lineRenderer.SetPosition(workingIndex, transformComponent._position);
			lineRenderer.positionCount = workingIndex + 1;
		}

		public void Clear()
		{
			dataService.UnsubscribeAll(this);
			Destroy(this.gameObject);
		}
	}
}
