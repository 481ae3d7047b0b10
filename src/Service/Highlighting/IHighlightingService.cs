/*
 * Declares a ticked service that returns highlighting colors as a Vector4 array.
 */
using Framework.Services;
using Generator;
using UnityEngine;


namespace Service.Highlighting
{
	[EZService]
	public interface IHighlightingService : IService
	{
		void Tick();
		Vector4[] GetHighlightingColors();
	}
}
