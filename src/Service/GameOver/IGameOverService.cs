/*
 * Declares a service, ticked with unscaled delta time, that reports whether the game has ended.
 */
using Framework.Services;
using Generator;

namespace Service.GameOver
{
	[EZService]
	public interface IGameOverService : IService
	{
		void Tick(float unscaledDeltaTime);
		bool IsGameOver();
	}
}
