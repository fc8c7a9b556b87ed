// The start: plays Unity's part. It registers the scene builder, loads the first scene, runs frames
// at a fixed step until the splash has faded into the main menu and the menu has settled, prints
// what the menu shows, then quits as Unity quits so the session is kept.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static int Main()
	{
		Host.sceneBuilder = Scenes.Build;
		Host.LoadScene("Splash");
		for (int frame = 0; frame < 600 && Application.loadedLevelName != "MainMenu"; frame++) Host.Frame(1f / 30f);
		Host.Run(2f, 1f / 30f);

		UIManager ui = UIManager.Instance;
		int stars = Enumerable.Range(0, 5).Count(i => ui.starContainer.GetChild(i).GetComponent<Image>().color.a == 1f);
		Console.WriteLine("Scene: " + Application.loadedLevelName);
		Console.WriteLine("Coins: " + ui.coinText.text);
		Console.WriteLine("Score: " + ui.scoreText.text);
		Console.WriteLine("Stars: " + stars);
		Console.WriteLine("Language: " + ui.languageText.text);
		Console.WriteLine("Sign-in button: " + ui.loginText.text);
		Console.WriteLine("Watch and earn: " + ui.watchAndEarnText.text);

		Host.ApplicationQuit();
		return 0;
	}
}
