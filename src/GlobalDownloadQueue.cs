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
		// Finished downloads are reported, then waiting ones start while there is room and no one has
		// asked for a pause.
		foreach (WebRequestQueue.Entry entry in _downloadQueue._pRunning.ToArray())
		{
			if (entry._request._pIsDone)
			{
				_downloadQueue.RemoveAll(e => e == entry);
				EndDownload(entry);
			}
		}

		while (!_pauseRequests._pCurrentState && _downloadQueue._pWaiting.Count > 0 && _downloadQueue._pRunning.Count < _maxConcurrentDownloads)
		{
			StartDownload(_downloadQueue._pWaiting[0]);
		}
	}

	public int Download(DownloadRequest request, [Optional] object groupId)
	{
		return _downloadQueue.Add(request, groupId, false)._id;
	}

	public int DownloadNext(DownloadRequest request, [Optional] object groupId)
	{
		return _downloadQueue.Add(request, groupId, true)._id;
	}

	public int DownloadNow(DownloadRequest request, [Optional] object groupId)
	{
		// Starts at once, even over the limit.
		WebRequestQueue.Entry entry = _downloadQueue.Add(request, groupId, true);
		StartDownload(entry);
		return entry._id;
	}

	public void CancelDownload(int downloadId)
	{
		foreach (WebRequestQueue.Entry entry in _downloadQueue.RemoveAll(e => e._id == downloadId))
			EndDownload(entry);
	}

	public void CancelDownloads([Optional] object groupId)
	{
		foreach (WebRequestQueue.Entry entry in _downloadQueue.RemoveAll(e => WebRequestQueue.IsEveryGroup(groupId) || Equals(e._groupId, groupId)))
			EndDownload(entry);
	}

	public bool IsAllDownloadsEnded([Optional] object groupId)
	{
		return !_downloadQueue.IsAnyInGroup(groupId);
	}

	public void PauseDownloads(bool wantPaused, object requester)
	{
		_pauseRequests.RequestBooleanState(requester, wantPaused);
	}

	protected override void OnInitialise()
	{
		_downloadQueue = new WebRequestQueue();
	}

	protected override bool OnResolveSingletonConflict(GlobalDownloadQueue newInstance)
	{
		return false;
	}

	private const string LOG_TAG = "[GlobalDownloadQueue] ";

	[SerializeField]
	private int _maxConcurrentDownloads;

	private WebRequestQueue _downloadQueue;

	private readonly BooleanStateRequests _pauseRequests = new BooleanStateRequests();

	private void StartDownload(WebRequestQueue.Entry entry)
	{
		_downloadQueue.Start(entry);
		_pOnDownloadStarted?.Invoke(entry._id);
	}

	/// <summary> A download ended, finished or cancelled: the caller and listeners hear of it. </summary>
	private void EndDownload(WebRequestQueue.Entry entry)
	{
		entry._request._onComplete?.Invoke(entry._request);
		_pOnDownloadEnded?.Invoke(entry._id);
		if (IsAllDownloadsEnded())
			_pOnAllDownloadsEnded?.Invoke();
	}
}
