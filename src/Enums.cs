/*
 * Enumerations for asset downloads: progress status, source location, download library choice, and
 * the kind of asset fetched.
 */
#region Download Assets

public enum DownloadStatus
{
    NOT_DOWNLOADING,
    DOWNLOADING,
    FAILED,
    SUCCEEDED,
    ERROR
}

public enum DownloadLocation
{
    REMOTE,
    LOCAL_PERSISTANT,
    LOCAL_STREAMING
}

public enum EDownloadLibrary
{
    UNITY,
    UNIWEB,
    UNITY_WEBREQUEST
}

public enum EDownloadAssetType
{
    NONE,
    TEXT,
    TEXTURE,
    ASSET_BUNDLE
}

#endregion
