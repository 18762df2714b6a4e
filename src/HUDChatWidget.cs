/*
 * The chat panel of the HUD, in the mothership and in battle: the ChatWidget that the chat screen
 * shows and hides. Once injected it binds itself to the chat controller and to the chat screen,
 * and hands the text submitted in its input to ProcessEditText. While shown its lines do not fade.
 */
using Svelto.IoC;

public class HUDChatWidget : ChatWidget
{
    private bool showing;

    [Inject]
    internal ChatScreen Screen { private get; set; }

    public override void OnDependenciesInjected()
    {
        base.OnDependenciesInjected();
        editText.onSubmit.Add(new EventDelegate(OnSubmit));
        Screen.SetChatWidget(this);
        ChatService.BindWidget(this);
    }

    private void OnSubmit()
    {
        ProcessEditText(editText.value);
    }

    public void Show(bool show)
    {
        showing = show;
        _chatSelected = show;
        ChatService.Refresh();
    }

    public bool isShowing()
    {
        return showing;
    }

    public void SetUIPanelActive(bool active)
    {
        panel.alpha = active ? 1f : 0f;
    }

    public new bool isActiveAndEnabled()
    {
        return base.isActiveAndEnabled;
    }
}
