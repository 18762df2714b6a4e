/*
 * Builds and starts the startup loading routine. Two batches of service requests fetch game data
 * one after the other, with the requests inside each batch running in parallel, and then the level
 * scene loads asynchronously. CreateDataLoadTasks builds the request batches; their completion
 * handlers move the loading-screen slider to 0.33 and then 0.66 and swap in the next localized
 * step text. RunLoadingRoutine sets the slider to 0, moves it to 1 once all data has arrived, and
 * appends the scene load so that it runs only after the data. Any failed request goes to
 * OnServiceFailed, which logs and throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

internal sealed class LoadingSequence {
    public LoadingSequence() {
    }
    /// <summary>
    /// Resolved once when the type is initialized; LoadLevelScene reads it on every load.
    /// </summary>
    public static string LevelSceneName = StringResolver.ResolveString(85284479);
    /// <summary>
    /// Each request gets a ServiceAnswer with a null success callback and onServiceFailed as its
    /// failure callback, so the results are not handled here. The two parallel batches go into one
    /// serial collection, so the second batch starts only after every request in the first has
    /// finished.
    /// </summary>
    public static SerialTaskCollection CreateDataLoadTasks(Action<ServiceBehaviour> onServiceFailed, bool loadProfile, GenericLoadingScreen loadingScreen) {
        IServiceRequestFactory requestFactory;
        ParallelTaskCollection firstBatch, secondBatch;
        requestFactory = new OnlineServiceRequestFactory();
        SerialTaskCollection tasks = new SerialTaskCollection();
        // The text updates here and in the handlers are skipped when no loading screen is given.
        if (loadingScreen != null) {
            loadingScreen.text = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.LOGIN_STEP_TEXT_1);
        }
        firstBatch = new ParallelTaskCollection();
        // With loadProfile false the first batch holds one request fewer.
        if (loadProfile) {
            firstBatch.Add(requestFactory.Create<ProfileRequest>().SetAnswer(new ServiceAnswer<ProfileData>(null, onServiceFailed)) as ITask);
        }
        firstBatch.Add(requestFactory.Create<CubeTypeRequest>().SetAnswer(new ServiceAnswer<Dictionary<CubeTypeID, CubeTypeStats>>(null, onServiceFailed)) as ITask);
        firstBatch.Add(requestFactory.Create<ItemDataRequest>().SetAnswer(new ServiceAnswer<Dictionary<uint, ItemData>>(null, onServiceFailed)) as ITask);
        firstBatch.Add(requestFactory.Create<CubeMaterialRequest>().SetAnswer(new ServiceAnswer<Dictionary<CubeTypeID, TechTreeItem>>(null, onServiceFailed)) as ITask);
        firstBatch.Add(requestFactory.Create<MissionRequest>().SetAnswer(new ServiceAnswer<MissionData>(null, onServiceFailed)) as ITask);
        firstBatch.Add(requestFactory.Create<IPhotonOperation>().SetAnswer(new ServiceAnswer<ProgressionData>(null, onServiceFailed)) as ITask);
        firstBatch.Add(requestFactory.Create<ResearchRequest>().SetAnswer(new ServiceAnswer<ResearchData>(null, onServiceFailed)) as ITask);
        firstBatch.Add(requestFactory.Create<MarketRequest>().SetAnswer(new ServiceAnswer<SampleBuffers>(null, onServiceFailed)) as ITask);
        firstBatch.Add(requestFactory.Create<FetchDataRequest>().SetAnswer(new ServiceAnswer<UintPair>(null, onServiceFailed)) as ITask);
        firstBatch.Add(requestFactory.Create<ClanRequest>().SetAnswer(new ServiceAnswer<FloatValue>(null, onServiceFailed)) as ITask);
        firstBatch.Add(requestFactory.Create<ShopRequest>().SetAnswer(new ServiceAnswer<ValueHolder>(null, onServiceFailed)) as ITask);
        firstBatch.Add(requestFactory.Create<IArenaRequirementsRequest>().SetAnswer(new ServiceAnswer<FloatWrapper>(null, onServiceFailed)) as ITask);
        tasks.Add(firstBatch);
        // This fires once the whole first batch completes, which marks one third of the loading as
        // done.
        firstBatch.onComplete += () => {
            SetProgress(loadingScreen, 0.33f);
            if (loadingScreen != null) {
                loadingScreen.text = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.LOGIN_STEP_TEXT_2);
            }
        };
        secondBatch = new ParallelTaskCollection();
        secondBatch.Add(requestFactory.Create<OverclockerRequest>().SetAnswer(new ServiceAnswer<Dictionary<uint, OverclockerLevelData>>(null, onServiceFailed)) as ITask);
        secondBatch.Add(requestFactory.Create<WalletRequest>().SetAnswer(new ServiceAnswer<TwelveValueRecord>(null, onServiceFailed)) as ITask);
        secondBatch.Add(requestFactory.Create<LevelUpRequest>().SetAnswer(new ServiceAnswer<List<LevelUpData>>(null, onServiceFailed)) as ITask);
        secondBatch.Add(requestFactory.Create<IdListRequest>().SetAnswer(new ServiceAnswer<uint[]>(null, onServiceFailed)) as ITask);
        secondBatch.Add(requestFactory.Create<IPremiumRequestMarker>().SetAnswer(new ServiceAnswer<TimeSpan>(null, onServiceFailed)) as ITask);
        secondBatch.Add(requestFactory.Create<LoadItemsRequest>().SetAnswer(new ServiceAnswer<List<uint>>(null, onServiceFailed)) as ITask);
        tasks.Add(secondBatch);
        secondBatch.onComplete += () => {
            SetProgress(loadingScreen, 0.66f);
            if (loadingScreen != null) {
                loadingScreen.text = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.LOGIN_STEP_TEXT_3);
            }
        };
        return tasks;
    }
    /// <summary>
    /// Here and in SetProgress, loadingScreen and its slider are used without a null check, so both
    /// must be set. Exceptions thrown while the tasks are being built are rethrown wrapped, with
    /// the original as the inner exception.
    /// </summary>
    public static TaskRoutine RunLoadingRoutine(bool loadProfile, GenericLoadingScreen loadingScreen) {
        Utility.Console.Log(StringResolver.ResolveString(85284451));
        try {
            Action<ServiceBehaviour> onServiceFailed = OnServiceFailed;
            loadingScreen.slider.gameObject.SetActive(true);
            ParallelTaskCollection mainTasks = new ParallelTaskCollection();
            ParallelTaskCollection dataTasks = new ParallelTaskCollection();
            SerialTaskCollection sequence = new SerialTaskCollection();
            SerialTaskCollection staticDataTasks = CreateDataLoadTasks(onServiceFailed, loadProfile, loadingScreen);
            SetProgress(loadingScreen, 0f);
            // The batch handlers set 0.33 and 0.66; this final handler sets 1 when both batches
            // are done.
            staticDataTasks.onComplete += () => SetProgress(loadingScreen, 1f);
            dataTasks.Add(staticDataTasks);
            // Serial order: the data tasks come first and the level load second, so the scene
            // never loads before the data.
            sequence.Add(dataTasks);
            sequence.Add(CreateLevelLoadTasks(onServiceFailed, loadingScreen));
            mainTasks.Add(sequence);
            // The returned routine is already running, since Start is called on it here.
            return TaskRunner.Instance.CreateTask().Start(mainTasks.GetEnumerator(), true);
        } catch (Exception e) {
            throw new Exception(StringResolver.ResolveString(85284360), e);
        }
    }
    private static void SetProgress(GenericLoadingScreen loadingScreen, float value) {
        // Callers pass values from 0 to 1: 0, 0.33, 0.66 and then 1.
        loadingScreen.slider.value = value;
        loadingScreen.slider.ForceUpdate();
    }
    public static SerialTaskCollection CreateLevelLoadTasks(Action<ServiceBehaviour> onServiceFailed, GenericLoadingScreen loadingScreen) {
        // Holds only the scene-load enumerator.
        return new SerialTaskCollection(){LoadLevelScene()};
    }
    private static IEnumerator LoadLevelScene() {
        AsyncOperation loadOperation = Application.LoadLevelAsync(LevelSceneName);
        // Yielding the AsyncOperation suspends this enumerator on the load so that the collection
        // can wait for it.
        yield return loadOperation;
    }
    /// <summary>
    /// Logs a fixed error, then throws an exception whose message is the failing behaviour's
    /// errorBody.
    /// </summary>
    private static void OnServiceFailed(ServiceBehaviour behaviour) {
        Utility.Console.LogError(StringResolver.ResolveString(85284397));
        throw new Exception(behaviour.errorBody);
    }
}
