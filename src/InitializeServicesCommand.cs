/*
 * Command built with one ChatMessage that, on Execute, passes that same message to five injected
 * services in a fixed order: platoon notifier, chat controller, lobby state, room locator, then
 * pit mode availability.
 */
using UnityEngine;
using Svelto.Command;

internal sealed class InitializeServicesCommand : ICommand
{
    [Svelto.IoC.Inject] internal PlatoonStatusNotifier ProfileService { private get; set; }
    [Svelto.IoC.Inject] internal ChatController InventoryService { private get; set; }
    [Svelto.IoC.Inject] internal LobbyState SaveService { private get; set; }
    [Svelto.IoC.Inject] internal RoomLocator WalletService { private get; set; }
    [Svelto.IoC.Inject] internal PitModeAvailability UnlockService { private get; set; }

    public InitializeServicesCommand(ChatMessage context)
    {
        m_Context = context;
    }

    /// <summary>
    /// The services are set by property injection, so Execute can only run after the container has
    /// filled all five.
    /// </summary>
    public void Execute()
    {
		ProfileService.OnPlatoonLoaded(m_Context);
		InventoryService.NotifyMessageListeners(m_Context);
		SaveService.HandleLobbyUpdate(m_Context);
		WalletService.ApplyStatus(m_Context);
		UnlockService.SetPlatoonState(m_Context);
    }
    ChatMessage m_Context;
}
