// The host's scene table: the root objects each scene of the build holds. Scene files are not
// written; the engine fills the objects' serialized references with placeholders.
using UnityEngine;

namespace Player
{
	public static class SceneTable
	{
		public const string FirstScene = "Startup";

		public static void Register()
		{
			Engine.Scenes.Clear();
			Engine.Scenes["Startup"] = () =>
			{
				new GameObject("ConfigManager", typeof(ConfigManager));
				new GameObject("AudioManager", typeof(AudioManager));
				new GameObject("Startup_Main", typeof(Startup_Main));
			};
		}
	}
}
