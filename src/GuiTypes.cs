/*
 * GUI contracts and enums: a pause menu controller, GUI enable hooks, fading, a cursor mode with a
 * switch event, map ping views, a battle result view, showables, damage labels, the robot shop
 * view, volume setup and world switching, followed by the screens, buttons, hints and modes the
 * interface refers to. All enums here are numbered implicitly from zero, so inserting a member
 * renumbers every later one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The controller holds a widget set through SetWidget and receives clicks as ButtonType values.
/// </summary>
public interface IPauseMenuController
{
    void SetWidget(IPauseMenuWidget widget);
    void Clicked(ButtonType buttonType);
}

public interface IHandleGUIDisabler
{
    void OnGUIDisable();
    void OnGUIEnable();
}

/// <summary>
/// Exposes fade speed and current alpha; alpha is the only value that can be written.
/// </summary>
public interface IFadeGuiElementsComponent : Svelto.ES.Legacy.IComponent
{
    float GetFadeAwaySpeed();
    float GetCurrentAlpha();
    void SetCurrentAlpha(float alpha);
}

/// <summary>
/// Modes are pushed and popped rather than set directly, and currentMode reports the mode in force;
/// OnSwitch carries a Mode.
/// </summary>
public interface ICursorMode
{
    event Action<Mode> OnSwitch;
    Mode currentMode { get; }
    void PushFreeMode();
    void PushNoKeyInputMode();
    void PopFreeMode();
}

public interface ICameraPosition
{
    Quaternion GetCameraOrientation();
}

internal interface IMapPingView : Svelto.ES.Legacy.IComponent
{
    Color GetMapPingInitialColor();
    Vector3 GetMapPingInitialScale();
    float GetCameraDistance();
    float GetDecresingColorPercentage();
    float GetScalingUpPercentage();
    void SetMapPingScale(Vector3 scale);
    void SetMapPingColor(Color color, Color outlineColor);
    void SetMapPingLabel(string label);
}

internal interface IViewComponent
{
    /// <summary>
    /// Takes a result, eleven unsigned stats in fixed order, a float bonus, two flags, a name list,
    /// a title, a total and the game mode; the stats share one type, so a swapped argument still
    /// compiles and callers must keep the positional order.
    /// </summary>
    void SetValues(ResultType result, uint stat1, uint stat2, uint stat3, uint stat4, uint stat5, uint stat6, uint stat7, uint stat8, uint stat9, uint stat10, uint stat11, float bonus, bool firstFlag, bool secondFlag, List<string> names, string title, uint total, GameModeType gameModeType);
    bool IsActive();
    void PlayShowAnimations();
    /// <summary>
    /// Takes an onComplete callback, while Hide takes none.
    /// </summary>
    void PlayHideAimations(Action onComplete);
    void Hide();
}

internal interface IShowable
{
    void Show();
    void Dismiss();
}

internal interface IDamageLabelAnimator
{
    /// <summary>
    /// Returns an IEnumerator, so it can be run as a Unity coroutine.
    /// </summary>
    IEnumerator AnimateLabel(GameObject target, UILabel label);
}

internal interface IRobotShopView
{
    bool IsActive();
    ScreenResult GetState();
    bool IsReady();
    /// <summary>
    /// Receives a Mothership.MothershipPropActivator alongside the activation and state members
    /// shared with IServiceBase.
    /// </summary>
    void SetPropActivator(Mothership.MothershipPropActivator propActivator);
    void Deactivate();
    void Spawn();
}

internal interface IVolumeSetter
{
    /// <summary>
    /// Takes the music, effects and master Fabric groups in that order; SaveSettings is a separate
    /// call.
    /// </summary>
    void InitializeAndSet(Fabric.GroupComponent music, Fabric.GroupComponent effects, Fabric.GroupComponent master);
    void SaveSettings();
}

public interface IDispatchWorldSwitching
{
    event Action<bool> OnWorldJustSwitched;
    /// <summary>
    /// OnWorldIsSwitching exposes a Svelto parallel task collection, while OnWorldJustSwitched is a
    /// plain event carrying a bool.
    /// </summary>
    Svelto.Tasks.ParallelTaskCollection OnWorldIsSwitching { get; }
}

/// <summary>
/// Receives the web view together with its width and height.
/// </summary>
public delegate void ContentSizeChangedDelegate(UWKWebView view, int width, int height);

/// <summary>
/// Holds an X and Y offset with a width and height, all unsigned.
/// </summary>
internal struct FrameTimings
{
    public uint OffsetX;
    public uint OffsetY;
    public uint Width;
    public uint Height;
}

/// <summary>
/// undefined is 2, after the two named modes, so a default BSMode is ShowBattleStats.
/// </summary>
public enum BSMode
{
    ShowBattleStats,
    HideBattleStats,
    undefined,
}

public enum BloomAndFlaresModes
{
    HDROn,
    HDROff,
    Off,
}

public enum ConsoleType
{
    Depot,
    TechTree,
}

/// <summary>
/// Corners run clockwise from TopLeft, so adding 1 modulo 4 gives the next corner clockwise:
/// BottomLeft 3 wraps to TopLeft 0.
/// </summary>
public enum CornerDirection
{
    TopLeft,
    TopRight,
    BottomRight,
    BottomLeft,
}

public enum GameMode
{
    Building,
    Multiplayer,
    Singleplayer,
}

/// <summary>
/// Enabled is last, at 5; every other state names a reason play is unavailable, and the default, 0,
/// is MegabotNotAllowed.
/// </summary>
public enum GameModeAvailabilityState
{
    MegabotNotAllowed,
    MegabotCpuTooLow,
    PlatoonLocked,
    RankingTooLowLocked,
    PlayerLevelTooLow,
    Enabled,
}

public enum GameModeType
{
    Normal,
    Ranked,
    Challenge,
    ClassicMode,
    Pit,
    TestMode,
    PraticeMode,
}

public enum GuiInputType
{
    Show,
    Hide,
    Toggle,
}

/// <summary>
/// None sits at 12 rather than 0, so a default GuiScreens is CubeSelector; values run up to
/// LeagueScreen at 30.
/// </summary>
public enum GuiScreens
{
    CubeSelector,
    CubeDepot,
    TechTree,
    PauseMenu,
    SettingsScreen,
    Garage,
    GalaxyCash,
    ControlsScreen,
    BuyPremium,
    TopBar,
    EnterPlanetDialogue,
    BattleCountdown,
    None,
    AutoRepairDialogue,
    DailyPlayBonus,
    LevelRewards,
    PracticeMode,
    Social,
    Chat,
    Info,
    RobotShop,
    LastBattleScore,
    EnterCodeScreen,
    TutorialScreen,
    BattleStatsScreen,
    WelcomeScreen,
    LevelUpScreen,
    BuildMode,
    TestMode,
    PlayerStatsScreen,
    LeagueScreen,
}

/// <summary>
/// Close is 0 and ConfirmReportAbuse is 58; new buttons belong at the end to keep existing numbers.
/// </summary>
public enum ButtonType
{
    Close,
    ShowAPanel,
    GetGCYes,
    GetGCNo,
    ResetSlider,
    HideAPanel,
    UnlockTechTreeNode,
    UpdatePanel,
    QuitGame,
    Confirm,
    Cancel,
    Purchase,
    SelectRobot,
    BuyGCPayPal,
    BuyGCSuperRewards,
    Teleport,
    EnteBattle,
    BuyGC,
    BuyRP,
    SettingsOk,
    SettingsCancel,
    SettingsConfirmOk,
    SettingsConfirmCancel,
    InviteUser,
    LeavePlatoon,
    ZoomInHexTechMap,
    ZoomOutHexTechMap,
    UnlockNodeUberTp,
    UnlockNodeTierTp,
    TechPointExchange,
    BuyGCSteam,
    BeginBuyRobot,
    ConfirmBuyRobot,
    SelectFeature,
    AcceptPlatoonInvite,
    DeclinePlatoonInvite,
    DeclineAllPlatoonInvites,
    BeginRentRobot,
    ConfirmRentRobot,
    PreviewRobot,
    TutorialVideo,
    ShowTutorialVideoOne,
    StopVideo,
    PlayVideo,
    PauseVideo,
    CloseVideo,
    ReJoinBattleFromAFKBlockScreen,
    Surrender,
    BeginRenewRental,
    BeginBuyCommunityItem,
    DeleteRentalItem,
    RobotShopShowMyBots,
    ShowMoreRobot,
    RobotShopHideLockedBots,
    ClaimCommunityShopEarnings,
    RobotShopClearFilter,
    RemovePlayerShopSubmission,
    StartReportAbuse,
    ConfirmReportAbuse,
}

/// <summary>
/// Always is 0 and so the default; EnterBuildMode is 38.
/// </summary>
public enum HintType
{
    Always,
    CharacterMove,
    CharacterJump,
    CharacterCrouch,
    MoveMouseToLook,
    EnterSimulation,
    ReturnToWorkshop,
    MachineMove,
    DriverSeatIsPlaced,
    DriverSeatIsDeleted,
    OpenCubeSelector,
    PlaceAnyCube,
    DeleteAnyCube,
    RotateCube,
    SelectRotateableCube,
    SelectNonRotateableCube,
    AttemptPlaceCube_NoneLeft,
    ShootWeapon,
    CauseDamage,
    MotherShipAfterEarnRPInSim,
    PlayerIsShot,
    OpenDepot,
    OpenTechTree,
    OwnLevelPoint,
    SelfShown,
    RepairRobot,
    AttemptPlaceCube_DuplicateDrivingSeat,
    OpenGarage,
    OpenGalaxyShop,
    PurchaseCube,
    ActivateWithNoPilotSeat,
    OpenTopBar,
    CloseTopBar,
    SelectACube,
    AttemptPlaceCube_MultipleGunTypes,
    DisconnectedFunctionalCubes,
    AttemptEditDamagedMachine,
    ShowCursorInBuildMode,
    EnterBuildMode,
}
