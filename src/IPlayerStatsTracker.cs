/*
 * Contract exposing separate listener registrations for score, name and range updates, plus a
 * request for a range between a start and an end.
 */
#region Using Directives

using System;

#endregion


internal interface IPlayerStatsTracker
{
	void AddScoreListener(Action<int> listener);
	void RemoveScoreListener(Action<int> listener);
	void AddNameListener(Action<int, string> listener);
	void RemoveNameListener(Action<int, string> listener);
	void AddRangeListener(Action<int, int> listener);
	void RemoveRangeListener(Action<int, int> listener);
	void RequestRange(int start, int end);
}
