/*
 * Represents a Facebook player and that player's in-game friends. GetProfile requests the
 * signed-in profile, and its callback fills id, name and avatar URL. The callback then starts the
 * avatar download and the friends-scores request, then raises OnRecieveProfile. The scores
 * callback rebuilds the friends map and maps each score to a theme through updateScore. If the
 * signed-in user's own entry is ahead of the local player, it lifts the local player to that
 * level. Both callbacks share this instance's fields, and the static events are shared by every
 * instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Facebook;

public class FacebookUser: SocialUser {
    /// <summary>
    /// Raised after each scores response without an error, including one with no "data" key, in
    /// which case the friends map is left as it was.
    /// </summary>
    public static System.Action OnUpdateFriends;
    /// <summary>
    /// Raised at the end of the profile callback, right after the friends request is sent, so
    /// friends are usually not loaded yet when listeners run.
    /// </summary>
    public static System.Action OnRecieveProfile;
    public FacebookUser() {}

    /// <summary>
    /// Set from the picture's is_silhouette flag; it switches the avatar cache file from the user
    /// id to one shared name.
    /// </summary>
    public bool is_blank_image = false;

    /// <summary>
    /// Builds a friend from one element of the scores response, shaped as user{name, id,
    /// picture{data{url}}} with an optional top-level score.
    /// </summary>
    public FacebookUser(JSON json) {
        var user_json = json.ToJSON("user");
        this.name = user_json.ToString("name");                
        this.id = user_json.ToString("id");                                
        var picture_json = user_json.ToJSON("picture");
        var data_json = picture_json.ToJSON("data");
        this.image_url = data_json.ToString("url");
        // Without a score key, score keeps its default of 0.
        if(json.fields.ContainsKey("score"))
            this.score = json.ToInt("score");   
        
    }

    /// <summary>
    /// Scans every friend and keeps those whose mapped theme equals the one asked for; the result
    /// is a new list, so callers may change it freely.
    /// </summary>
    public List<SocialUser> getFriendsOnLocation(ETheme theme) {
        List<SocialUser> retFriends = new List<SocialUser>();
        foreach(KeyValuePair<string,SocialUser> fr in this.friends) {
            if(fr.Value.curr_location == theme)
                retFriends.Add(fr.Value as SocialUser);
        }
        return retFriends;
    }

    /// <summary>
    /// Copies the map's values into a new list; the order follows dictionary enumeration, not rank
    /// or score.
    /// </summary>
    public List<SocialUser> GetFriends() {
        var friendsList = new List<SocialUser>();
        
        foreach(KeyValuePair<string,SocialUser> fr in this.friends) {
            friendsList.Add(fr.Value as SocialUser);
        }
        
        return friendsList;
    }    

    public void GetProfile() {
        // Callback-based: the profile only changes when onGetProfile runs.
        FB.API("me?fields=id,name,picture", HttpMethod.GET, onGetProfile);
    }

    void onGetProfile(FBResult result) {
        // On error the profile stays as it was, and no avatar, friends request or event follows.
        if (result.Error != null)
        {            
            return;
        }
        var obj = new JSON(result.Text);
        // Missing keys leave the current values in place instead of clearing them.
        if(obj.fields.ContainsKey("id"))
            this.id = obj.ToString("id");
        if(obj.fields.ContainsKey("name"))
            this.name = obj.ToString("name");
        this.ParseImageUrl(obj);        

        this.DownLoadAvatar();
        this.GetInGameFriends();                
        if(FacebookUser.OnRecieveProfile!=null)
            FacebookUser.OnRecieveProfile();
    }

    internal void GetInGameFriends() {    

        // Asks for the app's score list with each user's name and picture, so every entry carries
        // what the JSON constructor reads.
        FB.API(GameConfData.Instance.m_FB_App_Id+"/scores?fields=user,score,user.name,user.picture", HttpMethod.GET, onGetFriendsProfile);
    }

    void onGetFriendsProfile(FBResult result) {
        if (result.Error != null)
        {
            Debug.LogError("Error GetScores:\n" + result.Error);
            return;
        }


        // Built fresh so that friends absent from this response drop out once it replaces the old
        // map.
        var updated_friends = new Dictionary<string,SocialUser>();
        JSON json = new JSON(result.Text);
        if(json.fields.ContainsKey("data")) {
            var data =  json.ToArray<JSON>("data");
            for( int f = 0 ; f < data.Length ; f ++){
                FacebookUser fr =  new FacebookUser(data[f]);
                fr.updateScore();
                // Known friends keep their existing object, and so their downloaded texture; only
                // score and theme are copied over.
                if(this.friends.ContainsKey(fr.id)) {
                    this.friends[fr.id].score = fr.score;
                    this.friends[fr.id].curr_location = fr.curr_location;
                    updated_friends.Add(fr.id,this.friends[fr.id]);
                }
                else {
                    // A repeated id in one response would make Add throw and abort the rest of the
                    // update.
                    updated_friends.Add(fr.id,fr);
                    fr.DownLoadAvatar();
                }

                // The signed-in user's own row: its server score is copied to the shared profile,
                // and applied to the player only once the player is initialised.
                if(FacebookManager.me.id == fr.id && World.player != null && World.player.isInited) {
                    FacebookManager.me.score = fr.score;
                    FacebookManager.me.curr_location = fr.curr_location;                    
                    // Only a higher server score wins: for example, a score of 5000 against 3000
                    // local experience raises the player, while a lower score leaves local
                    // progress alone.
                    if(fr.score > World.player.get_total_expirience()) {
                        int level;
                        float expBonus;    
                        // Converts the raw score into a level plus the experience left over within
                        // that level.
                        GameData.get_level_for_experience(fr.score,out level,out expBonus);
                        World.player.set_level(level);
                        World.player.set_experience(expBonus);
                        World.player.set_last_theme(fr.curr_location);
                        // Sends the adopted score back after the local state has been updated.
                        FacebookManager.instance.PostScore();
                    }    
                }
                
                
            }
            // The swap happens only when "data" exists, so an error-free response without data
            // keeps the old friends.
            this.friends = updated_friends;
        }
        if(FacebookUser.OnUpdateFriends!=null)
            FacebookUser.OnUpdateFriends();
    }

    /// <summary>
    /// Finds the bracket ach_levels[lvl-1] &lt;= score &lt; ach_levels[lvl] and derives a theme
    /// from its index. A score below the first entry or at or above the last leaves curr_location
    /// unchanged.
    /// </summary>
    public void updateScore() {
        int lvl = 0;
        for(lvl = 1; lvl < GameData.ach_levels.Length; lvl++)
        {
            if(score >= GameData.ach_levels[lvl-1] && score < GameData.ach_levels[lvl])
            {                       
                // Four brackets per theme: lvl 1 to 3 give 1, lvl 4 to 7 give 2 (for example, lvl
                // 5 gives floor(1.25)+1 = 2), and the result is clamped to max_theme.
                int index = Mathf.FloorToInt(lvl/4.0f)+1;                                    
                curr_location = (ETheme) Mathf.Clamp(index,1,(int)ThemeManager.max_theme); 
                break;
            }
        }
    }

    public void DownLoadAvatar() {        
        // An empty URL, such as a profile without picture data, skips the download and leaves
        // image null.
        if(!string.IsNullOrEmpty(this.image_url)) {                            
            FacebookImageDownloader.Download(this.image_url,OnImageDownloadedFromDisc);
        }            
    }

    void OnImageDownloadedFromDisc(Texture2D image) {
        this.image = image;
        if(World.debug) Debug.LogWarning("OnImageDownloadedFromDisc ########");
    }

    void OnImageDownloadedFromWeb(Texture2D image) {
        this.image = image;
        
        // Silhouette avatars all share one cache file, while real ones are stored per user id; the
        // file gets a .jpg name although the bytes come from EncodeToPNG.
        string path = Utils.GetCachePath()+(this.is_blank_image?"blank_fb_image":this.id)+".jpg";
        byte[] buff = image.EncodeToPNG();                       
        FileStream file = File.Open(path,FileMode.Create);
        BinaryWriter bw = new BinaryWriter(file);
        bw.Write(buff);
        file.Close();
        if(World.debug) Debug.LogWarning("OnImageDownloadedFromWeb ########");
    }

    /// <summary>
    /// Reads picture.data.is_silhouette and picture.data.url as they are present; each missing
    /// level or key leaves the matching field untouched.
    /// </summary>
    internal void ParseImageUrl(JSON json) {
        if(json.fields.ContainsKey("picture")) {
            var picture  = json.ToJSON("picture");
            if(picture.fields.ContainsKey("data")) {
                var dataIMG = picture.ToJSON("data");
                if(dataIMG.fields.ContainsKey("is_silhouette")) {
                    this.is_blank_image = dataIMG.ToBoolean("is_silhouette");                     
                }

                if(dataIMG.fields.ContainsKey("url")) {
                    this.image_url = dataIMG.ToString("url");
                }             
            }
        }
    }
}
