/*
 * The battle's scoreboard: a row for each player, made from the row template, with the player's
 * name, robot icon, statistics and an add-friend button, coloured by team; and the button back to
 * the mothership once the battle is over. A row's parts are the template's children named
 * "Name", "Icon", "Flying", "Background", "AddFriend", "RequestSent" and, for each statistic, the
 * statistic's name.
 */
using System.Collections.Generic;
using Simulation;
using Svelto.IoC;
using UnityEngine;

public sealed class BattleStatsPlayerLayout : MonoBehaviour, ComponentBase2
{
    public GameObject rowTemplate;
    public Transform rowParent;
    public float rowHeight = 40f;
    public GameObject okButton;
    public GameObject gameEndedLabel;
    public Color allyColour = Color.green;
    public Color enemyColour = Color.red;
    public Color commanderColour = Color.white;

    readonly List<Transform> _rows = new List<Transform>();
    readonly List<string> _names = new List<string>();

    [Inject]
    internal BattleStatsPresenter Presenter { private get; set; }

    public void OnDependenciesInjected()
    {
        Presenter.SetLayout(this);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }

    public void GameEnded()
    {
        if (gameEndedLabel != null)
        {
            gameEndedLabel.SetActive(true);
        }
    }

    public void SetOKButtonEnabled(bool isEnabled)
    {
        if (okButton != null)
        {
            okButton.SetActive(isEnabled);
        }
    }

    /// <summary>
    /// Puts the button back to the mothership under the last row.
    /// </summary>
    public void PlaceOKButton()
    {
        if (okButton != null)
        {
            okButton.transform.localPosition = new Vector3(0f, -rowHeight * _rows.Count, 0f);
        }
    }

    public void AddWidget()
    {
        GameObject row = Instantiate(rowTemplate);
        row.transform.SetParent(rowParent != null ? rowParent : transform, false);
        row.transform.localPosition = new Vector3(0f, -rowHeight * _rows.Count, 0f);
        row.SetActive(true);
        _rows.Add(row.transform);
        _names.Add(string.Empty);
    }

    internal void UpdatePlayerWidget(int index, bool isLocalPlayer, bool isAlly, string playerName, bool isFlying, RobotClassIcon icon, bool isFriend, bool requestSent, bool friendListLoaded)
    {
        _names[index] = playerName;
        SetLabel(index, "Name", playerName);
        UISprite iconSprite = Part<UISprite>(index, "Icon");
        if (iconSprite != null)
        {
            iconSprite.spriteName = icon.ToString();
        }
        SetActive(index, "Flying", isFlying);
        SetColour(index, isLocalPlayer ? commanderColour : (isAlly ? allyColour : enemyColour));
        UpdateFriendStatus(index, isFriend || isLocalPlayer, requestSent, friendListLoaded);
    }

    public void UpdateFriendStatus(int index, bool isFriend, bool requestSent, bool friendListLoaded)
    {
        SetActive(index, "AddFriend", friendListLoaded && !isFriend && !requestSent);
        SetActive(index, "RequestSent", requestSent);
    }

    public void SetTeamColour(int index, bool isCommander, bool isAlly)
    {
        SetColour(index, isCommander ? commanderColour : (isAlly ? allyColour : enemyColour));
    }

    public void SetStatsLabel(int index, InGameStatId statId, uint value)
    {
        SetLabel(index, statId.ToString(), value.ToString());
    }

    /// <summary>
    /// The add-friend button of a row; its row is the one the button sits in.
    /// </summary>
    public void OnAddFriendClicked(GameObject button)
    {
        for (int i = 0; i < _rows.Count; i++)
        {
            if (button.transform.IsChildOf(_rows[i]))
            {
                Presenter.AddFriend(_names[i]);
                return;
            }
        }
    }

    public void OnOKClicked()
    {
        Presenter.ExitToLobby();
    }

    void SetLabel(int index, string part, string text)
    {
        UILabel label = Part<UILabel>(index, part);
        if (label != null)
        {
            label.text = text;
        }
    }

    void SetColour(int index, Color colour)
    {
        UIWidget background = Part<UIWidget>(index, "Background");
        if (background != null)
        {
            background.color = colour;
        }
    }

    void SetActive(int index, string part, bool active)
    {
        Transform child = _rows[index].Find(part);
        if (child != null)
        {
            child.gameObject.SetActive(active);
        }
    }

    T Part<T>(int index, string part) where T : Component
    {
        Transform child = _rows[index].Find(part);
        return child != null ? child.GetComponent<T>() : null;
    }
}
