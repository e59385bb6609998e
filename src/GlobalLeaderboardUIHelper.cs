/*
 * Maps a player's score to a rank class letter and shows the global leaderboard error state. Awake
 * finds the main menu view and disables this component if there is none. The main menu controller
 * calls GetRankIndex and then GetClass to turn a high score into a letter. The helper also copies
 * atlas sprites into standalone textures and checks web request results before running a success
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Bingo;
using System;

public class GlobalLeaderboardUIHelper : EMonoBehaviour
{
    MainMenuUIView view;

    [SerializeField] Sprite[] rankBadges;

    Texture[] rankTextures;

    void Awake()
    {
        view = FindObjectOfType<MainMenuUIView>();
        if (!view)
        {
            enabled = false;
        }

        rankTextures = new Texture[rankBadges.Length];
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        Messenger.AddListener(GameEventTags.ONUPDATESCOREGLOBAL, OnUpdateScore);
    }

    void OnDisable()
    {
        if (view)
        {
            view.leaderboardGlobalErrorButton.onClick.RemoveAllListeners();
        }
    }

    Texture2D GetTextureFromSprite(Sprite sprite)
    {
        // A sprite narrower than its texture is part of an atlas, so its pixels are copied into a
        // new texture of the sprite's size. A sprite that covers its whole texture is returned as
        // is.
        if (sprite.rect.width != sprite.texture.width)
        {
            Texture2D newTexture = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
            Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x,
                                                         (int)sprite.textureRect.y,
                                                         (int)sprite.textureRect.width,
                                                         (int)sprite.textureRect.height);
            newTexture.SetPixels(newColors);
            newTexture.Apply();
            return newTexture;
        }
        else
            return sprite.texture;
    }

    void CheckSuccess(WWW www, Action onSuccess = null)
    {
        // On a request error the view shows the leaderboard error, the request is disposed and the
        // callback is skipped.
        if (!string.IsNullOrEmpty(www.error))
        {
            view.ShowLeaderboardError(MainMenuUIView.LeaderboardType.Global);
            www.Dispose();
            Debug.Log("WWW Disposed");
            return; 
        }

        if (onSuccess != null)
        {
            onSuccess();
        }
    }

    void OnUpdateScore(params object[] args)
    {

    }

    void OnLoadComplete()
    {

    }

    /// <summary>
    /// Indexes 0 to 6 map to S through F; any other index, including -1, gives an empty string.
    /// </summary>
    public string GetClass(int index)
    {
        if (index == 0)
        {
            return "S";
        }
        else if (index == 1)
        {
            return "A";
        }
        else if (index == 2)
        {
            return "B";
        }
        else if (index == 3)
        {
            return "C";
        }
        else if (index == 4)
        {
            return "D";
        }
        else if (index == 5)
        {
            return "E";
        }
        else if (index == 6)
        {
            return "F";
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Counted from the top: 500,000,000 or more gives 0, then 100,000,000 gives 1, 50,000,000
    /// gives 2, 1,000,000 gives 3, 500,000 gives 4, 100,000 gives 5, and anything lower gives 6.
    /// For example, 750,000 gives 4, which is class D.
    /// </summary>
    public int GetRankIndex(long score)
    {
        if (score >= 500000000f)
        {
            return 0;
        }
        else if (score < 500000000f && score >= 100000000f)
        {
            return 1;
        }
        else if (score < 100000000f && score >= 50000000f)
        {
            return 2;
        }
        else if (score < 50000000f && score >= 1000000f)
        {
            return 3;
        }
        else if (score < 1000000f && score >= 500000f)
        {
            return 4;
        }
        else if (score < 500000f && score >= 100000f)
        {
            return 5;
        }
        else if (score < 100000f)
        {
            return 6;
        }
        else
        {
            return -1;
        }
    }
}
