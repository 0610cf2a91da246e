/*
 * Shows the prize amounts on the wheel's sector labels. Awake maps each WheelWin to a serialized
 * label by a fixed index, and Init writes each value into its label. For the magic box it also
 * toggles the extra texture and formats the text through GetWinText, which the win window text in
 * ShowResult also uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class WheelWinManager : MonoBehaviour {
	[SerializeField]
	private UILabel[] m_WinLbls;
	[SerializeField]
	private UITexture m_WBS;
	
	private Dictionary<WheelWin, UILabel> m_map = new Dictionary<WheelWin, UILabel>();
	
	private void ShowWBS(bool show) {
		m_WBS.gameObject.SetActiveRecursively(show);
	}
	internal static string GetWinText(string val, WheelWinExt ext) {
		string _res = string.Empty;
		// For a discount, "100" gives the localized discount label, a newline and " +100%"; any
		// other kind gives "+100".
		if (ext == WheelWinExt.discount) {
			_res = Localization.instance.GetEx("lbl_discount") + "\n +" + val + "%";
		} else {
			_res = "+" + val;
		}
		return _res;
	}
	internal void Init(Dictionary<WheelWin, int> values, WheelWinExt ext) {
		
		
		foreach(KeyValuePair<WheelWin, int> kvp in values) {
			// Values with no mapped label are skipped.
			if(m_map.ContainsKey(kvp.Key)) {
				if(kvp.Key == WheelWin.magic_box) {
					// The extra texture shows only for an extra pack and is hidden for a discount.
					if(ext == WheelWinExt.discount)
						ShowWBS(false);
					else
						ShowWBS(true);
					m_map[kvp.Key].text = GetWinText(kvp.Value.ToString(), ext);
				} else {
					m_map[kvp.Key].text = kvp.Value.ToString();
				}
			}
		}
	}
	private void Awake() {
		// m_WinLbls needs at least six labels, in this order.
		m_map[WheelWin.crystals] = m_WinLbls[0];
		m_map[WheelWin.treasury] = m_WinLbls[1];
		m_map[WheelWin.magic_box] = m_WinLbls[2];
		m_map[WheelWin.wild] = m_WinLbls[3];
		m_map[WheelWin.bonus] = m_WinLbls[4];
		m_map[WheelWin.scatter] = m_WinLbls[5];
	}
}
