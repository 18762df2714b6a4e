/*
 * Runs actions queued from any thread on Unity's main thread. Each Update drains the thread-safe
 * queue and invokes the actions in order.
 */
using UnityEngine;
using System;
using Svelto.DataStructures;
using System.Collections.Generic;

public class MainThreadBehaviour : MonoBehaviour
{
	ThreadSafeQueue<Action> queue = new ThreadSafeQueue<Action>();

	public void Enqueue(Action a)
	{
		queue.Enqueue(a);
	}

	void Awake()
	{
		queue = new ThreadSafeQueue<Action>();
	}

	void Update()
	{
		if (queue.Count > 0)
		{
			List<Action> ac = queue.DequeueAll();
			foreach (var action in ac)
			{
				action();
			}
		}
	}
}
