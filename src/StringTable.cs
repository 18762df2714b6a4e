/*
 * Static lookup of values by string key, backed by a built-in fallback table. TryGetLocalized
 * reads lookupTable and falls back to defaultBalanceTable when lookupTable is null or lacks the
 * key, logging or reporting each fallback. LoadAsync returns a hand-written iterator, LoadRoutine,
 * which the caller has to drive; it receives the same callback as both callback and
 * finishedCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

internal static partial class StringTable
{
	private static string idString;

	private static Dictionary<string, object> lookupTable;

	private static readonly Dictionary<string, object> defaultBalanceTable;

	/// <summary>
	/// Runs once, before any member is first used, and fills the default table with six fixed
	/// string pairs.
	/// </summary>
	static StringTable()
	{
		idString = StringResolver.ResolveString(85315591);
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add(StringResolver.ResolveString(85315826), StringResolver.ResolveString(85315739));
		dictionary.Add(StringResolver.ResolveString(85315773), StringResolver.ResolveString(85316440));
		dictionary.Add(StringResolver.ResolveString(85316466), StringResolver.ResolveString(85316453));
		dictionary.Add(StringResolver.ResolveString(85316405), StringResolver.ResolveString(85316575));
		dictionary.Add(StringResolver.ResolveString(85316593), StringResolver.ResolveString(85316509));
		dictionary.Add(StringResolver.ResolveString(85316535), StringResolver.ResolveString(85316513));
		defaultBalanceTable = dictionary;
	}

	/// <summary>
	/// A key found with the wrong type throws rather than falling back; for example, asking for an
	/// int where a string is stored. A key found only in the default table is cast directly, so a
	/// mismatch there throws on the cast instead.
	/// </summary>
	public static bool TryGetLocalized<T>(string key, out T ret)
	{
		Dictionary<string, object> dictionary = lookupTable;
		// When lookupTable is unset, the default table is searched here, so searching it again
		// below cannot succeed.
		if (dictionary == null)
		{
			ErrorReporter.Log(StringResolver.ResolveString(85316219), null, null, null);
			dictionary = defaultBalanceTable;
		}
		object value;
		if (dictionary.TryGetValue(key, out value))
		{
			if (value is T)
			{
				ret = (T)value;
				return true;
			}
			throw new Exception(StringResolver.ResolveString(85316109) + key + StringResolver.ResolveString(85316310));
		}
		if (defaultBalanceTable.TryGetValue(key, out value))
		{
			ErrorReporter.Log(StringResolver.ResolveString(85316302) + key + StringResolver.ResolveString(85316310), null, null, null);
			ret = (T)value;
			return true;
		}
		// Unknown keys return false with default(T) after the error is reported, so callers must
		// check the result.
		ErrorReporter.ReportError(StringResolver.ResolveString(85316230) + key + StringResolver.ResolveString(85316310), (string)null, (string)null, (Dictionary<string, string>)null);
		ret = default(T);
		return false;
	}

	[DebuggerHidden]
	public static IEnumerator LoadAsync(Action<bool> callback)
	{
		LoadRoutine routine = new LoadRoutine();
		routine.callback = callback;
		routine.finishedCallback = callback;
		return routine;
	}

	private sealed partial class LoadRoutine : IEnumerator<object>, IEnumerator, IDisposable
	{
		internal string url;

		internal Exception loadException;

		internal string lastUrl;

		internal Exception lastException;

		internal string text;

		internal WWW request;

		internal Action<bool> callback;

		internal Exception pendingException;

		/// <summary>
		/// Dispose sets this to -1, and a value of 1 marks the phase in which request is still
		/// held.
		/// </summary>
		internal int state;

		internal object current;

		internal Action<bool> finishedCallback;

		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		[DebuggerHidden]
		public void Dispose()
		{
			int previousState = state;
			state = -1;
			if (previousState == 1 && request != null)
			{
				((IDisposable)request).Dispose();
			}
		}

		[DebuggerHidden]
		public void Reset()
		{
			throw new NotSupportedException();
		}
	}
}
