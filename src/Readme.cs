using System;
using UnityEngine;

/// <summary>
/// Class containing information used for the readme.
/// </summary>
public class Readme : ScriptableObject
{
    /// <summary>
    /// Icon for readme.
    /// </summary>
    public Texture2D icon;

    /// <summary>
    /// Title of the readme.
    /// </summary>
    public string title;

    /// <summary>
    /// List of sections in the readme.
    /// </summary>
    public Section[] sections;

    /// <summary>
    /// True if loaded, false otherwise.
    /// </summary>
    public bool loadedLayout;

    /// <summary>
    /// Class for details of each section.
    /// </summary>
    [Serializable]
    public class Section
    {
        /// <summary>
        /// Title of the section.
        /// </summary>
        public string heading;

        /// <summary>
        /// Main text in the section.
        /// </summary>
        public string text;

        /// <summary>
        /// Text of the link to be displayed.
        /// </summary>
        public string linkText;

        /// <summary>
        /// URL for the link.
        /// </summary>
        public string url;
    }
}
