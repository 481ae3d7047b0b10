namespace Service.UI
{
	public partial class UIServiceImpl
	{
		/// <summary>
		/// Marks UI (a component on the element or one of its parents) under which the pointer does not
		/// count as over UI when IsPointerOverUI is asked with considerIgnoreCheck.
		/// </summary>
		public interface IIgnorePointerOverUI
		{
		}
	}
}
