using UnityEngine;

public class SpriteMirroring : MonoBehaviour
{
    public SpriteRenderer source;
    public SpriteRenderer target;

    // Update is called once per frame
    void Update()
    {
        // Copied every frame so the target follows the source's animated sprite.
        target.sprite = source.sprite;
    }
}
