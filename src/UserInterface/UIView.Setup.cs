using System;
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
	public partial class UIView
	{
		/// <summary>
		/// Binds the view to its canvas root under a view type and picks up its animated container
		/// and canvas group. A default definition, when given, is spawned whenever the view opens
		/// without entity data. Registering with the root is left to the root.
		/// </summary>
		public void Setup(UIRoot root, string viewType, Type uiDefinitionToSpawn = null)
		{
			uiRoot = root;
			this.viewType = viewType;
			defaultUIDefinition = uiDefinitionToSpawn;

			animatedContainer = GetComponent<GMAnimatedContainer>();
			canvasGroup = GetComponent<CanvasGroup>();
		}
	}
}
