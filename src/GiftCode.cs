/*
 * Redeems gift codes: a typed code is posted as JSON to a web API, and a successful reply adds
 * gold and shows a localized message. Codes starting with HELP are sent as a notification tag
 * instead. The HTTP callback only stores the outcome and raises a flag. Update then applies the
 * gold, shows the message, fires requestFinishedEvent, and clears the flag and the amount.
 */
using UnityEngine;
using BestHTTP;
using System.Text;
using SimpleJSON;
using UnityEngine.UI;
using UnityEngine.Events;
using SA.Common.Pattern;
using System;

/// <summary>
/// Gift code class
/// </summary>
public class GiftCode : MonoBehaviour 
{

	public InputField inputField;
	public Text messageText;
	private int valueGiftCode;
	[SerializeField]
	private string urlAPI 							= "http://api.gamestudio.example/v1/giftcode";
	private string message;
	[SerializeField]
	private string productUUID						= string.Empty;
	private bool requestFinished;
	[SerializeField]
	private GameObject panelGiftCode				= default(GameObject);

	public UnityEvent requestFinishedEvent;

	public void RequestOpenGiftCode()
	{
		panelGiftCode.SetActive(true);
	}

	void Update()
	{
		if(requestFinished)
		{
			BinaryDataManager.Instance.PlayerInGameAsset.ModifyGold(valueGiftCode);

			messageText.text = message;
			messageText.gameObject.SetActive(true);
			requestFinishedEvent.Invoke();
			valueGiftCode = 0;
			requestFinished = false;
		}
	}

	public void ClearText()
	{
		messageText.text		= string.Empty;
		inputField.text			= string.Empty;
	}

	public void SendRequest()
	{
		string finalText	= inputField.text.Trim().ToUpper();
		// Input is trimmed and upper-cased first, so help me becomes HELP ME and takes this
		// branch. HELP on its own is too short and is posted as a code.
		if(finalText.Length > 4 && finalText.StartsWith("HELP"))
		{
			try
			{
				NotificationManager.Instance.SendTag(finalText);
				AndroidToast.ShowToastNotification("Send request succeeded!");
				inputField.text										= string.Empty;
			}
			catch{}
		}
		else
		{
			HTTPRequest requestData                            			= new HTTPRequest(new Uri(urlAPI), HTTPMethods.Post, OnRequestFinished);
			requestData.SetHeader("Content-Type", "application/json; charset=UTF-8"); 
			requestData.RawData = Encoding.UTF8.GetBytes("{\"product_uuid\":" + JsonString(productUUID) + ", \"giftcode\":" + JsonString(inputField.text.Trim().ToUpper()) + "}");
			requestData.Send();
		}
	}

	private static string JsonString(string value)
	{
		StringBuilder sb = new StringBuilder("\"");
		foreach(char c in value ?? string.Empty)
		{
			switch(c)
			{
			case '"':
				sb.Append("\\\"");
				break;
			case '\\':
				sb.Append("\\\\");
				break;
			default:
				if(c < ' ')
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				else
					sb.Append(c);
				break;
			}
		}
		return sb.Append('"').ToString();
	}

	private void OnRequestFinished(HTTPRequest request, HTTPResponse response)
	{
		ReadJSonData (response != null ? response.DataAsText : null);
		requestFinished	= true;
	}

	private void ReadJSonData(string jsondata)
	{
		JSONNode node		= JSON.Parse (jsondata);
		// A missing or unparsable response counts as status 0, so it and any status other than 1
		// show the failure message.
		int statusCode		= node != null ? node ["status"].AsInt : 0;
		switch(statusCode)
		{
		case 1:
			valueGiftCode	= node["value"].AsInt;
			message = SoundManager.Instance.GetString ("Gift code success") + " " + (string)node ["currency_code"] + (string)node ["cost"];
			break;

		case 0:
		default:
			message = SoundManager.Instance.GetString ("Gift code fail");
			break;
		}
	}
}
