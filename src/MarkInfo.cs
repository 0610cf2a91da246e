using System;
using UnityEngine;

public class MarkInfo {
    public int id;
    public string spriteName;
    public EExtraMarkType markType;
    public RationInfo rationInfo;
    /// <summary>
    /// Percent chance per spin that this mark is dropped onto a reel (extra marks only).
    /// </summary>
    internal int insert_chance;

    public MarkInfo(int id, string spriteName, EExtraMarkType markType, RationInfo rationInfo) {
        this.id = id;
        this.spriteName = spriteName;
        this.markType = markType;
        this.rationInfo = rationInfo;
    }

    public bool CanInsert() {
        return UnityEngine.Random.Range(0, 100) < insert_chance;
    }

    /// <summary>
    /// Makes sure the current theme's marks atlas is loaded, then calls onDone exactly once, also
    /// when there is no atlas name or the download fails (ResourcesDownloader does not call back
    /// then, but its loader object is destroyed either way).
    /// </summary>
    public void DownloadAtlas(Action onDone) {
        string name = ThemeManager.ThemeAtlasName;
        bool called = false;
        Action once = delegate {
            if (!called) {
                called = true;
                onDone();
            }
        };
        ResourcesDownloader.Download(name, EResourceType.atlas, delegate(object sender, EventArgs e) { once(); });
        if (called) {
            return;
        }
        GameObject loader = name == string.Empty ? null : GameObject.Find(name + "Res Downloader");
        if (loader == null) {
            once();
        } else {
            loader.AddComponent<LoaderWatch>().onEnd = once;
        }
    }

    class LoaderWatch : MonoBehaviour {
        public Action onEnd;

        void OnDestroy() {
            onEnd();
        }
    }
}
