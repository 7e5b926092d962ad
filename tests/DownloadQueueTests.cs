using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class DownloadQueueTests : EngineTest
{
    private readonly List<int> _started = new List<int>(), _ended = new List<int>();

    private GlobalDownloadQueue Queue(int max)
    {
        GlobalDownloadQueue queue = null;
        Load(() => queue = Make<GlobalDownloadQueue>("Downloads", ("_maxConcurrentDownloads", max)));
        // The handlers are added after Load, so they see every download the test starts.
        queue._pOnDownloadStarted += _started.Add;
        queue._pOnDownloadEnded += _ended.Add;
        return queue;
    }

    /// <summary> A file in the data folder, by its file:// URL. </summary>
    private string Url(string name, string text)
    {
        Directory.CreateDirectory(DataPath);
        File.WriteAllText(Path.Combine(DataPath, name), text);
        return new Uri(Path.Combine(DataPath, name)).AbsoluteUri;
    }

    /// <summary> Steps frames while the reads finish on their own threads. </summary>
    private static bool Settle(Func<bool> done)
    {
        // Sleeps 1 ms per frame, for up to 3000 frames, to give the reads time.
        return EngineHost.StepUntil(() => { Thread.Sleep(1); return done(); }, 3000);
    }

    [Fact]
    public void QueuedDownloadsRunTwoAtATimeInOrderAndAllReportTheirEnd()
    {
        GlobalDownloadQueue queue = Queue(2);
        int running = 0, most = 0, allEnded = 0;
        queue._pOnDownloadStarted += id => most = Math.Max(most, ++running);
        queue._pOnDownloadEnded += id => running--;
        queue._pOnAllDownloadsEnded += () => allEnded++;
        var texts = new string[5];
        var ids = new int[5];
        for (int i = 0; i < 5; i++)
        {
            int n = i;
            ids[i] = queue.Download(new DownloadRequest(Url("file" + i, "text " + i)) { _onComplete = r => texts[n] = r._pText });
        }
        // Download only queues; nothing starts until a frame is stepped.
        Assert.Empty(_started);

        Assert.True(Settle(() => queue.IsAllDownloadsEnded()));
        Assert.Equal(ids, _started);
        // Never more than two run at once, and the all-ended event fires only once.
        Assert.Equal(2, most);
        Assert.Equal(1, allEnded);
        Assert.Equal(new[] { "text 0", "text 1", "text 2", "text 3", "text 4" }, texts);
    }

    [Fact]
    public void NextJumpsTheQueueNowSkipsTheLimitAPauseHoldsAndCancelledOrMissingFilesEnd()
    {
        GlobalDownloadQueue queue = Queue(1);
        Url("saved", "kept");
        var missing = new DownloadRequest(new Uri(Path.Combine(DataPath, "none")).AbsoluteUri);
        // A local persistent name, read from the data folder, where Url wrote it.
        var saved = new DownloadRequest("saved", DownloadLocation.LOCAL_PERSISTANT);
        var cancelled = new DownloadRequest(Url("c", "c"));
        // Paused with this test as owner, so only DownloadNow can start anything until it resumes.
        queue.PauseDownloads(true, this);
        int a = queue.Download(missing, "first");
        int b = queue.Download(cancelled, "second");
        // DownloadNext goes ahead of the queued a, so c starts before it.
        int c = queue.DownloadNext(saved, "first");
        EngineHost.Step(3);
        Assert.Empty(_started);

        // At once, over the limit and through the pause.
        int now = queue.DownloadNow(new DownloadRequest(Url("now", "now")));
        Assert.Equal(new[] { now }, _started);

        DownloadRequest ended = null;
        cancelled._onComplete = r => ended = r;
        // Cancelling group second ends b at once: its completion runs with the request and its end
        // is reported, though it never started.
        queue.CancelDownloads("second");
        Assert.Same(cancelled, ended);
        Assert.Equal(new[] { b }, _ended);
        Assert.True(queue.IsAllDownloadsEnded("second"));
        // Group first still has a and c waiting.
        Assert.False(queue.IsAllDownloadsEnded("first"));

        queue.PauseDownloads(false, this);
        Assert.True(Settle(() => queue.IsAllDownloadsEnded()));
        // now comes first, then c ahead of a; b never starts.
        Assert.Equal(new[] { now, c, a }, _started);
        Assert.Equal("kept", saved._pText);
        Assert.Equal(DownloadStatus.FAILED, missing._pStatus);
        Assert.NotNull(missing._pError);
        Assert.Equal(DownloadStatus.SUCCEEDED, saved._pStatus);
    }
}
