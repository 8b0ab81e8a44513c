/*
 * Shared base for the game's UI controllers: it checks request results, sends authenticated JSON
 * PUT requests, loads images from a local file cache or downloads them, and reports analytics
 * through AppHelper and Firebase. The download helpers form a chain. downloadTexture yields the
 * texture as its last value, and each outer helper steps the inner enumerator by hand, passing
 * every yield up so Unity still waits on the request, then reads Current after the loop to get
 * that texture. The coroutine helpers have to be started with StartCoroutine on this
 * MonoBehaviour, or stepped by another coroutine. Server responses go to GameManager, tagged with
 * the concrete controller's type name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;
using Firebase.Analytics;

public class BaseController : MonoBehaviour
{
	/// <summary>
	/// Per-screen data that subclasses read; setBundle replaces the reference and resetBundle swaps
	/// in an empty Bundle.
	/// </summary>
	protected Bundle bundle;
	protected Dictionary<int, bool> tabs_is_rendered;

	public void resetBundle()
	{
		this.bundle = new Bundle();
	}

	public void setBundle(Bundle bundle)
	{
		this.bundle = bundle;
	}

	/// <summary>
	/// Returns false on any request error and only logs a message. The offline wording is used only
	/// when the "is_ftue_ended" preference is 1 and the device reports no reachability; every other
	/// error gets the generic message.
	/// </summary>
	public bool checkServerResponseAndHandleErrors(WWW www)
	{
		if(www.error != null)
		{
			if(PlayerPrefs.GetInt("is_ftue_ended", 0) == 1 && Application.internetReachability == NetworkReachability.NotReachable)
			{
				Debug.Log("Looks like you're not connected to the internet! Check your connection & try again.");
			}
			else
			{
				Debug.Log("Something went wrong, please try again later!");	
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same logic as the WWW overload, for UnityWebRequest callers.
	/// </summary>
	public bool checkServerResponseAndHandleErrors(UnityWebRequest www)
	{
		if(www.error != null)
		{
			if(PlayerPrefs.GetInt("is_ftue_ended", 0) == 1 && Application.internetReachability == NetworkReachability.NotReachable)
			{
				Debug.Log("Looks like you're not connected to the internet! Check your connection & try again.");
			}
			else
			{
				Debug.Log("Something went wrong, please try again later!");	
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sends request_data as a PUT with the stored auth token and a JSON content type; the
	/// coroutine ends when the request completes and does not read the response.
	/// </summary>
	public IEnumerator callURL(string url, RequestDataModel request_data)
	{
		UnityWebRequest www = UnityWebRequest.Put(url, request_data.getRequestData());
  			www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
		    www.SetRequestHeader("Content-Type", "application/json");
		yield return www.SendWebRequest();
	}

	/// <summary>
	/// Looks in the file cache under file_name first. Only when nothing is cached and url is
	/// non-empty does it download, save, render, and then tween the view, so an empty url with no
	/// cached file leaves the view untouched.
	/// </summary>
	public IEnumerator fetchAndRenderImageFromUrl(MaskableGraphic view, string url = "", string file_name = "", float final_opacity = 1.0f)
	{
		Texture2D texture_from_file = AppHelper.getTextureFromFile(file_name);
		if(texture_from_file != null)
		{
			renderImage(view, texture_from_file, final_opacity);
		}
		else if(url != null && url != "")
		{
			if(texture_from_file != null)
			{
				renderImage(view, texture_from_file, final_opacity);
				yield return null;
			}
			else
			{
				view.color = new Color(1, 1, 1, 0);
				// The view starts at 0.45 scale so the tweens below can grow it to 1.2 over 0.33s
				// and then settle it at 1 over 0.18s, giving a pop-in effect.
				view.transform.localScale = new Vector3(0.45f, 0.45f, 0);
				yield return StartCoroutine(downloadTextureSaveAndRender(url, file_name, view));
				((Graphic)view).DOFade(final_opacity, 0.27f);
				view.transform.DOScale(1.2f, 0.33f).OnComplete(() => {
		        	((Transform)view.transform).DOScale(1f, 0.18f);
		      	});
			}
		}
	}

	/// <summary>
	/// A RawImage takes the texture directly, while an Image needs a Sprite covering the whole
	/// texture with a centred pivot. Other graphic types only get their colour set. The colour is
	/// reset to white, clearing any tint, with alpha set to final_opacity.
	/// </summary>
	public void renderImage(MaskableGraphic view, Texture2D texture, float final_opacity = 1.0f)
	{
		if(view is RawImage)
		{
			(view as RawImage).texture = (Texture)texture;
		}
		else if(view is Image)
		{
			(view as Image).sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));;
		}	
		view.color = new Color(1, 1, 1, final_opacity);
	}

	public IEnumerator downloadTexture(string url)
	{
	// The texture is yielded as the final value, not returned, so callers that step this
	// enumerator by hand can read it from Current.
	UnityWebRequest www = UnityWebRequestTexture.GetTexture(url, false);
		yield return www.Send();
		Texture2D texture = DownloadHandlerTexture.GetContent(www);
		yield return texture;
	}

	public IEnumerator downloadTextureAndSave(string url, string file_name)
	{
		IEnumerator enumerator = downloadTexture(url );
		// Stepping the enumerator by hand, rather than yielding StartCoroutine, keeps its last
		// Current (the texture) readable after the loop.
		while ( enumerator.MoveNext() )
  		{
   			yield return enumerator.Current;
  		}
		Texture2D texture = enumerator.Current as Texture2D;
		// The texture is saved under the same file_name that fetchAndRenderImageFromUrl looks up
		// in the cache.
		AppHelper.saveTextureToFile(texture, file_name);
		yield return texture;
	}

	public IEnumerator downloadTextureSaveAndRender(string url, string file_name, MaskableGraphic view = null)
	{
		IEnumerator enumerator = downloadTextureAndSave(url, file_name);
		while ( enumerator.MoveNext() )
  		{
   			yield return enumerator.Current;
  		}
		// The texture is the final value yielded by downloadTextureAndSave. If the download failed
		// it may be null, and then it is not passed on to renderImage.
		Texture2D texture = enumerator.Current as Texture2D;
		// A null view means download and save only.
		if(view != null && texture != null)
		{
			renderImage(view, texture);
		}
		yield return null;
	}

	/// <summary>
	/// Passes the response's user data to GameManager with the subclass name, for example
	/// "BattingOrderController", and always returns true.
	/// </summary>
	public bool processServerResponse(_ResponseDataModel data)
	{
		GameManager.instance.updateWithCurrentUserData(data.current_user_data, this.GetType().Name);
		return true;
	}

	public bool processAnnouncementResponse(_ResponseDataModel data) 
  {
    // The popup is filled and shown only when the response carries announcement data; the method
    // returns true either way.
    if(data.announcement_popup_data != null)
    {
      GameManager.instance.popup_canvas.Find("AnnouncementPopup").GetComponent<AnnouncementPopupController>().announcement_data = data.announcement_popup_data;
      GameManager.instance.popup_canvas.Find("AnnouncementPopup").gameObject.SetActive(true);
    }
    return true;
  }

	public ImageHelper imgHelper()
	{
		return GameManager.instance.image_helper.GetComponent<ImageHelper>();
	}	

	public void Logger(string text)
	{
		Debug.Log(text);
	}

	public void addTracker(string page, string element, string action)
	{
		// The event coroutine runs on this component, so it stops if this GameObject is
		// deactivated or destroyed.
		StartCoroutine(AppHelper.sendAppEvent(page, element, action, null));
	}

	public void addTracker(string page, string element, string action, JObject json)
	{
		StartCoroutine(AppHelper.sendAppEvent(page, element, action, json));
	}

	public void setFirebaseUser()
	{
		StartCoroutine(AppHelper.setFirebaseId());
	}

	public void firebaseTracker(string event_name)
	{
		FirebaseAnalytics.LogEvent(event_name);
	}

	public void firebaseTracker(string event_name, string action)
	{
		FirebaseAnalytics.LogEvent(event_name, "action", action);
	}

	/// <summary>
	/// A call with a single string after the event name binds to the (event_name, action) overload,
	/// not to this one.
	/// </summary>
	public void firebaseTracker(string event_name, params Firebase.Analytics.Parameter[] action)
	{
		FirebaseAnalytics.LogEvent(event_name, action);
	}

	public void firebaseSetScreen(string screen_name, string screen_class)
	{
		FirebaseAnalytics.SetCurrentScreen(screen_name, screen_class);
	}

	/// <summary>
	/// Asks the Android bridge class for the install referrer and returns it, or an empty string
	/// when the call returns null or empty.
	/// </summary>
	public string captureReferer()
	{
		string install_referer = "";
		AndroidJavaClass up = new AndroidJavaClass("com.pelrovo.unityandroidbridge.InstallReferrerReceiver");
		if(up != null)
		{
    		install_referer = up.CallStatic<string>("getInstallReferrer");				
    		if(install_referer != null && install_referer != "")
    		{
    			install_referer.Contains("mockurl://testing.url");
    			return install_referer;
    		}
  		}
		return install_referer;
  	}
}
