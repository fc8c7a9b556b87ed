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

		if (string.IsNullOrEmpty (currentDayNight) || currentDayNight.Equals ("Daytime")) {
			isikDirekler.SetActive (false);
			nightTimeGo.SetActive (false);

			foreach (var camera in allCameras) {
				camera.clearFlags = CameraClearFlags.Skybox;
			}

			RenderSettings.skybox = dayTimeMat;
			RenderSettings.ambientLight = new Color (0.5f, 0.5f, 0.5f, 1);

			nightLight.SetActive (false);
			dayLight.SetActive (true);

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
			currentCoinTexture = "WB";
		}

		Texture coinTexture = Resources.Load<Texture> ("CoinTextures/" + currentCoinTexture);
		coinMaterial.SetTexture ("_MainTex", coinTexture);

		Texture coinGloss = Resources.Load<Texture> ("CoinTextures/" + currentCoinTexture + "-Gloss");
		coinMaterial.SetTexture ("_Gloss", coinGloss);

		if (Application.loadedLevel != 3) {
			//Local Flag Texture
			string localCurrentFlagTexture = ObscuredPrefs.GetString ("CurrentFlagTexture");

			if (string.IsNullOrEmpty (localCurrentFlagTexture)) {
				localCurrentFlagTexture = "WBR";
			}

			Texture localFlagTexture = Resources.Load<Texture> ("FlagTextures/" + localCurrentFlagTexture);
			localFlagMaterial.SetTexture ("_MainTex", localFlagTexture);
			localCrossSign.SetTexture ("_MainTex", localFlagTexture);

			Sprite localFlagSprite = Resources.Load<Sprite> ("FlagTextures/" + localCurrentFlagTexture + "-FLAG");
			localFlagImage.sprite = localFlagSprite;
			localVsFlag.sprite = localFlagSprite;

			//Opponent Flag Texture
			localCurrentFlagTexture = localCurrentFlagTexture.Equals ("WBB") ? "WBR" : "WBB";
			localFlagTexture = Resources.Load<Texture> ("FlagTextures/" + localCurrentFlagTexture);
			opponentFlagMaterial.SetTexture ("_MainTex", localFlagTexture);
			opponentCrossSign.SetTexture ("_MainTex", localFlagTexture);

			localFlagSprite = Resources.Load<Sprite> ("FlagTextures/" + localCurrentFlagTexture + "-FLAG");
			opponentFlagImage.sprite = localFlagSprite;
			opponentVsFlag.sprite = localFlagSprite;
		}
	}
}
