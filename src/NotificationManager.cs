using System;
using UnityEngine;

/// <summary>
/// Keeps the reward that an opened push notification brings and sends tags to the push service.
/// </summary>
public class NotificationManager : MonoBehaviour
{
	public static NotificationManager Instance;

	public NotificationRewardData notificationRewardData = new NotificationRewardData();

	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad(this);
			PushService.NotificationOpened += OnNotificationOpened;
		}
	}

	void OnNotificationOpened(string rewardKey, int rewardValue)
	{
		notificationRewardData.RewardKey = rewardKey;
		notificationRewardData.RewardValue = rewardValue;
	}

	public void SendTag(string tag)
	{
		PushService.SendTag(tag);
	}
}

/// <summary>
/// The reward a notification carries: a key naming the currency or material (also the icon's name)
/// and an amount. An empty key means nothing is pending.
/// </summary>
[Serializable]
public class NotificationRewardData
{
	[SerializeField]
	private string rewardKey;
	[SerializeField]
	private int rewardValue;

	public string RewardKey
	{
		get { return rewardKey; }
		set { rewardKey = value; }
	}

	public int RewardValue
	{
		get { return rewardValue; }
		set { rewardValue = value; }
	}
}
