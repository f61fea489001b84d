// Stand-in for Unity's UnityEvent/UnityAction event system (headless): listeners added from code or by scene builders.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal abstract void ClearListeners();

		public void RemoveAllListeners()
		{
			ClearListeners();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			listeners.Remove(call);
		}

		/// <summary>
		/// Runs only the listeners added through AddListener, in the order they were added; Unity's
		/// Invoke also runs persistent listeners set up in the Inspector, which this stub does not
		/// have.
		/// </summary>
		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
				call();
		}

		internal override void ClearListeners()
		{
			listeners.Clear();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			listeners.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			listeners.Remove(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray())
				call(arg0);
		}

		internal override void ClearListeners()
		{
			listeners.Clear();
		}
	}
}
