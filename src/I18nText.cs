/*
 * A Text whose content always comes from GameLocalization by the serialized id; assigning text is
 * ignored with a warning. While enabled it listens for language changes and marks itself dirty, so
 * the next rebuild reads the new translation.
 */
using UnityEngine;
using UnityEngine.UI;

public class I18nText : Text {
	[SerializeField]
	string _i18nTextId = string.Empty;

	override public string text
	{
		get {
			return GameLocalization.GetString(_i18nTextId);
		}
		set {
			Debug.LogWarningFormat(this, "I18nText '{0}' cannot be set, stop trying to!", name);
		}
	}

	public override float preferredWidth {
		get {
			var settings = GetGenerationSettings (Vector2.zero);
			return cachedTextGeneratorForLayout.GetPreferredWidth(text, settings) / pixelsPerUnit;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// Removing before adding keeps a single subscription however often OnEnable runs.
		GameLocalization.onLanguageChanged -= HandleLanguageChanged;
		GameLocalization.onLanguageChanged += HandleLanguageChanged;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		GameLocalization.onLanguageChanged -= HandleLanguageChanged;
	}

	void HandleLanguageChanged()
	{
		SetAllDirty();
	}
}
