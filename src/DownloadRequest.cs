using System;
using System.IO;
using System.Net.Http;
using UnityEngine;

/// <summary>
/// One file to fetch, from a URL or from the persistent data or streaming assets folder. Its
/// status, bytes and error are set as the download runs; the download queue calls _onComplete.
/// </summary>
public class DownloadRequest
{
	private const string LOG_TAG = "[DownloadRequest] ";

	private static readonly HttpClient _httpClient = new HttpClient();

	public string _url;

	public DownloadLocation _location;

	public EDownloadAssetType _assetType;

	public Action<DownloadRequest> _onComplete;

	public DownloadStatus _pStatus { get; private set; }

	public byte[] _pBytes { get; private set; }

	public string _pText => _pBytes == null ? null : System.Text.Encoding.UTF8.GetString(_pBytes);

	public string _pError { get; private set; }

	public bool _pIsDone => _pStatus == DownloadStatus.SUCCEEDED || _pStatus == DownloadStatus.FAILED || _pStatus == DownloadStatus.ERROR;

	public DownloadRequest(string url, DownloadLocation location = DownloadLocation.REMOTE, EDownloadAssetType assetType = EDownloadAssetType.TEXT)
	{
		_url = url;
		_location = location;
		_assetType = assetType;
	}

	/// <summary>
	/// Starts fetching; a local file is read from its folder, by _url as a relative path. A remote
	/// file:// URL is read from disk, as the engine's web request does.
	/// </summary>
	public async void Begin()
	{
		_pStatus = DownloadStatus.DOWNLOADING;
		try
		{
			string localFolder = _location == DownloadLocation.LOCAL_PERSISTANT ? Application.persistentDataPath : Application.streamingAssetsPath;
			bool isRemoteFile = _location == DownloadLocation.REMOTE && new Uri(_url).IsFile;
			_pBytes = _location == DownloadLocation.REMOTE && !isRemoteFile ? await _httpClient.GetByteArrayAsync(_url) : await File.ReadAllBytesAsync(isRemoteFile ? new Uri(_url).LocalPath : Path.Combine(localFolder, _url));
			_pStatus = DownloadStatus.SUCCEEDED;
		}
		catch (Exception e)
		{
			_pError = e.Message;
			_pStatus = e is IOException || e is HttpRequestException ? DownloadStatus.FAILED : DownloadStatus.ERROR;
		}
	}
}
