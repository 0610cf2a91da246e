/// <summary>
/// Builds a user from a flat JSON object, reading only name and the oauth_img picture URL.
/// </summary>
public class OdnoklassnikiUser : SocialUser {

    public OdnoklassnikiUser(JSON json)
    {
        this.name = json.ToString("name");                
        this.image_url = json.ToString("oauth_img");                                
    }

}
