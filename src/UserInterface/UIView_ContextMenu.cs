/*
 * A docked context menu that builds one button per entry from the data it is opened with and
 * labels each button through localization. It closes through the UI service when an entry is
 * clicked or when the blocker created behind it calls back. The blocker is destroyed as soon as
 * closing starts, and the buttons go back to the spawner when closing finishes.
 */
using Framework.Services;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using Service.Localization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UserInterface
{
	public class UIView_ContextMenu : UIViewDocked
	{
		[InjectService] ILocalizationService localizationService;

		[SerializeField]
		RectTransform content;

		string entryPath = System.IO.Path.Combine("UI", "Elements", "button_labelIcon_noBackground");

		List<UIButton> buttons;

		public override string ViewType { get { return "CONTEXTMENU"; } }

		#region View Logic
		protected override void OnOpenViewStarted(object data = null)
		{
			// The docked base places the view from the same data before the buttons are spawned.
			base.OnOpenViewStarted(data);

			var contextMenuData = data as UIView_ContextMenuData;
			if (contextMenuData != null)
			{
				//Destroy all old buttons.
				if (buttons != null)
				{
					// Buttons left over from an earlier opening are returned before the list is
					// replaced.
					UISpawner<UIButton>.ReturnCollection(ref buttons);
				}

				//Spawn new buttons from data
				buttons = new List<UIButton>();
				for (int i = 0, n = contextMenuData.entries.Length; i < n; i++)
				{
					var entry = contextMenuData.entries[i];
					var button = UISpawner<UIButton>.SpawnUI(entryPath, content);

					// Entries without an icon get their icon output turned off, so a pooled button
					// does not keep an icon from an earlier use.
					if (entry.icon != null)
					{
						button.SetIcon(entry.icon);
						button.ToggleIconOutput(true);
					}
					else
					{
						button.ToggleIconOutput(false);
					}

					button.SetLabel(localizationService.GetLocalization(entry.locaKey, entry.replacements));
					// entry is declared inside the loop, so each click runs the callback of its
					// own entry and then closes the menu.
					button.SetClickCallback(() =>
					{
						entry.callback.Invoke();

						OnCloseView();
					});

					buttons.Add(button);
				}

				// The blocker gets OnCloseView as its callback.
				GMUIBlockerCreator.CreateBlocker(RectTransform, OnCloseView);
			}
		}

		void OnCloseView()
		{
			// Closing goes through the service on the ContextMenu canvas instead of calling
			// CloseView directly.
			uiService.CloseView(CanvasType.ContextMenu, ViewType);
		}

		protected override void OnCloseViewStarted()
		{
			base.OnCloseViewStarted();

			GMUIBlockerCreator.DestroyBlocker(RectTransform);
		}

		protected override void OnCloseViewFinished()
		{
			base.OnCloseViewFinished();
			UISpawner<UIButton>.ReturnCollection(ref buttons);
		}
		#endregion
	}

	public class UIView_ContextMenuData : UIViewDockedData
	{
		public ContextMenuEntry[] entries;

		public UIView_ContextMenuData(ContextMenuEntry[] entries, RectTransform target, bool centerOnTarget = false, float maxSize = -1f) : base(target, centerOnTarget, maxSize)
		{
			this.entries = entries;
		}

		public struct ContextMenuEntry
		{
			public int locaKey;
			public Sprite icon;
			public UnityAction callback;
			public Dictionary<string, string> replacements;
		}
	}
}
