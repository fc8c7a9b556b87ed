// The start's part of Unity: builds the scenes the start reaches, Splash and MainMenu, with the
// objects their scripts look up; the engine stand-in's host part fills the other references.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
	public static void Build(string name)
	{
		if (name == "Splash") Splash();
		else if (name == "MainMenu") MainMenu();
	}

	public static T Make<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	static void Splash()
	{
		Make<SplashScreen>("SplashScreen").image = Make<Image>("SplashImage");
		// Both keep themselves across scene loads, so the first scene makes them once.
		Make<UnityAdsManager>("UnityAdsManager").rewardZoneID = "REWARD_ZONE_ID";
		Make<SocialManager>("SocialManager");
	}

	static void MainMenu()
	{
		Make<EventSystem>("EventSystem");
		Make<LanguageHandle>("LanguageHandle").languageList = new[] {
			new LanguageList { name = "en", image = new Sprite { name = "en" } },
			new LanguageList { name = "tr", image = new Sprite { name = "tr" } } };
		Make<InHouseAds>("InHouseAds");

		UIManager ui = Make<UIManager>("UIManager");
		ui.winCreateYourArea = Make<Animator>("winCreateYourArea");
		ui.winCreateYourArea.gameObject.AddComponent<CanvasGroup>();
		ui.pupEarnedCoin = Make<Animator>("pupEarnedCoin");
		Make<Text>("EarnedCoinText", ui.pupEarnedCoin.transform);
		ui.starContainer = new GameObject("Stars").transform;
		for (int i = 0; i < 5; i++) Make<Image>("Star" + i, ui.starContainer);
	}
}
