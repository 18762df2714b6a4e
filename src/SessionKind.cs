/*
 * Session kinds numbered from zero; Num equals five, the number of members before it.
 */
#region Using Directives


#endregion


internal enum SessionKind : int
{
	Mothership = 0,
	Simulation = 1,
	SimulationTeam = 2,
	Platoon = 3,
	Friend = 4,
	Num = 5,
}
