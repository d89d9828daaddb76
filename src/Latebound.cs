using System;
using System.Globalization;
using System.Reflection;

namespace ALBELOR.Sys
{
	public static class Latebound
	{
		const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>
		/// Sets the instance field or property of that name, public or not, on the target or one
		/// of its base types, converting the value to the member's type.
		/// </summary>
		public static void SetValue(object target, string name, object value)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, MemberFlags);

				if (field != null)
				{
					field.SetValue(target, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
					return;
				}

				PropertyInfo property = type.GetProperty(name, MemberFlags);

				if (property != null)
				{
					property.SetValue(target, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
					return;
				}
			}

			throw new MissingMemberException(target.GetType().FullName, name);
		}
	}
}
