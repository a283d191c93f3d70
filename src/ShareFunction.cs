using UnityEngine;

public class ShareFunction : MonoBehaviour {

	public void ShareAppLink(){
		#if UNITY_ANDROID
		ShareAndroid();
		#elif UNITY_IOS
		#endif
	}

	private void ShareAndroid(){
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject >("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), LocalizationSupport.GetString("str_ShareText"));
		intentObject.Call<AndroidJavaObject >("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), LocalizationSupport.GetString("str_ShareText") + " " + LocalizationSupport.GetString("str_ShareURL"));
		var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var currentActivity = unity.GetStatic<AndroidJavaObject >("currentActivity");
		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
		currentActivity.Call("startActivity", chooser);
	}

	private void ShareIOS(){
	}
}
