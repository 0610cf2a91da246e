/*
 * Keeps a static queue of non-modal windows shown one at a time, plus a separate modal window
 * drawn over them. show_window and the add methods enqueue WindowData entries. show_windows_list
 * sorts them by enum value and shows the head when nothing is current. A shown head stays in the
 * list until OnWindowClose removes it and shows the next one, and when the list runs out the
 * optional OnCloseWindowList callback fires once. StoreWindowsList parks every queued window
 * except the current one, and RestoreWindowsList brings them back.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowManager
{
	internal static WindowData current_window;

	private static List<WindowData> windowsList = new List<WindowData>();
	private static List<WindowData> windowsListBkp = new List<WindowData>();

	private static System.Action OnCloseWindowList;

	internal static WindowData modal_window = null;

	public static int WindowsCountInList{get{return windowsList.Count;}}

	public static void show_modal_window(EGameWindow _window_name, object _init_vars = null, System.Action<WindowData> close_evnt = null)
	{
		modal_window = new WindowData{window_name = _window_name, init_vars = _init_vars, m_CloseEvent = close_evnt, isModal = true};
		modal_window.show();
		// transform is null when show failed, so there is nothing to reposition.
		if (modal_window.transform == null)
			return;

		// The depth is applied to the modal window's parent, the Anchor it was attached to, not to
		// the window itself.
		Vector3 v = modal_window.transform.parent.localPosition;
		v.z = GetDept();
		modal_window.transform.parent.localPosition = v;
	}

	public static float GetDept()
	{
		float dept = 0;
		GameObject[] objects = GameObject.FindGameObjectsWithTag("Window");
		foreach (GameObject o in objects)
		{
			if (o.transform.localPosition.z < dept)
				dept = o.transform.localPosition.z;
		}
		// For example, windows at z 0, -10 and -20 give -30, and with no tagged window the result
		// is -10.
		return dept - 10;
	}

	public static void show_window(EGameWindow _window_name, object _init_vars = null, System.Action<WindowData> close_evnt = null)
	{
		windowsList.Add(new WindowData{window_name = _window_name, init_vars = _init_vars, m_CloseEvent = close_evnt});
		// The queue is started only when idle. Otherwise the new window waits its turn.
		if (current_window == null)
			show_windows_list();
	}

	public static void add_next_window_to_show_list(EGameWindow window_name, object init_vars = null)
	{
		WindowData wnd = new WindowData(window_name, init_vars);

		// This puts the window at the front without sorting or showing it. A later
		// show_windows_list sort moves it according to its enum value.
		if (windowsList.Count > 0)
			windowsList.Insert(0, wnd);
		else
			windowsList.Add(wnd);
	}

	public static void add_window_to_show_list(EGameWindow _window_name, object _init_vars = null, System.Action<WindowData> close_evnt = null)
	{
		windowsList.Add(new WindowData{window_name = _window_name, init_vars = _init_vars, m_CloseEvent = close_evnt});
		windowsList.Sort(sort_windows_by_priority);
	}

	private static int sort_windows_by_priority(WindowData a, WindowData b)
	{
		// Lower enum values come first, so the declaration order of EGameWindow sets window
		// priority. List.Sort is not stable, so entries of equal type may swap.
		return ((int)a.window_name).CompareTo((int)b.window_name);
	}

	public static void show_windows_list(System.Action _OnCloseWindowList)
	{
		OnCloseWindowList = _OnCloseWindowList;
		show_windows_list();
	}

	public static void show_windows_list()
	{
		windowsList.Sort(sort_windows_by_priority);
		if (current_window == null)
			show_next_window();
	}

	public static void clear_window_list()
	{
		windowsList.Clear();
		// This empties the queue without hiding a window that is already on screen.
		current_window = null;
	}

	static void show_next_window()
	{
		if (windowsList.Count > 0)
		{
			// The head stays in the list while shown; it is removed when it closes, or at once when it
			// could not be built.
			current_window = windowsList[0];
			current_window.show();
			// Having neither a transform nor a WindowBase means show failed. The entry is dropped
			// and the next one tried, recursing until a window shows or the list is empty.
			if (current_window != null && current_window.transform == null && current_window.windowBase == null)
			{
				windowsList.Remove(current_window);
				current_window = null;
				show_next_window();
			}
		}
		else
		{
			if (OnCloseWindowList != null)
			{
				// The callback is cleared after it fires, so it runs once per
				// show_windows_list(callback) call.
				OnCloseWindowList();
				OnCloseWindowList = null;
			}
			current_window = null;
		}
	}

	public static int count_window_in_list()
	{
		return windowsList.Count;
	}

	public static bool contais_window(EGameWindow window_name)
	{
		foreach (WindowData wnd in windowsList)
		{
			if (wnd.window_name == window_name)
				return true;
		}
		return false;
	}

	static void on_window_close(WindowData wnd)
	{
		// Any non-null, non-modal window returns here. A modal or null one clears current_window,
		// is removed and advances the queue.
		if (wnd != null && !wnd.isModal)
			return;

		current_window = null;
		windowsList.Remove(wnd);

		show_next_window();
	}

	public static void OnWindowClose(WindowBase window)
	{
		// Closing a modal window leaves the queue untouched.
		if (window.windowData != null && window.windowData.isModal)
			return;

		if (window.windowData != null && windowsList.Contains(window.windowData))
			windowsList.Remove(window.windowData);
		current_window = null;

		show_next_window();
	}

	static WindowData FindWindow(WindowBase window)
	{
		foreach (WindowData wnd in windowsList)
		{
			// Matches by instance first, then by window type, and returns the first entry that
			// satisfies either test.
			if (wnd.windowBase == window)
				return wnd;
			if (wnd.window_name == window.GetWindowType())
				return wnd;
		}
		return null;
	}

	public static void press_back()
	{
		if (current_window != null)
		{
			if (current_window.windowBase != null)
			{
				// Back goes only to the current queued window's WindowBase. The modal window is
				// not consulted.
				current_window.windowBase.OnBack();
				return;
			}
		}
	}

	public static void StoreWindowsList()
	{
		windowsList.ForEach(wnd =>
		{
			// Every window except the current one moves to the backup, and the list is left
			// holding just current_window.
			if (wnd != current_window)
				windowsListBkp.Add(wnd);
		});
		windowsList.Clear();
		windowsList.Add(current_window);
	}

	public static void RestoreWindowsList()
	{
		windowsListBkp.ForEach(wnd =>
		{
			windowsList.Add(wnd);
		});
		windowsListBkp.Clear();
		// The backed-up windows rejoin after the current one, and the whole list is sorted again.
		show_windows_list();
	}
}
