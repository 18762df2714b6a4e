/*
 * Shows the player's level in a label and keeps it current: Start subscribes PlayerLevelUpdated to
 * the injected level source and OnDestroy removes the same handler, so every change rewrites the
 * label as a plain decimal number.
 */
using System;
using UnityEngine;
using Svelto.IoC;
public sealed class HUDPlayerLevelUpdater : MonoBehaviour
{
    public UILabel playerLevelValueLabel;
    private IPlayerLevel _playerLevel;
    [Inject]
    public IPlayerLevel playerLevel
    {
        private get
        {
            return this._playerLevel;
        }
        set
        {
            this._playerLevel = value;
        }
    }
    private void Start()
    {
        this.playerLevel.OnPlayerLevelChanged(new Action<uint>(this.PlayerLevelUpdated));
    }
    private void OnDestroy()
    {
        this.playerLevel.UnregisterOnPlayerLevelChanged(new Action<uint>(this.PlayerLevelUpdated));
    }
    private void PlayerLevelUpdated(uint level)
    {
        this.playerLevelValueLabel.text = level.ToString();
    }
}
