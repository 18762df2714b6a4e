/*
 * Plain holder for a list of PremiumOffer items.
 */
using System.Collections.Generic;

internal sealed class MissionData
{
	public List<PremiumOffer> Items;
}
