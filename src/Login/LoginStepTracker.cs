/*
 * The login funnel's steps, from the game starting to the game data loading, and which of them
 * this run has completed, in the order they were completed.
 */
using System.Collections.Generic;

namespace Login
{
    public sealed class LoginStepTracker
    {
        public const string GameStarted = "GameStarted";
        public const string LoginButtonClicked = "LoginButtonClicked";
        public const string LoginSucceeded = "LoginSucceeded";
        public const string EACConnected = "EACConnected";
        public const string EACValidated = "EACValidated";
        public const string LastBuildChecked = "LastBuildChecked";
        public const string RequestingMaintenanceMode = "RequestingMaintenanceMode";
        public const string RequestingUserValidation = "RequestingUserValidation";
        public const string MaintenanceModeRetrieved = "MaintenanceModeRetrieved";
        public const string UserValidated = "UserValidated";
        public const string LoadingGameData = "LoadingGameData";

        private readonly List<string> _completedSteps = new List<string>();

        public void CompleteStep(string step)
        {
            _completedSteps.Add(step);
        }
    }
}
