/*
 * Applies the player's saved look choices from ObscuredPrefs to scene objects, lights, cameras, UI
 * images and shared materials when the scene loads. The day/night mode decides which objects and
 * lights are active, how cameras clear, the ambient colour and which shaders tahtaMat and
 * coinMaterial use. The coin texture and its gloss are then loaded from Resources by saved name.
 * In scenes other than build index 3, the local flag and the opponent flag are set from the saved
 * flag choice.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class OwnedItemsInit : MonoBehaviour
{
	public Material coinMaterial;
	
	public Material localFlagMaterial;
	public Image localFlagImage;
	public Image localVsFlag;

	public Material opponentFlagMaterial;
	public Image opponentFlagImage;
	public Image opponentVsFlag;

	public Material localCrossSign;
	public Material opponentCrossSign;
	
	public GameObject isikDirekler;
	public Material dayTimeMat;
	public GameObject nightTimeGo;

	public GameObject dayLight;
	public GameObject nightLight;

	public Material tahtaMat;
	public Texture tahtaAlbedo;
	public Texture tahtaGloss;
	public Texture tahtaDetail;

	void Awake () 
	{
		//Day Night Mode
		string currentDayNight = ObscuredPrefs.GetString ("CurrentDayNightMode");

		Camera[] allCameras = Camera.allCameras;

		// Daytime is the default when nothing has been saved yet.
		if (string.IsNullOrEmpty (currentDayNight) || currentDayNight.Equals ("Daytime")) {
			isikDirekler.SetActive (false);
			nightTimeGo.SetActive (false);

			foreach (var camera in allCameras) {
				// Skybox clearing pairs with the day skybox set below; at night cameras clear to a
				// plain colour, so no skybox is drawn.
				camera.clearFlags = CameraClearFlags.Skybox;
			}

			RenderSettings.skybox = dayTimeMat;
			RenderSettings.ambientLight = new Color (0.5f, 0.5f, 0.5f, 1);

			nightLight.SetActive (false);
			dayLight.SetActive (true);

			// Shader.Find returns only shaders included in the build, and these are shared
			// material references, so the change applies to every renderer using them.
			tahtaMat.shader = Shader.Find ("Mobile/SpecularDetail (1Directional2ETC)");
			tahtaMat.SetFloat ("_Shininess", 0.458f);
			tahtaMat.SetTexture ("_MainTex", tahtaAlbedo);
			tahtaMat.SetTexture ("_Gloss", tahtaGloss);
			tahtaMat.SetTexture ("_Detail", tahtaDetail);

			coinMaterial.shader = Shader.Find ("Mobile/Specular (1Directional)");
			coinMaterial.SetFloat ("_Shininess", 0.68f);
		} else {
			isikDirekler.SetActive (true);
			nightTimeGo.SetActive (true);

			foreach (var camera in allCameras) {
				camera.clearFlags = CameraClearFlags.Color;
			}

			RenderSettings.ambientLight = new Color (0.153f, 0.153f, 0.153f, 1);

			nightLight.SetActive (true);
			dayLight.SetActive (false);

			// The night shader is given only the main and detail textures; gloss and shininess are
			// left unset.
			tahtaMat.shader = Shader.Find ("Mobile/DiffuseDetail (1PointLight)");
			tahtaMat.SetTexture ("_MainTex", tahtaAlbedo);
			tahtaMat.SetTexture ("_Detail", tahtaDetail);

			coinMaterial.shader = Shader.Find ("Mobile/CoinNightSpecular");
			coinMaterial.SetFloat ("_Shininess", 0.725f);
			coinMaterial.SetColor ("_SpecColor", new Color (0.196f, 0.196f, 0.196f, 1));
		}
			
		//Coin Texture
		string currentCoinTexture = ObscuredPrefs.GetString ("CurrentCoinTexture");

		if (string.IsNullOrEmpty (currentCoinTexture)) {
			// With no saved choice, this loads CoinTextures/WB and CoinTextures/WB-Gloss.
			currentCoinTexture = "WB";
		}

		Texture coinTexture = Resources.Load<Texture> ("CoinTextures/" + currentCoinTexture);
		coinMaterial.SetTexture ("_MainTex", coinTexture);

		Texture coinGloss = Resources.Load<Texture> ("CoinTextures/" + currentCoinTexture + "-Gloss");
		coinMaterial.SetTexture ("_Gloss", coinGloss);

		// Scene build index 3 gets only the day/night and coin setup; its flag fields are not
		// touched.
		if (Application.loadedLevel != 3) {
			//Local Flag Texture
			string currentFlagTexture = ObscuredPrefs.GetString ("CurrentFlagTexture");

			if (string.IsNullOrEmpty (currentFlagTexture)) {
				currentFlagTexture = "WBR";
			}

			Texture flagTexture = Resources.Load<Texture> ("FlagTextures/" + currentFlagTexture);
			localFlagMaterial.SetTexture ("_MainTex", flagTexture);
			localCrossSign.SetTexture ("_MainTex", flagTexture);

			Sprite flagSprite = Resources.Load<Sprite> ("FlagTextures/" + currentFlagTexture + "-FLAG");
			localFlagImage.sprite = flagSprite;
			localVsFlag.sprite = flagSprite;

			//Opponent Flag Texture
			currentFlagTexture = currentFlagTexture.Equals ("WBB") ? "WBR" : "WBB";
			flagTexture = Resources.Load<Texture> ("FlagTextures/" + currentFlagTexture);
			opponentFlagMaterial.SetTexture ("_MainTex", flagTexture);
			opponentCrossSign.SetTexture ("_MainTex", flagTexture);

			flagSprite = Resources.Load<Sprite> ("FlagTextures/" + currentFlagTexture + "-FLAG");
			opponentFlagImage.sprite = flagSprite;
			opponentVsFlag.sprite = flagSprite;
		}
	}
}
