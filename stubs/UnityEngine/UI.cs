// Stand-in for Unity's UI: an Image shows a sprite (its fill and size only kept), a Text shows its text.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        // The placeholder sprites are blank, with no pixels: their native size is zero.
        public void SetNativeSize() { rectTransform.sizeDelta = new Vector2(0f, 0f); }
    }

    public class Text : Component
    {
        public string text = string.Empty;
    }
}

// Stand-in for Unity's ads package: GameControllerScript imports the namespace and calls nothing in it.
namespace UnityEngine.Advertisements
{
    static class Advertisement { }
}
