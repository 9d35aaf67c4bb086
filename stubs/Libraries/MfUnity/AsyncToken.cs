// Stands in for the maker's framework: a value that a loader hands back now or later.
using System;
using System.Collections.Generic;

/// <summary>A value that may arrive later.</summary>
public interface IAsyncToken<T>
{
	/// <summary>Calls back at once if the value is there, else when it arrives.</summary>
	void OnSucceeded(Action<T> callback);
}

public class AsyncToken<T> : IAsyncToken<T>
{
	private readonly List<Action<T>> Callbacks = new List<Action<T>>();
	private bool HasValue;
	private T Value;

	public void Succeed(T value)
	{
		Value = value;
		HasValue = true;
		foreach (Action<T> callback in Callbacks)
			callback(value);
		Callbacks.Clear();
	}

	public void OnSucceeded(Action<T> callback)
	{
		if (HasValue)
			callback(Value);
		else
			Callbacks.Add(callback);
	}
}
