using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the reward that a push notification brings and sends tags to the push service. There is
/// no push service here, so the pending reward and every tag sent are kept and written to the log.
/// </summary>
public class NotificationManager : MonoBehaviour
{
	public static NotificationManager Instance;

	public NotificationRewardData notificationRewardData = new NotificationRewardData();

	[SerializeField]
	private List<string> listSentTag = new List<string>();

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
		}
	}

	void Start()
	{
		if (!string.IsNullOrEmpty(notificationRewardData.RewardKey))
		{
			Debug.Log(string.Format("Notification reward pending: {0} x{1}", notificationRewardData.RewardKey, notificationRewardData.RewardValue));
		}
	}

	public void SendTag(string tag)
	{
		listSentTag.Add(tag);
		Debug.Log("Notification tag sent: " + tag);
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
