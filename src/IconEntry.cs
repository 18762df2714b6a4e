/*
 * Stores an id, name, description and Unity texture for one icon entry. The constructor routes
 * each value through its setter, and each field can be read or replaced afterwards through the
 * matching get and set methods.
 */
using UnityEngine;

/// <summary>
/// Holds an id, a name, a description and an icon.
/// </summary>
internal sealed class IconEntry {

	private uint id;
	private string name;

	private string description;
	
	private Texture2D icon;

	public IconEntry(uint aId, string aName, string aDescription, Texture2D aIcon)
	{
		SetId(aId);
		SetName(aName);
		SetDescription(aDescription);
		SetIcon(aIcon);
	}

	public uint GetId()
	{
		return id;
	}
	
	public void SetId(uint aId)
	{
		id = aId;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string aName)
	{
		name = aName;
	}

	public string GetDescription()
	{
		return description;
	}

	public void SetDescription(string aDescription)
	{
		description = aDescription;
	}
	
	public Texture2D GetIcon()
	{
		return icon;
	}
	public void SetIcon(Texture2D aIcon)
	{
		icon = aIcon;
	}
}
