/*
 * Base for screen components: subclasses override the virtuals to give their type, music and back
 * behaviour, and Start plays music and then tells ScreenManager the screen has loaded.
 */
using UnityEngine;


	public class ScreenBase:MonoBehaviour {

		public virtual EScreen GetScreenType()
		{
			return EScreen.invalid;
		}
		
		public virtual void Init(object init_params)
		{
		}
	
		public virtual string GetBackGroungClipName()
		{
			return "game_music";
		}

		public virtual float GetBackGroungVolume()
		{
			return 1.0f;
		}
		
		public virtual void Start()
		{			
			SoundManager.PlayBackgroundMusic();
			ScreenManager.ScreenIsLoaded(GetScreenType());
		}
	
		public virtual void OnBack()
		{
		}

		public virtual bool CanCloseScreen()
		{
			return true;
		}

}
