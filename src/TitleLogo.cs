using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Allows for setting the wall color of the label on the title. We need a shader specific material so turning it into an unity object
/// </summary>
public class TitleLogo : MonoBehaviour
{
	public Text TitleText;

	public void SetColor (Color color)
	{
		// A new Material is made per call so this title's colours do not change other Text using
		// the shared shader material.
		this.TitleText.material = new Material(ResourceCache.Inst.LoadShaderMaterial("UI-PsychFont-Outline-Shadow"));
		this.TitleText.material.SetColor(ResourceCache.ShaderPropertyShadowColor, new Color(1f, 1f, 1f, 0.6f));
		this.TitleText.material.SetColor(ResourceCache.ShaderPropertyOutlineColor, color);

	}
}
