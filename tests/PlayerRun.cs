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

	public void Dispose()
	{
		if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
	}
}
