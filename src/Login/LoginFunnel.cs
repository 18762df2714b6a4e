/*
 * Records progress through the login sequence. Each public method completes the matching
 * LoginStepTracker step and passes the same step name to reportSteps. Login calls these methods as
 * its flow advances, from GameStarted in Awake to LoadingGameData after user data arrives. A login
 * that fails partway leaves the later steps uncompleted.
 */
namespace Login
{
	public class LoginFunnel
	{
		/// <summary>
		/// One tracker per funnel. Login creates a single funnel in Awake, so the steps from one
		/// run of the login screen build up here.
		/// </summary>
		private LoginStepTracker Funnel;

		public LoginFunnel()
		{
			Funnel = new LoginStepTracker();
		}

		public void GameStarted()
		{
			Funnel.CompleteStep(LoginStepTracker.GameStarted);
			reportSteps(LoginStepTracker.GameStarted);
		}

		public void LoginButtonClicked()
		{
			Funnel.CompleteStep(LoginStepTracker.LoginButtonClicked);
			reportSteps(LoginStepTracker.LoginButtonClicked);
		}

		public void LoginSucceeded()
		{
			Funnel.CompleteStep(LoginStepTracker.LoginSucceeded);
			reportSteps(LoginStepTracker.LoginSucceeded);
		}
		
		public void EACConnected()
		{
			Funnel.CompleteStep(LoginStepTracker.EACConnected);
			reportSteps(LoginStepTracker.EACConnected);
		}
		
		public void EACValidated()
		{
			Funnel.CompleteStep(LoginStepTracker.EACValidated);
			reportSteps(LoginStepTracker.EACValidated);
		}
		
		public void LastBuildChecked()
		{
			Funnel.CompleteStep(LoginStepTracker.LastBuildChecked);
			reportSteps(LoginStepTracker.LastBuildChecked);
		}
		
		public void RequestingMaintenanceMode()
		{
			Funnel.CompleteStep(LoginStepTracker.RequestingMaintenanceMode);
			reportSteps(LoginStepTracker.RequestingMaintenanceMode);
		}
		
		public void RequestingUserValidation()
		{
			Funnel.CompleteStep(LoginStepTracker.RequestingUserValidation);
			reportSteps(LoginStepTracker.RequestingUserValidation);
		}
		
		public void MaintenanceModeRetrieved()
		{
			Funnel.CompleteStep(LoginStepTracker.MaintenanceModeRetrieved);
			reportSteps(LoginStepTracker.MaintenanceModeRetrieved);
		}
		
		public void UserValidated()
		{
			Funnel.CompleteStep(LoginStepTracker.UserValidated);
			reportSteps(LoginStepTracker.UserValidated);
		}
		
		public void LoadingGameData()
		{
			Funnel.CompleteStep(LoginStepTracker.LoadingGameData);
			reportSteps(LoginStepTracker.LoadingGameData);
		}

		private void reportSteps(string step)
		{
		}
	}
}
