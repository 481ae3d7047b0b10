namespace UserInterface
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Common base for tooltip data passed to tooltip definitions.
	/// </summary>
	public class UITooltipDataBase
	{
		/// <summary>
		/// DefinitionData to append to a tooltip after it has been created.
		/// </summary>
		public Dictionary<Type, object> definitionsToAppend;

		/// <summary>
		///	Whether or not to show the right click input at the bottom of the tooltip.
		///	Defaults to false.
		/// </summary>
		public bool showRightClickInfo;
	}
}
