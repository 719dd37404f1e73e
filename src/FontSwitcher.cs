/*
 * Swaps the font of a TextMesh or UI Text to match the selected language, at start and on each
 * language change, and drops the event subscription when destroyed.
 */
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FontSwitcher : MonoBehaviour
{
	#region Properties
	private LocalizationManager localizationManager;
	public List<Font> fontsForLanguages;
	private Text uiText;
	private TextMesh textMesh;
	#endregion
	
	#region Interface Methodes
	public void Awake()
	{
		uiText = this.GetComponent<Text>();
		textMesh = this.GetComponent<TextMesh>();
	}
	#endregion
	
	#region Interface Methodes
	private void Start()
	{
		LanguageManager languageManager = LanguageManager.Instance;
		localizationManager = FindObjectOfType<LocalizationManager>();
		languageManager.OnChangeLanguage += UpdateFont;
		UpdateFont(languageManager);
	}
	#endregion
	
	#region Interface Method
	private void UpdateFont(LanguageManager languageManager)
	{
		if(textMesh)
		{
			// fontsForLanguages is indexed by the selected language number, so it needs one font
			// per language in that order; a TextMesh also gets the font's material so its renderer
			// draws that font.
			Font font = fontsForLanguages[localizationManager.GetSelectedLanguageNumber()];
			this.textMesh.GetComponent<Renderer>().material = font.material;
			this.textMesh.font = font;
		}
		else if (uiText)
		{
			this.uiText.font = fontsForLanguages[localizationManager.GetSelectedLanguageNumber()];
		}
	}

	private void OnDestroy()
	{
		if (LanguageManager.HasInstance)
		{
			LanguageManager.Instance.OnChangeLanguage -= UpdateFont;
		}
	}
	#endregion
}
