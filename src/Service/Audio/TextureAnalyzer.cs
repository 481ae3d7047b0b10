/*
 * Declares an empty class in the audio service namespace, with no members.
 */
namespace Service.Audio
{
	public class TextureAnalyzer
	{
		
	}
}
