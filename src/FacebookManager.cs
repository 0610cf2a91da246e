using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook;

/// <summary>
/// Main-scene Facebook front: with World.use_facebook it signs in, keeps the signed-in player (me,
/// with its profile and friends), posts the total experience as the score and refreshes the friends'
/// scores. With Facebook off, PostScore and UpdateFriends do nothing.
/// </summary>
public class FacebookManager : MonoBehaviour {
	static FacebookManager m_instance;
	public static FacebookUser me = new FacebookUser();
	public static bool isLoggedIn;
	public static bool hasUser { get { return !string.IsNullOrEmpty(me.id); } }

	public static FacebookManager instance {
		get {
			if (m_instance == null)
				m_instance = new GameObject("FacebookManager").AddComponent<FacebookManager>();
			return m_instance;
		}
	}

	void Awake() {
		m_instance = this;
	}

	void Start() {
		if (use_facebook())
			FB.Init(on_init);
	}

	static bool use_facebook() {
		return World.instance != null && World.instance.use_facebook;
	}

	void on_init() {
		if (FB.IsLoggedIn)
			on_login(null);
		else
			FB.Login("publish_actions", on_login);
	}

	void on_login(FBResult result) {
		isLoggedIn = FB.IsLoggedIn;
		if (!isLoggedIn) {
			Debug.LogWarning("Facebook login failed: " + (result == null ? null : result.Error));
			return;
		}
		Debug.Log("Facebook login: " + FB.UserId);
		me.id = FB.UserId;
		me.isMe = true;
		me.GetProfile();
	}

	public string GetAccessToken() {
		return FB.AccessToken;
	}

	public DateTime GetExpireToken() {
		return FB.AccessTokenExpiresAt;
	}

	public void PostScore() {
		if (!use_facebook() || !isLoggedIn || World.player == null)
			return;
		me.score = World.player.get_total_expirience();
		Dictionary<string, string> form = new Dictionary<string, string>();
		form["score"] = ((int)me.score).ToString();
		FB.API("me/scores", HttpMethod.POST, on_score_posted, form);
	}

	void on_score_posted(FBResult result) {
		if (result.Error != null)
			Debug.LogError("Error PostScore:\n" + result.Error);
	}

	public void UpdateFriends() {
		if (use_facebook() && isLoggedIn)
			me.GetInGameFriends();
	}
}
