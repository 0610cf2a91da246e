/*
 * Shows a button that either asks the player to log in to Odnoklassniki or, once logged in, opens
 * the game's group page. After a login event, a coroutine re-checks the login state every half
 * second while the component exists, updating the icon, text and label scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIbuttonOKGroup : MonoBehaviour {    

    public UISprite icon;
    public UILabel label;    
    public UILocalize locale;

    void Start () {
        // When the feature is off, the component is removed, but Destroy waits until the end of
        // the frame, so the subscription below still runs and OnDestroy removes it again.
        if(!World.instance.use_ok_mobile)
            Object.Destroy(this);
        else
            SetButtonState();



        Odnoklassniki.OnLoggedInOk+=WaitAndSetButtonState;
    }

    void WaitAndSetButtonState() {        
        this.StartCoroutine(WaitSecondAndSetButtonState());
    }

    IEnumerator WaitSecondAndSetButtonState() {
        // Keeps polling while the component is alive; the destroyed-object check ends the loop.
        while(this!=null) {
            SetButtonState();
            yield return new WaitForSeconds(0.5f);
        }
        yield return 0;
    }

    void SetButtonState() {
        if(Odnoklassniki.IsLoggedIn()) {
            this.StopCoroutine(WaitSecondAndSetButtonState());
            this.icon.spriteName = "ico_ok";            
            this.locale.key= "lbl_ok_group";
            this.label.text = Localization.instance.Get("lbl_ok_group");
            // The logged-in label is squeezed horizontally (32 against 42) to fit the other text.
            this.label.transform.localScale = new Vector3(32f,42f,1f);
        }        
        else {
            this.icon.spriteName = "ico_ok";            
            this.locale.key = "lbl_ok_login";
            this.label.text = Localization.instance.Get("lbl_ok_login");
            this.label.transform.localScale = new Vector3(42f,42f,1f);
        }        
    }

    void OnClick() {        
        if(Odnoklassniki.IsLoggedIn())
            Application.OpenURL("http://m.odnoklassniki.ru/group/00000000000000");
        else
            Odnoklassniki.Login();        
    }  

    void OnDestroy() {        
        // Unsubscribes from the static event so it does not keep a destroyed button reachable.
        Odnoklassniki.OnLoggedInOk-=WaitAndSetButtonState;
    }
}
