/*
 * One row of a user list: Init fills position, name and score for a ranked user, and InitInvite
 * fills name and avatar for an invitable Facebook user. Avatars come from the user's cached image
 * or are downloaded from image_url by a coroutine. The coroutine keeps its request in a field, so
 * OnDestroy can stop it and dispose the request. The checkbox state is kept in
 * is_selected_for_invite.
 */
using System.Reflection;
using UnityEngine;
using System.Collections;

[Obfuscation (Exclude = true, ApplyToMembers = true)]
public class UIRatingUser : MonoBehaviour
{
	public UITexture textureAvatar;
    public UILabel labelPosition;
	public UILabel labelName;
	public UILabel labelScore;
	
	private enum EUserKind
	{
        ok,
		fb,
		invite_fb
	};
	
	private EUserKind userKind;
	internal bool is_selected_for_invite = false;
	internal SocialUser social_user;
	WWW www;
	
	public void Init(SocialUser user)
	{		
        social_user = user;
		userKind = EUserKind.ok;
        labelPosition.text = user.position.ToString();
		labelName.text = user.name.ToString();
        // Rounds the score to a whole number, e.g. 1234.6 shows as "1235".
        labelScore.text = string.Format("{0:0}", user.score);

		if (!string.IsNullOrEmpty(user.image_url))
		{
			StartCoroutine(loadAvatar(user));
		}
	}

	public void InitInvite(FacebookUser user)
	{
		userKind = EUserKind.invite_fb;
		social_user = user;
		labelName.text = user.name;		
		if (user.image != null)
		{
			textureAvatar.materialEx = new Material(Shader.Find("Unlit/Transparent Colored"));
			textureAvatar.materialEx.mainTexture = user.image;
			textureAvatar.MarkAsChanged();			
		}
		else if (!string.IsNullOrEmpty(user.image_url))
		{
			StartCoroutine(loadAvatar(user));
		}
	}

	IEnumerator loadAvatar(SocialUser user)
	{
		if (user.image != null)
		{
			SetImage(user.image);
			yield return 0;
		}
		
		www = new WWW(user.image_url);
		yield return www;
		if (www.error == null)
		{			
			// LoadImageIntoTexture resizes this 1x1 texture to the downloaded image's dimensions.
			Texture2D textr = new Texture2D(1, 1, TextureFormat.RGBA32, false);
			www.LoadImageIntoTexture(textr);
			SetImage(textr);
		}
		www.Dispose();		
	}
	
	void SetImage(Texture2D img)
	{	
		Material material = new Material(Shader.Find("Unlit/Transparent Colored"));			
		material.mainTexture = img;
		textureAvatar.material = material;
	}

	void on_check(bool is_checked)
	{		
		is_selected_for_invite = is_checked;
	}
	
	/// <summary>
	/// Destroys the avatar texture this row downloaded; the user's cached image is shared and stays.
	/// </summary>
	void OnDestroy()
	{
		StopAllCoroutines();		
		if (www != null)
			www.Dispose();
		if( textureAvatar!= null && textureAvatar.material != null && userKind != EUserKind.fb && textureAvatar.material.mainTexture != social_user.image)
		{	
			Destroy(textureAvatar.material.mainTexture);
		}		
	}
}
