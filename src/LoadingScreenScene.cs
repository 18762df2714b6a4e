/*
 * Connects muy on entering the scene and builds a loading screen with localized text.
 * PrepareRequest chains two requests: bop runs with the session, its result's oqm feeds bpx, and
 * bpx's success disconnects muy, logs the price and calls aplx.mud(mvr). Both requests report
 * failure to mvq.
 */
using System;
using Svelto.ServiceLayer;
using UnityEngine;

sealed class LoadingScreenScene : KeyboardController
{
    uint _price;

    public LoadingScreenScene()
    {
    }

    protected override void OnEnterScene()
    {
        muy.Connect();
    }

    protected override void OnSceneLoaded()
    {
        muz = aplz.Build(StringResolver.ResolveString(85315268));
        muz.GetComponent<GenericLoadingScreen>().text = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85276735));
    }

    protected override void PrepareRequest(PlayerSession session)
    {
        bop tmpRequest = aplw.Create<bop>();

        session.wvp = mva;
        // A placeholder in the localized text is replaced with session.wvo, the same string later
        // parsed into _price; uint.Parse throws if it is not a non-negative whole number.
        session.wvq = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85277086))
            .Replace(StringResolver.ResolveString(85277069), session.wvo.ToString());

        tmpRequest.SetAnswer(new ServiceAnswer<alg>((alg result) =>
        {
            bpx tmpSaveRequest = aplw.Create<bpx>();
            tmpSaveRequest.Inject(result.oqm);
            tmpSaveRequest.SetAnswer(new ServiceAnswer(___onSucceed, mvq));
            tmpSaveRequest.Execute();
        }, mvq));

        tmpRequest.Inject(session);
        tmpRequest.Execute();

        _price = uint.Parse(session.wvo);
    }

    void ___onSucceed()
    {
        muy.Disconnect();
        AnalyticsEvents.LogPrice(_price);
        aplx.mud(mvr);
    }
}
