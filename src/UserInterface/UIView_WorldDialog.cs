/*
 * Shows a dialog pinned over a zone entity in the world. When opened with a ZoneEntityEvent, it
 * places its WorldUI at that entity's position with a speech-bubble icon and fills the message
 * text from the event's localized intro. Its close button closes the view again.
 */
using Components;
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Asset;
using Service.EventService.Events;
using Service.Localization;
using UnityEngine;

namespace UserInterface
{
	public class UIView_WorldDialog : UIView
	{
		[InjectService]
		private ILocalizationService localizationService;
		[SerializeField] private UITextComponent messageOutput;
		[SerializeField] private GMButton        closeButton;

		private WorldUI         worldUI;
		
		public override string    ViewType => "Dialog";

		//-----------------------------------------------------------------------------
		protected override void OnInitialize()
		{
			base.OnInitialize();
			// Fills the [InjectService] fields, including localizationService, which
			// OnOpenViewStarted reads to build the message.
			Core.GetInstance().InjectServicesFor(this);
			
			worldUI = GetComponent<WorldUI>();
			
			closeButton.OnClick.AddListener(Close);
		}

		//-----------------------------------------------------------------------------
		protected override void OnOpenViewStarted(object data = null)
		{
			base.OnOpenViewStarted(data);

			if (data is ZoneEntityEvent eventData)
			{
				TransformComponent tc = EcsWorld.GetPackedWorld<EZEcsWorld>(eventData.entity).GetTransformComponent(eventData.entity);
				worldUI.Setup(eventData.entity, tc._position, UIData.UIIcons.GetIconSprite("speechBubble"), new Bounds(Vector3.zero, Vector3.one));
				
				// Takes the intro key of the first entry in locaPacks; other packs are not read
				// here.
				messageOutput.SetText(localizationService.GetLocalization(eventData.currentEvent.locaPacks[0].intro));
			}
		}

		//-----------------------------------------------------------------------------
		private void Close()
		{
			uiService.CloseView(CanvasType.IngameWorld, ViewType);
		}
	}
}
