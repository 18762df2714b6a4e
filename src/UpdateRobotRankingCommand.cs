/*
 * Executing this command makes the injected advancement controller recalculate its ranking.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class UpdateRobotRankingCommand : ICommand
{
	private IAdvancementController target;

	/// <summary>
	/// Must be injected before Execute, which dereferences it.
	/// </summary>
	[Inject]
	internal IAdvancementController Target
	{
		private get
		{
			return target;
		}
		set
		{
			target = value;
		}
	}

	public void Execute()
	{
		Target.RecalculateRanking();
	}
}
