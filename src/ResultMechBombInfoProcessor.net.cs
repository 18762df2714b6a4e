/// <summary>
/// Writes the injected bytes to a fixed file, replacing any earlier content, then keeps them in
/// ResourceCache.CachedBytes and answers with the same array; Inject must come before Execute.
/// </summary>
internal class SaveFileRequest : Svelto.ServiceLayer.IServiceRequest<byte[]>, Svelto.ServiceLayer.IAnswerOnComplete<byte[]>, ISaveFileRequest
{
	byte [] data;
	Svelto.ServiceLayer.IServiceAnswer<byte[]> answer;
	
	public SaveFileRequest ()
	{
		data = null;
	}
	
	public void Inject(byte[] data)
	{
		this.data = data;
	}

	public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<byte[]> answer)
	{
		this.answer = answer;
		return this;
	}

	public void Execute()
	{
		// The file is opened before data is read, so null data leaves an emptied file and throws
		// before the cache or the answer is touched.
		using(var target = new System.IO.FileStream( StringResolver.ResolveString(85251888), System.IO.FileMode.Create, System.IO.FileAccess.Write))
		{
			target.Write(data, 0, data.Length);
		}

		ResourceCache.CachedBytes = data;

		if (answer != null && answer.succeed != null)
			answer.succeed(data);
	}
}
