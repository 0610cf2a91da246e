using UnityEngine;
using System.Collections.Generic;

public class SocialUser {
    public string id = string.Empty;
    public string name = string.Empty;
    public string image_url = string.Empty;
    public Texture2D image;
    /// <summary>
    /// Keyed by user id; FacebookUser replaces the whole dictionary on each friends update.
    /// </summary>
    public Dictionary<string,SocialUser> friends = new Dictionary<string, SocialUser>();
    public float score;
    public ETheme curr_location = ETheme.green;
    public int position;
    public bool isMe;
    public bool inGame;
}
