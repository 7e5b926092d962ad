using System;
using System.Runtime.InteropServices;
using PrinoLix;
using UnityEngine;

/// <summary>
/// One shared instance through MirevexMonoSingleton; the concurrency limit is set in the
/// Inspector.
/// </summary>
public class GlobalDownloadQueue : MirevexMonoSingleton<GlobalDownloadQueue>
{
	/// <summary>
	/// Subscribers must unsubscribe before being destroyed, since the event holds a reference to
	/// each handler.
	/// </summary>
	public event Action<int> _pOnDownloadStarted;

	public event Action<int> _pOnDownloadEnded;

	public event Action _pOnAllDownloadsEnded;

	private void Update()
	{
	}

	public int Download(DownloadRequest request, [Optional] object groupId)
	{
		return 0;
	}

	public int DownloadNext(DownloadRequest request, [Optional] object groupId)
	{
		return 0;
	}

	public int DownloadNow(DownloadRequest request, [Optional] object groupId)
	{
		return 0;
	}

	public void CancelDownload(int downloadId)
	{
	}

	public void CancelDownloads([Optional] object groupId)
	{
	}

	public bool IsAllDownloadsEnded([Optional] object groupId)
	{
		return false;
	}

	public void PauseDownloads(bool wantPaused, object requester)
	{
	}

	protected override void OnInitialise()
	{
	}

	protected override bool OnResolveSingletonConflict(GlobalDownloadQueue newInstance)
	{
		return false;
	}

	private const string LOG_TAG = "[GlobalDownloadQueue] ";

	[SerializeField]
	private int _maxConcurrentDownloads;

	private WebRequestQueue _downloadQueue;
}
