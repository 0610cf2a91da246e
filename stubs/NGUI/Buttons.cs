// Stand-in for NGUI 2's interaction scripts: UIButtonColor, UIButtonMessage (with the project's int_parametr), UICheckbox, UIPopupList, UISlider.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
    public Color pressed = Color.grey;
    public float duration = 0.2f;

    protected Color mColor;
    protected bool mInitDone;
    protected bool mStarted;
    protected bool mHighlighted;

    public Color defaultColor { get { if (!mInitDone) Init(); return mColor; } }

    protected void Start() { mStarted = true; if (!mInitDone) Init(); }

    protected virtual void OnEnable() { if (mStarted && mHighlighted) OnHover(false); }

    protected void OnDisable()
    {
        if (tweenTarget == null) return;
        TweenColor tc = tweenTarget.GetComponent<TweenColor>();
        if (tc != null) { tc.color = mColor; tc.enabled = false; }
    }

    protected void Init()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget widget = tweenTarget.GetComponent<UIWidget>();
        if (widget != null) mColor = widget.color;
        else { tweenTarget = null; mInitDone = false; }
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!enabled) return;
        if (!mInitDone) Init();
        if (tweenTarget != null) TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : (mHighlighted ? hover : mColor));
    }

    protected virtual void OnHover(bool isOver)
    {
        if (!enabled) return;
        if (!mInitDone) Init();
        if (tweenTarget != null) TweenColor.Begin(tweenTarget, duration, isOver ? hover : mColor);
        mHighlighted = isOver;
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren;
    public int int_parametr;

    void OnHover(bool isOver)
    {
        if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
    }

    void OnPress(bool isPressed)
    {
        if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
    }

    void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject to = target != null ? target : gameObject;
        if (!includeChildren) { to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver); return; }
        foreach (Transform t in to.GetComponentsInChildren<Transform>())
            t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class UICheckbox : MonoBehaviour
{
    public UISprite checkSprite;
    public bool startsChecked = true;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";

    bool mChecked = true;
    bool mStarted;

    public bool isChecked { get { return mChecked; } set { Set(value); } }

    void Start()
    {
        if (eventReceiver == null) eventReceiver = gameObject;
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked);
    }

    void OnClick() { if (enabled) isChecked = !isChecked; }

    void Set(bool state)
    {
        if (!mStarted)
        {
            mChecked = state;
            startsChecked = state;
            if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
            return;
        }
        if (mChecked == state) return;
        mChecked = state;
        if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public UILabel textLabel;
    public GameObject eventReceiver;
    public string functionName = "OnSelectionChange";

    [SerializeField] string mSelectedItem;
    GameObject mChild;

    public string selection
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            if (textLabel != null) textLabel.text = value;
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
        }
    }

    void Start()
    {
        if (textLabel != null && string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) selection = items[0];
    }

    void OnClick()
    {
        if (mChild != null) { Close(); return; }
        mChild = new GameObject("Drop-down List");
        mChild.transform.parent = transform;
        mChild.transform.localPosition = Vector3.zero;
        mChild.transform.localScale = Vector3.one;
        for (int i = 0; i < items.Count; i++)
        {
            GameObject go = new GameObject(items[i]);
            go.transform.parent = mChild.transform;
            go.transform.localPosition = new Vector3(0f, -1f - i, -1f);
            go.transform.localScale = Vector3.one;
            go.AddComponent<UILabel>().text = items[i];
            go.AddComponent<BoxCollider>();
            go.AddComponent<Item>().list = this;
        }
    }

    void Close()
    {
        if (mChild != null) Destroy(mChild);
        mChild = null;
    }

    public class Item : MonoBehaviour
    {
        public UIPopupList list;

        void OnClick()
        {
            if (list == null) return;
            list.selection = gameObject.name;
            list.Close();
        }
    }
}

public class UISlider : MonoBehaviour
{
    [SerializeField] float rawValue = 1f;

    public float sliderValue { get { return rawValue; } set { rawValue = Math.Clamp(value, 0f, 1f); } }
}
