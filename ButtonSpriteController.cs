/*
 * Mirrors a ButtonController's state onto its visuals every frame, in edit mode as well. When
 * defaultTexture is set, it swaps the sprite between the pressed and default sprite names, and it
 * rewrites the caption from the button's Caption.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ButtonSpriteController : MonoBehaviour
{

    public string defaultTexture;
    public string pressedTexture;

    public tk2dSprite sprite;

    private tk2dTextMesh caption;

    private ButtonController button;

    private float attentionValue;

    private void Start()
    {
        button = GetComponent<ButtonController>();
        caption = GetComponentInChildren<tk2dTextMesh>();

    }

    private void Update()
    {

        // Should this game object chnage texture based on button
        if (!string.IsNullOrEmpty(defaultTexture))
        {
            // Both names must exist in the sprite's collection, because the lookup runs by name on
            // every frame.
            sprite.spriteId = sprite.GetSpriteIdByName(button.State == ButtonController.ButtonState.Pressed ? pressedTexture : defaultTexture);
        }
        if (button.enableColoring)
        {

            switch (button.State)
            {
                case ButtonController.ButtonState.Disabled:
                    break;


                case ButtonController.ButtonState.Pressed:
                    break;
                       
                default:
                    if (button.EnableAttention)
                    {
                        attentionValue = Mathf.Clamp(Mathf.Sin(Menu.UpTime * button.attentionBlinkSpeed), 0, 1);
                    }
                    break;
            }
        }

        // Only a caption that already has text is refreshed; an empty caption is never filled.
        if (caption != null && !string.IsNullOrEmpty(caption.text))
        {
            Color col = caption.color;

            caption.color = col;
            caption.Commit();

            // The raw Caption is compared against the converted text, so "PLAY_AGAIN" becomes
            // "PLAY\nAGAIN". A caption with an underscore never matches that stored text, so it is
            // rewritten and committed every frame.
            if (caption.text != button.Caption)
            {
                caption.text = button.Caption.Replace('_', '\n');
                caption.Commit();
            }
        }
    }
}
