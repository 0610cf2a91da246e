/*
 * Describes one window request: its type, init arguments, close callback and modal flag, plus the
 * WindowBase and transform once it is shown. show loads the prefab named after the window type and
 * parents it under the "Anchor" object at a depth in front of other windows. It links the
 * WindowBase back to this data, calls Init then show, and stores the player's state. WindowManager
 * checks transform and windowBase afterwards to tell whether showing worked.
 */
using UnityEngine;

public class WindowData
{
	public EGameWindow window_name;
	public object init_vars;
	public WindowBase windowBase;
	public System.Action<WindowData> m_CloseEvent;
	public bool isModal;

	public Transform transform;
	public object returnParametrs;

	public WindowData(){}
	public WindowData(EGameWindow window_name, object init_vars)
	{
		this.window_name = window_name;
		this.init_vars = init_vars;
	}

	public void hide()
	{
		if (windowBase != null)
			windowBase.hide();
	}

	public void init(object _init_vars)
	{
		windowBase.Init(_init_vars);
	}

	public void show()
	{
		GameObject window = null;
		try
		{
			GameObject prefab = (GameObject)Resources.Load("prefabs/windows/" + get_window_name(window_name));
			window = (GameObject)GameObject.Instantiate(prefab);
			window.tag = "Window";
			window.transform.parent = GameObject.Find("Anchor").transform;
			// GetDept scans every object tagged Window, including this one because the tag is set
			// just above, and returns 10 below the smallest z.
			window.transform.localPosition = new Vector3(0, 0, WindowManager.GetDept());
			window.transform.localScale = Vector3.one;
			windowBase = window.GetComponentInChildren<WindowBase>();
			if (windowBase != null)
			{
				// The close callback and back-reference are set before Init and show, so they are
				// in place while the window sets itself up.
				windowBase.OnWindowCloseAction = m_CloseEvent;
				windowBase.windowData = this;
				windowBase.Init(init_vars);
				windowBase.show();
			}

			// This is set only after setup succeeds. The catch uses a null transform to recognise
			// a half-built window.
			this.transform = window.transform;

			World.player.store_state();
		}
		catch (System.Exception e)
		{
			// A window left half built is destroyed, which closes it; one that never got a
			// WindowBase leaves the queue in WindowManager.show_next_window.
			Debug.LogException(e);
			if (this.transform == null && window != null)
				GameObject.Destroy(window);
		}
	}

	string get_window_name(EGameWindow wnd)
	{
		string ret = wnd.ToString();
		switch (wnd)
		{
			case EGameWindow.wnd_add_found:
				// This is the only window type whose prefab name differs from its enum name.
				ret = "wnd_add_found_new";
				break;
		}
		return ret;
	}
}
