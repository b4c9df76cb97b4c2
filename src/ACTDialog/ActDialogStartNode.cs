using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace ACTDialog
{
    /// <summary>
    /// The first line of a dialogue, which also sets the fonts of the whole dialogue and the
    /// camera pose to move to while it is shown.
    /// </summary>
    [Serializable]
    public class ActDialogStartNode : ActBaseDialogNode
    {
        /// <summary>
        /// The font per language, in the order of the Language enum.
        /// </summary>
        public List<TMP_FontAsset> DialogFonts = new List<TMP_FontAsset>();

        /// <summary>
        /// Whether the camera moves to CameraPos, looking along CameraRot, while the dialogue is
        /// shown.
        /// </summary>
        public bool UseCamera;

        public Vector3 CameraPos;

        /// <summary>
        /// The direction the camera looks in.
        /// </summary>
        public Vector3 CameraRot;

        /// <summary>
        /// Seconds the camera takes to get there; the dialogue view adds 1.3.
        /// </summary>
        public float CameraMoveTime;
    }
}
