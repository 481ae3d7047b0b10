/*
 * Shows the localized name of one input binding of an action in a text element. The display name
 * is resolved through the control mapping settings.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.UIElements;
using Service.ControlMapping;

namespace UserInterface
{
	public class UIInstructionsOutput : GMSelectableStyled
	{
		// ------------------------------------------------------------ //
		// SERIALIZED FIELDS ------------------------------------------ //
		// ------------------------------------------------------------ //
		[SerializeField] private UITextComponent bindingOutput;

		// ------------------------------------------------------------ //
		// PUBLIC METHODS --------------------------------------------- //
		// ------------------------------------------------------------ //
		public void SetActionAndBinding(InputAction action, int preferredBindingIndex = 0)
		{
			// The index must fall inside the action's binding list. The default of 0 takes the
			// first binding.
			string bindingDisplayName = ControlMappingServiceImpl.Settings.GetLocalizedBinding(action.bindings[preferredBindingIndex]);
			bindingOutput.SetText(bindingDisplayName);
		}
	}
}
