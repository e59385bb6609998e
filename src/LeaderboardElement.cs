/*
 * One leaderboard row. It sets the upper-cased name, the score with culture-aware thousands
 * separators, the rank number with its ordinal suffix, and a profile picture as either a raw
 * texture or a sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

public class LeaderboardElement : MonoBehaviour
{
    [SerializeField] 
    RawImage profilePic;

    [SerializeField] 
    Text username;

    [SerializeField] 
    Text scoreText;

    [SerializeField] 
    Text rankText;

    [SerializeField] 
    Text numberText;

    [SerializeField] 
    Image profilePicSprite;

    bool isSpriteActive = false;

    void ChangeToSprite()
    {
        profilePic.gameObject.SetActive(false);
        profilePicSprite.gameObject.SetActive(true);
        isSpriteActive = true;
    }

    public void SetName(string name)
    {
        username.text = name.ToUpper();
    }

    /// <summary>
    /// 11, 12 and 13 take TH despite their last digit. For example, 22 gives ND, 112 gives TH and
    /// 101 gives ST.
    /// </summary>
    public void SetRank(int rank)
    {
        int lastDigit = rank % 10;
        string suffix = "TH";
        if (lastDigit == 1 && rank % 100 != 11)
        {
            suffix = "ST";
        }
        else if (lastDigit == 2 && rank % 100 != 12)
        {
            suffix = "ND";
        }
        else if (lastDigit == 3 && rank % 100 != 13)
        {
            suffix = "RD";
        }
        rankText.text = suffix;
        numberText.text = rank.ToString();
    }

    public void SetProfilePic(Texture tex)
    {
        if (tex != null)
        {
            profilePic.texture = tex;
        }
    }

    /// <summary>
    /// The first sprite call swaps the raw image for the sprite image, and nothing here swaps it
    /// back. Later texture calls still set the hidden raw image.
    /// </summary>
    public void SetProfilePic(Sprite sprite)
    {
        if (!isSpriteActive)
        {
            ChangeToSprite();
        }

        if (sprite != null && profilePicSprite != null)
        {
            profilePicSprite.sprite = sprite;
        }
    }

    public void SetScore(int score)
    {
        scoreText.text = score.ToString("N0", CultureInfo.CurrentCulture);
    }
}
