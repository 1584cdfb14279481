using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh run for each test: the engine reset, the example's scenes registered, the plug-ins and the game's
/// static state as at launch. Input goes through the example's commands, as a player's would.
/// </summary>
public abstract class GameTest : IDisposable {
	
	/// <summary>What the game and the plug-ins printed.</summary>
	protected readonly StringWriter Output = new StringWriter();
	
	protected GameTest () {
		Host.Reset();
		Host.Out = Output;
		Scenes.RegisterAll();
		Billing.Reset();
		GooglePlayDownloader.ExpansionPath = null;
		CurrentState.DinoName = "";
		CurrentState.PuzzleDifficolta = default(Puzzle.DifficoltaEnum);
		ActionButton.LastSpriteNamePressed = null;
		FollowCamMoveWithGyro.gyroBool = false;
		Shell.life = 2;
		StaticGlobals.indiceDino = -1;
		StaticGlobals.indiceTerreno = -1;
		Puzzle.Instance = null;
		SetStatic(typeof(JoystickControl), "lastDelta", Vector2.zero);
		SetStatic(typeof(JoystickControl), "lastDeltaVertical", 0f);
	}
	
	public virtual void Dispose () {
		Host.Reset();
		Host.Out = Console.Out;
	}
	
	static void SetStatic (Type type, string field, object value) {
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}
	
	protected static void Load (string scene) {
		Application.LoadLevel(scene);
		Host.Step();
	}
	
	protected static void Tap (float x, float y) {
		Run("tap", x, y);
	}
	
	protected static void Drag (float x1, float y1, float x2, float y2, int frames = 10) {
		Run("drag", x1, y1, x2, y2, frames);
	}
	
	protected static void Key (string name) {
		Run("key " + name);
	}
	
	protected static void Wait (float seconds) {
		Run("wait", seconds);
	}
	
	protected static GameObject Find (string name) {
		return GameObject.Find(name);
	}
	
	protected static string Screen () {
		return Commands.Screen();
	}
	
	static void Run (string command, params object[] args) {
		foreach (object a in args) {
			command += " " + Convert.ToString(a, CultureInfo.InvariantCulture);
		}
		Assert.True(Commands.Run(command), command);
	}
}
