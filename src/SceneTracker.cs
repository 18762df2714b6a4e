/*
 * Keeps the chat's platoon channel in step with chat messages. It joins the channel a message
 * names when that differs from the current one, and leaves when a message has no platoon. The
 * initial chat data can only join, never leave.
 */
using Svelto.Context;
using Svelto.IoC;

internal sealed class SceneTracker : IWaitForFrameworkDestruction, IWaitForFrameworkInitialization
{
	private string currentChannel;

	private ChatController chatController;

	[Inject]
	private ChatController Chat
	{
		get
		{
			return chatController;
		}
		set
		{
			chatController = value;
		}
	}

	public void OnFrameworkInitialized()
	{
		Chat.RequestChatData(HandleInitialChatData);
		Chat.AddMessageListener(HandleSceneChange);
	}

	public void OnFrameworkDestroyed()
	{
		Chat.RemoveMessageListener(HandleSceneChange);
	}

	public void HandleSceneChange(ChatMessage message)
	{
		if (message.HasPlatoon() && message.GetId() != currentChannel)
		{
			// currentChannel is stored before joining, so later messages with the same id do not
			// join again.
			currentChannel = message.GetId();
			Chat.JoinPlatoon(currentChannel);
		}
		else if (!message.HasPlatoon() && currentChannel != null)
		{
			Chat.LeavePlatoon();
			currentChannel = null;
		}
	}

	private void HandleInitialChatData(ChatMessage message)
	{
		if (message.HasPlatoon() && message.GetId() != currentChannel)
		{
			currentChannel = message.GetId();
			Chat.JoinPlatoon(currentChannel);
		}
	}
}
