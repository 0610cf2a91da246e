using UnityEngine;

/// <summary>
/// Holds only the cost labels assigned in the editor; no logic.
/// </summary>
public class BoostPanelHandler : MonoBehaviour
{
    public UILabel[] labelsCost;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
