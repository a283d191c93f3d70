using System.IO;
using Evtelio;
using Services.VO;
using UnityEngine;

/// <summary>
/// Knows where downloaded movies are kept: DataFilePath, one file per url named after the url's
/// file name with the platform's movie extension.
/// </summary>
public class DownloadTools : MonoBehaviour {

	public static DownloadTools Instance { get; private set; }

	void Awake(){
		Instance = this;
	}

	public string DataFilePath {
		get { return Path.Combine (Application.persistentDataPath, Const.Cache.MovCacheFolderName); }
	}

	/// <summary>Example: "http://host/media/video1_hq.mp4" gives "video1_hq.dat" on Android.</summary>
	public string getLocalNameByFileName(string url){
#if UNITY_IOS
		return Path.GetFileNameWithoutExtension (url) + Const.Cache.MovFileExtensionIOS;
#else
		return Path.GetFileNameWithoutExtension (url) + Const.Cache.MovFileExtensionAndroid;
#endif
	}

	public bool IsHQDownloaded(ProductVO product){
		return File.Exists (Path.Combine (DataFilePath, getLocalNameByFileName (product.Videos.DownloadHigh.Url)));
	}
}
