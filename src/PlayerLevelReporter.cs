/*
 * Waits for the robot catalog from the injected bridge, then subscribes to level and
 * level-progress changes. It then sends one batch of info keys through native calls, describing
 * the catalog, the game mode and the loaded scene. Every report is wrapped in begin and commit
 * info transaction calls on the bridge's native handle, and SetInfoKeyAndPairAsEventType writes
 * each key and value in between. Catalog entries are split into two groups by whether their Rank
 * equals that of the current user's entry, and each group is reported as five joined lists. Both
 * change handlers unregister themselves after their first call, so each one reports at most once.
 */
using System.Collections.Generic;
using System.Text;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

internal sealed class PlayerLevelReporter : ComponentBase2
{
    /// <summary>
    /// Set only inside the WhenDataReady callback, so RegisterEvents, which reads it, must not run
    /// before the catalog arrives.
    /// </summary>
    ReadOnlyDictionary<string, RobotSaveData> _machineCatalog;

    IPlayerLevel     _playerLevel;
    IPlayerLevelAdvancementController _playerLevelAdvancement;

    [Inject]
    public IPlayerLevel PlayerLevel { private get { return _playerLevel;     } set { _playerLevel     = value; }}

    [Inject]
    public IPlayerLevelAdvancementController PlayerLevelAdvancement { private get { return _playerLevelAdvancement; } set { _playerLevelAdvancement = value; } }

    [Inject]
    public OwGameEventsBridge ReportKeys { private get; set; }

    [Inject]
    public Svelto.ServiceLayer.IServiceRequestFactory ServiceRequestFactory { private get; set; }

    [Inject]
    public BattleStatsServices GameEventSink { private get; set; }

    [Inject]
    TargetAssignments Assignments { get; set; }

    public void OnDependenciesInjected()
    {
        var machineBrowserService = ReportKeys;

        // Register the events once the robot catalog is available
        machineBrowserService.WhenDataReady(delegate (ReadOnlyDictionary<string, RobotSaveData> machineCatalog)
        {
            _machineCatalog = machineCatalog;
            RegisterEvents();
        });
    }

    void RegisterEvents()
    {
        PlayerLevel.OnPlayerLevelChanged(        OnPlayerLevelChanged);
        PlayerLevelAdvancement.OnPlayerLevelProgressChanged(OnPlayerLevelProgressAdvanced);

        int iterator                                       = 0;
        var victoryMachineIdStringBuilder                  = new StringBuilder();
        var victoryMachineRealNameStringBuilder            = new StringBuilder();
        var victoryMachineRobotClassStringBuilder          = new StringBuilder();
        var victoryMachineClassificationStringBuilder      = new StringBuilder();
        var victoryMachineMovementCategoryStringBuilder    = new StringBuilder();
        var defeatMachineIdStringBuilder                   = new StringBuilder();
        var defeatMachineRealNameStringBuilder             = new StringBuilder();
        var defeatMachineRobotClassStringBuilder           = new StringBuilder();
        var defeatMachineClassificationStringBuilder       = new StringBuilder();
        var defeatMachineMovementCategoryStringBuilder     = new StringBuilder();
        var victoryMachineGuardianClassificationDictionary = new Dictionary<string, string>();
        // These two maps are keyed by level string: one collects the joined display names, and the
        // other counts entries so the separator rule at the end of the loop can be applied.
        var machineGuardianClassificationDictionary        = new Dictionary<string, int>();
        iterator = 0;
        int victoryCount = 0;
        int defeatCount  = 0;

        // The reference rank comes from the catalog entry keyed by the user id in upper case. For
        // example, if that entry has Rank 3, every entry with Rank 3, the user's own included,
        // goes into the first group below.
        int maxGuardianPhase = _machineCatalog[PlayerIOSession.GetInstance().GetUserId().ToUpper()].Rank;
        foreach (var machine in _machineCatalog.Values)
        {
            MovementCategory movementCategory;

            // Each archetype maps to one of six movement categories; any archetype not listed here
            // becomes NotMovement.
            switch (machine.Archetype)
            {
                case RobotClass.PlasmaBomber:
                case RobotClass.RailFlier:
                case RobotClass.Interceptor:
                case RobotClass.NanoFlier:
                case RobotClass.TeslaFlier:
                case RobotClass.ScoutFlier:
                    movementCategory = MovementCategory.Wing;
                    break;

                case RobotClass.PlasmaHover:
                case RobotClass.RailHover:
                case RobotClass.SMGHover:
                case RobotClass.NanoHover:
                case RobotClass.TeslaHover:
                case RobotClass.ScoutHover:
                    movementCategory = MovementCategory.Hover;
                    break;

                case RobotClass.PlasmaWalker:
                case RobotClass.RailWalker:
                case RobotClass.SMGWalker:
                case RobotClass.NanoWalker:
                case RobotClass.TeslaWalker:
                case RobotClass.ScoutWalker:
                    movementCategory = MovementCategory.Legs;
                    break;

                case RobotClass.NanoTank:
                case RobotClass.TeslaTank:
                case RobotClass.ScoutTank:
                case RobotClass.SMGTank:
                case RobotClass.PlasmaTank:
                case RobotClass.RailTank:
                    movementCategory = MovementCategory.TankTracks;
                    break;

                case RobotClass.ScoutRotor:
                case RobotClass.SMGRotor:
                case RobotClass.PlasmaRotor:
                case RobotClass.RailRotor:
                case RobotClass.NanoRotor:
                case RobotClass.TeslaRotor:
                    movementCategory = MovementCategory.Rotors;
                    break;

                case RobotClass.PlasmaCruiser:
                case RobotClass.RailCruiser:
                case RobotClass.SMGCruiser:
                case RobotClass.NanoCruiser:
                case RobotClass.TeslaCruiser:
                case RobotClass.ScoutCruiser:
                    movementCategory = MovementCategory.Wheel;
                    break;

                default:
                    movementCategory = MovementCategory.NotMovement;
                    break;
            }

            if (maxGuardianPhase == machine.Rank)
            {
                victoryMachineIdStringBuilder                 .Append(machine.GetDisplayName());
                victoryMachineRealNameStringBuilder           .Append(machine.Name);
                victoryMachineRobotClassStringBuilder         .Append(machine.Weapon .ToString());
                victoryMachineMovementCategoryStringBuilder   .Append(movementCategory                 .ToString());
                victoryMachineClassificationStringBuilder     .Append(machine.Weight.ToString());

                // victoryCount++ compares the count from before this item, so the separator is
                // left out only after the item at position ItemSlotsA. With ItemSlotsA of 3, items
                // one and two get a separator, item three does not, and any fourth or later item
                // gets one again.
                if (victoryCount++ != ReportKeys.ItemSlotsA - 1u)
                {
                    victoryMachineIdStringBuilder              .Append(StringResolver.ResolveString(85319102));
                    victoryMachineRealNameStringBuilder        .Append(StringResolver.ResolveString(85319102));
                    victoryMachineRobotClassStringBuilder      .Append(StringResolver.ResolveString(85319102));
                    victoryMachineMovementCategoryStringBuilder.Append(StringResolver.ResolveString(85319102));
                    victoryMachineClassificationStringBuilder  .Append(StringResolver.ResolveString(85319102));
                }
            }
            else
            {
                defeatMachineIdStringBuilder                 .Append(machine.GetDisplayName());
                defeatMachineRealNameStringBuilder           .Append(machine.Name);
                defeatMachineRobotClassStringBuilder         .Append(machine.Weapon .ToString());
                defeatMachineMovementCategoryStringBuilder   .Append(movementCategory                 .ToString());
                defeatMachineClassificationStringBuilder     .Append(machine.Weight.ToString());

                // Same separator rule as the first group, counted with defeatCount against
                // ItemSlotsF.
                if (defeatCount++ != ReportKeys.ItemSlotsF - 1u)
                {
                    defeatMachineIdStringBuilder              .Append(StringResolver.ResolveString(85319102));
                    defeatMachineRealNameStringBuilder        .Append(StringResolver.ResolveString(85319102));
                    defeatMachineRobotClassStringBuilder      .Append(StringResolver.ResolveString(85319102));
                    defeatMachineMovementCategoryStringBuilder.Append(StringResolver.ResolveString(85319102));
                    defeatMachineClassificationStringBuilder  .Append(StringResolver.ResolveString(85319102));
                }
            }

            // Entries whose Level equals GameTime.GetNoPlatoon() are left out of the per-level
            // lists; the rest are grouped by their Level as a string.
            if (machine.Level != GameTime.GetNoPlatoon())
            {
                if (!victoryMachineGuardianClassificationDictionary.ContainsKey(machine.Level.ToString()))
                {
                    // The first entry at a level starts that level's list with its display name,
                    // and later entries are appended to it.
                    victoryMachineGuardianClassificationDictionary.Add(machine.Level.ToString(),                    machine.GetDisplayName());
                }
                else
                {
                    victoryMachineGuardianClassificationDictionary[machine.Level.ToString()] +=                    machine.GetDisplayName();
                }

                if (!machineGuardianClassificationDictionary       .ContainsKey(machine.Level.ToString()))
                {
                    // Counts entries per level; the count is used only to decide where separators
                    // go.
                    machineGuardianClassificationDictionary       .Add(machine.Level.ToString(),                    1);
                }
                else
                {
                    machineGuardianClassificationDictionary       [machine.Level.ToString()] += 1;
                }

                // A separator follows a name only while the level's count is below 4. For five
                // names A to E at one level, with s as the separator, the result is AsBsCsDE: A, B
                // and C are followed by s, while D and E are not.
                if (machineGuardianClassificationDictionary[machine.Level.ToString()] < 4)
                    victoryMachineGuardianClassificationDictionary[machine.Level.ToString()] +=                 StringResolver.ResolveString(85319102);
            }

            ++iterator;
        }

        // The game mode is read before the transaction opens and is reported near its end.
        GameModeType currentGameMode                     = AppFlags.GetGameMode();

        // Everything from here to the commit below goes into one info transaction on the native
        // handle.
        OWGameEvents.OwGameEventsDllWrapper.owgame_events_begin_info_transaction(ReportKeys.NativeHandle);

        // Only this key uses ConfigText01 in this report; the two change handlers reuse it with
        // their own event types.
        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText01, ReportKeys.ConfigText02          , PlayerIOSession.GetInstance().GetUserId() );
        // The first group's five lists share the ConfigText05 key, each under its own event type.
        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText05     , ReportKeys.ConfigText06     , victoryMachineIdStringBuilder                                         .ToString()  );
        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText05     , ReportKeys.ConfigText07     , victoryMachineRealNameStringBuilder                                  .ToString()  );
        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText05     , ReportKeys.ConfigText08     , victoryMachineRobotClassStringBuilder                                .ToString()  );
        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText05     , ReportKeys.ConfigText09      , victoryMachineMovementCategoryStringBuilder                          .ToString()  );
        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText05     , ReportKeys.ConfigText10     , victoryMachineClassificationStringBuilder                            .ToString()  );
        // The second group's five lists share the ConfigText11 key, in the same order as the first
        // group's.
        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText11     , ReportKeys.ConfigText12     , defeatMachineIdStringBuilder                                         .ToString()  );
        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText11     , ReportKeys.ConfigText13     , defeatMachineRealNameStringBuilder                                   .ToString()  );
        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText11     , ReportKeys.ConfigText14     , defeatMachineRobotClassStringBuilder                                 .ToString()  );
        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText11     , ReportKeys.ConfigText15     , defeatMachineMovementCategoryStringBuilder                           .ToString() );
        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText11     , ReportKeys.ConfigText16     , defeatMachineClassificationStringBuilder                             .ToString()  );

        // ConfigLines may be null, in which case no per-level keys are sent. Otherwise only levels
        // found both in ConfigLines and in the dictionary are reported, in ConfigLines order.
        if (ReportKeys.ConfigLines != null)
        {
            iterator = 0;
            for (; iterator < ReportKeys.ConfigLines.Length; ++iterator)
            {
                // Each matching level is sent under the ConfigText17 key, with the level string as
                // the event type and its joined names as the value.
                if (victoryMachineGuardianClassificationDictionary.ContainsKey(ReportKeys.ConfigLines[iterator]))
                    SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText17,                                     ReportKeys.ConfigLines[iterator]                   ,  victoryMachineGuardianClassificationDictionary[ReportKeys.ConfigLines[iterator]]  );
            }
        }

        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText18       , ReportKeys.ConfigText19     , currentGameMode                                                       .ToString()  );
        // Application.loadedLevelName is the name of the scene that is currently loaded.
        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText18       , ReportKeys.ConfigText20     , Application.loadedLevelName                                                                        );

        OWGameEvents.OwGameEventsDllWrapper.owgame_events_commit_info_transaction(ReportKeys.NativeHandle);
    }


    void OnPlayerLevelChanged(uint level)
    {
        // Opens its own one-key transaction, so a level change is reported separately from the
        // catalog batch.
        OWGameEvents.OwGameEventsDllWrapper.owgame_events_begin_info_transaction(ReportKeys.NativeHandle);
        // Log the event
        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText01, ReportKeys.ConfigText03, level                                   .ToString());
        OWGameEvents.OwGameEventsDllWrapper.owgame_events_commit_info_transaction(ReportKeys.NativeHandle);
        // Because the handler removes itself after its first call, only the first level change
        // after registration is reported.
        PlayerLevel.UnregisterOnPlayerLevelChanged(OnPlayerLevelChanged);
    }

    void OnPlayerLevelProgressAdvanced(float progress)
    {
        OWGameEvents.OwGameEventsDllWrapper.owgame_events_begin_info_transaction(ReportKeys.NativeHandle);
        // Log the event
        SetInfoKeyAndPairAsEventType(ReportKeys.ConfigText01, ReportKeys.ConfigText04     , progress.ToString( ));
        OWGameEvents.OwGameEventsDllWrapper.owgame_events_commit_info_transaction(ReportKeys.NativeHandle);
        // Same one-shot pattern as the level handler: only the first progress change is reported.
        PlayerLevelAdvancement.RemovePlayerLevelProgressChanged(OnPlayerLevelProgressAdvanced);
    }


    /// <summary>
    /// Set the key / value pair.
    /// </summary>
    /// <param name="key">
    /// Key name
    /// </param>
    /// <param name="eventtype">
    /// Event type.
    /// </param>
    /// <param name="value">
    /// Value.
    /// </param>
    void SetInfoKeyAndPairAsEventType(string key, string eventtype, string value)
    {
        // The value is converted by RoundTripUtf8, and the length handed to the native call is
        // that result's Length, not the original string's.
        var info = GameObjectUtility.RoundTripUtf8(value);
        uint num = (uint)info.Length;


        OWGameEvents.OwGameEventsDllWrapper.owgame_events_set_info_key(ReportKeys.NativeHandle, key, eventtype, num, info);
    }
}
