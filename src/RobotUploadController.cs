/*
 * Drives the garage's robot upload flow. After injection it subscribes to garage changes and
 * fetches cost tiers and the player's submission count and limit. From then on it hides the
 * trigger button for rentals and enables it only while the robot is not a megabot, the count is
 * under the limit and build mode is valid. Pressing the trigger waits for the next wallet update,
 * picks the cost tier for the robot's ranking and shows the submission view. Confirming there
 * sends the upload, and the response either raises the count or opens an error window.
 */
using System.Collections.Generic;
using UnityEngine;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using Mothership;

sealed class RobotUploadController : ComponentBase2
{
  [Svelto.IoC.Inject]
  internal GarageController RobotData
  {
    private get
    {
      return this.robotData;
    }
    set
    {
      this.robotData = value;
    }
  }

  [Svelto.IoC.Inject]
  internal Svelto.ServiceLayer.IServiceRequestFactory RequestFactory
  {
    private get
    {
      return this.requestFactory;
    }
    set
    {
      this.requestFactory = value;
    }
  }

  [Svelto.IoC.Inject]
  internal Mothership.RobotShopLoadingPresenter LoadingPresenter
  {
    private get
    {
      return this.loadingPresenter;
    }
    set
    {
      this.loadingPresenter = value;
    }
  }

  [Svelto.IoC.Inject]
  internal PurchaseManager UpdateSignal
  {
    private get
    {
      return this.updateSignal;
    }
    set
    {
      this.updateSignal = value;
    }
  }

  [Svelto.IoC.Inject]
  internal Mothership.IWallet Wallet
  {
    private get
    {
      return this.wallet;
    }
    set
    {
      this.wallet = value;
    }
  }

  [Svelto.IoC.Inject]
  internal BuildModeGuard UploadPermissions
  {
    private get
    {
      return this.uploadPermissions;
    }
    set
    {
      this.uploadPermissions = value;
    }
  }

  [Svelto.IoC.Inject]
  internal FrameScheduler GarageNotifier
  {
    private get
    {
      return this.garageNotifier;
    }
    set
    {
      this.garageNotifier = value;
    }
  }

  System.Collections.Generic.List<ValueSet> costTiers;
  uint submissionCount;
  uint maxSubmissions;
  UnityEngine.Texture2D thumbnail;
  GarageController robotData;
  Svelto.ServiceLayer.IServiceRequestFactory requestFactory;
  Mothership.RobotShopLoadingPresenter loadingPresenter;
  PurchaseManager updateSignal;
  Mothership.IWallet wallet;
  BuildModeGuard uploadPermissions;
  FrameScheduler garageNotifier;
  Mothership.TriggerUploadView triggerUploadView;
  Mothership.RobotSubmissionView submissionView;
  Mothership.MothershipPropActivator propActivator;
  public void OnDependenciesInjected()
  {
    this.RobotData.AddOnGarageScreenSwitch(this.OnRobotChanged);
    this.RobotData.AddOnGarageStartFetchingData(this.OnGarageChanged);
    this.RobotData.AddOnCubeDataForCurrentGarageSlot(this.OnSlotDependencyChanged);
    this.GarageNotifier.AddListener(this.UpdateUploadButton);
    // Both service answers arrive asynchronously. Until then costTiers stays null and both limits
    // stay at 0, so the below-limit check fails and the button stays disabled.
    IDataTask costRequest = this.RequestFactory.Create<IDataTask>();
    costRequest.SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<CubeListResponse>((CubeListResponse response) => {
      this.costTiers = response.costTiers;
    }));
    costRequest.Execute();
    IServiceOperation limitsRequest = this.RequestFactory.Create<IServiceOperation>();
    limitsRequest.SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<TickRange>((TickRange range) => {
      this.submissionCount = range.startTick;
      this.maxSubmissions = range.endTick;
    }));
    limitsRequest.Execute();
    // The callback given to tbv lowers submissionCount; the field is unsigned, so at 0 it wraps to
    // uint.MaxValue.
    this.UpdateSignal.tbv(() => {
      this.submissionCount--;
      this.RefreshUploadButton();
    });
  }

  public void BindTriggerView(Mothership.TriggerUploadView view)
  {
    this.triggerUploadView = view;
    this.triggerUploadView.OnTriggerUploadRequestedEvent += this.OnTriggerUploadRequested;
  }

  public void BindSubmissionView(Mothership.RobotSubmissionView view)
  {
    this.submissionView = view;
    // The upload uses whatever thumbnail was made last: the one InitThumbnail made when the view
    // opened, or a later one from a camera change.
    this.submissionView.OnUploadConfirmedEvent += (string robotName, string description) => {
      this.LoadingPresenter.NotifyLoading();
      IconEntry entry = new IconEntry(this.RobotData.CurrentGarageSlot, robotName, description, this.thumbnail);
      RobotUploadRequest request = this.RequestFactory.Create<RobotUploadRequest, IconEntry>(entry);
      request.SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<UploadResponseState>(this.OnUploadResponse, this.OnUploadFailed));
      request.Execute();
    };
    this.submissionView.CameraTransformationUpdated += () => {
      // Needs BindPropActivator to have run, since propActivator is used each time the camera
      // moves.
      this.thumbnail = this.propActivator.GenerateThumbnail();
      this.submissionView.UpdateThumbnail(this.thumbnail);
    };
  }

  public void BindPropActivator(Mothership.MothershipPropActivator activator)
  {
    this.propActivator = activator;
  }

  void RefreshUploadButton()
  {
    this.UpdateUploadButton();
  }

  /// <summary>
  /// Uses triggerUploadView, so BindTriggerView must run before any garage or notifier callback
  /// fires. Example: a count of 3 with a max of 3 leaves the button visible but disabled.
  /// </summary>
  void UpdateUploadButton()
  {
    bool hidden = this.RobotData.IsRentalSelected;
    this.triggerUploadView.SetActive(!hidden);
    if (!hidden)
    {
      bool isMegabot = RobotClassGroups.IsMegabot(this.RobotData.GetCurrentCubeSlotRobotClass());
      bool belowLimit = this.submissionCount < this.maxSubmissions;
      bool buildModeValid = this.UploadPermissions.IsBuildModeValid();
      this.triggerUploadView.SetEnabled(!isMegabot && belowLimit && buildModeValid);
    }
  }

  void OnRobotChanged(uint robotId, bool changed)
  {
    this.RefreshUploadButton();
  }

  void OnSlotDependencyChanged(GarageSlotDependency dependency)
  {
    this.RefreshUploadButton();
  }

  void OnTriggerUploadRequested()
  {
    // The submission view is not shown yet; the next wallet change supplies the balance that
    // decides whether the player can afford the upload.
    this.Wallet.AddWalletChangedListener(this.OnWalletChanged);
  }

  void OnWalletChanged(uint balance, uint premiumBalance)
  {
    // Unsubscribing first makes this listener fire once per trigger press.
    this.Wallet.RemoveWalletChangedListener(this.OnWalletChanged);
    this.thumbnail = this.propActivator.InitThumbnail();
    uint robotValue = (uint)this.RobotData.GetCurrentCubeSlotRobotRanking();
    ValueSet tier = null;
    // Takes the first tier in list order whose Value1 is at least the robot's ranking. With Value1
    // values of 100 and 500, a ranking of 250 picks the second tier and 600 finds none.
    for (int i = 0; i < this.costTiers.Count; i++)
    {
      if (robotValue <= this.costTiers[i].Value1)
      {
        tier = this.costTiers[i];
        break;
      }
    }

    // With no matching tier an error is logged and the view is not shown.
    if (tier == null)
    {
      UnityEngine.Debug.LogError(StringResolver.ResolveString(85275429));
      return;
    }

    // Only the standard balance is compared with the tier's Value4; premiumBalance is not used.
    bool canAfford = tier.Value4 <= balance;
    this.submissionView.Show(this.RobotData.GetCurrentRobotName(), this.thumbnail, tier.Value6, tier.Value5, tier.Value4, canAfford);
  }

  void OnUploadResponse(UploadResponseState state)
  {
    if (state == UploadResponseState.SUCCESS)
    {
      // A successful upload counts against the limit at once, without a new limits request.
      this.submissionCount++;
      this.RefreshUploadButton();
    }
    else
    {
      string title = StringResolver.ResolveString(85276576);
      string body = StringResolver.ResolveString(85275540);
      // States not matched below keep the generic title and body resolved above.
      switch (state)
      {
      case UploadResponseState.IS_MEGABOT:
        title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.UPLOAD_IS_MEGA);
        body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.UPLOAD_IS_MEGA);
        break;
      case UploadResponseState.MAX_SUBMISSIONS:
        title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.UPLOAD_AT_MAX);
        body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.UPLOAD_AT_MAX);
        break;
      case UploadResponseState.NOT_ENOUGH_RP:
        title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.NOT_ENOUGH_RP);
        body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.NOT_ENOUGH_RP);
        break;
      case UploadResponseState.NOT_VALID:
        title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.UPLOAD_INVALID_BOT);
        body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.UPLOAD_INVALID_BOT);
        break;
      }

      string errorTitle = title;
      string errorBody = body;
      string buttonText = StringResolver.ResolveString(85283662);
      ErrorWindow.ShowErrorWindow(new GenericErrorData(errorTitle, errorBody, buttonText, delegate {}), true);
    }

    // Runs after success and after every failure state alike.
    this.LoadingPresenter.NotifyLoadingDone();
    this.Wallet.RefreshBalance();
  }

  void OnUploadFailed(Svelto.ServiceLayer.ServiceBehaviour behaviour)
  {
    // A failed request only clears the loading indicator and shows the standard error;
    // submissionCount and the wallet are left as they were.
    this.LoadingPresenter.NotifyLoadingDone();
    ErrorWindow.ShowStandardErrorWindow(behaviour);
  }

  void OnGarageChanged()
  {
    this.RefreshUploadButton();
  }
}
