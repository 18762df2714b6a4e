/*
 * The mothership scene's settings part: the audio object with its groups, the settings screen
 * with its revert countdown, the controls screen with its row template, the pause menu's buttons
 * that open the two, the tutorial hint popup with the scene's hints, and the developer message.
 */
using Fabric;
using UnityEngine;

public static partial class SceneTable
{
    static void BuildSettings(GameObject root)
    {
        GameObject audio = Child(root, "Audio");
        AudioGroupVolumes groups = audio.AddComponent<AudioGroupVolumes>();
        groups.musicGroup = Child(audio, "Music").AddComponent<GroupComponent>();
        groups.effectsGroup = Child(audio, "Effects").AddComponent<GroupComponent>();
        groups.masterGroup = Child(audio, "Master").AddComponent<GroupComponent>();

        GameObject pauseMenu = root.GetComponentInChildren<PauseMenuWidgetMothership>(true).gameObject;
        ScreenButton(pauseMenu, "SettingsButton", GuiScreens.SettingsScreen);
        ScreenButton(pauseMenu, "ControlsButton", GuiScreens.ControlsScreen);

        GameObject settingsObject = Child(root, "SettingsScreen");
        SettingsScreen settings = settingsObject.AddComponent<SettingsScreen>();
        settings.musicSlider = Child(settingsObject, "MusicSlider").AddComponent<UISlider>();
        settings.effectsSlider = Child(settingsObject, "EffectsSlider").AddComponent<UISlider>();
        settings.qualityList = Child(settingsObject, "QualityList").AddComponent<UIPopupList>();
        settings.qualityList.items.AddRange(new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" });
        settings.languageList = Child(settingsObject, "LanguageList").AddComponent<UIPopupList>();
        settings.socialToggle = Child(settingsObject, "SocialToggle").AddComponent<UIToggle>();
        settings.tutorialVoiceToggle = Child(settingsObject, "TutorialVoiceToggle").AddComponent<UIToggle>();
        SignalButton(settingsObject, "OkButton", settingsObject.transform, ButtonType.SettingsOk);
        SignalButton(settingsObject, "CancelButton", settingsObject.transform, ButtonType.SettingsCancel);
        settings.confirmPanel = Child(settingsObject, "ConfirmPanel");
        SettingsCountDownResetter countdown = settings.confirmPanel.AddComponent<SettingsCountDownResetter>();
        countdown.listener = settingsObject.transform;
        countdown.label = Child(settings.confirmPanel, "Countdown").AddComponent<UILabel>();
        SignalButton(settings.confirmPanel, "KeepButton", settingsObject.transform, ButtonType.SettingsConfirmOk);
        SignalButton(settings.confirmPanel, "RevertButton", settingsObject.transform, ButtonType.SettingsConfirmCancel);

        GameObject controlsObject = Child(root, "ControlsScreen");
        ControlsScreen controls = controlsObject.AddComponent<ControlsScreen>();
        controls.rowParent = Child(controlsObject, "Rows").transform;
        GameObject rowObject = Child(controls.rowParent.gameObject, "RowTemplate");
        InputAssignmentRow row = rowObject.AddComponent<InputAssignmentRow>();
        row.actionName = Child(rowObject, "ActionName").AddComponent<UILabel>();
        row.keyboard = Child(rowObject, "Keyboard").AddComponent<InputAssignmentButton>();
        row.keyboard.label = Child(row.keyboard.gameObject, "Label").AddComponent<UILabel>();
        row.mouseAxis = Child(rowObject, "MouseAxis").AddComponent<InputAssignmentListBox>();
        row.mouseAxis.list = row.mouseAxis.gameObject.AddComponent<UIPopupList>();
        row.joypadAxis = Child(rowObject, "JoypadAxis").AddComponent<InputAssignmentListBox>();
        row.joypadAxis.list = row.joypadAxis.gameObject.AddComponent<UIPopupList>();
        controls.rowTemplate = row;
        SignalButton(controlsObject, "SaveButton", controlsObject.transform, ButtonType.SettingsOk);
        SignalButton(controlsObject, "CancelButton", controlsObject.transform, ButtonType.SettingsCancel);
        SignalButton(controlsObject, "ResetButton", controlsObject.transform, ButtonType.ResetSlider);

        GameObject hintObject = Child(root, "HintSystem");
        HintSystemWidget hints = hintObject.AddComponent<HintSystemWidget>();
        hints.panelGameObject = Child(hintObject, "Panel");
        hints.HintLabel = Child(hints.panelGameObject, "Label").AddComponent<UILabel>();
        hints.GlowTexture = Child(hints.panelGameObject, "Glow").AddComponent<UITexture>();
        HintSystemData hintData = hintObject.AddComponent<HintSystemData>();
        hintData.AllHints.Add(SceneHint(HintType.ActivateWithNoPilotSeat));
        hintData.AllHints.Add(SceneHint(HintType.DisconnectedFunctionalCubes));

        GameObject devMessage = Child(root, "DevMessage");
        devMessage.AddComponent<DevMessageView>().message = Child(devMessage, "Label").AddComponent<UILabel>();
        devMessage.SetActive(false);
    }

    /* A button that sends its ButtonType to the chain listeners of a view. */
    static void SignalButton(GameObject parent, string name, Transform listener, ButtonType type)
    {
        Signal(Child(parent, name), listener, type);
    }

    /* The button component a click on the object reaches: it sends the ButtonType to the listener. */
    static void Signal(GameObject button, Transform listener, ButtonType type)
    {
        UIGenericButtonBroadcaster broadcaster = button.AddComponent<UIGenericButtonBroadcaster>();
        broadcaster.listener = listener;
        broadcaster.buttonType = type;
    }

    /* A hint shown once, as soon as the build mode guard reports its event. */
    static Hint SceneHint(HintType type)
    {
        return new Hint { DisplayAfterEvent = type, InitialWaitAfterBecomingAvailable = 0f, DisplayText = type.ToString() };
    }
}
