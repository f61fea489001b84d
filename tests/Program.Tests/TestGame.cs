// Test helper: starts the game as the program does, in a data folder of the test's own, driven by typed commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
	public static string DataDir;
	public static StringWriter Output;

	/// <summary>
	/// A new start of the program: in a fresh data folder, or in the last one (a restart) when fresh is false.
	/// </summary>
	public static Commands Start(bool fresh = true)
	{
		if (fresh)
		{
			DataDir = Directory.CreateTempSubdirectory("game-test-").FullName;
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		}
		EngineHost.Reset();
		// Statics outlive the app in one test process: the singletons and static events (the game's and the plug-ins') start empty on a real start.
		foreach (Type type in typeof(SoundManager).Assembly.GetTypes().Concat(typeof(AndroidToast).Assembly.GetTypes()))
		{
			if (type.ContainsGenericParameters)
				continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!field.IsLiteral && !field.IsInitOnly && (typeof(Delegate).IsAssignableFrom(field.FieldType) || typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType)))
					field.SetValue(null, null);
			}
		}
		typeof(InAppPurchaseManager).GetField("ListnersAdded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		Output = new StringWriter();
		Commands commands = new Commands(Output);
		Game.Register();
		// The start draws at random too (the music, the daily quests): from one seed, so a run repeats.
		UnityEngine.Random.InitState(0);
		Game.Start();
		return commands;
	}
}
