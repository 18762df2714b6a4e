/// <summary>
/// Holds two social setting flags that are loaded from and saved to a settings service. On success,
/// OnDependenciesInjected sets loaded, reads both keys and raises changed. On failure it reports
/// and logs the error, and loaded stays false. SetFlags and SetEnabled change only local state,
/// without raising changed or saving; Save sends both flags back.
/// </summary>
internal class ToggleSettingsService : ComponentBase2
{
	bool enabled;
	bool inverted;
	bool loaded;

	#region Events
	private event System.Action changed;

	/// <summary>
	/// Synchronized holds a lock on this instance during the call. changed has no default handler,
	/// which is why it is null-checked before being raised.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddChangeListener(System.Action value)
	{
		changed += value;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveChangeListener(System.Action value)
	{
		changed -= value;
	}
	#endregion

	#region properties

	[Svelto.IoC.Inject]
    public FriendRequestService RequestFactory { private get; set; }

	#endregion //properties

	#region public methods
	public bool IsLoaded()
	{
		return loaded;
	}

	public void OnDependenciesInjected()
    {
        Svelto.ServiceLayer.IServiceRequest request = RequestFactory.Create<ILoadSocialSettingsRequest>().SetAnswer(
			new Svelto.ServiceLayer.ServiceAnswer<System.Collections.Generic.Dictionary<string, object>>
			(
				(datas) => 
				{
					loaded = true;
					
					// A missing or null entry counts as true, so inverted defaults to false; a
					// stored value that is not a bool makes the cast throw.
					bool isMuteTutorialVoice = (!datas.ContainsKey(StringResolver.ResolveString(85240329)) || datas[StringResolver.ResolveString(85240329)] == null)? true : (bool)datas[StringResolver.ResolveString(85240329)];
					inverted =  !isMuteTutorialVoice;
					
					// enabled defaults to false when its entry is missing or null.
					if(datas.ContainsKey(StringResolver.ResolveString(85240426)) && datas[StringResolver.ResolveString(85240426)] != null)
						enabled = (bool)datas[StringResolver.ResolveString(85240426)];
					else
						enabled = false;
					
					if (this.changed != null)
						this.changed();
				},
				(error) => 
				{
					ErrorReporter.ReportError(error.errorBody, null, null, null);
					Utility.Console.LogError(error.errorBody);
				}));
		request.Execute();
	}
	
	public bool IsEnabled()
	{
		return enabled;
	}

    public bool IsInverted()
    {
        return inverted;
    }

	public void SetFlags(bool value0, bool value1)
	{
		enabled = value0;
        inverted = value1;
	}

	public void SetEnabled(bool value)
	{
        enabled = value;
	}

	public void Save()
	{
		System.Collections.Generic.Dictionary<string, object> datas = new System.Collections.Generic.Dictionary<string, object>();
		datas.Add(StringResolver.ResolveString(85240426), enabled);
        // Stored as !inverted, the reverse of the load step, so a save followed by a load gives
        // back the same inverted value.
        datas.Add(StringResolver.ResolveString(85240329), !inverted);

        Svelto.ServiceLayer.IServiceRequest request = RequestFactory.Create<ISocialSettingsRequest, System.Collections.Generic.Dictionary<string, object>>(datas).SetAnswer(
			new Svelto.ServiceLayer.ServiceAnswer((alv) =>
				{
					ErrorWindow.ShowStandardErrorWindow(alv);
				}));
		request.Execute();
	}
	#endregion //public methods
}
