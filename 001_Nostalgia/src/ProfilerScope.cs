using System;

namespace Nostalgia
{
	/// <summary>
	/// Marks a named section for the profiler: <c>using (new ProfilerScope ("PutTile")) { ... }</c>.
	/// A player built without the profiler, as this one is, records nothing, so opening and
	/// closing the scope cost nothing and the section runs as written.
	/// </summary>
	public struct ProfilerScope : IDisposable
	{
		public ProfilerScope(string name)
		{
		}

		public void Dispose()
		{
		}
	}
}
