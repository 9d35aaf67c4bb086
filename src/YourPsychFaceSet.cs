/*
 * Offers a photo choice through PhotoOptionsPopup, stores the returned url on the profile and
 * closes. Back plays a closing animation behind a loading popup, which is closed when the
 * animation completes.
 */
using MfUnity.UI.UIAnim;

public class YourPsychFaceSet : Set
{
    public UIAnim CloseUIAnim;

    public YourPsychFaceSet()
    {
    }

    public void OnAddYourFaceClicked()
    {
        Manager.OpenSet<PhotoOptionsPopup>(set =>
            set.Initialize(url =>
            {
                Player.Profile.SetPsychFacePicture(url);
                CloseSet();
            }));
    }

    public override void OnBackClicked()
    {
        var bip = LoadingPopup.Create();
        CloseUIAnim.Animate(() =>
        {
            bip.Close();
            CloseSet();
        });
    }
}
