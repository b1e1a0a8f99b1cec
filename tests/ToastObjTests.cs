/*
 * Checks the rectangle a ToastObj computes: each case shows a toast on a fresh GameObject, steps
 * one frame and reads toastRect.
 */
using Ixdalor.UnitySDK.Sample;
using UnityEngine;
using Xunit;

public class ToastObjTests
{
    static Rect Toast(string text, int fontSize, Vector2 position)
    {
        var go = new GameObject("toast");
        var toast = go.AddComponent<ToastObj>();
        toast.Text = text; toast.TextGUIStyle = new GUIStyle { fontSize = fontSize }; toast.TextPosition = position;
        toast.ShowToast();
        // The rect is read after one frame has run and after the GameObject is destroyed.
        UnityPlayer.Frame(UnityPlayer.FRAME_TIME);
        Object.DestroyImmediate(go);
        return toast.toastRect;
    }

    [Fact]
    public void UnsetPositionIsCentredAtTopAndGivenOneIsKept()
    {
        // Screen.width is set back to 720 in finally, the width the next test's cap expects.
        Screen.width = 800;
        try
        {
            // With the screen 800 wide, a 130-wide toast centres at x = (800 - 130) / 2 = 335.
            Rect r = Toast("abcdefghij", 20, Vector2.zero); // 130 wide
            Assert.Equal((335f, 5f), (r.x, r.y));
            r = Toast("abcdefghij", 20, new Vector2(10, 30));
            Assert.Equal((10f, 30f), (r.x, r.y));
        }
        finally { Screen.width = 720; }
    }

    [Fact]
    public void SizePadsTextMoreAfterSixtyCharsAndIsCappedByScreen()
    {
        Rect r = Toast(new string('a', 60), 10, Vector2.zero);
        Assert.Equal(390f, r.width, 3);
        Assert.Equal(18f, r.height, 3);
        // The 61st character adds 4 to the height, from 18 to 22.
        Assert.Equal(22f, Toast(new string('a', 61), 10, Vector2.zero).height, 3);
        r = Toast("ab", 1000, Vector2.zero);
        // The huge font hits both caps: width 720 from the screen, height 1024.
        Assert.Equal((720f, 1024f), (r.width, r.height));
    }
}
