using System;

namespace ALBELOR.AV.Animation
{
	/// <summary>
	/// Marks a member that type checks of an element tree leave out.
	/// </summary>
	public class IgnoreInTypeCheckAttribute : Attribute
	{
	}
}
