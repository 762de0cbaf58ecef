/*
 * Shows a card's large image and quality dock. Setting cardData loads the image from Resources by
 * its bigImg name, falling back to defaultHeroImage, and picks a dock sprite named after the
 * quality.
 */
using UnityEngine;
using Data;

public class HeroImage : MonoBehaviour
{
    public UITexture heroImage;
    public UISprite dockSprite;
    public Texture defaultHeroImage;

    CardData _cardData;

    public HeroImage()
    {
    }

    public CardData cardData
    {
        get
        {
            return _cardData;
        }
        set
        {
            _cardData = value;
            // A null card shows the default image and leaves the dock sprite as it was.
            if (_cardData == null)
            {
                heroImage.mainTexture = defaultHeroImage;
                return;
            }
            Texture t = Resources.Load(GlobalInfo.cardsPath + _cardData.bigImg) as Texture;
            if (t)
            {
                heroImage.mainTexture = t;
            }
            else
            {
                heroImage.mainTexture = defaultHeroImage;
            }

            string dockName = "dock_" + _cardData.quality;
            // A quality with no matching dock_ sprite in the atlas hides the dock.
            if (dockSprite.atlas.GetSprite(dockName) == null)
            {
                dockSprite.enabled = false;
                return;
            }

            dockSprite.enabled = true;
            dockSprite.spriteName = dockName;
            dockSprite.MakePixelPerfect();
        }
    }
}
