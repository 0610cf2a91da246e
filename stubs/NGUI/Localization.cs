// Stand-in for NGUI 2's Localization ("key = value" language files, OnLocalize broadcast, the project's GetEx) and UILocalize.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
    static Localization mInst;

    public static Localization instance
    {
        get
        {
            if (mInst == null)
            {
                foreach (UnityEngine.Object o in FindSceneObjectsOfType(typeof(Localization))) { mInst = o as Localization; break; }
                if (mInst == null) mInst = new GameObject("_Localization").AddComponent<Localization>();
            }
            return mInst;
        }
    }

    public string startingLanguage = "English";
    public TextAsset[] languages;

    Dictionary<string, string> mDictionary = new Dictionary<string, string>();
    string mLanguage;
    bool mInitDone;

    public string currentLanguage
    {
        get { Init(); return mLanguage; }
        set
        {
            if (mLanguage == value || string.IsNullOrEmpty(value)) return;
            startingLanguage = value;
            if (languages != null)
                foreach (TextAsset asset in languages)
                    if (asset != null && asset.name == value) { Load(asset); return; }
            TextAsset txt = Resources.Load(value) as TextAsset;
            if (txt != null) Load(txt);
        }
    }

    void Awake() { if (mInst == null) mInst = this; }

    void OnDestroy() { if (mInst == this) mInst = null; }

    void Start() { Init(); }

    void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        currentLanguage = PlayerPrefs.GetString("Language", startingLanguage);
        if (mLanguage == null && languages != null && languages.Length > 0 && languages[0] != null) currentLanguage = languages[0].name;
    }

    void Load(TextAsset asset)
    {
        mLanguage = asset.name;
        PlayerPrefs.SetString("Language", mLanguage);
        mDictionary = new Dictionary<string, string>();
        foreach (string raw in asset.text.Split('\n'))
        {
            string line = raw.Trim();
            int eq = line.IndexOf('=');
            if (line.StartsWith("//") || eq <= 0) continue;
            mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
        foreach (GameObject go in new List<GameObject>(EngineLoop.AllObjects()))
            if (go != null) go.SendMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
    }

    public string Get(string key)
    {
        Init();
        string val;
        return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
    }

    // The wheel's sector labels are capitals (ScreenWheel writes "EXTRA PACK" beside this one).
    public string GetEx(string key)
    {
        string val = Get(key);
        return val != null ? val.ToUpper() : null;
    }
}

public class UILocalize : MonoBehaviour
{
    public string key;

    string mLanguage;
    bool mStarted;

    void OnLocalize(Localization loc) { if (mLanguage != loc.currentLanguage) Localize(); }

    void OnEnable() { if (mStarted) Localize(); }

    void Start() { mStarted = true; Localize(); }

    public void Localize()
    {
        Localization loc = Localization.instance;
        UIWidget w = GetComponent<UIWidget>();
        UILabel lbl = w as UILabel;
        UISprite sp = w as UISprite;
        if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;
        string val = loc.Get(string.IsNullOrEmpty(key) ? gameObject.name : key);
        if (lbl != null) lbl.text = val;
        else if (sp != null) { sp.spriteName = val; sp.MakePixelPerfect(); }
        mLanguage = loc.currentLanguage;
    }
}
