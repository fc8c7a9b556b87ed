using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

// Every test starts from a clean world, clean saved data and the game's statics as at start-up.
public abstract class GameTest
{
	protected GameTest()
	{
		Host.DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
		Restart(true);
		Host.sceneBuilder = Scenes.Build;
	}

	// Starts the game's process anew, as between two runs: a clean world and the statics as at
	// start-up; the saved data is kept unless cleared.
	protected static void Restart(bool clearData = false)
	{
		Host.Reset(clearData);
		Type[] types = typeof(UIManager).Assembly.GetTypes().Where(t => !t.Name.Contains('<') && !t.IsGenericTypeDefinition).ToArray();
		foreach (Type type in types)
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, null);
		foreach (Type type in types.Where(t => t.TypeInitializer != null))
		{
			// Reflection will not run a static constructor twice: a direct call does.
			var init = new DynamicMethod("", null, Type.EmptyTypes, type.Module, true);
			ILGenerator il = init.GetILGenerator();
			il.Emit(OpCodes.Call, type.TypeInitializer);
			il.Emit(OpCodes.Ret);
			init.Invoke(null, null);
		}
		AudioListener.volume = 1f;
		// Nothing leaves this machine: the game's addresses point at a closed local port unless a test serves them.
		Host.urlRewrite = url => "http://127.0.0.1:9" + new Uri(url).PathAndQuery;
	}

	// Loads a scene as the game does (through a frame) and lets it settle for a few frames.
	protected static void Load(string scene, int frames = 3)
	{
		Host.LoadScene(scene);
		for (int i = 0; i < frames; i++) Host.Frame();
	}

	// Starts the game as a player does: the splash sets up Play Games and fades into the main menu.
	protected static void StartGame()
	{
		Load("Splash");
		for (int i = 0; i < 300 && Application.loadedLevelName != "MainMenu"; i++) Host.Frame();
		Host.Frame();
	}

	// A scene object on a layer, placed and scaled.
	protected static T Make<T>(string name, int layer, Vector3 pos, Vector3 scale) where T : Component
	{
		T c = Scenes.Make<T>(name);
		c.gameObject.layer = layer;
		c.transform.position = pos;
		c.transform.localScale = scale;
		return c;
	}

	protected static Touch Finger(TouchPhase phase, float x, float y, float dx = 0f, float dy = 0f, int taps = 1)
	{
		return new Touch { phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), tapCount = taps };
	}
}
