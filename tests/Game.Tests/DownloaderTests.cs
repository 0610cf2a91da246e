/*
 * Checks how ResourcesDownloader shares, caches and unloads downloads. Live downloads are counted
 * by objects named after the resource plus "Res Downloader". Callbacks wait for frames run through
 * EngineLoop, and each test leaves its name uncached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DownloaderTests : GameTest
{
    static int Downloads(string name) => EngineLoop.AllObjects().Count(g => g.name == name + "Res Downloader");

    [Fact]
    public void TwoRequestsShareOneDownloadAndAnUnloadedNameIsFetchedAgain()
    {
        const string name = "game_box_2";
        var got = new List<object>();
        ResourcesDownloader.Download(name, EResourceType.texture, (s, e) => got.Add(s));
        ResourcesDownloader.Download(name, EResourceType.texture, (s, e) => got.Add(s));
        // The second request joins the first download, and no callback runs before frames do.
        Assert.Equal(1, Downloads(name));
        Assert.Empty(got);
        EngineLoop.Run(0.2f);
        Assert.Equal(2, got.Count);
        Assert.IsType<Texture2D>(got[0]);
        Assert.Same(got[0], got[1]);
        // Both callbacks get one texture, and the downloader object is gone.
        Assert.Equal(0, Downloads(name));

        ResourcesDownloader.Download(name, EResourceType.texture, (s, e) => got.Add(s));
        // A cached name calls back at once, with no frames run.
        Assert.Equal(3, got.Count);
        Assert.Same(got[0], ResourcesDownloader.GetFromCache(name));

        ResourcesDownloader.Unload(name, EResourceType.texture);
        Assert.Null(ResourcesDownloader.GetFromCache(name));
        ResourcesDownloader.Download(name, EResourceType.texture, (s, e) => got.Add(s));
        // After Unload, the name is fetched again and yields a different texture.
        Assert.Equal(1, Downloads(name));
        EngineLoop.Run(0.2f);
        Assert.Equal(4, got.Count);
        Assert.IsType<Texture2D>(got[3]);
        Assert.NotSame(got[0], got[3]);
        ResourcesDownloader.Unload(name, EResourceType.texture);
    }

    [Fact]
    public void AFailedDownloadIsFetchedAgainOnTheNextRequestAndAPendingOneUnloads()
    {
        // A fresh GUID name cannot already be cached.
        string name = "missing_" + Guid.NewGuid().ToString("N");
        var log = new List<string>();
        Action<string> listen = log.Add;
        EngineLoop.Output += listen;
        try
        {
            int calls = 0;
            ResourcesDownloader.Download(name, EResourceType.atlas, (s, e) => calls++);
            EngineLoop.Run(0.2f);
            Assert.Contains(log, l => l.StartsWith("Error load bundle - "));
            // The failure was not cached, so this request starts a new download.
            ResourcesDownloader.Download(name, EResourceType.atlas, (s, e) => calls++);
            Assert.Equal(1, Downloads(name));
            // Unloading while the download is pending still lets it log a second error. No
            // callback ever runs, and nothing is cached.
            ResourcesDownloader.Unload(name, EResourceType.atlas);
            EngineLoop.Run(0.2f);
            Assert.Equal(2, log.Count(l => l.StartsWith("Error load bundle - ")));
            Assert.Equal(0, calls);
            Assert.Null(ResourcesDownloader.GetFromCache(name));
        }
        finally { EngineLoop.Output -= listen; }
    }
}
