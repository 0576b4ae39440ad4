using UnityEngine;
using System.Collections;
using I2.Loc;
using ElneRex;

/// <summary>
/// Sits on the "UICamera". Captures the screen as it is drawn, UI included, and hands it to the
/// device's share sheet with the text for what is being shared.
/// </summary>
public class cScreenShotHelper : MonoBehaviour
{
    bool m_bCapturing = false;

    /// <summary>
    /// A second press while a capture is under way is ignored.
    /// </summary>
    public void TakeScreenshot(cButton.eButton source)
    {
        if (m_bCapturing)
        {
            return;
        }

        StartCoroutine(CaptureAndShare(source));
    }

    IEnumerator CaptureAndShare(cButton.eButton source)
    {
        m_bCapturing = true;

        // The frame must be fully drawn before it can be read.
        yield return new WaitForEndOfFrame();

        Texture2D screenshot = ScreenCapture.CaptureScreenshotAsTexture();
        byte[] encodedImage = screenshot.EncodeToPNG();
        Destroy(screenshot);

        string shareText = (source == cButton.eButton.SHARE_CHARACTER_SHARE) ? ScriptLocalization.Sharing.ShareCharacter
                                                                               : ScriptLocalization.Sharing.ShareScore;

        RalsaTro.GetInstance().ShowShareSheet(shareText, null, encodedImage, null);

        m_bCapturing = false;
    }
}
