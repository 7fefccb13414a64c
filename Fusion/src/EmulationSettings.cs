/*
 * Exposes the application-scoped ChipEmulator setting, read as 0 when unset.
 */
using System.Configuration;

namespace Fusion
{
	public class EmulationSettings : ApplicationSettingsBase
	{
		[ApplicationScopedSetting()]
		public int ChipEmulator
		{
			get
			{
				return ((int)(this["ChipEmulator"] ?? 0));
			}
		}
	}
}
