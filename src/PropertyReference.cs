using UnityEngine;
using System.Reflection;

/// <summary>
/// A field or property, by name, of a component.
/// </summary>
[System.Serializable]
public class PropertyReference
{
	public Component component;
	public string propertyName;

	public object Get()
	{
		FieldInfo field = component.GetType().GetField(propertyName);
		if (field != null)
		{
			return field.GetValue(component);
		}
		return component.GetType().GetProperty(propertyName).GetValue(component, null);
	}

	public void Set(object value)
	{
		FieldInfo field = component.GetType().GetField(propertyName);
		if (field != null)
		{
			field.SetValue(component, value);
			return;
		}
		component.GetType().GetProperty(propertyName).SetValue(component, value, null);
	}
}
