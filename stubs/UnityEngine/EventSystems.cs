// Stand-in for Unity's UnityEngine.EventSystems types the scripts use (headless): EventTrigger entries the host invokes on PointerDown.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
	}

	public class BaseEventData
	{
	}

	public enum EventTriggerType
	{
		PointerDown = 2,
		PointerClick = 4
	}

	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		internal List<Entry> m_Delegates;

		/// <summary>The host invokes the PointerDown entries' callbacks on `tap`.</summary>
		public List<Entry> triggers
		{
			get
			{
				if (m_Delegates == null)
					m_Delegates = new List<Entry>();
				return m_Delegates;
			}
			set { m_Delegates = value; }
		}
	}
}
