/*
 * Renders the chat log into a fixed pool of stacked labels, with a colour tag per message,
 * age-based fading and a background sized to fit, and keeps the channel tab text in step with the
 * ChatController. The USER_CHAT button cycles channels. Submitted text goes through
 * ProcessEditText, which sends a message or slash command, or posts the announcement text when the
 * request throttle refuses. OnDependenciesInjected must run first: it reads chat availability,
 * caches the layout positions RenderLogLines measures from, and draws an initial log. The
 * controller is unbound when the widget is destroyed.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using System.Text;
using Svelto.Tasks;
using Svelto.IoC;

public class ChatWidget : MonoBehaviour, ComponentBase2
{
    /// <summary>
    /// Tab titles for each channel kind; a kind missing here falls back to a generic localized
    /// title in UpdateTabText.
    /// </summary>
    private readonly Dictionary<SessionKind, string> CHAT_MESSAGE_HEADERS = new Dictionary<SessionKind, string>()
    {
        { SessionKind.Mothership, LocalizedStringTable<LocalizationTable>.GetInstance().Localize("#chat-really") },
        { SessionKind.Simulation, LocalizedStringTable<LocalizationTable>.GetInstance().Localize("#chat-really") },
        { SessionKind.SimulationTeam, LocalizedStringTable<LocalizationTable>.GetInstance().Localize("#titanchat") },
        { SessionKind.Platoon, LocalizedStringTable<LocalizationTable>.GetInstance().Localize("#chat-mycrew") },
        { SessionKind.Friend, LocalizedStringTable<LocalizationTable>.GetInstance().Localize("#chat-titbitmessage") },
    };

    /// <summary>
    /// Sender-tag colours as six-character RRGGBB strings for NGUI colour markup; GetMessageString
    /// reads the Staff, Member and Player entries, and HexToColor can parse each value.
    /// </summary>
    private readonly Dictionary<MessageKind, string> TITLE_COLORS = new Dictionary<MessageKind, string>()
    {
        {MessageKind.Default,   "FFFFFF"},
        {MessageKind.System,    "F7DD22"},
        {MessageKind.Team,      "FFFFFF"},
        {MessageKind.Developer, "1BD61B"},
        {MessageKind.Whisper,   "D43333"},
        {MessageKind.Warning,   "F64F35"},
        {MessageKind.Staff,     "F7ADE1"},
        {MessageKind.Member,    "FFFFFF"},
        {MessageKind.Player,    "111111"},
        {MessageKind.Error,     "F64F35"},
    };

    /// <summary>
    /// Colour for message body text; it is also the sender tag colour when a flagD entry's team ID
    /// cannot be parsed.
    /// </summary>
    private readonly string DEFAULT_TITLE_COLOR = "F7DD22";
    
    public ChatInput editText;
    /// <summary>
    /// Text posted as an announcement when RequestThrottle refuses a submission.
    /// </summary>
    internal string chatInputText = LocalizedStringTable<LocalizationTable>.GetInstance().Localize("#titancommand");
    public UILabel tabText;
    /// <summary>
    /// Pool of log labels; its length caps how many entries RenderLogLines can show, and the last
    /// label is always drawn dimmed.
    /// </summary>
    public UILabel[] serverText;

    public UISprite serverTextBackground;

	public UIPanel panel;

    /// <summary>
    /// Local y of the first label, the base from which each rendered line is stacked.
    /// </summary>
    private float m_TextTopPosition;
    /// <summary>
    /// Gap from the first label to the background's position; it is added twice when the background
    /// height is computed.
    /// </summary>
    private float m_backgroundBottomBuffer;
    private bool m_forceFocusQueued = false;
    protected bool _hideQueued = false;
    protected bool _multilineMode = false;
    /// <summary>
    /// Age in seconds after which messages stop showing while chat is unselected; float.MaxValue
    /// turns off both expiry and fading.
    /// </summary>
    protected float _maxMessageAge = float.MaxValue;
    protected bool _chatSelected = false;
    protected bool _chatEnabled = false;
    protected bool mouseWasLocked = false;

    [Inject]
    internal ChatController ChatService { get; set; }

    [Inject]
    internal ChatNetworkService UserSession { private get; set; }

    private void HandleVoiceInputChanged(bool val)
    {
        // Only sets the flag; ForceFocus sets it one frame later, and ClearForceFocus clears it at
        // once.
        m_forceFocusQueued = val;
    }

    protected bool _forceFocusQueued
    {
        get { return m_forceFocusQueued; }
    }

    public virtual void OnDependenciesInjected()
    {
        SetChatEnabled(UserSession.IsChatEnabled());
        // The top position is cached only when there are at least two labels; otherwise it stays
        // 0.
        if (serverText.Length > 1)
            m_TextTopPosition = serverText[0].transform.localPosition.y;
        if(serverTextBackground != null)
            m_backgroundBottomBuffer = m_TextTopPosition-serverTextBackground.transform.localPosition.y;

        var buffer = new MachineInputBuffer();
        // Draws once from a newly built buffer so the labels, background and tab text start in a
        // consistent state.
        RenderLog(buffer);
    }

    void OnDestroy()
    {
        // Null when no controller was injected, so there is nothing to unbind.
        if(ChatService != null)
            ChatService.UnbindWidget();
    }

    protected virtual bool IsEditVisible()
    {
        return true;
    }

    protected internal void ForceFocus()
    {
        // Runs as a Svelto task that waits one frame before setting the flag, so the change takes
        // effect on the next frame.
        TaskRunner.Instance.Run(DelayForceFocus(()=>{HandleVoiceInputChanged(true);}), true);
    }

    protected internal void ClearForceFocus()
    {
        HandleVoiceInputChanged(false);
    }

	private IEnumerator DelayForceFocus(Action forceFocus)
	{
		yield return null;
		forceFocus();
	}

    protected virtual void Update()
    {
        if (InputService.GetInstance().GetButtonDown("USER_CHAT") && IsEditVisible())
        {
            // Holding either Shift key passes false, so the channel cycles without the input
            // affecting the game.
            bool shouldInputAffectGame = !InputService.GetInstance().GetKey(KeyCode.LeftShift) && !InputService.GetInstance().GetKey(KeyCode.RightShift);

            ChatService.CycleChatChannel(shouldInputAffectGame);
        }
    }

    protected virtual void ProcessEditText(string text)
    {
        // Empty submissions are ignored and the field is left as it is.
        if (text.Length == 0)
        {
            return;
        }
        // A refused request does not send the text; chatInputText is posted instead. In both cases
        // the field is cleared afterwards.
        if (RequestThrottle.TryAcquire())
        {
            ProcessChatCommand(text);
        }
        else
        {
            ProcessSpecialMessage();
        }

        editText.value = string.Empty;
    }

    private void ProcessChatCommand(string text)
    {
        if (text[0] == '/')
        {
            // TrimStart strips every leading slash and space, so "// help me" becomes "help me"
            // while inner spaces are kept.
            char[] charsToRemove = {'/', ' '};
            text = text.TrimStart(charsToRemove);
            ChatService.HandleSlashCommand(text);
        }
        else
        {
            ChatService.SendChatMessage(string.Empty, text);
        }
    }

    private void ProcessSpecialMessage()
    {
        ChatService.PostAnnouncement(chatInputText);
    }

    internal void OnFocusLost()
    {
    }

    internal void OnFocusGained()
    {
    }

    internal void RenderLog(MachineInputBuffer buffer)
    {
        RenderLogLines(buffer);
    }

    /// <summary>
    /// Lays out up to serverText.Length entries from buffer.entries in order. Each label is placed
    /// at the running y position, which then moves on by the label's printed height. Unused labels
    /// are blanked, the background is resized to the total height and the tab text is refreshed.
    /// Returns how many labels were filled.
    /// </summary>
    internal virtual int RenderLogLines(MachineInputBuffer buffer)
    {
        float timeNow = Time.time;

        var lastServicePos = m_TextTopPosition;
        var lineCount = 0;
        for (var i = 0; i < Mathf.Min(buffer.entries.Count,serverText.Length); i++)
        {   
            var message = buffer.entries[i];
            string messageString = GetMessageString(message);
            UILabel textWidget = serverText[i];

            float timeDif = timeNow - message.timestamp;
            float alpha = 1;
            // The last label in the pool starts at alpha 0.3 instead of 1, whatever the message's
            // age.
            alpha -= (i == serverText.Length - 1 ? 0.7f : 0);

            // While chat is unselected, the first entry at or past the maximum age ends the loop,
            // so it and every later entry are cleared by the blanking loop below.
            if (!_chatSelected && timeDif >= _maxMessageAge)
                break;

            if (_maxMessageAge != float.MaxValue)
            {
                // Fading covers the final half second: with _maxMessageAge 10 and an entry 9.75 s
                // old, fadeTime is 0.25 and fadeAmount is 0.5 × 0.3 = 0.15, so alpha drops to
                // 0.85. At expiry it reaches 0.7.
                float fadeTimeStart = _maxMessageAge - 0.50f;

                if (!_chatSelected && timeDif > fadeTimeStart)
                {
                    float fadeTime = timeDif - fadeTimeStart;
                    float fadeAmount = fadeTime / 0.50f;
                    fadeAmount *= 0.3f;
                    alpha -= fadeAmount;
                }
            }
            

            Vector3 tmpPos = textWidget.transform.localPosition;
            tmpPos.y = lastServicePos;
            textWidget.transform.localPosition = tmpPos;
            textWidget.text = messageString;
            textWidget.alpha = alpha;
            // The next label starts where this one's printed text ends, so a multi-line message
            // pushes the later ones along.
            lastServicePos += textWidget.printedSize.y;
            lineCount++;
        }

        // Clears every label from the first unused index onward, including text left from an
        // earlier, longer render.
        for (int i = lineCount; i < serverText.Length; i++)
        {
            serverText[i].text = String.Empty;
        }

        if (serverTextBackground != null)
        {
            float referencePoint = lastServicePos - m_TextTopPosition;
            int width = (int) ( serverTextBackground.drawingDimensions.z - serverTextBackground.drawingDimensions.x );
            // Example: lines totalling 60 units with a 5-unit buffer give a height of 70; the
            // width stays the sprite's current drawn width.
            int height = (int) ( referencePoint + m_backgroundBottomBuffer * 2 );
            // The height never drops below the sum of border.z and border.w, so an empty log still
            // gets a minimum-size background.
            if (height < serverTextBackground.border.z + serverTextBackground.border.w)
            {
                height = (int) ( serverTextBackground.border.z + serverTextBackground.border.w );
            }
            serverTextBackground.SetDimensions( width, height );
        }

        UpdateTabText();
        return lineCount;
    }

    /// <summary>
    /// Builds the tab caption from the current channel kind. Until a channel exists and suppression
    /// is complete, the caption includes the localized welcome text; after that a Simulation
    /// channel shows the active server's name. Nothing changes when ChatService is null.
    /// </summary>
    internal void UpdateTabText()
    {
        string messageText = string.Empty;

        if (ChatService != null)
        {
            SessionKind type = ChatService.GetCurrentChannel();
            string serverId = UserSession.GetActiveServerId();
            // For this server ID on a Simulation channel the caption is only the welcome text or
            // the server name, with no channel title.
            if (type == SessionKind.Simulation && serverId == "#chat-chatplay")
            {
                if (ChatService.GetChannelCount() == 0 || !ChatService.IsSuppressionComplete())
                {
                    messageText = LocalizedStringTable<LocalizationTable>.GetInstance().Localize("#chat-welcome");
                }
                else
                {
                    messageText = UserSession.GetServerName(serverId);
                }
            }
            else
            {
                if (CHAT_MESSAGE_HEADERS.ContainsKey(type))
                {
                    messageText = CHAT_MESSAGE_HEADERS[type];
                }
                else
                {
                    messageText = LocalizedStringTable<LocalizationTable>.GetInstance().Localize("#chat-titbit");
                }
                
                if (ChatService.GetChannelCount() == 0 || !ChatService.IsSuppressionComplete())
                {
                    messageText = (messageText + " " + LocalizedStringTable<LocalizationTable>.GetInstance().Localize("#chat-welcome") + " ");
                }
                else if(type == SessionKind.Simulation)
                {
                    string serverString = UserSession.GetServerName(serverId);
                    // An empty server name leaves only the channel title.
                    if(serverString.Length > 0)
                        messageText = (messageText + " " + serverString + " ");
                }
                
            }
            
            // A leading space is added only when more than one channel exists, unless a subclass
            // overrides ShouldShowTabPrefix.
            if(ShouldShowTabPrefix())
                messageText = " " + messageText;
            tabText.text = messageText;
        }
    }

    protected virtual bool ShouldShowTabPrefix()
    {
        return ChatService.GetChannelCount() > 1;
    }

    private static string ColorToHex(Color color)
    {
        StringBuilder hex = new StringBuilder();
        hex.Append(Mathf.RoundToInt(color.r * 255f).ToString("X2"));
        hex.Append(Mathf.RoundToInt(color.g * 255f).ToString("X2"));
        hex.Append(Mathf.RoundToInt(color.b * 255f).ToString("X2"));
        return hex.ToString();
    }

    /// <summary>
    /// Parses exactly six characters as three two-digit hex channels into color's r, g and b and
    /// leaves alpha alone; "FF8000" gives (1, 0.502, 0). Any other length or non-hex text returns
    /// false and leaves color unchanged.
    /// </summary>
    private static bool HexToColor(string hex, ref Color color)
    {
        bool success = false;
        if (hex.Length == 6)
        {
            uint r = 0;
            uint g = 0;
            uint b = 0;
            string rhex = hex.Substring(0,2);
            string ghex = hex.Substring(2,2);
            string bhex = hex.Substring(4,2);
            if (uint.TryParse(rhex, System.Globalization.NumberStyles.HexNumber, 
                System.Globalization.CultureInfo.InvariantCulture, out r) && 
                uint.TryParse(ghex, System.Globalization.NumberStyles.HexNumber, 
                    System.Globalization.CultureInfo.InvariantCulture, out g)&& 
                uint.TryParse(bhex, System.Globalization.NumberStyles.HexNumber, 
                    System.Globalization.CultureInfo.InvariantCulture, out b)&& 
                    r <= 255 && g <= 255 && b <= 255)
            {
                color.r = (float)r / 255;
                color.g = (float)g / 255;
                color.b = (float)b / 255;
                success = true;
            }
        }
        return success;
    }

    /// <summary>
    /// Builds the NGUI-markup string for one entry. It chooses a sender tag colour from the flags,
    /// adds optional bracket and parenthesis wrappers and a badge, then the player name and the
    /// message label, and closes the tags in reverse order.
    /// </summary>
    private string GetMessageString(MachineInputBuffer.BufferEntry chatMessage)
    {
        string formatted;
        
        string titleColor = DEFAULT_TITLE_COLOR;
        formatted = string.Empty;
        // flagA, flagB and flagC outrank flagD; with none of the four set, the tag uses the Player
        // colour.
        if(chatMessage.flagC || chatMessage.flagB || chatMessage.flagA)
        {
            titleColor = TITLE_COLORS[MessageKind.Staff];
        }
        else if (chatMessage.flagD)
        {
            uint teamID = 0;
            // A description that parses as a team ID picks the colour by range: 42 gives Player,
            // 75 gives Member and 120 gives Staff. A description that does not parse keeps
            // DEFAULT_TITLE_COLOR.
            if (uint.TryParse(chatMessage.description, out teamID))
            {
                if (teamID < 50)
                {
                    titleColor = TITLE_COLORS[MessageKind.Player];
                }
                else if (teamID >= 100)
                {
                    titleColor = TITLE_COLORS[MessageKind.Staff];
                }
                else
                {
                    titleColor = TITLE_COLORS[MessageKind.Member];
                }
            }
        }
        else
        {
            titleColor = TITLE_COLORS[MessageKind.Player];
        }
        
        bool style1Off = false;
        bool style2Off = false;
        // Entries with no player name get only the colour tag and the label, with no wrappers or
        // badge.
        if (chatMessage.playerName.Length > 0)
        {
            if (chatMessage.flagE)
            {
                Color color = Color.gray;
                if (HexToColor(titleColor, ref color))
                {
                    // flagE lightens the tag colour 20% toward white and opens a "[" wrapper that
                    // is closed at the end.
                    color = Color.Lerp(color, Color.white, 0.2f);
                    titleColor = ColorToHex(color);
                }
                formatted += "[";
                style1Off = true;
            }
            if (chatMessage.input == MessageKind.Whisper)
            {
                Color color = Color.gray;
                if (HexToColor(titleColor, ref color))
                {
                    // Whispers darken the tag colour 20% toward black and open a "(" wrapper; when
                    // both apply, this darkening works on the already lightened colour.
                    color = Color.Lerp(color, Color.black, 0.2f);
                    titleColor = ColorToHex(color);
                }
                formatted += "(";
                style2Off = true;
            }
            formatted += "[" + titleColor + "][FFFFFF]  ";
            // Only one badge is added, in the same flag order used to choose the colour.
            if(chatMessage.flagC)
            {
                formatted += "[e]";
            }
            else if (chatMessage.flagB)
            {
                formatted += "(d)";
            }
            else if(chatMessage.flagA)
            {
                formatted += "#[1/2]r#[/]";
            }
            else if (chatMessage.flagD)
            {
                formatted += "[1338ff][" + chatMessage.extra + "][-]";
            }
            if (chatMessage.input == MessageKind.Whisper)
            {
                Color color = Color.gray;
                if (HexToColor(DEFAULT_TITLE_COLOR, ref color))
                {
                    color = Color.Lerp(color, Color.black, 0.2f);
                    formatted += chatMessage.playerName + "[-]: [" + ColorToHex(color) + "]"; 
                }
            }
            else
            {
                formatted += chatMessage.playerName + "[-]: [" + DEFAULT_TITLE_COLOR + "]";
            }
        }
        else
        {
            formatted += "[" + titleColor + "]";
        }

        formatted += chatMessage.label;

        // Closing mirrors the opening order, so the whisper markup is shut inside the flagE
        // markup.
        if (style2Off)
        {
            formatted += "[-])[/]";
        }
        
        if (style1Off)
        {
            formatted += "[-]][/]";
        }

        return formatted;
    }

    internal void SetChatEnabled(bool enabled)
    {
        _chatEnabled = enabled;
        // Deactivating the GameObject also stops Update, so the chat key does nothing while chat
        // is disabled.
        this.gameObject.SetActive(enabled);
    }

    internal bool IsChatEnabled()
    {
        return _chatEnabled;
    }
}
