using Framework.Services;
using Generator;
using System.Runtime.CompilerServices;

namespace Service.Generator
{
#pragma warning disable // just to suppress some warnings about this dummy
	/// <summary>
	/// Unlike the other services here, this one has no [EZService] attribute.
	/// </summary>
	public interface IGeneratorService : IService
    {
        int someFunc (int intValue);
	}
}
