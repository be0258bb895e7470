// Stand-in for UnityEngine.Playables: a playable is a clock (time and speed) that its owner advances.
namespace UnityEngine.Playables
{
	/// <summary>
	/// Create takes no PlayableGraph, unlike Unity's; time and speed are only stored.
	/// </summary>
	public interface IPlayable
	{
		PlayableHandle GetHandle();
	}

	public sealed class PlayableHandle
	{
		public double time;
		public double speed = 1d;
	}

	public struct Playable : IPlayable
	{
		private PlayableHandle m_Handle;

		public static Playable Create() { return new Playable { m_Handle = new PlayableHandle() }; }

		public PlayableHandle GetHandle() { return m_Handle; }
	}

	public static class PlayableExtensions
	{
		public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable { playable.GetHandle().time = value; }
		public static double GetTime<U>(this U playable) where U : struct, IPlayable { return playable.GetHandle().time; }
		public static void SetSpeed<U>(this U playable, double value) where U : struct, IPlayable { playable.GetHandle().speed = value; }
		public static double GetSpeed<U>(this U playable) where U : struct, IPlayable { return playable.GetHandle().speed; }
	}
}
