/*
 * Shows a hero selector backdrop that matches the selected hero's element, and cross-fades to new
 * art when that element changes. Two sprites take part: m_Current shows the element being faded
 * from and m_Next the element being faded to. A hero-change event or a call to SwapBackground
 * shifts the element pair, reloads both sprites when the target art differs, and restarts a
 * per-frame alpha fade. Start must run first, since it subscribes to the event and assigns the
 * sprite roles that everything else uses.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;


public class HeroSelectorBackground : UIScreen
{
    public UISprite m_Background1;
    public UISprite m_Background2;
    public int FADE_SPEED                       = 10;


    public UISprite m_Current;
    public UISprite m_Next;

    /// <summary>
    /// Element drawn on m_Current, the one being faded from.
    /// </summary>
    GameEnums.ELEMENTS m_CurrentElement;
    GameEnums.ELEMENTS m_NextElement;


    void Start()
    {
        Messenger.AddListener(EventConstants.HERO_SELECTOR_HERO_CHANGED, OnHeroChanged);

        // Both elements start as the current hero's, so the first SetProperTexture call loads the
        // same art into both sprites.
        m_CurrentElement = MonoSingleton<PlayerProfileManager>.Instance.GetHeroElement(MonoSingleton<PlayerProfileManager>.Instance.GetCurrentHero());
        m_NextElement = MonoSingleton<PlayerProfileManager>.Instance.GetHeroElement(MonoSingleton<PlayerProfileManager>.Instance.GetCurrentHero());

        m_Current = m_Background1;
        m_Next = m_Background2;

        SetProperTexture();
    }


    #region STANDARD METHODS
    void OnDestroy()
    {
        // Stopping by name matches the string-based StartCoroutine calls.
        StopCoroutine("FadeInBg1");
        Messenger.RemoveListener(EventConstants.HERO_SELECTOR_HERO_CHANGED, OnHeroChanged);

        base.OnDestroy();
    }
    #endregion


    #region PRIVATE METHODS
    void OnHeroChanged()
    {
        // The previous target becomes the fade source, so the fade begins from whatever was shown
        // last.
        m_CurrentElement = m_NextElement;
        m_NextElement = MonoSingleton<PlayerProfileManager>.Instance.GetHeroElement(MonoSingleton<PlayerProfileManager>.Instance.GetCurrentHero());

        UpdateTexture();
    }

    void UpdateTexture()
    {
        // If we need to change background currently selected, we will fade in
        bool isChanged = SetProperTexture();

        if (isChanged)
        {
            // Stopping first keeps only one fade running, because two would each step the alpha
            // every frame. The restart resets the alphas to 1 and 0.
            StopCoroutine("FadeInBg1");
            StartCoroutine("FadeInBg1");
        }
    }


    bool SetProperTexture()
    {
        // Only the next sprite is compared, so choosing a hero of the same element leaves the art
        // unchanged and starts no fade.
        if (m_Next.spriteName != GetSpriteName(m_NextElement))
        {
            // Both sprites are reloaded here, so m_Current is repainted with the element being
            // faded from.
            m_Current.ChangeAtlas(GetAtlasName(m_CurrentElement));
            m_Current.spriteName = GetSpriteName(m_CurrentElement);
            m_Current.SetDirty();
            m_Current.gameObject.SetActive(true);

            m_Next.ChangeAtlas(GetAtlasName(m_NextElement));
            m_Next.spriteName = GetSpriteName(m_NextElement);
            m_Next.SetDirty();
            m_Next.gameObject.SetActive(true);

            return true;
        }
        else
        {
            return false;
        }

    }


        string GetAtlasName(GameEnums.ELEMENTS aElement)
        {
            switch (aElement)
            {
                case GameEnums.ELEMENTS.FIRE:   return "HeroSelector_Fire_Background_Atlas";
                case GameEnums.ELEMENTS.ICE:    return "HeroSelector_Ice_Background_Atlas";
                case GameEnums.ELEMENTS.EARTH:  return "HeroSelector_Earth_Background_Atlas";
                case GameEnums.ELEMENTS.WATER:  return "HeroSelector_Water_Background_Atlas";
                case GameEnums.ELEMENTS.STONE:  return "HeroSelector_Stone_Background_Atlas";
                case GameEnums.ELEMENTS.JUNGLE: return "HeroSelector_Jungle_Background_Atlas";
                case GameEnums.ELEMENTS.BLACKSMITH: return "HeroSelector_Ekimu_Background_Atlas";
                // Unknown elements fall back to fire art, and GetSpriteName uses the same
                // fallback, so the atlas and sprite stay matched.
                default:                        return "HeroSelector_Fire_Background_Atlas";
            }
        }


        string GetSpriteName(GameEnums.ELEMENTS aElement)
        {
            switch (aElement)
            {
                case GameEnums.ELEMENTS.FIRE:   return "Fire_Background";
                case GameEnums.ELEMENTS.ICE:    return "Ice_Background";
                case GameEnums.ELEMENTS.EARTH:  return "Earth_Background";
                case GameEnums.ELEMENTS.WATER:  return "Water_Background";
                case GameEnums.ELEMENTS.STONE:  return "Stone_Background";
                case GameEnums.ELEMENTS.JUNGLE: return "Jungle_Background";
                case GameEnums.ELEMENTS.BLACKSMITH: return "Ekimu_Background";
                default:                        return "Fire_Background";
            }
        }


    IEnumerator FadeInBg1()
    {
        // Fading
        m_Current.alpha = 1;
        m_Next.alpha = 0;

        while (m_Current.alpha > 0)
        {
            // With FADE_SPEED 10, each frame moves the alpha by 0.01, so the cross-fade takes
            // about 100 frames. A FADE_SPEED of zero or less keeps the loop running forever.
            m_Current.alpha -= 0.001f* FADE_SPEED;
            m_Next.alpha += 0.001f * FADE_SPEED;

            yield return null;
        }

        // Snaps to exact end values because the float steps can leave the alpha slightly below 0.
        m_Next.alpha = 1;
        m_Current.alpha = 0;

        SwapBGInfo();
    }

    private void SwapBGInfo()
    {
        if (m_Current == m_Background1)
        {
            m_Current = m_Background1;
            m_Next = m_Background2;
        }
        else
        {
            m_Current = m_Background2;
            m_Next = m_Background1;
        }
    }
    #endregion

    #region SWAP BACKGROUND

    /// <summary>
    /// Takes the element directly instead of reading the profile, then follows the same path as a
    /// hero change.
    /// </summary>
    public void SwapBackground(GameEnums.ELEMENTS aElement)
    {
        m_CurrentElement = m_NextElement;
        m_NextElement = aElement;
        UpdateTexture();
    }

    #endregion

}
