using Game.DB.Schema;

/// <summary>
/// One string of the Localization table; its string form is its text.
/// </summary>
public class LocalizationTemplate
{
	public string RowName { get; private set; }
	public string Text { get; private set; }

	public LocalizationTemplate(LocalizationSD sd)
	{
		RowName = sd.RowName;
		Text = sd.Text;
	}

	public override string ToString()
	{
		return Text;
	}
}
