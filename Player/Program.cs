// Starts the build's first scene (or the scene named) and reads typed commands until quit.
using System;

namespace Player
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Host.Boot(args.Length > 0 ? args[0] : SceneTable.FirstScene);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!Host.Execute(line)) break;
			}
		}
	}
}
