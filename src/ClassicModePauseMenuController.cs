/*
 * Drives the classic-mode pause menu as a GUI screen. When opened, it shows the injected widget in
 * Spectator mode if the local player's slot is registered as destroyed, and in ClassicMode
 * otherwise, then runs the shown callbacks. It routes widget clicks to three actions: back,
 * teleport to hub, and the teleport command. Each action plays a UI select sound and then calls
 * ShowScreen(GuiScreens.None, Toggle). OpenMenu and CloseMenu use _widget directly, so SetWidget
 * or SetPauseWidget has to be called first.
 */
using Svelto.ES.Legacy;
using System.Collections;
using Simulation;
using System;
using UnityEngine;
using Svelto.IoC;
using Svelto.Tasks;
using Fabric;

sealed class ClassicModePauseMenuController : IGuiScreen, IPauseMenuController, IComponent
{
   PauseMenuWidgetSimulation _widget;
   /// <summary>
   /// Starting from an empty lambda means the call in OpenMenu works without a null check, even
   /// after every added handler has been removed.
   /// </summary>
   Action _onShown = () => { };

   public void AddOnShown(Action action)
   {
      _onShown += action;
   }

   public void RemoveOnShown(Action action)
   {
      _onShown -= action;
   }

   [Inject] public ICommandFactory SceneBuilder { private get; set; }
   [Inject] public ITeleportCooldownController TeleportCooldown { private get; set; }
   [Inject] public GuiScreenController ScreenController { private get; set; }
   [Inject] public CameraProbe SceneState { private get; set; }
   [Inject] public ITargetRegistry SpectatorCheck { private get; set; }
   [Inject] public TargetAssignments EntityLookup { private get; set; }

   public GuiScreens GetScreenType() { return GuiScreens.PauseMenu; }
   public TopBarStyle GetTopBarStyle() { return TopBarStyle.OffScreen; }
   public ShortCutMode GetShortCutMode() { return ShortCutMode.OnlyEsc; }
   public bool IsPauseAllowed() { return true; }

   public void SetPauseWidget(PauseMenuWidgetSimulation widget)
   {
      _widget = widget;
   }

   public void SetWidget(IPauseMenuWidget widget)
   {
      // The `as` cast gives null for any other widget type, and IsMenuOpen then reports false.
      SetPauseWidget(widget as PauseMenuWidgetSimulation);
   }

   public ScreenResult OpenMenu()
   {
      // The destroyed check is done again on every open, so a player who dies between opens gets
      // the spectator menu next time.
      var localClass = SpectatorCheck.IsDestroyed(TargetType.Player, EntityLookup.GetPlayerSlot()) ?
                                                            PauseMenuWidgetSimulation.MenuType.Spectator : 
                                                            PauseMenuWidgetSimulation.MenuType.ClassicMode;

      // Shown callbacks run only after the widget has been shown.
      _widget.Show(localClass);

      _onShown();

      return ScreenResult.Success;
   }

   public bool CloseMenu()
   {
      _widget.Hide();

      return true;
   }

   public bool IsMenuOpen()
   {
      if (_widget == null)
      {
         return false;
      }
      return _widget.IsActive();
   }

   void BackButtonPressed()
   {
      EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
      ScreenController.ShowScreen(GuiScreens.None, GuiInputType.Toggle);
   }

   void TeleportToHubButtonPressed()
   {
      EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));

      // The attempt is marked as started before the allowed check, so it counts as in progress
      // even when no teleport happens.
      TeleportCooldown.TeleportAttemptStarted();
      if (TeleportCooldown.TeleportIsAllowed())
      {
         InitializeSessionCommand teleportCommand = SceneBuilder.Build<InitializeSessionCommand>();
         teleportCommand.Execute();
      }

      ScreenController.ShowScreen(GuiScreens.None, GuiInputType.Toggle);

      // TeleportAttemptEnded is deferred by this coroutine whether or not the teleport command
      // ran, so the in-progress state lasts at least 2.5 seconds after every press.
      TaskRunner.Instance.Run(teleportCooldownEnumerator(), true);
   }

   // Wait at least 2.5 seconds before actually dropping the TeleportAttempt's "in progress" state
   IEnumerator teleportCooldownEnumerator()
   {
      yield return new WaitForSeconds(2.5f);
      TeleportCooldown.TeleportAttemptEnded();
   }

   void TeleportButtonPressed()
   {
      EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));

      BonusFlushCommand command = SceneBuilder.Build<BonusFlushCommand>(true);
      command.Execute();

      ScreenController.ShowScreen(GuiScreens.None, GuiInputType.Toggle);
   }

   /// <summary>
   /// Button types other than Confirm, Cancel and Teleport are ignored.
   /// </summary>
   public void Clicked(ButtonType type)
   {
      if (type == ButtonType.Confirm)
      {
         TeleportButtonPressed();
      }
      else if (type == ButtonType.Cancel)
      {
         BackButtonPressed();
      }
      else if (type == ButtonType.Teleport)
      {
         TeleportToHubButtonPressed();
      }
   }

    /// <summary>
    /// The explicit IGuiScreen members forward to the public methods, so both entry points behave
    /// the same.
    /// </summary>
    GuiScreens IGuiScreen.GetScreen() { return GetScreenType(); }
    ScreenResult IGuiScreen.Open() { return OpenMenu(); }
    bool IGuiScreen.Close() { return CloseMenu(); }
    bool IGuiScreen.IsOpen() { return IsMenuOpen(); }
}
