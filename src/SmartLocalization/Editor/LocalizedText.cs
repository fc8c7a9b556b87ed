/*
 * Keeps a UI Text showing the localized string for localizedKey. On Start it subscribes to the
 * language manager's change event and fills the text at once, and every later language change
 * rewrites it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
	[RequireComponent(typeof(Text))]
	public class LocalizedText : MonoBehaviour {
		private Text textObject;
		public string localizedKey = "INSERT_KEY_HERE";
		private void Start() {
			this.textObject = base.GetComponent<Text>();
			LanguageManager instance = LanguageManager.Instance;
			instance.OnChangeLanguage += new ChangeLanguageEventHandler(this.OnChangeLanguage);
			this.OnChangeLanguage(instance);
		}
		private void OnDestroy() {
			if(LanguageManager.HasInstance) {
				// HasInstance is checked first so teardown does not go through Instance when no
				// manager exists; removing a fresh delegate works because delegates compare equal
				// by target and method.
				LanguageManager.Instance.OnChangeLanguage -= new ChangeLanguageEventHandler(this.OnChangeLanguage);
			}
		}
		private void OnChangeLanguage(LanguageManager thisLanguageManager) {
			this.textObject.text = LanguageManager.Instance.GetTextValue(this.localizedKey);
		}
	}
}
