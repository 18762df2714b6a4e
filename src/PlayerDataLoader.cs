/*
 * Starts loading the player profile as soon as dependencies are injected and keeps the result.
 * GetLoadedProfile returns null until the answer callback has run.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;

sealed class PlayerDataLoader : ComponentBase2
{
   PlayerProfile _profile;
   IServiceRequestFactory _requestFactory;

   [Inject]
   internal IServiceRequestFactory RequestFactory
   {
      private get { return _requestFactory; }
      set { _requestFactory = value; }
   }

   public void OnDependenciesInjected()
   {
      LoadProfile();
   }

   internal PlayerProfile GetLoadedProfile()
   {
      return _profile;
   }

   void LoadProfile()
   {
      LoadPlayerProfileRequest request = RequestFactory.Create<LoadPlayerProfileRequest>();
      // The callback simply overwrites _profile each time it runs.
      request.SetAnswer(new ServiceAnswer<PlayerProfile>((PlayerProfile profile) => { _profile = profile; }));
      ((IServiceRequest)request).Execute();
   }
}
