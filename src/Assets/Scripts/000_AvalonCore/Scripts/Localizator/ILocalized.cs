/// <summary>
/// AvalonLocalization.SwitchLanguage calls Localize on each component implementing this.
/// </summary>
public interface ILocalized
{
	void Localize();
}
