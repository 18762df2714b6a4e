/*
 * Sorts each lobby player into the local team list or the enemy team list. Each entry is coloured
 * by whether the injected presence service holds a label for that player's display name.
 */
namespace Simulation
{
	using Svelto.IoC;

	public sealed class LobbyPlayerListViewSimulationPit : LobbyPlayerListView
	{
		[Inject]
		internal ActionBridge PresenceService
		{
			private get
			{
				return _presenceService;
			}

			set
			{
				_presenceService = value;
			}
		}
		// Backing field For PresenceService
		private ActionBridge _presenceService;

		/// <summary>
		/// There are three cases: the local player, a teammate by rank, or an enemy. Each picks its
		/// own present or absent colour, and the colour is keyed by GetDisplayName.
		/// </summary>
		internal override void UpdatePlayerSlot(RobotSaveData player, int readyCount, int notReadyCount)
		{
			bool isMe = IsMe(player.GetDisplayName());
			bool isTeam = IsMyTeam(player.Rank);

			string displayName = PlayerNameFormatter.GetHyphenDisplayName(player.Name);

			if (isMe) // Always add local player first on list
			{
				// The local player is listed under the raw Name, while the others get the
				// hyphenated display name.
				myTeam.AddItem(player, player.Name, readyCount, notReadyCount);

				if (PresenceService.ContainsLabel(player.GetDisplayName()))
				{
					myTeam.SetPlayerColour(player.GetDisplayName(), mePresentColour, player.GetLocked(), isMe);
				}
				else
				{
					myTeam.SetPlayerColour(player.GetDisplayName(), meAbsentColour, player.GetLocked(), isMe);
				}
			}
			else if (isTeam)
			{
				myTeam.AddItem(player, displayName, readyCount, notReadyCount);

				if (PresenceService.ContainsLabel(player.GetDisplayName()))
				{
					myTeam.SetPlayerColour(player.GetDisplayName(), teamPresentColour, player.GetLocked(), isMe);
				}
				else
				{
					myTeam.SetPlayerColour(player.GetDisplayName(), teamAbsentColour, player.GetLocked(), isMe);
				}
			}
			else
			{
				enemyTeam.AddItem(player, displayName, readyCount, notReadyCount);

				if (PresenceService.ContainsLabel(player.GetDisplayName()))
				{
					enemyTeam.SetPlayerColour(player.GetDisplayName(), enemyPresentColour, player.GetLocked(), isMe);
				}
				else
				{
					enemyTeam.SetPlayerColour(player.GetDisplayName(), enemyAbsentColour, player.GetLocked(), isMe);
				}
			}
		}

		/// <summary>
		/// This override is empty, so this view makes no premium summary change.
		/// </summary>
		protected override void UpdatePremiumSummaryPanel(bool isPremium)
		{
		}
	}
}
