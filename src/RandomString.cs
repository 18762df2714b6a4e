/*
 * On Start, picks one entry of randomStrings at random and shows its localized text in this
 * object's UILabel. Nothing changes if there is no label or no entry.
 */
using UnityEngine;
using Svelto.ServiceLayer;
using Svelto.ECS;
using Svelto.Context;

public class RandomString : MonoBehaviour 
{
	public string[] randomStrings;

	UILabel label;

	private void Start()
	{
		int randomInt = Random.Range(0, randomStrings.Length);

		label = GetComponent<UILabel>();
		if (label != null && randomStrings.Length > 0)
			label.text = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(randomStrings[randomInt]);
	}
}
