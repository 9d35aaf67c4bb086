using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Allows for setting the wall color of the label on the title. We need a shader specific material so turning it into an unity object
/// </summary>
public class TitleLogo : MonoBehaviour
{
	public Text TitleText;

	private Material TitleMaterial;

	public void SetColor (Color color)
	{
		// The title's own Material, made on the first call, keeps its colours from changing other
		// Text using the shared shader material.
		if (this.TitleMaterial == null)
		{
			this.TitleMaterial = new Material(ResourceCache.Inst.LoadShaderMaterial("UI-PsychFont-Outline-Shadow"));
		}
		this.TitleText.material = this.TitleMaterial;
		this.TitleText.material.SetColor(ResourceCache.ShaderPropertyShadowColor, new Color(1f, 1f, 1f, 0.6f));
		this.TitleText.material.SetColor(ResourceCache.ShaderPropertyOutlineColor, color);

	}
}
