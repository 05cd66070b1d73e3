/*
 * Builds static sprite objects, either as tinted rectangles from a blank texture or from encoded
 * image bytes, each with an optional box collider so raycasts can hit it. Two error marker bars
 * are created lazily on first show and afterwards shown or hidden by moving them between a visible
 * point and a far-off point, so each is built only once. The colour fields supply the marker tints
 * and the camera background.
 */
using UnityEngine;

public class GO : MonoBehaviour
{
    public static void ONrepStart()
    {
        if (GOrepStart == null)
        {
            // The first call creates the marker already in place and returns; later calls only
            // move it back.
            GOrepStart = CreateSprite("repStart", ColorRed, new Vector3(0, 5f, 1f), 440, 10, false);
            return;
        }
        GOrepStart.transform.position = new Vector3(0, 5f, 1f);
    }

    public static void OFFrepStart()
    {
        if (GOrepStart != null)
        {
            // Hiding moves the marker far off to the side instead of destroying it, so the ON
            // method can reuse it.
            GOrepStart.transform.position = new Vector3(100f, 10f, 10f);
        }
    }

    public static void ONrepUpdate()
    {
        if (GOrepUpdate == null)
        {
            GOrepUpdate = CreateSprite("repUpdate", ColorDarkViolet, new Vector3(0, 4.9f, 1f), 440, 10, false);
            return;
        }
        GOrepUpdate.transform.position = new Vector3(0, 4.9f, 1f);
    }

    public static void OFFrepUpdate()
    {
        if (GOrepUpdate != null)
        {
            GOrepUpdate.transform.position = new Vector3(100f, 10f, 10f);
        }
    }

    public static Color32 ColorRed = new Color32(255, 0, 0, 255);
    public static Color32 ColorDarkViolet = new Color32(148, 0, 211, 255);
    public static Color32 ColorCloud = new Color32(250, 246, 237, 255);
    static GameObject GOrepStart = null;
    static GameObject GOrepUpdate = null;

    public static GameObject CreateSprite(string name, Color32 color, Vector3 position, int width, int height, bool fCollider)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        SpriteRenderer ren = go.AddComponent<SpriteRenderer>();
        // The colour comes from the renderer tint set below, and the pixel size sets the sprite
        // size: 440 by 10 pixels gives a 4.4 by 0.1 unit bar at the default 100 pixels per unit.
        Texture2D texture = new Texture2D(width, height);
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

        ren.sprite = sprite;
        ren.color = color;

        if (fCollider)
        {
            BoxCollider bc = go.AddComponent<BoxCollider>();
            // Only the depth is changed, to 0.1, leaving x and y as the collider got them when
            // added.
            bc.size = new Vector3(bc.size.x, bc.size.y, 0.1f);
        }
        go.isStatic = true;

        return go;
    }

    public static GameObject CreateSprite(string name, byte[] image, Vector3 position, Vector3 scale, bool fCollider)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.transform.localScale = scale;
        SpriteRenderer ren = go.AddComponent<SpriteRenderer>();

        // A size of 0 by 0 is only a starting point; LoadImage resizes the texture to the decoded
        // image, so the sprite rect below uses the image's own width and height.
        Texture2D texture = new Texture2D(0, 0);
        texture.LoadImage(image);
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

        ren.sprite = sprite;

        if (fCollider)
        {
            BoxCollider bc = go.AddComponent<BoxCollider>();
            bc.size = new Vector3(bc.size.x, bc.size.y, 0.1f);
        }
        go.isStatic = true;

        return go;
    }

}
