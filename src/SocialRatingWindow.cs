/*
 * Runs the two-tab rating window for friends and overall. A tab click clears the grid, highlights
 * its label, and shows cached data or requests the next page from the server. OnGetRatingData
 * serves both cached replays and server replies: it stores the data per tab, adds rows from a
 * hidden template for the tab shown, and updates both place labels.
 */
using UnityEngine;

[System.Reflection.Obfuscation(Exclude = true)]
public class SocialRatingWindow : MonoBehaviour 
{		
	/// <summary>
	/// Page counters are post-incremented, so the first request asks for page 1.
	/// </summary>
	int curr_friends_page = 1;
	int curr_overall_page = 1;
	private RatingData friends_rating_data = null;
	private RatingData overall_rating_data = null;

	public UIButton buttonFriends;
	public UIButton buttonOverall;
	public UILabel labelFriends;
	public UILabel labelOverall;	
	public UIGrid ratingGrid;
	public UIDraggablePanel ratingPanel;
	public Transform blankItem;
	
	/// <summary>
	/// Tracks which tab is visible, so a late server reply for the other tab is stored but not
	/// drawn.
	/// </summary>
	bool is_friens_rating = true;
	
	public static SocialRatingWindow instance;	
	
	void Awake () 
	{
		instance = this;
		// The template is hidden and moved out of the grid so that grid layout and
		// ClearRatingTable skip it.
		blankItem.gameObject.SetActiveRecursively(false);
		blankItem.parent = transform;
	}
	
	void OnGetRatingData(object sender, System.EventArgs e)
	{	
		if(World.debug) Debug.LogWarning("OnGetRatingData");	
		// The window may be destroyed before a server reply arrives; Unity's null check then
		// returns early.
		if(this == null) return;
		RatingData ratingData = (RatingData)sender; 
		if(ratingData.is_friend) 
		    friends_rating_data = ratingData;
		else
			overall_rating_data = ratingData;
		// Only appends rows, and only those of the tab shown; the click handlers clear the table first.
		if(ratingData.is_friend == is_friens_rating)
			ratingData.users.ForEach((SocialUser user) => {		
				InitRatingItem(user);														  	
			});
		
		ratingGrid.repositionNow = true;	
		// Both labels are rewritten from whichever data arrived last, with "&place" replaced by
		// the position string.
		labelFriends.text = Localization.instance.Get("lbl_rating_friends").Replace("&place", ratingData.my_position_friends);
		labelOverall.text = Localization.instance.Get("lbl_rating_overall").Replace("&place", ratingData.my_position_averall);	
	}
	
	void ClearRatingTable()
	{
		// Finds only active row components under the grid, which is why the inactive template is
		// kept elsewhere.
		UIRatingUser[] children = ratingGrid.GetComponentsInChildren<UIRatingUser>();
		for(int i = 0; i < children.Length; i++)
		{
			 DestroyImmediate(children[i].gameObject);
		}	
	}
	
	void InitRatingItem(SocialUser user)
	{
		// Each row is a copy of the template, activated and reset to unit scale under the grid so
		// the grid can place it.
		GameObject go = (GameObject)Instantiate(blankItem.gameObject);
		go.SetActiveRecursively(true);
		go.transform.parent = ratingGrid.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		
		UIRatingUser ratingUser = go.GetComponent<UIRatingUser>();	
		ratingUser.Init(user);	
	}
	
	void Start () 
	{	
		OnFriendsClick();
		// Placeholder places shown until the first data arrives.
		labelFriends.text = Localization.instance.Get("lbl_rating_friends").Replace("&place", "1");
		labelOverall.text = Localization.instance.Get("lbl_rating_overall").Replace("&place", "1");	
	}
	
	void InitFriends()
	{	
		is_friens_rating = true;
		// Once a tab has data, later switches reuse it with no new request, so its page counter
		// stops advancing.
		if(friends_rating_data !=null) {
		    OnGetRatingData(friends_rating_data,null);
		}
		else {
		    Packet packet = new PacketGetFriendsRating(curr_friends_page ++);
		    ServerHandler.Send(packet, OnGetRatingData);
		}
	}
	
	void InitOverall()
	{
		is_friens_rating = false;
		if(overall_rating_data != null) {
		    OnGetRatingData(overall_rating_data,null);
		}
		else {
		    Packet packet = new PacketGetOverallRating(curr_overall_page ++);
		    ServerHandler.Send(packet, OnGetRatingData);
		}
	}
	
	void OnFriendsClick()
	{		
		ClearRatingTable();
		labelFriends.color = Color.green;
		labelOverall.color = Color.white;
		InitFriends();
	}
	
	void OnOverallClick()
	{		
		ClearRatingTable();
		labelFriends.color = Color.white;
		labelOverall.color = Color.green;
		InitOverall();				
	}	
}
