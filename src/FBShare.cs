/*
 * Captures most of the screen and opens the Android share sheet with it, asking first for
 * write-storage permission when it is missing. After a permission request, the handler
 * unsubscribes itself and calls ShareFacebook again. That call then starts the capture coroutine
 * or, if the permission is still missing, shows a denial message.
 */
using UnityEngine;
using System.Collections;
using SA.Common.Pattern;

public class FBShare : MonoBehaviour 
{
	public void ShareFacebook()
	{
		if(PermissionsManager.IsPermissionGranted(AN_Permission.WRITE_EXTERNAL_STORAGE))
		{
			StartCoroutine(PostScreenshot());
		}
		else
		{
			PermissionsManager.Instance.RequestPermissions(AN_Permission.WRITE_EXTERNAL_STORAGE);
			PermissionsManager.ActionPermissionsRequestCompleted += HandleActionPermissionsRequestCompleted;
		}
	}

	IEnumerator PostScreenshot()
	{
		AndroidNativeUtility.HidePreloader();
		AndroidNativeUtility.ShowPreloader("Taking Screenshot", "please wait...");

        // ReadPixels must run after the frame has finished rendering, so the capture waits for the
        // end of the frame.
        yield return new WaitForEndOfFrame();
		try
		{
			int width = Screen.width;
			int height = Screen.height;

			// Crop offsets scale from a 1280x720 layout. At 1920x1080 they are 110*1920/1280 = 165
			// and 160*1080/720 = 240, giving a 1755x840 texture read from pixel (165, 240).
			Texture2D tex = new Texture2D(width - (110 * width / 1280) , height - (160 * height / 720), TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect (110 * width / 1280, 160 * height / 720, width - 110 * width / 1280, height - 160 * height / 720), 0, 0);
			tex.Apply();
			AndroidSocialGate.StartShareIntent ("#StickmanRevenge3", "https://share.example/game", tex, string.Empty);
			Destroy(tex);
			AndroidNativeUtility.HidePreloader();
		}
		catch
		{
			AndroidNativeUtility.HidePreloader();
		}
    }


	private void HandleActionPermissionsRequestCompleted (AN_GrantPermissionsResult obj)
	{
		PermissionsManager.ActionPermissionsRequestCompleted -= HandleActionPermissionsRequestCompleted;

		bool result = PermissionsManager.IsPermissionGranted(AN_Permission.WRITE_EXTERNAL_STORAGE);
		if(result)
		{
			ShareFacebook();
		}
		else
		{
			AndroidMessage.Create("Permission denied", "Cannot share without WRITE_EXTERNAL_STORAGE permission", "Ok");
		}
	}
}
