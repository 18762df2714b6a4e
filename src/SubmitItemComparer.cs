/*
 * Orders submit items with GA_Event items first and, within each group, newer AddTime first.
 */
using System;
using System.Collections.Generic;

internal sealed class SubmitItemComparer : IComparer<GA_Submit.Item> 
{
	public int Compare( GA_Submit.Item a, GA_Submit.Item b ) 
	{
		if (a.Type != GA_Submit.CategoryType.GA_Event && b.Type == GA_Submit.CategoryType.GA_Event) {
			return 1;
		} else if (b.Type != GA_Submit.CategoryType.GA_Event && a.Type == GA_Submit.CategoryType.GA_Event) {
			return -1;
		}
		
		float time_a = a.AddTime;
		float time_b = b.AddTime;

		// Example: AddTime 5 against 3 returns -1, placing the item with 5 first, and equal times
		// return 0.
		if (time_a<time_b) {
			return 1;
		} else if (time_a==time_b) {
			return 0;
		} else {
			return -1;
		}
	}
}
