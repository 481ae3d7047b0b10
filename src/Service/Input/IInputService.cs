/*
 * Declares the input service. It is ticked with delta time, reports the current input state, and
 * switches ingame, global and camera input maps separately, as well as input as a whole and the
 * escape input.
 */
using Framework.Services;
using Generator;

namespace Service.Input
{

	[EZService]
	public interface IInputService : IService
	{
        #region Zenject
        /// <summary>
        /// Static field on the interface, shared by every caller and implementation; nothing shown
        /// here assigns it.
        /// </summary>
        static IInputService instance;
        #endregion

        void Tick(float deltaTime);

		InputServiceImpl.CurrentInputState GetCurrentInputState();

		void ActivateIngameInputMap();

		void DeactivateIngameInputMap();

		bool IsIngameInputMapActive();

		void ActivateGlobalInputMap();

		void DeactivateGlobalInputMap();

		void ActivateCameraInputMap();

		void DeactivateCameraInputMap();

		bool IsCameraInputMapActive();

		void ActivateInput();

		void DeactivateInput();

		void ResetEscapeInput();

		bool IsPointerOnMainScreen();
	}
}
