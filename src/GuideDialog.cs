/*
 * Drives a tip dialog made of a box object, title and content labels and an optional sprite: Show
 * writes the content and title text and then activates the box, and the three-argument overload
 * also sets the sprite name when a sprite is assigned.
 */
using System;
using UnityEngine;

/// <summary>
/// guide tip text uiใช้
/// </summary>
[System.Serializable]
public class GuideDialog
{
    public UnityEngine.GameObject box;

    public UILabel title;

    public UILabel content;

    public UISprite sprite;

    public string Content
    {
        get
        {
            return content.text;
        }
        set
        {
            content.text = value;
        }
    }

    /// <summary>
    /// Reads activeInHierarchy, so it can stay false after being set true while a parent object is
    /// inactive.
    /// </summary>
    public bool active
    {
        get
        {
            return box.activeInHierarchy;
        }
        set
        {
            box.SetActive(value);
        }
    }

    public void Show(string t, string str)
    {
        Content = str;
        title.text = t;
        active = true;
    }
    
    public void Show(string t, string str, string sprName)
    {
        Show(t, str);
        if (sprite != null) sprite.spriteName = sprName;
    }
}
