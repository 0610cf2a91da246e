/// <summary>
/// Holds one leaderboard row filled from either of two JSON shapes: InitOk reads flat name,
/// oauth_img, position and score, while InitFB reads id, name and picture URL nested under user
/// plus a top-level score, leaving user_position unset.
/// </summary>
public class SocialRatingUser
{
	public int user_position;
	public string user_id;
	public string user_name;
	public float user_score;
	public string user_img_url;
	
	public void InitOk(JSON json_obj)
	{		
		user_name = json_obj.ToString("name");
		user_img_url = json_obj.ToString("oauth_img");
		user_position = json_obj.ToInt("position");	
		user_score = json_obj.ToFloat("score");	
	}
	public void InitFB(JSON json_obj)
	{				
		var user_data = json_obj.ToJSON("user");
		user_name = user_data.ToString("name");
		user_id = user_data.ToString("id");	
		var picture_json = user_data.ToJSON("picture");
    	var data_json = picture_json.ToJSON("data");
    	user_img_url = data_json.ToString("url");		
		user_score = json_obj.ToInt("score");
	}
}
