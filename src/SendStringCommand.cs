/*
 * Command that sends a platoon invite, through the presenter's InviteByName, to the player name
 * given at construction.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class SendStringCommand : ICommand
{
    private string _playerName;

    public SendStringCommand(string playerName)
    {
        _playerName = playerName;
    }

    [Inject]
    internal PlatoonInvitePresenter ChatService { private get; set; }

    public void Execute()
    {
        ChatService.InviteByName(_playerName);
    }
}
