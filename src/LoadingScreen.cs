using UnityEngine;

public class LoadingScreen : MonoBehaviour {

	private static LoadingScreen instance;
	public static LoadingScreen Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject();
				go.name = "LoadingScreen";

				instance = go.AddComponent<LoadingScreen>();
			}
			return instance;
		}
	}

	void Awake ()
	{
		DontDestroyOnLoad(gameObject);
	}

	// Callers may be paused (Time.timeScale 0), so the scene is loaded at once, not after a wait
	public void Load (string sceneName)
	{
		Application.LoadLevel (sceneName);
	}
}
