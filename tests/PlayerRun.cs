/*
 * Each instance is one run of the program for a test. Boot makes a fresh folder under the temp
 * path and starts Host there, with its output written into a StringWriter. Do passes commands to
 * Host in order, Output reads what was written, and Dispose deletes the folder.
 */
using System;
using System.IO;
using Player;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the program as Player does: same scene table, same typed commands.</summary>
public sealed class PlayerRun : IDisposable
{
	private readonly StringWriter m_Output = new StringWriter();

	public string DataPath { get; } = Path.Combine(Path.GetTempPath(), "pf-test-" + Guid.NewGuid().ToString("N"));

	public string Output { get { return m_Output.ToString(); } }

	public PlayerRun Boot(string scene = SceneTable.FirstScene)
	{
		Directory.CreateDirectory(DataPath);
		Host.Boot(scene, DataPath, m_Output);
		return this;
	}

	public PlayerRun Do(params string[] commands)
	{
		foreach (string command in commands) Host.Execute(command);
		return this;
	}

	/// <summary>A value the code keeps in a field of its own (any access).</summary>
	public static T Field<T>(object target, string name)
	{
		for (var type = target.GetType(); type != null; type = type.BaseType)
		{
			// DeclaredOnly finds only fields the type itself declares, so the loop climbs the base
			// types to reach inherited private fields; if no level has the field,
			// ArgumentException is thrown with the name.
			var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			if (field != null) return (T)field.GetValue(target);
		}
		throw new ArgumentException(name);
	}

	public void Dispose()
	{
		if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
	}
}
