/*
 * Shows a teleport-failed dialog with the cooldown count once per Begin. The dialog appears on the
 * first tick after both Activate and Begin have run. Begin sets Initializing, and that tick shows
 * the dialog and moves to CountingDown. Pressing Quit sets Idle and calls the completion callback
 * with true. _currentCountdown is only read when the text is built.
 */
using System;
using Svelto.IoC;
using Svelto.Ticker;

sealed class TeleportCooldownDialog : ITickable, ITickableBase
{
   int _currentCountdown;
   Action<bool> _onCountdownComplete;
   CooldownState _state;
   bool _active;
   InfoScreen _dialogService;

   enum CooldownState
   {
      Idle = 0,
      Initializing = 1,
      CountingDown = 2,
   }

   [Inject]
   public InfoScreen DialogService
   {
      private get { return _dialogService; }
      set { _dialogService = value; }
   }

   internal void Activate()
   {
      _active = true;
   }

   /// <summary>
   /// Calling Begin again re-arms the dialog for the next active tick.
   /// </summary>
   internal void Begin(int coundown, Action<bool> onCountdownComplete)
   {
      _currentCountdown = coundown;
      _onCountdownComplete = onCountdownComplete;
      _state = CooldownState.Initializing;
   }

   public void Tick(float deltaSec)
   {
      // Ticks before Activate do nothing, so a Begin made earlier waits.
      if (!_active)
      {
         return;
      }

      if (_state == CooldownState.Initializing)
      {
         sendUpdateToBackend();
         // Leaving Initializing here is what limits the dialog to one showing per Begin.
         _state = CooldownState.CountingDown;
      }
   }

   void sendUpdateToBackend()
   {
      string labelText;
      // A count of exactly 1 uses the singular text key; otherwise the plural one, with {0}
      // replaced, for example 5 gives the plural message showing "5".
      if (_currentCountdown == 1)
      {
         labelText = LocalizedStringTable<LocalizationTable>.GetInstance().Localize("TELEPORT_FAILED_TRY_AGAIN_COOLDOWN_MSG_ONE")
                               .Replace("{0}", _currentCountdown.ToString());
      }
      else
      {
         labelText = LocalizedStringTable<LocalizationTable>.GetInstance().Localize("TELEPORT_FAILED_TRY_AGAIN_COOLDOWN_MSG")
                               .Replace("{0}", _currentCountdown.ToString());
      }

      GenericErrorData networkErrorData = new GenericErrorData(LocalizedStringTable<LocalizationTable>.GetInstance().Localize("TELEPORT_FAILED"), labelText,
                                                               LocalizedStringTable<LocalizationTable>.GetInstance().Localize("QUIT"),
                                                               () => {
                                                                  OnQuitButtonPressed(true);
                                                               });

      DialogService.ShowError(networkErrorData);
   }

   void OnQuitButtonPressed(bool isLocalClickEvent)
   {
      _state = CooldownState.Idle;
      // Requires Begin to have set the callback; that holds here because the Quit button exists
      // only after a Begin-triggered dialog.
      _onCountdownComplete(isLocalClickEvent);
   }
}
