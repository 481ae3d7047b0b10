using Framework.Services;
using GentlyUI;
using GentlyUI.Animation;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Gamestate;
using Service.Audio;
using Service.Data;
using Service.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using UserInterface;

namespace UserInterface
{
	/// <summary>
	/// Base view for all screen panels. Tracks open state, keeps an optional toggle in sync, spawns
	/// a UI definition into its container on open and despawns it after closing.
	/// </summary>
	public partial class UIView : UIBaseEZ2, IUIView
	{
		[InjectService] protected IUIService uiService;
		[InjectService] protected IDataService dataService;
		[InjectService] protected IAudioService audioService;

		[SerializeField]
		[Tooltip("If set to true, the view will detect child views and close them automatically after it has been closed.")]
		private bool isMainView = false;

		[SerializeField]
		[Tooltip("Defines whether the gameObject of the view should be disabled when closed.")]
		private bool disableOnClose = true;

		[SerializeField]
		[Tooltip("Defines whether this view is allowed ti play audio on open and close.")]
		private bool playAudio = false;

		[SerializeField]
		[Tooltip("Defines a special container in which a ui definition for this view is spawned into.\r\nIf null the RectTransform of the view is used.")]
		protected RectTransform definitionContainer;

		protected GMAnimatedContainer animatedContainer;
		protected UIRoot uiRoot;

		[SerializeField]
		protected GentlyUI.UIElements.GMToggle toggle;
		GentlyUI.UIElements.GMToggle toggleInternal;

		//We optimize opening and closing the ui definition by spawning/despawning the ui definition together with the open/close animation of the view.
		//To have a fast everything ui definition we spawn e.g. the construction view and store the ui definition spawned with it here.
		//When opening the construction view again, we check if there is a default definition to open.
		Type defaultUIDefinition;
		protected UIDefinitionEZ2 currentDefinition;

		protected CanvasGroup canvasGroup;

		bool viewInitialized;
		string viewType;
		bool isOpen;
		Action onViewClosed;

		#region Properties

		public bool IsMainView { get { return isMainView; } }

		private RectTransform DefinitionContainer
		{
			get
			{
				if (definitionContainer != null)
				{
					return definitionContainer;
				}
				else
				{
					return RectTransform;
				}
			}
		}

		public bool HasAnimatedContainer
		{
			get
			{
				return animatedContainer != null;
			}
		}

		public UIRoot UIRoot
		{
			get
			{
				if (uiRoot == null)
				{
					uiRoot = GetComponentInParent<UIRoot>(true);
				}
				return uiRoot;
			}
		}

		public virtual string ViewType { get { return viewType; } set { viewType = value; } }
		public bool IsOpen { get { return isOpen; } }

		protected virtual int OpenSoundHash
		{
			get
			{
				return 934884513;
			}
		}

		protected virtual int CloseSoundHash
		{
			get
			{
				return -56235001;
			}
		}

		public bool TransitionRunning
		{
			get
			{
				return (animatedContainer != null && animatedContainer.TransitionRunning);
			}
		}
		#endregion

		#region Initialization

		/// <summary>
		/// Runs once per view; the flag makes repeated calls from OnInitialize harmless.
		/// </summary>
		public void InitializeView()
		{
			if (viewInitialized)
				return;

			//When assigning a toggle directly in the inspector, assign the toggleview callback.
			if (toggle != null)
			{
				AssignToggle(toggle, true);
			}

			Setup(UIRoot, ViewType);
			OnInitializeView();

			viewInitialized = true;
		}

		protected virtual void OnInitializeView() { }

		protected override void OnInitialize()
		{
			base.OnInitialize();

			InitializeView();
		}

		/// <summary>
		/// Snaps the view to its current open state without animation, unless a transition is
		/// already playing, which would otherwise be cut off.
		/// </summary>
		protected override void AfterInitialize()
		{
			base.AfterInitialize();

			if (TransitionRunning)
				return;

			if (animatedContainer != null)
			{
				if (isOpen)
				{
					animatedContainer.ShowContainer(true);
				}
				else
				{
					animatedContainer.HideContainer(true);
				}
			}
			else
			{
				if (disableOnClose && !isOpen)
				{
					Disable();
				}
				else
				{
					Enable();
				}
			}
		}
		#endregion

		#region Open/Close events
		/// <summary>
		/// Does nothing when already closed, so the callback of a second close request is dropped
		/// and never invoked.
		/// </summary>
		public void CloseView(Action callback = null)
		{
			if (!isOpen)
				return;

			// Input is blocked right away so the closing view cannot be clicked while its
			// animation plays.
			if (canvasGroup != null)
			{
				canvasGroup.blocksRaycasts = false;
			}

			// Only one close callback is kept; a newer close request replaces an unfinished one.
			onViewClosed = callback;

			OnCloseViewStarted();

			if (animatedContainer != null)
			{
				//Remove the open callback if it is still subscribed.
				//This could be the case when opening and closing a view super fast.
				animatedContainer.OnShow -= OnOpenViewFinished;
				//Add our close callback
				animatedContainer.OnHide += OnCloseViewFinished;
				//Play the close animation
				animatedContainer.HideContainer(!uiRoot.IsRootActiveAndEnabled());
			}
			else
			{
				ToggleUI(!disableOnClose);
				OnCloseViewFinished();
			}

			if (playAudio)
			{
				audioService.PlaySoundUI(CloseSoundHash, false);
			}
		}

		/// <summary>
		/// Opening an already open view is allowed: a new definition may be spawned and the data is
		/// forwarded instead of replaying the open animation.
		/// </summary>
		public void OpenView(object data = null)
		{
			if (canvasGroup != null)
			{
				canvasGroup.blocksRaycasts = true;
			}

			//If data for a definition has been passed, spawn it
			if (data is EntityViewData)
			{
				EntityViewData viewData = (EntityViewData)data;
				currentDefinition = UIDefinitionSpawner.SpawnDefinition(DefinitionContainer, viewData.uiDefinition, viewData.entity) as UIDefinitionEZ2;
			}
			//Otherwise check if a default definition is assigned. This shouldn't happen when using controllers for opening. 
			else if (defaultUIDefinition != null)
			{
				currentDefinition = UIDefinitionSpawner.SpawnDefinition(DefinitionContainer, defaultUIDefinition) as UIDefinitionEZ2;
			}

			if (IsOpen)
			{
				//This might happen if we request to open an already opened view. (e.g. when changing the ui definition of an ingame point by clicking on it twice.)
				BroadcastDataToView(data);
				return;
			}

			// Without an animated container the finish callback fires before OnOpenViewStarted, so
			// subclasses must not rely on start running first.
			if (animatedContainer != null)
			{
				//Add our open callback
				animatedContainer.OnShow += OnOpenViewFinished;
				//Remove the close callback if it is still subscribed.
				//This could be the case when opening and closing a view super fast.
				animatedContainer.OnHide -= OnCloseViewFinished;
				//Play the open animation container
				animatedContainer.ShowContainer(false);
			}
			else
			{
				Enable();
				OnOpenViewFinished();
			}

			OnOpenViewStarted(data);

			if (playAudio)
			{
				audioService.PlaySoundUI(OpenSoundHash, false);
			}
		}

		/// <summary>
		/// This is called when the view has been opened. The gameObject is already enabled at that stage and animations have started. If animations aren't finished yet, then use "OnOpenViewFinished" instead.
		/// The parameter data is the data transefered directly from the controller which calls this view method.
		/// </summary>
		protected virtual void OnOpenViewStarted(object data = null)
		{
			// SetIsOnWithoutNotify keeps the toggle in sync without firing ToggleView and opening
			// the view again.
			isOpen = true;
			if (toggleInternal != null)
			{
				toggleInternal.SetIsOnWithoutNotify(true);
			}
		}

		/// <summary>
		/// This is called when the view starts closing. The gameObject is still active.
		/// </summary>
		protected virtual void OnCloseViewStarted()
		{
			isOpen = false;

			if (toggleInternal != null)
			{
				toggleInternal.SetIsOnWithoutNotify(false);
			}

			// When opening a view, we could spawn a ui definition as well and subscribe to change events.
			// To avoid unnecessary subscriptions, we should remove all subscriptions from the spawned ui definition when closing the view.
			if (currentDefinition != null)
			{
				currentDefinition.RemoveAllSubscriptions();
			}

			// Clears every data subscription registered with this view as owner, including those
			// made by subclasses.
			dataService.UnsubscribeAll(this);
		}

		/// <summary>
		/// This is called when all animations have been finished for opening the view.
		/// </summary>
		protected virtual void OnOpenViewFinished()
		{

		}

		/// <summary>
		/// This is called when all animations have been finished for closing the view.
		/// </summary>
		protected virtual void OnCloseViewFinished()
		{
			// Main views close every UIView below them. GetComponentsInChildren also returns this
			// view, but that call returns early because it is already closed.
			if (isMainView)
			{
				var childViews = GetComponentsInChildren<UIView>();
				for (int i = 0, n = childViews.Length; i < n; i++)
				{
					childViews[i].CloseView();
				}
			}

			if (onViewClosed != null)
			{
				onViewClosed.Invoke();
				onViewClosed = null;
			}

			// The definition is despawned only after the callback, so the callback still sees the
			// spawned content.
			UIDefinitionSpawner.DespawnDefinition(DefinitionContainer);
		}

		/// <summary>
		/// Only works after the view has been opened.
		/// </summary>
		public virtual void BroadcastDataToView(object data) { }
		#endregion

		#region Toggles
		/// <summary>
		/// Can be used to assign a toggle that is supposed to control this (e.g. ingame point menu toggle).
		/// Set addToggleViewCallback to false when the view is being opened indirectly by the toggle.
		/// </summary>
		public void AssignToggle(GMToggle toggle, bool addToggleViewCallback = true)
		{
			// Assigning the same toggle again is skipped so the listener is not added twice.
			if (toggleInternal == toggle)
				return;

			if (toggleInternal != null)
			{
				toggleInternal.OnValueChanged.RemoveListener(ToggleView);
				toggleInternal = null;
			}

			this.toggle = toggleInternal = toggle;

			if (toggleInternal != null)
			{
				if (addToggleViewCallback)
				{
					toggleInternal.OnValueChanged.AddListener(ToggleView);
				}

				// The toggle starts out matching the current open state.
				toggleInternal.SetInitialValue(IsOpen);
			}
		}

		/// <summary>
		/// Goes through the root by ViewType so it can handle the open and close.
		/// </summary>
		void ToggleView(bool show)
		{
			if (show)
			{
				UIRoot.OpenView(ViewType);
			}
			else
			{
				UIRoot.CloseView(ViewType);
			}
		}
		#endregion

		public virtual void ResetView() { }
	}

	/// <summary>
	/// This data is being passed into the view. It contains an entity and a definition type.
	/// </summary>
	public struct EntityViewData
	{
		public int entity;
		public Type uiDefinition;

		public EntityViewData(int entity, Type uiDefinition)
		{
			this.entity = entity;
			this.uiDefinition = uiDefinition;
		}
	}
}
