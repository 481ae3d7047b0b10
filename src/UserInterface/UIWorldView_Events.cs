/*
 * Shows a speech-bubble marker over each running entity event in the current zone. The view
 * subscribes to the zone's active-event list, and every change rebuilds all markers from scratch.
 * The old markers go back to the pool, and new ones are spawned only while the player occupies the
 * zone.
 */
using Components;
using Framework.Services;
using GentlyUI.ModularUI;
using Leopotam.EcsLite;
using Service.AnalyticsView;
using Service.Data;
using Service.EntityManager;
using Service.EventService;
using Service.EventService.Events;
using Service.Zone;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static UserInterface.UIData;

namespace UserInterface
{
	public class UIWorldView_Events : UIViewZone
	{
		#region Services
		[InjectService] private IEventService eventService;
		#endregion
		private List<WorldUI_ZoneEvent> zoneEvents = new List<WorldUI_ZoneEvent>();
		private string zoneEventUIPath = Path.Join("UI", "Elements", "worldEvent");
		private IUnsubscribable zoneEventSubscription;
		[UnityEngine.SerializeField] private UnityEngine.RectTransform zoneEventsContainer;

		private IZoneService.ZoneMetaData zoneMeta;

		public override string ViewType
		{
			get
			{
				return "Events";
			}
		}

		protected override void OnZoneChanged(int newZoneID)
		{
			zoneMeta = zoneService.GetZoneMetaData(newZoneID);
			// triggerOnSetup makes the callback run at once with the current list.
			zoneEventSubscription = eventService.GetActiveZoneEvents(zoneMeta.ZoneId).SubscribeTo(this, OnZoneEventsChanged, triggerOnSetup:true);
		}

		protected override void OnZoneMetaChanged(int zoneID)
		{
			// Refresh list of events
			OnZoneEventsChanged(eventService.GetActiveZoneEvents(currentZoneID).Value);
		}

		/// <summary>
		/// The parameter shadows the field; this.zoneEvents is the marker list. Only a
		/// ZoneEntityEvent in the Running state gets a marker, so a list of three events with one
		/// running entity event yields one marker.
		/// </summary>
		private void OnZoneEventsChanged(List<ZoneEvent> zoneEvents)
		{
			ResetZoneEvents();

			bool checkForAddingEvents = zoneMeta.IsZoneOccupiedByPlayer();
			if (checkForAddingEvents)
			{
				// Add visuals
				for (int i = 0, count = zoneEvents.Count; i < count; i++)
				{
					ZoneEvent zoneEvent = zoneEvents[i];
					if (zoneEvent is ZoneEntityEvent zoneEntityEvent && zoneEvent.eventState == EventState.Running)
					{
						WorldUI_ZoneEvent worldUI = UISpawner<WorldUI_ZoneEvent>.SpawnUI(zoneEventUIPath, zoneEventsContainer);
						// The entity's own world is resolved from the packed entity to read its
						// position.
						TransformComponent transformComponent = EcsWorld.GetPackedWorld<EZEcsWorld>(zoneEntityEvent.entity).GetTransformComponent(zoneEntityEvent.entity);
						worldUI.Setup(zoneEntityEvent, zoneEntityEvent.entity, transformComponent._position, UIIcons.GetIconSprite("speechBubble"));

						this.zoneEvents.Add(worldUI);
					}
				}
			}
		}

		private void ResetZoneEvents()
		{
			// Return and clear
			for (int i = 0, count = zoneEvents.Count; i < count; i++)
			{
				UISpawner<WorldUI_ZoneEvent>.ReturnUI(zoneEvents[i]);
			}
			zoneEvents.Clear();
		}

		protected override void RemoveSubscriptions()
		{
			base.RemoveSubscriptions();

			if (zoneEventSubscription != null)
			{
				zoneEventSubscription.Unsubscribe();
				// Nulled after unsubscribing so a repeated call does nothing.
				zoneEventSubscription = null;
			}
		}

	}
}
