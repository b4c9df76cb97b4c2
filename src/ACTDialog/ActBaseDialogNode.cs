using System;
using UnityEngine;

namespace ACTDialog
{
    /// <summary>
    /// One line of a dialogue: who speaks, with which portrait, and the line itself. Names and
    /// lines hold one entry per language, in the order of the Language enum.
    /// </summary>
    [Serializable]
    public class ActBaseDialogNode
    {
        /// <summary>
        /// The speaker per language; an empty name keeps the previous speaker.
        /// </summary>
        public string[] CharacterName;

        /// <summary>
        /// The speaker's portrait; null keeps the previous one.
        /// </summary>
        public Sprite CharacterPotrait;

        /// <summary>
        /// Extra data separated by ';'. The first field is the side of the text box: 0 left,
        /// anything else right.
        /// </summary>
        public string AdditionalText = "";

        /// <summary>
        /// The line per language.
        /// </summary>
        public string[] DialogLines;
    }
}
