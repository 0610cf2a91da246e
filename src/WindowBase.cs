using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every window (found on the prefab with GetComponentInChildren). WindowData hands it the
/// payload, the close callback and itself; the yes/no/ok buttons answer in windowData.returnParametrs.
/// close runs once when the window goes: an unanswered window answers false, then the close callback,
/// the answer listeners a caller handed as the payload (List&lt;Action&lt;bool&gt;&gt;), the found marks
/// for the game panel (List&lt;UIBarabanSprite&gt;), and the queue advances (modal windows excepted).
/// </summary>
public abstract class WindowBase : MonoBehaviour
{
	public Action<WindowData> OnWindowCloseAction;
	public WindowData windowData;
	bool closed;

	public abstract void Init(object initVars);
	public abstract void show();
	public abstract void hide();

	public EGameWindow GetWindowType()
	{
		return windowData.window_name;
	}

	public void OnBack()
	{
		hide();
	}

	public void on_yes()
	{
		answer(true);
	}

	public void on_no()
	{
		answer(false);
	}

	public void on_ok()
	{
		answer(true);
	}

	void answer(bool value)
	{
		if (windowData != null)
		{
			if (windowData.returnParametrs != null)
				return;
			windowData.returnParametrs = value;
		}
		hide();
	}

	protected void close(WindowData data)
	{
		if (closed)
			return;
		closed = true;
		if (windowData != null)
		{
			if (windowData.returnParametrs == null)
				windowData.returnParametrs = false;
			if (OnWindowCloseAction != null)
				OnWindowCloseAction(windowData);
			List<Action<bool>> listeners = windowData.init_vars as List<Action<bool>>;
			if (listeners != null)
				listeners.ForEach(a => a((bool)windowData.returnParametrs));
			List<UIBarabanSprite> marks = windowData.init_vars as List<UIBarabanSprite>;
			if (marks != null)
				UIGamePanelHandler.add_marks(marks);
		}
		WindowManager.OnWindowClose(this);
	}

	/// <summary>
	/// The payloads callers hand windows, as the label/texture/animation arguments of UIWindow.init.
	/// </summary>
	protected static object as_args(object payload)
	{
		Dictionary<string, string> args = new Dictionary<string, string>();
		AnimPopupSettings popup = payload as AnimPopupSettings;
		float[] values = payload as float[];
		ScreenWheel.WheelPrize prize = payload as ScreenWheel.WheelPrize;
		List<UIBarabanSprite> marks = payload as List<UIBarabanSprite>;
		Dictionary<string, string> dict = payload as Dictionary<string, string>;
		if (popup != null)
		{
			args["label1"] = popup.windowText;
			args["label2"] = popup.buttonText;
		}
		else if (values != null)
		{
			for (int i = 0; i < values.Length && i < 3; i++)
				args["label" + (i + 1)] = values[i].ToString("0");
		}
		else if (prize != null)
		{
			args["label1"] = "+ " + prize.count;
			args["label2"] = prize.prizeType.ToString();
		}
		else if (marks != null)
			args["label1"] = "+ " + marks.Count;
		else if (dict != null)
		{
			// The wheel's prize window names its values text, texture and anim.
			args = new Dictionary<string, string>(dict);
			string[] names = {"text", "label1", "texture", "texture1", "anim", "sprite_anim", "anim", "atlas_name"};
			for (int i = 0; i < names.Length; i += 2)
				if (dict.ContainsKey(names[i]) && !args.ContainsKey(names[i + 1]))
					args[names[i + 1]] = dict[names[i]];
		}
		else
			return payload;
		return args;
	}
}
