// Stand-in for the UMP (Universal Media Player) asset: opens a file:// or http(s) URL holding a small JSON media file {"durationMs": N} and plays it on engine time.
using System;
using System.Collections;
using System.Text.Json;
using UnityEngine;

public class UniversalMediaPlayer : MonoBehaviour
{
	/// <summary>Objects whose renderer shows the video frames.</summary>
	public GameObject[] RenderingObjects;

	Action prepared, endReached, encounteredError;
	Action<Texture2D> imageReady;
	Texture2D frame;
	bool opening, frameShown;

	public string Path { get; set; }
	public string LastError { get; private set; }
	public bool IsReady { get; private set; }
	public bool IsPlaying { get; private set; }
	/// <summary>Media length in milliseconds.</summary>
	public long Length { get; private set; }
	/// <summary>Playback position in milliseconds.</summary>
	public long Time { get; set; }
	public float Position { get { return Length > 0 ? (float)Time / Length : 0f; } }
	/// <summary>0 to 100.</summary>
	public float Volume { get; set; } = 100f;

	public void AddPreparedEvent(Action action) { prepared += action; }
	public void AddImageReadyEvent(Action<Texture2D> action) { imageReady += action; }
	public void AddEndReachedEvent(Action action) { endReached += action; }
	public void AddEncounteredErrorEvent(Action action) { encounteredError += action; }

	/// <summary>Opens Path; raises the prepared event once the media is read, or the error event with LastError set.</summary>
	public void Prepare()
	{
		Release();
		LastError = null;
		opening = true;
		StartCoroutine(Open(Path));
	}

	IEnumerator Open(string url)
	{
		using (WWW www = new WWW(url))
		{
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				Fail("Can't open media '" + url + "': " + www.error);
				yield break;
			}
			long length;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(www.text))
					length = doc.RootElement.GetProperty("durationMs").GetInt64();
			}
			catch (Exception e)
			{
				Fail("Can't read media '" + url + "': " + e.Message);
				yield break;
			}
			Length = length;
		}
		opening = false;
		IsReady = true;
		prepared?.Invoke();
	}

	void Fail(string error)
	{
		opening = false;
		LastError = error;
		Debug.LogWarning("UMP: " + error);
		encounteredError?.Invoke();
	}

	public void Play()
	{
		if (IsReady) IsPlaying = true;
	}

	public void Pause()
	{
		IsPlaying = false;
	}

	public void Stop(bool resetTexture = true)
	{
		IsPlaying = false;
		Time = 0;
		frameShown = false;
	}

	/// <summary>Stops and forgets the opened media.</summary>
	public void Release()
	{
		Stop();
		if (opening) StopAllCoroutines();
		opening = false;
		IsReady = false;
		Length = 0;
	}

	/// <summary>The first frame shows in the frame after Play; from then on the position follows engine time to the end.</summary>
	void Update()
	{
		if (!IsPlaying) return;
		if (!frameShown)
		{
			frameShown = true;
			if (frame == null) frame = new Texture2D(16, 8);
			if (RenderingObjects != null)
				foreach (GameObject target in RenderingObjects)
					target.GetComponent<Renderer>().material.mainTexture = frame;
			imageReady?.Invoke(frame);
			return;
		}
		Time = Math.Min(Length, Time + (long)(UnityEngine.Time.deltaTime * 1000f));
		if (Time >= Length)
		{
			IsPlaying = false;
			endReached?.Invoke();
		}
	}
}
