/*
 * Plain holder for a list of RecordEntry items.
 */
using Mothership;
using System.Collections.Generic;

internal sealed class SaleItemList
{
	public List<RecordEntry> Items;
}
