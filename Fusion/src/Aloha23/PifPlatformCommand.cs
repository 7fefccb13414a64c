/*
 * Replaces the base reset-streaming platform command code with this chip's value.
 */
namespace Fusion.Aloha23
{
	class PifPlatformCommand : Fusion.PifPlatformCommand
	{
        internal PifPlatformCommand()
        {
            _RESET_STREAMING    = 0x21;
        }
    }
}
