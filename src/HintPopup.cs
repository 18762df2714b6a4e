/*
 * Base for tooltip popups over cube parts; both helpers are protected and meant for subclasses.
 * FillInCubeHintInfo writes the name, description and sprite, plus two parallel stat columns with
 * one line per stat, so title rows line up with value rows. PositionPopup puts an arrow at the
 * cursor and places the panel beside it, choosing the side by screen quadrant. A null type leaves
 * every label unchanged.
 */
using UnityEngine; 
using System.Text; 

public abstract class HintPopup : MonoBehaviour
{
	public UILabel title;
	public UILabel description;
	public UILabel statTitles;
	public UILabel statValues;
	public UISprite cubeSprite;

	public UIPanel panel;
	public UIPanel arrowPanel;

	public UISprite border;

	public Vector2 panelOffsetBelow;
	public Vector2 panelOffsetAbove;

	protected virtual void Start()
	{
	}

	protected void FillInCubeHintInfo(CubeTypeData cubeTypeData)
	{
		if (cubeTypeData != null)
		{
			PersistentCubeData cubeData = cubeTypeData.cubeData;
			title.text = cubeTypeData.name;
			
			StringBuilder stringBuilderTitles = new StringBuilder();
			StringBuilder stringBuilderValues = new StringBuilder();

			AddStat(LocalizedStringTable<LocalizationTable>.GetInstance().Localize( "Item_Health" ), cubeData.health.ToString(), ref stringBuilderTitles, ref stringBuilderValues);

			// Shields get a row only when above zero, so parts without shields show no empty line.
			if (cubeData.shields > 0)
			{	
				AddStat(LocalizedStringTable<LocalizationTable>.GetInstance().Localize("Item_Shields"), cubeData.shields.ToString(), ref stringBuilderTitles, ref stringBuilderValues);
			}

			// The unit is a space plus the singular word when cpuRating is exactly 1, and the
			// plural word otherwise; a cpuRating of 3 shows "3" followed by the plural.
			AddStat(LocalizedStringTable<LocalizationTable>.GetInstance().Localize("Item_CPU_Load"),
				cubeData.cpuRating.ToString(),
				ref stringBuilderTitles, ref stringBuilderValues,
				" " + 
				(cubeData.cpuRating == 1 ? 
					LocalizedStringTable<LocalizationTable>.GetInstance().Localize("Item_CPU") :
					LocalizedStringTable<LocalizationTable>.GetInstance().Localize("Item_CPUs")));
			
			// "0.#" keeps at most one decimal, so 12.34 shows as 12.3 and 12.0 as 12.
			AddStat(LocalizedStringTable<LocalizationTable>.GetInstance().Localize("Item_Robot_Rating"), cubeData.robotRating.ToString("0.#"), ref stringBuilderTitles, ref stringBuilderValues);

			AddStat(LocalizedStringTable<LocalizationTable>.GetInstance().Localize("Item_Heal_Rate"), cubeData.healRate.ToString(StringResolver.ResolveString(85298039)), ref stringBuilderTitles, ref stringBuilderValues);

			CubeInstance instance = cubeTypeData.prefab.GetComponent<CubeInstance>();
			// Mass comes from the prefab's CubeInstance, not from the cube data; 2.54 formatted
			// with "0.0" plus "kg" shows 2.5kg.
			AddStat(LocalizedStringTable<LocalizationTable>.GetInstance().Localize("Item_Mass"), instance.DisplayedMass.ToString("0.0"), ref stringBuilderTitles, ref stringBuilderValues, "kg");

			if (cubeData.displayStats != null && cubeData.displayStats.Count > 0)
			{
				foreach(var displayStat in cubeData.displayStats)
				{
                    // Extra stats use their localized key in upper case as the title and are
                    // appended after the fixed rows, in the order the collection enumerates them.
                    AddStat(LocalizedStringTable<LocalizationTable>.GetInstance().Localize(displayStat.Key).ToUpperInvariant(), displayStat.Value.ToString(), ref stringBuilderTitles, ref stringBuilderValues);
				}
			}
			
			if (!string.IsNullOrEmpty(cubeData.description))
			{
				description.text = cubeData.description;
			}
			else
			{
				description.text = StringResolver.ResolveString(85297932);
			}
			
			statTitles.text = stringBuilderTitles.ToString();
			statValues.text = stringBuilderValues.ToString();
			
			cubeSprite.spriteName = cubeTypeData.cubeData.localiseSprite ? Localization.Get(cubeTypeData.spriteName) : cubeTypeData.spriteName;
		}
	}

	/// <summary>
	/// Clears only the stat columns; the title, description and sprite keep their last values.
	/// </summary>
	protected void ClearCubeHintInfo()
	{
		statTitles.text = string.Empty;
		statValues.text = string.Empty;
	}

	/// <summary>
	/// Each call adds exactly one line to both builders, keeping row n of the titles beside row n
	/// of the values; "Health" with "500" adds "Health:" and "500".
	/// </summary>
	protected void AddStat(string title, string value, ref StringBuilder stringBuilderTitles, ref StringBuilder stringBuilderValues, string unit = null)
	{
		stringBuilderTitles.AppendLine(title + ":");

		if (unit == null)
		{
			stringBuilderValues.AppendLine(value);
		}
		else
		{
			stringBuilderValues.AppendLine(value + unit);
		}
	}

	protected void PositionPopup()
	{
		// Converts the cursor to coordinates centred on the screen: on a 1920 by 1080 screen, a
		// cursor at (300, 200) becomes (-660, -340). The arrow keeps its own z.
		Vector3 mousePosition = new Vector3(Input.mousePosition.x - (Screen.width / 2), Input.mousePosition.y - (Screen.height / 2), arrowPanel.transform.localPosition.z);
		arrowPanel.transform.localPosition = mousePosition;

		//ABOVE
		if (Input.mousePosition.x <= Screen.width / 2 && Input.mousePosition.y <= Screen.height / 2)
		{
			// The four conditions cover every cursor position exactly once, and Screen.width / 2
			// is integer division. In the lower half the arrow turns 180 degrees and the panel
			// sits above the cursor by the border height plus the offset. In the upper half it
			// sits below by panelOffsetBelow.y. On the right half the x offset is negated.
			arrowPanel.transform.localEulerAngles = new Vector3(0, 0, 180);
			panel.transform.localPosition = mousePosition + new Vector3(panelOffsetAbove.x, border.height + panelOffsetAbove.y, 0);
		}
		if (Input.mousePosition.x > Screen.width / 2 && Input.mousePosition.y <= Screen.height / 2)
		{
			arrowPanel.transform.localEulerAngles = new Vector3(0, 0, 180);
			panel.transform.localPosition = mousePosition + new Vector3(-panelOffsetAbove.x, border.height + panelOffsetAbove.y, 0);
		}

		//BELOW
		if (Input.mousePosition.x <= Screen.width / 2 && Input.mousePosition.y > Screen.height / 2)
		{
			arrowPanel.transform.localEulerAngles = new Vector3(0, 0, 0);

			panel.transform.localPosition = mousePosition + new Vector3(panelOffsetBelow.x, -panelOffsetBelow.y, 0);
		}
		if (Input.mousePosition.x > Screen.width / 2 && Input.mousePosition.y > Screen.height / 2)
		{
			arrowPanel.transform.localEulerAngles = new Vector3(0, 0, 0);

			panel.transform.localPosition = mousePosition + new Vector3(-panelOffsetBelow.x, -panelOffsetBelow.y, 0);
		}
	}
}
