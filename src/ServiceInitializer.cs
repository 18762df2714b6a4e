/*
 * Startup hook with injected service dependencies. Its framework-initialized callback does
 * nothing, it always reports the availability state MegabotCpuTooLow, and it reports and logs
 * service errors.
 */
using System;
using System.Collections.Generic;

internal sealed class ServiceInitializer : Svelto.Context.IWaitForFrameworkInitialization {
	private Svelto.ServiceLayer.IServiceRequestFactory _serviceRequestFactory;
	private PlayerSnapshotBuilder _errorReporter;

	[Svelto.IoC.Inject]
	public Svelto.ServiceLayer.IServiceRequestFactory ServiceRequestFactory
	{
		private get	{
			return _serviceRequestFactory;
		}
		set
		{
			_serviceRequestFactory = value;
		}
	}

	[Svelto.IoC.Inject]
	public PlayerSnapshotBuilder ErrorReporter
	{
		private get	{
			return _errorReporter;
		}
		set
		{
			_errorReporter = value;
		}
	}

	public GameModeAvailabilityState GetAvailabilityState() {
		return GameModeAvailabilityState.MegabotCpuTooLow;
	}

	public void OnFrameworkInitialized() {
	}

	public void OnServiceError(Svelto.ServiceLayer.ServiceBehaviour behaviour) {
		// This calls the global ErrorReporter type, not the injected property of the same name,
		// and passes the error body with no extra data.
		global::ErrorReporter.Report(behaviour.errorBody, null, null, (Dictionary<string, string>)null);
		Utility.Console.LogError(behaviour.errorBody);
	}
}
