/*
 * Opens a share intent with localized text and an image, each button naming a different package
 * string. Text and title are read in Start, so sharing before Start would pass null.
 */
using UnityEngine;

public class Share : MonoBehaviour
{
	string share_text;
	string share_title;

	//default image for sharing
	public Texture2D share_img;

	//get text for sharing
	void Start () {
		share_text = Languages.GetShare(0);
		share_title = Languages.GetShare(1);
	}
	//show popup for sharing
	public void ShareGooglePlus()
	{
		AndroidSocialGate.StartShareIntent("Share", share_text, share_img, "com.google.android.apps.plus");
	}
	public void ShareFacebook()
	{
		AndroidSocialGate.StartShareIntent("Share", share_text, share_img, "facebook.katana");
	}
	public void ShareTwitter()
	{
		AndroidSocialGate.StartShareIntent("Share", share_text, share_img, "twi");
	}
	public void ShareOthers()
	{
		// Unlike the other buttons, uses the localized title and passes string.Empty as the
		// package.
		AndroidSocialGate.StartShareIntent(share_title, share_text, share_img, string.Empty);
	}
}
