namespace ALBELOR.AV.Animation
{
	/// <summary>
	/// The values that "${name}" placeholders are replaced with; null for a name it does not map.
	/// </summary>
	public interface IPropertyMap
	{
		string this[string name] { get; }
	}
}
